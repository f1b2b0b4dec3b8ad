/*
 * Plays the game scene from scripts of clicks, drags and waits and checks the printed screens.
 * Several rule tests instead call the game's static members and step frames directly. The
 * constants hold the clicks from the logo through country, language and intro to the story menu,
 * the start of story 1, and a 160-pixel drag right or left from (540, 860). Screens fails a run
 * whose output mentions an exception and splits the output into one piece per show. Prefs writes a
 * profile that has already made the first-launch choices, and InStory uses it to start straight on
 * story 1's first card.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game scene through the player: each job of the game, then the rules they rest on.</summary>
	public class GameTests
	{
		const string ToStories = "click LogoContinue\nclick Country1\nclick English\nclick LanguageContinue\nclick IntroContinue\nclick IntroContinue\nclick IntroContinue\n";
		/// <summary>
		/// The waits let the story choice settle before Continue and let the deal finish. The
		/// dealing test sees five cards at 0.5 s and the first card by 3 s.
		/// </summary>
		const string Begin = "click Story1\nwait 0.3\nclick StoryContinue\nwait 3\n";
		const string Right = "down 540 860\nmove 700 860\nup 700 860\n";
		const string Left = "down 540 860\nmove 380 860\nup 380 860\n";

		/// <summary>The screens that each `show` printed (index 1 on); index 0 holds what came before the first.</summary>
		static string[] Screens( string commands, string prefs = null )
		{
			string output = Run.Scene( "game", commands, prefs );
			Assert.DoesNotContain( "Exception", output );
			// Each screen begins with the root line Scene (0, 0, 0), which the split removes.
			return output.Split( "Scene (0, 0, 0)\n" );
		}

		/// <summary>A profile that has chosen English, seen the intro and the tutorial.</summary>
		static string Prefs()
		{
			// FilePath is set before the SetInt calls so that they land in the new file, whose
			// path is handed to the run.
			PlayerPrefs.FilePath = Run.NewPrefs();
			PlayerPrefs.SetInt( LanguageMenu.keyCountry, 0 );
			PlayerPrefs.SetInt( LanguageMenu.keyLanguage, 0 );
			PlayerPrefs.SetInt( IntroPanel.keyShownIntro, 1 );
			PlayerPrefs.SetInt( TutorialPanel.keyTutorial, 1 );
			return PlayerPrefs.FilePath;
		}

		/// <summary>Story 1's first card, ready to swipe, then the commands.</summary>
		static string[] InStory( string commands )
		{
			return Screens( "click LogoContinue\n" + Begin + commands, Prefs() );
		}

		static void Has( string screen, params string[] parts )
		{
			foreach( string part in parts ) Assert.Contains( part, screen );
		}

		/// <summary>
		/// Each show follows one step of a first launch. Chosen entries print with (dark), and
		/// LanguageContinue stays absent until a language is picked. A second run on the same
		/// profile goes from the logo straight to the Dutch story menu.
		/// </summary>
		[Fact]
		public void FirstLaunchLeadsThroughLanguageAndIntroToTheStories()
		{
			string prefs = Run.NewPrefs();
			string[] s = Screens( "show\nclick LogoContinue\nshow\nclick Country2\nshow\nclick Dutch\nshow\nclick LanguageContinue\nshow\n" +
				"click IntroContinue\nclick IntroContinue\nclick IntroContinue\nshow\n", prefs );
			Has( s[1], "Title (0, 400, 0) Text \"Pass the Law\"", "LogoContinueLabel (0, -600, 0) Text \"Continue\"" );
			Has( s[2], "Country1Label (-250, 400, 0) Text \"United Kingdom\"\n", "Country2Label (250, 400, 0) Text \"Nederland\"\n" );
			Assert.DoesNotContain( "Dutch", s[2] );
			Has( s[3], "Text \"Nederland\" (dark)", "DutchLabel (250, 0, 0) Text \"Nederlands\"\n" );
			Assert.DoesNotContain( "LanguageContinue", s[3] );
			Has( s[4], "DutchLabel (250, 0, 0) Text \"Nederlands\" (dark)", "LanguageContinue" );
			Has( s[5], "Page1 (0, 200, 0) Text \"Je bent een jonge minister.\"", "IntroContinueLabel (0, -600, 0) Text \"Verder\"" );
			Has( s[6], "StoryTitle (0, 800, 0) Text \"Kies een verhaal\"", "Story1Label (-250, 400, 0) Text \"De nieuwe wet\"" );
			string again = Screens( "click LogoContinue\nshow\n", prefs )[1];
			Has( again, "Kies een verhaal" );
			Assert.DoesNotContain( "LanguageMenu", again );
		}

		[Fact]
		public void ARelaunchWithACountryAndNoLanguageShowsNoContinueUntilOneIsChosen()
		{
			string prefs = Run.NewPrefs();
			// The first run stops after picking a country. The relaunch must offer the language
			// menu again, with Continue hidden until Dutch is chosen.
			Screens( "click LogoContinue\nclick Country2\n", prefs );
			string[] s = Screens( "click LogoContinue\nshow\nclick Dutch\nshow\n", prefs );
			Assert.DoesNotContain( "LanguageContinue", s[1] );
			Has( s[2], "LanguageContinue (0, -600, 0) Image none alpha 1 Button" );
		}

		/// <summary>
		/// Clicking Story3 dims Story2 and shows the wait image where Continue would be. A second
		/// click shows the select image and dims Story3. Story2 then offers Continue and opens the
		/// Mayor's card.
		/// </summary>
		[Fact]
		public void StoriesOneAndTwoOpenThreeAndFourWait()
		{
			string[] s = Screens( ToStories + "click Story3\nwait 0.3\nshow\nclick Story3\nwait 0.3\nshow\nclick Story2\nwait 0.3\nshow\nclick StoryContinue\nwait 3\nshow\n" );
			Has( s[1], "Story3 (-250, -100, 0) Image story3_en alpha 1", "Story2 (250, 400, 0) Image story2_en alpha 0.5", "WaitImage (0, -600, 0) Image", "StoryContinue (0, -600, 0) scale (0, 0, 0)" );
			Has( s[2], "Story2 (250, 400, 0) Image story2_en alpha 1", "Story3 (-250, -100, 0) Image story3_en alpha 0.5", "SelectImage (0, -600, 0) Image", "WaitImage (0, -600, 0) scale (0, 0, 0)" );
			Has( s[3], "StoryContinue (0, -600, 0) Image", "SelectImage (0, -600, 0) scale (0, 0, 0)" );
			Has( s[4], "Name (0, 680, 0) Text \"Mayor\"", "The river is dirty." );
			Assert.DoesNotContain( "StoryPanel", s[4] );
		}

		[Fact]
		public void PlayingACardDealsTiltsAnswersAndDealsTheNext()
		{
			string[] s = Screens( "click LogoContinue\nclick Story1\nwait 0.3\nclick StoryContinue\nwait 0.5\nshow\nwait 2.5\nshow\n" +
				"down 540 860\nmove 700 860\nwait 0.3\nshow\nmove 540 860\nwait 0.3\nshow\nmove 700 860\nup 700 860\nwait 0.6\nshow\nwait 2\nshow\n", Prefs() );
			// Split gives one more part than there are card lines six spaces deep, so five cards
			// are on the table half a second in.
			Assert.Equal( 5, s[1].Split( "\n      Card (" ).Length - 1 );
			Has( s[2], "Character (0, -100, 0) Image Minister alpha 1", "Name (0, 680, 0) Text \"Minister\"", "We need a new law.", "Weeks (0, 850, 0) Text \"WEEKS LEFT: 52\"" );
			// A 160 px drag right moves the top card 50 px and turns it to 355 degrees, showing
			// the right answer. Back in the middle, it returns to (0, -100).
			Has( s[3], "TopCard (50, -100, 0) angles (0, 0, 355)", "Text \"Yes, start\"" );
			Has( s[4], "TopCard (0, -100, 0) Image card_front" );
			// Releasing on the right costs two weeks, so 52 becomes 50. The bar shrinks, a removal
			// sound plays and the top card leaves the centre.
			Has( s[5], "WEEKS LEFT: 50", "WeeksBar (0, 800, 0) scale (0.96, 1, 1)", "WeeksLost (400, -700, 0) Text \"-2 weeks\"", "Playing card_remove" );
			Assert.DoesNotContain( "TopCard (0, -100, 0)", s[5] );
			Has( s[6], "Who should write the first draft?", "Animator ShowAssistant", "Hint (0, -700, 0) Text \"Tip: experts make the law stronger" );
		}

		[Fact]
		public void TutorialAsksRightThenLeftThenClosesForGood()
		{
			string prefs = Run.NewPrefs();
			// A new profile gets the tutorial, and its two swipes leave the weeks at 52. Three
			// seconds after the last swipe the panel is gone, in this run and in the next.
			string[] s = Screens( ToStories + Begin + "show\n" + Right + "show\n" + Left + "show\nwait 3\nshow\n", prefs );
			Has( s[1], "SwipeRight (0, -700, 0) Text \"Swipe the card to the right.\"", "Pointer" );
			Has( s[2], "SwipeLeft (0, -700, 0) Text \"Now swipe it to the left.\"", "WEEKS LEFT: 52" );
			Has( s[3], "TutorialDone (0, -700, 0) Text \"Well done!\"", "WEEKS LEFT: 52" );
			Assert.DoesNotContain( "Pointer", s[3] );
			Assert.DoesNotContain( "TutorialPanel", s[4] );
			Assert.DoesNotContain( "TutorialPanel", Screens( "click LogoContinue\n" + Begin + "show\n", prefs )[1] );
		}

		[Fact]
		public void AssistantDropdownOpensAndCloses()
		{
			// Arrow is disabled while the dropdown opens and enabled 0.6 s later. Clicking it
			// plays the hide animation.
			string[] s = InStory( Right + "wait 2\nclick Assistant\nshow\nwait 0.6\nshow\nclick Arrow\nwait 0.6\nshow\n" );
			Has( s[1], "Animator ShowDropdown", "Arrow (400, -850, 0) Image none alpha 1 Button (disabled)" );
			Has( s[2], "Arrow (400, -850, 0) Image none alpha 1 Button\n" );
			Has( s[3], "Animator HideDropdown" );
		}

		[Fact]
		public void TheAssistantCantBeTappedBetweenCardsSoSwipesGoOn()
		{
			// Run.Scene is called directly, so this output is not checked for exception text. The
			// tap 1.3 s after the first swipe is refused, and the second swipe still counts: 52
			// less 2 leaves 50, and the next answer leaves 47.
			string output = Run.Scene( "game", "click LogoContinue\n" + Begin + Right + "wait 1.3\nclick Assistant\nwait 3\n" + Right + "wait 3\nshow\n", Prefs() );
			Has( output, "Assistant can't be pressed", "WEEKS LEFT: 47" );
		}

		[Fact]
		public void MainMenuNoStaysYesGoesToTheStories()
		{
			string[] s = InStory( "click MainMenu\nshow\nclick No\nshow\nclick MainMenu\nclick Yes\nshow\n" );
			Has( s[1], "Question (0, 300, 0) Text \"Main menu?\"", "YesLabel (-200, 150, 0) Text \"Yes\"", "NoLabel (200, 150, 0) Text \"No\"" );
			Has( s[2], "We need a new law." );
			Assert.DoesNotContain( "OptionsMenu", s[2] );
			Has( s[3], "StoryPanel", "Choose a story" );
			Assert.DoesNotContain( "Deck", s[3] );
		}

		[Fact]
		public void LanguageChangeInAStoryReloadsTheCard()
		{
			string[] s = InStory( "click MainMenu\nclick Language\nclick Dutch\nclick LanguageContinue\nshow\n" );
			Has( s[1], "Message (0, 600, 0) Text \"We hebben een nieuwe wet nodig. Beginnen we vandaag?\"", "WEKEN OVER: 52" );
		}

		[Fact]
		public void CreditsScrollAndGoBack()
		{
			string[] s = InStory( "click MainMenu\nclick Credits\nshow\nwait 16\nshow\nclick Back\nshow\n" );
			Has( s[1], "CreditsScroll (0, 0, 0) Scroll 1" );
			Has( s[2], "CreditsScroll (0, 0, 0) Scroll 0.5" );
			Assert.DoesNotContain( "Credits", s[3] );
		}

		[Fact]
		public void MusicOnFadesTheTrackInAndOffFadesItOut()
		{
			// Turning music on fades the track in: 0.26 after 0.5 s and 0.5 after 1.5 s. Turning
			// it off fades it to 0 within 1.1 s.
			string[] s = InStory( "click MainMenu\nclick Music\nwait 0.5\nshow\nwait 1\nshow\nclick Music\nwait 1.1\nshow\n" );
			Has( s[1], "MusicLabel (0, -200, 0) Text \"Music: ON\"", "Playing theme volume 0.26" );
			Has( s[2], "Playing theme volume 0.5" );
			Has( s[3], "Music: OFF", "Playing theme volume 0\n" );
		}

		[Fact]
		public void SoundOffSilencesCardAndButtonSounds()
		{
			// The sound controller's line must end right after its position, with nothing playing,
			// both after a swipe and after a button click.
			string[] s = InStory( "click MainMenu\nclick Sound\nclick No\n" + Right + "wait 0.3\nshow\nclick MainMenu\nclick Yes\nclick Story1\nshow\n" );
			Has( s[1], "SoundController (0, 0, 0)\n", "WEEKS LEFT: 50" );
			Has( s[2], "SoundController (0, 0, 0)\n", "Story1 (-250, 400, 0) Image story1_en alpha 1" );
		}

		[Fact]
		public void DeathCardEndsTheStoryAndOpensOneMore()
		{
			// Two left answers bring the death card. Tap shows the end message, the three link
			// buttons print their OpenURL calls, and a last Tap returns to the story menu with
			// Story3 open.
			string[] s = InStory( Left + "wait 2\nshow\n" + Left + "show\nclick Tap\nwait 1.1\nshow\nclick Website\nclick Twitter\nclick Facebook\nclick Tap\nwait 0.3\nshow\n" );
			Has( s[1], "Character (0, -187.5, 0) Image Advisor alpha 1", "WEEKS LEFT: 51" );
			Has( s[2], "DeathCard (0, 200, 0) Image death1_1 alpha 1 Animator MoveIn" );
			Assert.DoesNotContain( "MessageBox", s[2] );
			Has( s[3], "EndMessage (0, -450, 0) Text \"Nobody trusts you any more. The law is lost.\"" );
			Has( s[3] + s[4], "OpenURL: https://example.org/uk\n", "OpenURL: https://example.org/uk/twitter\n", "OpenURL: https://example.org/uk/facebook\n" );
			Has( s[4], "Story3 (-250, -100, 0) Image story3_en alpha 1", "Story4 (250, -100, 0) Image story4_en alpha 0.5" );
		}

		// The rules the jobs rest on.

		[Theory]
		[InlineData( Left, "Swipe the card to the right." )]                                     // stage 0 ignores left
		[InlineData( Right + Right, "Now swipe it to the left." )]                               // stage 1 ignores right
		[InlineData( "down 540 860\nmove 700 860\nmove 540 860\nup 540 860\n", "Now swipe it to the left." )] // back to the middle counts
		public void TutorialStagesTakeOnlyTheirSwipe( string drags, string message )
		{
			// The card back at the centre and 52 weeks are expected after every drag. Only the
			// message tells which tutorial stage is showing.
			string screen = Screens( ToStories + Begin + drags + "wait 0.3\nshow\n" )[1];
			Has( screen, "Text \"" + message + "\"", "TopCard (0, -100, 0) Image card_front", "WEEKS LEFT: 52" );
		}

		/// <summary>The game scene with story `story` begun at `card` of small cards of our own: 11 files of 2 cards.</summary>
		static void Deal( int story, int card, string left, string right )
		{
			// The empty script only builds the scene. Story info and cards are then replaced with
			// the test's own.
			Run.Scene( "game", "" );
			DeckScript.ReadInfo( story );
			string text = "Message***\nLeft***\n" + left + "***\nRight***\n" + right + "***\n4000\n\n";
			// Joining eleven null strings gives ten newlines, which are read as eleven blank
			// character names.
			Card.ReadCharacters( new TextAsset( string.Join( "\n", new string[11] ) ) );
			// The same text asset is passed eleven times, so every card file holds the same two
			// cards.
			Card.ReadCards( Enumerable.Repeat( new TextAsset( text + text ), 11 ).ToArray() );
			DeckScript.main.gameObject.SetActive( true );
			DeckScript.Begin( card );
		}

		[Theory]
		[InlineData( 0, "52", "" )]
		[InlineData( 1, "51", "- 1 week" )]
		[InlineData( 3, "49", "-3 weeks" )]
		[InlineData( 10, "51", "- 1 week" )]   // 7 and more are days
		[InlineData( 14, "50", "-2 weeks" )]
		public void AnAnswerTakesItsWeeksOrDaysOffAndShowsThem( int cost, string weeks, string lost )
		{
			// Only the last field of the right answer varies. Costs below 7 are taken as weeks, so
			// 3 leaves 49. Costs of 10 and 14 count as days and take one and two weeks.
			Deal( 0, 1001, "1002", "1002,5,0,0," + cost );
			DeckScript.DidReleaseRight();
			Assert.Equal( "WEEKS LEFT: " + weeks, ScoreMenu.main.weeksLabel.text );
			Assert.Equal( lost, AssistantPanel.main.daysLabel.text );
		}

		[Theory]
		[InlineData( 0, 10002, "52" )]
		[InlineData( 1, 8002, "52" )]
		[InlineData( 0, 8002, "51" )]
		[InlineData( 1, 10002, "51" )]
		public void TwoCardsIgnoreALeftSwipe( int story, int card, string weeks )
		{
			// The left answer costs one week, so 52 means the swipe was ignored. Card 10002 in
			// story 0 and 8002 in story 1 ignore it, while the same cards in the other story take
			// it.
			Deal( story, card, "1001,0,0,0,1", "1001" );
			SwipeArea swipe = DeckScript.main.GetComponentInChildren<SwipeArea>();
			// The swipe area is pressed at (540, 860) and released 160 px to the left, with the
			// button held for both calls.
			Input.SetMouse( new Vector3( 540, 860, 0 ), true );
			swipe.DidPress( true );
			Input.SetMouse( new Vector3( 380, 860, 0 ), true );
			swipe.DidRelease( true );
			Assert.Equal( "WEEKS LEFT: " + weeks, ScoreMenu.main.weeksLabel.text );
		}

		[Fact]
		public void ShowTipShowsTheTipScreen()
		{
			Run.Scene( "game", "" );
			SceneController.ShowTip();
			for( int i = 0; i < 120; i++ ) EngineLoop.Frame();   // the label blinks 1.5 s
			Assert.True( TipMenu.main.gameObject.activeSelf );
			Assert.Equal( "Tap to continue", TipMenu.main.continueLabel.text );
		}

		[Fact]
		public void MusicFadesToTheTrackAdjustmentAndRampsToANewOne()
		{
			Run.Scene( "game", "" );
			aMusicController.Play( 0, 0.5f );
			for( int i = 0; i < 126; i++ ) EngineLoop.Frame();   // nothing plays yet: a fade-in at once
			Assert.Equal( 0.25f, aMusicController.main.audioSource.volume, 3 );
			// With a duration of 2, the volume ramps from the 0.25 already reached and is expected
			// at 0.5 after 126 frames.
			aMusicController.Play( 0, 1f, 2f );
			for( int i = 0; i < 60; i++ ) EngineLoop.Frame();   // halfway from the old volume to the new one
			Assert.Equal( 0.375f, aMusicController.main.audioSource.volume, 3 );
			for( int i = 0; i < 66; i++ ) EngineLoop.Frame();
			Assert.Equal( 0.5f, aMusicController.main.audioSource.volume, 3 );
		}

		[Fact]
		public void AnIdPastTheLastCardFileHasNoCard()
		{
			Card.ReadCards( new[] { new TextAsset( "" ) } );
			Assert.Null( Card.GetCard( 1001 ) );
		}

		[Fact]
		public void TipsWithoutPanelsShowATipText()
		{
			// The menu is built by hand with an empty panel array. Init runs before Show, and the
			// label must get the file's one tip.
			EngineLoop.Reset();
			TipMenu tips = new GameObject( "TipMenu" ).AddComponent<TipMenu>();
			tips.tipsTextFile = new TextAsset( "Save often" );
			tips.tipPanels = new RectTransform[0];
			tips.tipLabel = new GameObject( "Tip" ).AddComponent<UnityEngine.UI.Text>();
			tips.continueLabel = new GameObject( "TipContinue" ).AddComponent<UnityEngine.UI.Text>();
			TipMenu.Init();
			TipMenu.Show();
			Assert.Equal( "Save often", tips.tipLabel.text );
		}

		/// <summary>Input that finishes story 2, then ends.</summary>
		class FinishStory2 : StringReader
		{
			public FinishStory2() : base( "" ) { }
			/// <summary>
			/// Each read finishes story 2 and then returns null, the end of input.
			/// </summary>
			public override string ReadLine() { Session.main.DidFinishStory( 2 ); return null; }
		}

		[Fact]
		public void AFinishedStoryIsKeptForTheNextRun()
		{
			string prefs = Run.NewPrefs();
			// The second run, on the same profile, must report only story 2 as finished: stories 0
			// to 3 read as 0010.
			Player.Program.Run( "game", prefs, new FinishStory2() );
			Run.Scene( "game", "", prefs );
			Assert.Equal( "0010", string.Concat( Enumerable.Range( 0, 4 ).Select( i => Session.main.HasFinishedStory( i ) ? "1" : "0" ) ) );
		}
	}
}
