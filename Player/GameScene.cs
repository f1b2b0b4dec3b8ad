// The scene built in code, as Unity's scene file would hold it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Player.Scene;

namespace Player
{
	/// <summary>
	/// Builds the game scene: audio, the menus in the order they are shown, the deck, and the
	/// panels that sit over the deck.
	/// </summary>
	public static class GameScene
	{
		/// <summary>The swipe area's layer, one of anInterfaceController.layers.</summary>
		const int swipeLayer = 8;

		/// <summary>
		/// Controls are created with their handlers, and shared text slots are collected into
		/// labels as each menu is built. The slots are handed to the language menu only at the end,
		/// once every one that gets filled has been filled.
		/// </summary>
		public static void Build()
		{
			// The canvas is 1080 x 1920 units at the camera's scale: one world unit a screen pixel, (0, 0) the centre.
			Add<Camera>( "Main Camera" ).orthographicSize = Screen.height / 2f;
			Add<SceneController>( "SceneController" );
			Add<Session>( "Session" );
			aMusicController music = Add<aMusicController>( "MusicController" );
			// The AudioSource sits on the music controller's own object.
			music.audioSource = music.gameObject.AddComponent<AudioSource>();
			music.tracks = new AudioClip[] { Clip( "theme", 120 ) };
			aSoundController sound = Add<aSoundController>( "SoundController" );
			sound.cardRemoveSound = Clip( "card_remove" );
			sound.buttonSounds = new AudioClip[] { Clip( "click", 0.2f ) };
			// The only listed layer is 8, the same layer the swipe area's object is put on below.
			Add<anInterfaceController>( "Interface" ).layers = new int[] { swipeLayer };
			// An inactive holder: the card prefab made under it counts as inactive in the
			// hierarchy, so show skips it and Find never returns it.
			Transform templates = Object( "Templates", null, 0, 0, false ).transform;
			// Slots 1 to 5 and 7 to 15 are filled below; slots 0, 6 and 16 to 19 are never
			// assigned here.
			Text[] labels = new Text[20];

			LogoMenu logo = Add<LogoMenu>( "LogoMenu" );
			labels[1] = Label( "Title", logo.transform, "", 0, 400 );
			// The empty label still creates a child Text, which becomes continueLabels[0] at the
			// end.
			Button logoContinue = Button( "LogoContinue", logo.transform, logo.Continue, 0, -600, "" );

			LanguageMenu language = Add<LanguageMenu>( "LanguageMenu" );
			language.countriesInfo = Text( "countries.txt" );
			// Index 0 is English and 1 is Dutch, the same order as the language buttons and the
			// two Country buttons.
			language.menuLabelsInfo = new TextAsset[] { Text( "MenuLabels/en.txt" ), Text( "MenuLabels/nl.txt" ) };
			language.countryButtonLabels = new Text[] { Country( language, 0 ), Country( language, 1 ) };
			language.languageButtons = new Button[] {
				Button( "English", language.transform, () => language.OnSelectLanguage( 0 ), -250, 0, "English" ),
				Button( "Dutch", language.transform, () => language.OnSelectLanguage( 1 ), 250, 0, "Nederlands" ) };
			language.continueButton = Button( "LanguageContinue", language.transform, language.OnTapOk, 0, -600, "" );
			// The language continue button starts hidden.
			language.continueButton.gameObject.SetActive( false );
			// Range(1, 4) yields 1 to 4, so the names run from story1_en to story4_en, each a
			// blank 400 x 300 sprite.
			language.StorySprites_en = Enumerable.Range( 1, 4 ).Select( i => Sprite( "story" + i + "_en", 400, 300 ) ).ToArray();
			language.StorySprites_nl = Enumerable.Range( 1, 4 ).Select( i => Sprite( "story" + i + "_nl", 400, 300 ) ).ToArray();

			IntroPanel intro = Add<IntroPanel>( "IntroPanel" );
			intro.messages = new GameObject[3];
			// Pages 1 to 3 go to label slots 2 to 4, and messages holds their GameObjects.
			for( int i = 0; i < 3; i++ ) intro.messages[i] = ( labels[2 + i] = Label( "Page" + ( i + 1 ), intro.transform, "", 0, 200 ) ).gameObject;
			Button introContinue = Button( "IntroContinue", intro.transform, intro.OnTapContinue, 0, -600, "" );

			StoryPanel stories = Add<StoryPanel>( "StoryPanel" );
			labels[5] = Label( "StoryTitle", stories.transform, "", 0, 800 );
			stories.buttons = new Button[4];
			for( int i = 0; i < 4; i++ )
			{
				// A per-pass copy, so each button's lambda passes its own index.
				int index = i;
				// A 2 x 2 grid: i = 0 at (-250, 400), 1 at (250, 400), 2 at (-250, -100), 3 at
				// (250, -100).
				stories.buttons[i] = Button( "Story" + ( i + 1 ), stories.transform, () => stories.DidTapButton( index ), i % 2 == 0 ? -250 : 250, i < 2 ? 400 : -100, "" );
				// The four story buttons' child Texts fill label slots 12 to 15.
				labels[12 + i] = stories.buttons[i].GetComponentInChildren<Text>();
			}
			// The language menu gets the same Image components the story buttons draw with.
			language.storyImages = stories.buttons.Select( b => b.image ).ToArray();
			stories.selectImage = Add<Image>( "SelectImage", stories.transform, 0, -600 );
			stories.waitImage = Add<Image>( "WaitImage", stories.transform, 0, -600 );
			// A zero scale leaves the wait image active but drawn at no size; show prints its
			// scale.
			stories.waitImage.transform.localScale = Vector3.zero;
			// The select image, wait image and continue button all share (0, -600).
			stories.continueButton = Button( "StoryContinue", stories.transform, stories.DidTapSelect, 0, -600, "" );

			DeckScript deck = Add<DeckScript>( "Deck" );
			ScoreMenu score = Add<ScoreMenu>( "ScoreMenu", deck.transform, 0, 850 );
			score.weeksLabel = Label( "Weeks", score.transform );
			score.barFill = (RectTransform) Add<Image>( "WeeksBar", score.transform, 0, -50 ).transform;
			// The message menu starts inactive, 600 above the deck's centre.
			MessageMenu message = Add<MessageMenu>( "MessageMenu", deck.transform, 0, 600, false );
			message.nameLabel = Label( "Name", message.transform, "", 0, 80 );
			message.messageLabel = Label( "Message", message.transform );
			// The deck area is 100 below the deck. The two masks sit 400 to either side of it.
			deck.deckArea = (RectTransform) Object( "DeckArea", deck.transform, 0, -100 ).transform;
			deck.leftMask = (RectTransform) Object( "LeftMask", deck.deckArea, -400 ).transform;
			deck.rightMask = (RectTransform) Object( "RightMask", deck.deckArea, 400 ).transform;
			// The prefab card lives under the inactive Templates holder, while the deck and top
			// cards live in the deck area.
			deck.cardPrefab = Card( "Card", templates );
			deck.deckCard = Card( "DeckCard", deck.deckArea );
			deck.topCard = Card( "TopCard", deck.deckArea );
			// The swipe area covers the card (700 x 900): screen pixels x 190..890, y 410..1310.
			SwipeArea swipe = Add<SwipeArea>( "SwipeArea", deck.transform, 0, -100 );
			swipe.gameObject.layer = swipeLayer;
			// The collider matches the card sprite's 700 x 900 size.
			swipe.gameObject.AddComponent<BoxCollider>().size = new Vector3( 700, 900, 1 );
			// Each call fills the four per-story deck fields for stories 1 to 4.
			Story( 1, out deck.t1CardInfoFile, out deck.t1CardInfoFile_nl, out deck.t1CharacterImages, out deck.t1DeathCards );
			Story( 2, out deck.t2CardInfoFile, out deck.t2CardInfoFile_nl, out deck.t2CharacterImages, out deck.t2DeathCards );
			Story( 3, out deck.t3CardInfoFile, out deck.t3CardInfoFile_nl, out deck.t3CharacterImages, out deck.t3DeathCards );
			Story( 4, out deck.t4CardInfoFile, out deck.t4CardInfoFile_nl, out deck.t4CharacterImages, out deck.t4DeathCards );
			// One English and one Dutch characters list for each of the four stories.
			deck.charactersTextFile = Enumerable.Range( 1, 4 ).Select( s => Text( "Stories/" + s + "/en/characters.txt" ) ).ToArray();
			deck.charactersTextFile_nl = Enumerable.Range( 1, 4 ).Select( s => Text( "Stories/" + s + "/nl/characters.txt" ) ).ToArray();

			// The tutorial starts inactive, 700 below the deck.
			TutorialPanel tutorial = Add<TutorialPanel>( "TutorialPanel", deck.transform, 0, -700, false );
			tutorial.pointer = Add<Image>( "Pointer", tutorial.transform, 0, 100 );
			tutorial.messages = new Text[] { Label( "SwipeRight", tutorial.transform, "Swipe the card to the right." ),
				Label( "SwipeLeft", tutorial.transform, "Now swipe it to the left." ), Label( "TutorialDone", tutorial.transform, "Well done!" ) };

			AssistantPanel assistant = Add<AssistantPanel>( "AssistantPanel", deck.transform, 0, -850 );
			Animator animator = assistant.assistantAnimator = assistant.gameObject.AddComponent<Animator>();
			// Five named clips. Only the two dropdown clips pass the extra values and the name of
			// a handler.
			animator.AddClip( "ShowAssistant", 0.5f );
			animator.AddClip( "HideAssistant", 0.5f );
			animator.AddClip( "ShowDaysLost", 1.5f );
			animator.AddClip( "ShowDropdown", 0.5f, 0.5f, "OnFinishShowingDropdown" );
			animator.AddClip( "HideDropdown", 0.5f, 0.5f, "OnFinishHidingDropdown" );
			assistant.assistantButton = Button( "Assistant", assistant.transform, assistant.OnTapAssistant, -400 );
			// The assistant button starts non-interactable, so Program's click command throws for
			// it until it is enabled.
			assistant.assistantButton.interactable = false;
			assistant.assitantText = Label( "Hint", assistant.transform, "", 0, 150 );
			assistant.daysLabel = Label( "WeeksLost", assistant.transform, "", 400, 150 );
			assistant.arrowButton = Button( "Arrow", assistant.transform, assistant.OnTapArrow, 400 );
			Button( "MainMenu", assistant.transform, assistant.OnTapMainMenu, 0, 0, "..." );

			// The options menu starts inactive. Its buttons call AssistantPanel handlers, not
			// OptionsMenu ones.
			OptionsMenu options = Add<OptionsMenu>( "OptionsMenu", deck.transform, 0, 0, false );
			labels[7] = Label( "Question", options.transform, "", 0, 300 );
			// Label slots 7 to 11 hold the question label and the child Texts of Yes, No, Language
			// and Credits.
			labels[8] = Button( "Yes", options.transform, assistant.OnTapMainMenuYes, -200, 150, "" ).GetComponentInChildren<Text>();
			labels[9] = Button( "No", options.transform, assistant.OnTapMainMenuNo, 200, 150, "" ).GetComponentInChildren<Text>();
			labels[10] = Button( "Language", options.transform, assistant.OnTapMainMenuLanguage, 0, 0, "" ).GetComponentInChildren<Text>();
			labels[11] = Button( "Credits", options.transform, assistant.OnTapMainMenuCredits, 0, -100, "" ).GetComponentInChildren<Text>();
			options.musicLabel = Button( "Music", options.transform, assistant.OnTapMusic, 0, -200, "" ).GetComponentInChildren<Text>();
			options.soundLabel = Button( "Sound", options.transform, assistant.OnTapSound, 0, -300, "" ).GetComponentInChildren<Text>();

			// The same credits panel is also stored on the assistant panel.
			CreditsPanel credits = assistant.creditsPanel = Add<CreditsPanel>( "CreditsPanel", deck.transform, 0, 0, false );
			credits.scroll = Add<ScrollRect>( "CreditsScroll", credits.transform );
			Button( "Back", credits.transform, credits.OnTapBack, 0, -800, "Back" );

			EndMenu end = Add<EndMenu>( "EndMenu" );
			end.deathCard = Add<Image>( "DeathCard", end.transform, 0, 200 );
			// The death card image also carries a DeathCardScript and an Animator with a MoveIn
			// clip.
			end.deathCard.gameObject.AddComponent<DeathCardScript>();
			end.deathCardAnimator = end.deathCard.gameObject.AddComponent<Animator>();
			end.deathCardAnimator.AddClip( "MoveIn", 1f, 1f, "OnFinishAnimation" );
			end.messageBox = Object( "MessageBox", end.transform, 0, -450 );
			end.messageLabel = Label( "EndMessage", end.messageBox.transform );
			// No label text is given, so this button and the three below get no child Text.
			Button( "Tap", end.transform, end.DidTap );
			Button( "Website", end.transform, end.DidTapWWW, -300, -800 );
			Button( "Twitter", end.transform, end.DidTapTwitter, 0, -800 );
			Button( "Facebook", end.transform, end.DidTapFacebook, 300, -800 );

			TipMenu tips = Add<TipMenu>( "TipMenu" );
			tips.tipsTextFile = Text( "tips.txt" );
			// A single tip panel, with the tip label as its child.
			tips.tipPanels = new RectTransform[] { (RectTransform) Object( "TipPanel", tips.transform ).transform };
			tips.tipLabel = Label( "Tip", tips.tipPanels[0] );
			// TipTap gets no label of its own, so TipContinue is added as its child by hand.
			tips.continueLabel = Label( "TipContinue", Button( "TipTap", tips.transform, tips.Continue, 0, -600 ).transform );

			language.menuLabels = labels;
			// The order is logo, language, intro, then story. Each of these buttons was made with
			// an empty label, so GetComponentInChildren finds that child Text.
			language.continueLabels = new Button[] { logoContinue, language.continueButton, introContinue, stories.continueButton }.Select( b => b.GetComponentInChildren<Text>() ).ToArray();
		}

		static Text Country( LanguageMenu language, int index )
		{
			// Country1 at x = -250 and Country2 at x = 250, both at y = 400. The method returns
			// the button's label Text.
			return Button( "Country" + ( index + 1 ), language.transform, () => language.OnSelectCountry( index ), index == 0 ? -250 : 250, 400, "" ).GetComponentInChildren<Text>();
		}

		/// <summary>A card: its back or front Image, the character, the two masks and the answer label.</summary>
		static CardScript Card( string name, Transform parent )
		{
			// The Image and the CardScript share one object. Each call makes its own clips and
			// blank 700 x 900 sprites.
			CardScript card = Add<Image>( name, parent ).gameObject.AddComponent<CardScript>();
			card.flipCardSound = Clip( "card_flip", 1 );
			card.removeCardSound = Clip( "card_remove", 1 );
			card.cardBack = Sprite( "card_back", 700, 900 );
			card.cardFront = Sprite( "card_front", 700, 900 );
			card.character = Add<Image>( "Character", card.transform );
			card.mask1 = Add<Mask>( "Mask1", card.transform );
			card.mask2 = Add<Mask>( "Mask2", card.transform );
			card.messageLabel = Label( "Answer", card.mask2.transform );
			return card;
		}

		/// <summary>Story N's card files (card_NNN = character NNN), character images and death card images.</summary>
		static void Story( int story, out TextAsset[] en, out TextAsset[] nl, out Sprite[] characters, out Sprite[] deaths )
		{
			// For story 2, for example, this is "Stories/2/", so the files come from Stories/2/en
			// and Stories/2/nl.
			string folder = "Stories/" + story + "/";
			en = Cards( folder + "en" );
			nl = Cards( folder + "nl" );
			// Character c's image; odd ones wider than 500 px (the full frame), even ones narrower.
			characters = Text( folder + "en/characters.txt" ).text.TrimEnd().Split( '\n' ).Select( ( n, c ) => Sprite( n.Trim(), c % 2 == 1 ? 674 : 400, 815 ) ).ToArray();
			// Death card c pictures card id c (card_000's c-th card); entry 0 is no card's.
			deaths = Enumerable.Range( 0, 3 ).Select( c => Sprite( "death" + story + "_" + c, 700, 900 ) ).ToArray();
		}

		/// <summary>
		/// Lists card_*.txt under Assets/folder and loads each one by its path relative to Assets,
		/// since Text joins Assets on again.
		/// </summary>
		static TextAsset[] Cards( string folder )
		{
			string[] files = Directory.GetFiles( Path.Combine( Assets, folder ), "card_*.txt" );
			// GetFiles returns no set order. The ordinal sort makes card_009 come before card_010,
			// so each file keeps a stable index.
			Array.Sort( files, StringComparer.Ordinal );
			return files.Select( f => Text( Path.Combine( folder, Path.GetFileName( f ) ) ) ).ToArray();
		}
	}
}
