/*
 * Drives the story editor scene through typed commands, then reads back the printed screens and
 * the files it writes and loads. Screens feeds a command string to Run.Scene and cuts the output
 * at each printed scene root, so the n-th show lands at index n. Folder, SetPath, Load and Card
 * build temp story folders in the save format and the command text that points the editor at them.
 * One test passes the same prefs file to two runs, so the folder set in the first launch is found
 * by the second.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
	/// <summary>The story editor scene: each job as a user types it, then the rules they rest on.</summary>
	public class StoryEditorTests
	{
		/// <summary>
		/// Creates character 2 named Minister, opens the new card panel on it and creates two
		/// cards, so cards 2.1 and 2.2 exist to link to; the panel is left open for the caller to
		/// close.
		/// </summary>
		const string Character2WithTwoCards = "click NewCharacter\ntype CharacterName Minister\nclick SaveCharacter\nclick NewCard\nselect CardsOf 2\nclick CreateCard\nclick CreateCard\n";

		/// <summary>The screens that each `show` printed, from index 1.</summary>
		static string[] Screens( string commands, string prefs = null )
		{
			string output = Run.Scene( "story-editor", commands, prefs );
			// Exception text anywhere in the output fails the test, even when the run itself
			// returns normally.
			Assert.DoesNotContain( "Exception", output );
			// Text printed before the first show lands at index 0, which callers ignore.
			return output.Split( "Scene (0, 0, 0)" );
		}

		/// <summary>A temp folder holding the files given as name, text pairs.</summary>
		static string Folder( params string[] files )
		{
			string dir = Path.Combine( Path.GetTempPath(), "story-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( dir );
			// The loop bound skips a trailing name with no text, and no arguments at all gives an
			// empty folder.
			for( int i = 0; i + 1 < files.Length; i += 2 ) File.WriteAllText( Path.Combine( dir, files[i] ), files[i + 1] );
			return dir;
		}

		static string SetPath( string dir ) { return "click Path\ntype Folder " + dir + "\nclick SavePath\n"; }
		static string Load( string dir ) { return SetPath( dir ) + "click Load\nclick OkLoad\n"; }

		/// <summary>One card in the save format: its links and its position.</summary>
		static string Card( int left, int right, float position = 4000 )
		{
			// A link line starts with a card id, where 1002 is card 2 of character 1; the default
			// position 4000 is read as no stored position, as RowsSpreadCardsWithoutAPosition
			// shows, and the blank line ends the card.
			return "Hello***\nNo***\n" + left + ",0,0,0,0,0***\nYes***\n" + right + ",0,0,0,0,0***\n" + position + "\n\n";
		}

		[Fact]
		public void FirstCardShowsCardOneOneInTheTree()
		{
			string screen = Screens( "click FirstCard\nshow\n" )[1];
			Assert.Contains( "Card (0, 100, 0) Image none alpha 1 Button\n          CharacterNumber (-10, 100, 0) Text \"1.\"\n          CardNumber (10, 100, 0) Text \"1\"", screen );
		}

		[Fact]
		public void NewCharacterRefusesAnEmptyNameAndTheEditPanelRenames()
		{
			string[] screens = Screens( "click NewCharacter\nclick SaveCharacter\nshow\ntype CharacterName Minister\nclick SaveCharacter\nshow\n"
				+ "click EditCharacter\nselect RenameCharacter 1\ntype NewName Advisor\nclick SaveName\nshow\n" );
			Assert.Contains( "CharacterEditorPanel", screens[1] );
			Assert.DoesNotContain( "CharacterEditorPanel", screens[2] );
			// The rename dropdown lists each character as index and name, with character 1
			// selected.
			Assert.Contains( "Dropdown 1 [0. Game Over | 1. Advisor]", screens[3] );
		}

		[Fact]
		public void NewCardPanelCountsAndAddsCardsOfTheChosenCharacter()
		{
			string[] screens = Screens( "click FirstCard\nclick NewCard\nselect CardsOf 1\nshow\nclick CreateCard\nshow\nselect CardsOf 0\nshow\n" );
			// After FirstCard, character 1 already holds card 1.1, so its count starts at 1; Game
			// Over, character 0, has none.
			Assert.Contains( "Text \"Current card count: 1\"", screens[1] );
			Assert.Contains( "Text \"Current card count: 2\"", screens[2] );
			Assert.Contains( "Text \"Current card count: 0\"", screens[3] );
		}

		[Fact]
		public void SavingACardKeepsItsFieldsAndDrawsItsLinksOneRowDeeper()
		{
			// Edits typed before the details are turned on and saved stay in the fields.
			string[] screens = Screens( "click FirstCard\n" + Character2WithTwoCards + "click CloseNewCard\nclick Card\ntype Message Shall we start?\nselect LeftCharacter 2\n"
				+ "select RightCharacter 2\nselect RightCard 1\ntype RightWeeks 3\ntoggle Details on\nclick EditDetails\ntype DetailsText A long tip\nclick SaveDetails\n"
				+ "click SaveCard\nshow\nclick Card\nclick EditDetails\nshow\n" );
			// The left link goes to 2.1 and the right to 2.2, so both children sit in row two at y
			// 200 and the lines mirror each other, as 152.38 is 180 minus 27.62.
			Assert.Contains( "LeftLine (-20, 125, 0) angles (0, 0, 152.38)\n          RightLine (20, 125, 0) angles (0, 0, 27.62)", screens[1] );
			Assert.Contains( "CardNumber (-153.33, 200, 0) Text \"1\"", screens[1] );
			Assert.Contains( "CardNumber (173.33, 200, 0) Text \"2\"", screens[1] );
			Assert.DoesNotContain( "CardEditorPanel", screens[1] );
			Assert.Contains( "Message (0, 0, 0) InputField \"Shall we start?\"", screens[2] );
			Assert.Contains( "RightCard (0, 0, 0) Dropdown 1 [2.1 | 2.2]", screens[2] );
			Assert.Contains( "RightWeeks (0, 0, 0) InputField \"3\"", screens[2] );
			Assert.Contains( "DetailsText (0, 0, 0) InputField \"A long tip\"", screens[2] );
		}

		[Fact]
		public void LinkingACardToItselfWarnsAndChangesNothing()
		{
			string screen = Screens( "click FirstCard\nclick Card\ntype Message Changed\nselect LeftCharacter 1\nclick SaveCard\nshow\n" )[1];
			Assert.Contains( "Text \"You cannot link an answer to the same card as the current one.\"", screen );
			Assert.Contains( "CardEditorPanel", screen );
			Assert.DoesNotContain( "Line", screen );
			// The stored card keeps its old message rather than the typed one, and there is still
			// exactly one card with id 1001.
			Assert.Equal( "Message", Assert.Single( StoryEditorPanel.main.cards[1].FindAll( c => c.id == 1001 ) ).message );
		}

		[Fact]
		public void HoverShowsThePreviewAfterHalfASecondAndDragMovesTheCardAndItsLines()
		{
			string dir = Folder( "characters.txt", "Game Over\nMinister", "card_001.txt", Card( 1002, 0 ) + Card( 0, 0 ) );
			// The pointer rests over the root card for 0.3 s, then 0.6 s in all, so the preview
			// appears only after half a second; moving away hides it.
			string[] screens = Screens( Load( dir ) + "click CloseWarning\nup 540 1060\nwait 0.3\nshow\nwait 0.3\nshow\nup 540 500\nshow\n"
				+ "down 540 1060\nmove 700 1060\nup 700 1060\nshow\n" );
			Assert.DoesNotContain( "HoverPanel", screens[1] );
			Assert.Contains( "HoverCharacter (0, 0, 0) Text \"Minister\"\n    HoverMessage (0, 0, 0) Text \"Hello\"", screens[2] );
			Assert.DoesNotContain( "HoverPanel", screens[3] );
			Assert.Contains( "Card (160, 100, 0)", screens[4] );
			// The drag of 160 from x 540 to 700 moves the card from 0 to 160 and its left line
			// from -20 to 140.
			Assert.Contains( "LeftLine (140, 125, 0) angles (0, 0, 151.82)", screens[4] );
		}

		[Fact]
		public void SaveWritesTheFolderAndLoadReadsItBackInANewLaunch()
		{
			// The folder already holds an unrelated file, which the save must leave in place.
			string dir = Folder( "my characters.txt", "notes" ), prefs = Run.NewPrefs();
			string[] saved = Screens( "click FirstCard\nclick Card\ntype Message Shall we start?\nclick SaveCard\n" + SetPath( dir ) + "click Save\nshow\nclick OkSave\nshow\n", prefs );
			Assert.Contains( "Text \"Are you sure you want to save to " + dir + "\"", saved[1] );
			Assert.Contains( "Text \"Info saved to " + dir + "\"", saved[2] );
			// Character 1 was never named, so it is written as Unknown character after Game Over.
			Assert.Equal( new[] { "Game Over", "Unknown character" }, File.ReadAllLines( Path.Combine( dir, "characters.txt" ) ) );
			Assert.StartsWith( "Shall we start?***\n", File.ReadAllText( Path.Combine( dir, "card_001.txt" ) ) );
			Assert.True( File.Exists( Path.Combine( dir, "my characters.txt" ) ) );
			// This second launch shares the prefs file and sets no path, so Load reads from the
			// folder saved in the first.
			string[] loaded = Screens( "click Load\nshow\nclick OkLoad\nclick CloseWarning\nclick Card\nshow\n", prefs );
			Assert.Contains( "Text \"Are you sure you want to load from " + dir + "\"", loaded[1] );
			Assert.Contains( "CardNumber (10, 100, 0) Text \"1\"", loaded[2] );
			Assert.Contains( "Message (0, 0, 0) InputField \"Shall we start?\"", loaded[2] );
		}

		[Fact]
		public void SavingWithNoFolderSetMakesTheStoryFolderOnTheDesktop()
		{
			string home = Environment.GetEnvironmentVariable( "HOME" );
			string desktop = Path.Combine( Folder(), "Desktop" );
			Directory.CreateDirectory( desktop );
			// HOME is pointed at the temp folder holding Desktop, so the default Story folder
			// falls inside it; the finally restores it because later tests run in the same
			// process.
			Environment.SetEnvironmentVariable( "HOME", Path.GetDirectoryName( desktop ) );
			try
			{
				Screens( "click FirstCard\nclick Save\nclick OkSave\n" );
				Assert.True( File.Exists( Path.Combine( desktop, "Story", "card_001.txt" ) ) );
			}
			finally
			{
				Environment.SetEnvironmentVariable( "HOME", home );
			}
		}

		[Fact]
		public void LoadSaysWhenItFindsNoStoryFiles()
		{
			string dir = Folder( "notes.txt", "x" );
			string screen = Screens( Load( dir ) + "show\n" )[1];
			Assert.Contains( "Text \"Could not find the right files in " + dir + "\"", screen );
			Assert.DoesNotContain( "CardNumber", screen );
		}

		// A card reached at two depths takes the deeper row; a card that nothing reaches is left out.
		[Fact]
		public void CardsTakeTheRowOfTheirDeepestLink()
		{
			// Card 1 links to 2 and 3 and card 2 links to 3, so card 3 is reached at rows 2 and 3
			// and is drawn at y 300, rows being 100 apart; card 4 is linked by none.
			string dir = Folder( "characters.txt", "Game Over\nMinister", "card_001.txt", Card( 1002, 1003 ) + Card( 1003, 0 ) + Card( 0, 0 ) + Card( 0, 0 ) );
			string screen = Screens( Load( dir ) + "show\n" )[1];
			Assert.Contains( "CardNumber (10, 200, 0) Text \"2\"", screen );
			Assert.Contains( "CardNumber (10, 300, 0) Text \"3\"", screen );
			Assert.DoesNotContain( "Text \"4\"", screen );
		}

		// A link back to an earlier card ends the search there; a link to a missing card has no row or line.
		[Theory]
		[InlineData( 1001, 0 )]
		[InlineData( 0, 1005 )]
		public void ALoopOrAMissingCardLeavesTheTreeAsItIs( int left, int right )
		{
			// Card 1 links left to card 2; the first case links card 2 back to card 1, the second
			// links it right to card 5, which the file lacks.
			string dir = Folder( "characters.txt", "Game Over\nMinister", "card_001.txt", Card( 1002, 0 ) + Card( left, right ) );
			string screen = Screens( Load( dir ) + "show\n" )[1];
			Assert.Contains( "CardNumber (10, 100, 0) Text \"1\"", screen );
			Assert.Contains( "CardNumber (10, 200, 0) Text \"2\"", screen );
			// Card 1's left line is always drawn; the back link from card 2 adds a second, while
			// the missing card adds none.
			Assert.Equal( left == 0 ? 1 : 2, screen.Split( "LeftLine" ).Length - 1 );
		}

		// Cards of a row without a position are spread evenly across the panel; a stored position stays.
		[Theory]
		[InlineData( 4000, "-163.33" )]
		[InlineData( 120, "120" )]
		public void RowsSpreadCardsWithoutAPosition( float position, string x )
		{
			// Cards 2 and 3 share row 2 and only card 2's position varies: 4000 gets it spread to
			// -163.33, a stored 120 is kept, and card 3 stays at 163.33 either way.
			string dir = Folder( "characters.txt", "Game Over\nMinister", "card_001.txt", Card( 1002, 1003 ) + Card( 0, 0, position ) + Card( 0, 0 ) );
			string screen = Screens( Load( dir ) + "show\n" )[1];
			Assert.Contains( "Card (" + x + ", 200, 0)", screen );
			Assert.Contains( "Card (163.33, 200, 0)", screen );
		}

		[Theory]
		[InlineData( "", null )]
		[InlineData( "Shall we?", "A tip of more than eight characters" )]
		public void TheSaveFormatReadsBackEveryField( string message, string details )
		{
			// Character 2, card 3, matching the id 2003 used to read it back.
			StoryCard card = StoryCard.Create( 2, 3 );
			card.message = message;
			card.leftCard = 1001;
			card.leftInfluence = new[] { 1, -2, 3, 4 };
			card.leftDeathCard = 2;
			card.rightAnswer = "Yes";
			card.rightCard = 3;
			card.rightInfluence[3] = 7;
			card.position = -12.5f;
			card.details = details;
			// Comparing the Info strings checks every written field at once, while details is
			// checked on its own, including a null value surviving the trip.
			StoryCard back = StoryCard.Create( 2003, card.Info() );
			Assert.Equal( card.Info(), back.Info() );
			Assert.Equal( details, back.details );
		}
	}
}
