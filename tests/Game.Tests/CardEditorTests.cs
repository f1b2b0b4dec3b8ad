/*
 * Drives the card editor scene with text commands, then checks the printed screen, the saved files
 * or the card data left behind. Folder copies the card assets into a fresh temporary folder, so
 * each test can edit, save or delete files on its own. Editor wraps every script so the folder is
 * loaded first and the screen is printed last. Shown then reads what the last printed line for a
 * name shows. A few tests instead call EditorMenu.CardAt after the run has returned.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The card editor scene through the player, on a copy of Assets/Cards.</summary>
	public class CardEditorTests
	{
		/// <summary>A copy of Assets/Cards in a new folder.</summary>
		static string Folder()
		{
			// Every call makes a new, uniquely named folder under the temp path. GetFiles without
			// a pattern copies only the top-level files, not subfolders.
			string dir = Directory.CreateTempSubdirectory( "cards" ).FullName;
			foreach( string file in Directory.GetFiles( Path.Combine( Player.Scene.Assets, "Cards" ) ) ) File.Copy( file, Path.Combine( dir, Path.GetFileName( file ) ) );
			return dir;
		}

		/// <summary>Loads the folder, runs the commands, then shows the screen.</summary>
		static string Editor( string dir, string commands )
		{
			// The single show comes after every command, so Shown reads the final state. With
			// empty commands, an empty line sits between Load and show.
			return Run.Scene( "card-editor", "type LoadField " + dir + "\nclick Load\n" + commands + "\nshow\n" );
		}

		/// <summary>What the last shown object of that name shows.</summary>
		static string Shown( string screen, string name )
		{
			// A printed line holds the indent, the name, a space, a position in parentheses and
			// then what the object shows, which group 1 takes. For example, MainMessage (0, 600,
			// 0) InputField "Hi" gives InputField "Hi". The space after the name keeps a name such
			// as TreeL from matching TreeLLabel.
			MatchCollection found = Regex.Matches( screen, "^ *" + name + @" \(.*?\) (.*)$", RegexOptions.Multiline );
			// The last match wins. A name that never appears gives index -1, which throws and
			// fails the test.
			return found[found.Count - 1].Groups[1].Value;
		}

		/// <summary>
		/// The second Load names a folder that does not exist, and the asserts expect the first
		/// folder's characters and cards to stay.
		/// </summary>
		[Fact]
		public void LoadingShowsTheFirstCardAndAMissingFolderChangesNothing()
		{
			string screen = Editor( Folder(), "type LoadField /no/such/folder\nclick Load" );
			Assert.Equal( "Dropdown 0 [Minister | Advisor]", Shown( screen, "CharacterDropdown" ) );
			Assert.Equal( "Dropdown 0 [Card 1 | Card 2 | Card 3]", Shown( screen, "CardDropdown" ) );
			Assert.Equal( "Image 400x815 alpha 1", Shown( screen, "CardImage" ) );
			Assert.Equal( "InputField \"Shall we pass the law?\"", Shown( screen, "MainMessage" ) );
			Assert.DoesNotContain( "Exception", screen );
		}

		[Fact]
		public void AFolderWithoutCardFilesOpensOnABlankCard()
		{
			string screen = Editor( Directory.CreateTempSubdirectory( "empty" ).FullName, "" );
			Assert.DoesNotContain( "Exception", screen );
			Assert.Equal( "Dropdown 0 [Card 1]", Shown( screen, "CardDropdown" ) );
		}

		/// <summary>
		/// Index 1 in each dropdown picks the Advisor's second card. Trigger options print as
		/// card/delay.
		/// </summary>
		[Fact]
		public void ChoosingACharacterAndCardShowsItsTextsInfluencesDeathsAndTriggers()
		{
			string screen = Editor( Folder(), "select CharacterDropdown 1\nselect CardDropdown 1" );
			Assert.Equal( "Image 674x815 alpha 1", Shown( screen, "CardImage" ) );
			Assert.Equal( "InputField \"He has a plan.\"", Shown( screen, "MainMessage" ) );
			Assert.Equal( "InputField \"Tell me\"", Shown( screen, "RightMessage" ) );
			Assert.Equal( "InputField \"-10\"", Shown( screen, "LeftInfo3" ) );
			Assert.Equal( "InputField \"20\"", Shown( screen, "RightInfo4" ) );
			Assert.Equal( "InputField \"2\"", Shown( screen, "LeftDeath" ) );
			Assert.Equal( "Dropdown 0 [1003/5]", Shown( screen, "RightTriggerDropdown" ) );
		}

		/// <summary>
		/// On card 3, one click each on LeftPlus1 and LeftMinus2 is expected to reach the ±100
		/// limits. Two RightMinus4 clicks are expected to reach -10.
		/// </summary>
		[Fact]
		public void PlusAndMinusChangeAnInfluenceBy5WithinPlusMinus100()
		{
			string screen = Editor( Folder(), "select CardDropdown 2\nclick LeftPlus1\nclick LeftMinus2\nclick RightPlus3\nclick RightMinus4\nclick RightMinus4" );
			Assert.Equal( "InputField \"100\"", Shown( screen, "LeftInfo1" ) );
			Assert.Equal( "InputField \"-100\"", Shown( screen, "LeftInfo2" ) );
			Assert.Equal( "InputField \"5\"", Shown( screen, "RightInfo3" ) );
			Assert.Equal( "InputField \"-10\"", Shown( screen, "RightInfo4" ) );
		}

		/// <summary>
		/// Moving to card 2 and back refills the fields from the card, so the typed values must
		/// have been stored by SaveCard.
		/// </summary>
		[Fact]
		public void SavingTheCardKeepsTypedTextsAndNumbers()
		{
			string screen = Editor( Folder(), "type MainMessage Pass it now?\ntype LeftInfo1 30\ntype RightDeath 2\nclick SaveCard\nselect CardDropdown 1\nselect CardDropdown 0" );
			Assert.Equal( "InputField \"Pass it now?\"", Shown( screen, "MainMessage" ) );
			Assert.Equal( "InputField \"30\"", Shown( screen, "LeftInfo1" ) );
			Assert.Equal( "InputField \"2\"", Shown( screen, "RightDeath" ) );
		}

		/// <summary>
		/// The Advisor starts with two cards, as the story panel test shows, so the added card is
		/// index 2 and has an empty message.
		/// </summary>
		[Fact]
		public void AddingACardToTheSecondCharacterSelectsIt()
		{
			string screen = Editor( Folder(), "select CharacterDropdown 1\nclick AddCard" );
			Assert.Equal( "Dropdown 2 [Card 1 | Card 2 | Card 3]", Shown( screen, "CardDropdown" ) );
			Assert.Equal( "InputField \"\"", Shown( screen, "MainMessage" ) );
		}

		/// <summary>
		/// Selecting option 0 and then 1 reshows the new trigger from its stored values. A card the
		/// folder lacks (7005) is expected as 0/0 with delay 0.
		/// </summary>
		[Theory]
		[InlineData( "2001", "2001/2", "2" )]
		[InlineData( "7005", "0/0", "0" )]
		public void AnAddedTriggerTakesAnExistingCardAndDelay( string card, string option, string delay )
		{
			string screen = Editor( Folder(), "click AddLeftTrigger\ntype LeftTriggerCard " + card + "\ntype LeftTriggerDelay 2\nselect LeftTriggerDropdown 0\nselect LeftTriggerDropdown 1" );
			Assert.Equal( "Dropdown 1 [1002/0 | " + option + "]", Shown( screen, "LeftTriggerDropdown" ) );
			Assert.Equal( "InputField \"" + delay + "\"", Shown( screen, "LeftTriggerDelay" ) );
		}

		/// <summary>
		/// The new character comes third, after the renamed first one. Choosing it shows one blank
		/// card with the default image.
		/// </summary>
		[Fact]
		public void ANewCharacterIsAddedAndOneRenamed()
		{
			string screen = Editor( Folder(), "click NewCharacter\nselect CharacterEditorDropdown 0\ntype CharacterName Premier\nclick SaveCharacter\nselect CharacterDropdown 2" );
			Assert.Equal( "Dropdown 0 [Premier | Advisor | Character 3]", Shown( screen, "CharacterEditorDropdown" ) );
			Assert.Equal( "Dropdown 2 [Premier | Advisor | Character 3]", Shown( screen, "CharacterDropdown" ) );
			Assert.Equal( "Dropdown 0 [Card 1]", Shown( screen, "CardDropdown" ) );
			Assert.Equal( "Image DefaultCard alpha 1", Shown( screen, "CardImage" ) );
		}

		/// <summary>
		/// The search is for a new line, two spaces, the name and a space. That matches only the
		/// panel's own line, not a more deeply indented child or a longer name.
		/// </summary>
		[Theory]
		[InlineData( "select PanelDropdown 1", "StoryMenu", "CharacterEditorMenu" )]
		[InlineData( "select PanelDropdown 1\nselect PanelDropdown 0", "CharacterEditorMenu", "StoryMenu" )]
		public void ThePanelDropdownSwitchesBetweenCharactersAndStory( string commands, string shown, string hidden )
		{
			string screen = Editor( Folder(), commands );
			Assert.Contains( "\n  " + shown + " ", screen );
			Assert.DoesNotContain( "\n  " + hidden + " ", screen );
		}

		/// <summary>
		/// Card 1001 is the tree's root and 1002 its left. 1003 is that card's left and also the
		/// root's right. Substories begin with a placeholder option.
		/// </summary>
		[Fact]
		public void TheStoryPanelShowsTheTreeTriggersAndSubstories()
		{
			string screen = Editor( Folder(), "select PanelDropdown 1" );
			Assert.Equal( "Text \"1001\"", Shown( screen, "TreeLabel" ) );
			Assert.Equal( "Text \"1002\"", Shown( screen, "TreeLLabel" ) );
			Assert.Equal( "Text \"1003\"", Shown( screen, "TreeLLLabel" ) );
			Assert.Equal( "Text \"1003\"", Shown( screen, "TreeRLabel" ) );
			Assert.Equal( "Text \"2001\"", Shown( screen, "TriggerCardLabel" ) );
			Assert.Equal( "Dropdown 0 [Pick substory | 2002/3]", Shown( screen, "SubstoryDropdown" ) );
		}

		/// <summary>
		/// A list of two cards means the Advisor was chosen, and a list of three means the
		/// Minister.
		/// </summary>
		[Theory]
		[InlineData( "select SubstoryDropdown 1", "Dropdown 1 [Card 1 | Card 2]", "He has a plan." )]
		[InlineData( "click TriggerCard", "Dropdown 0 [Card 1 | Card 2]", "The advisor knocks." )]
		[InlineData( "click TreeL", "Dropdown 1 [Card 1 | Card 2 | Card 3]", "The vote is close." )]
		public void AStoryPanelCardSelectsThatCard( string commands, string cards, string message )
		{
			string screen = Editor( Folder(), "select PanelDropdown 1\n" + commands );
			Assert.Equal( cards, Shown( screen, "CardDropdown" ) );
			Assert.StartsWith( "InputField \"" + message, Shown( screen, "MainMessage" ) );
		}

		[Fact]
		public void SavingWritesTheFilesIntoTheFolderAsTheyWereRead()
		{
			string dir = Folder(), saved = Directory.CreateTempSubdirectory( "saved" ).FullName;
			Editor( dir, "type SaveField " + saved + "\nclick Save" );
			// Only .txt files in the source folder are compared, read as text.
			foreach( string file in Directory.GetFiles( dir, "*.txt" ) ) Assert.Equal( File.ReadAllText( file ), File.ReadAllText( Path.Combine( saved, Path.GetFileName( file ) ) ) );
		}

		[Fact]
		public void SavingAFolderWithoutDeathsWritesTheCardFiles()
		{
			string dir = Folder(), saved = Directory.CreateTempSubdirectory( "saved" ).FullName;
			File.Delete( Path.Combine( dir, "deaths.txt" ) );
			Assert.DoesNotContain( "Exception", Editor( dir, "type SaveField " + saved + "\nclick Save" ) );
			Assert.Equal( File.ReadAllText( Path.Combine( dir, "card_002.txt" ) ), File.ReadAllText( Path.Combine( saved, "card_002.txt" ) ) );
		}

		[Fact]
		public void AOneCharacterFolderShowsItsNameInTheCharactersPanel()
		{
			string dir = Folder();
			File.WriteAllText( Path.Combine( dir, "characters.txt" ), "Minister\n" );
			Assert.Equal( "InputField \"Minister\"", Shown( Editor( dir, "" ), "CharacterName" ) );
		}

		/// <summary>Card 1001's delayed trigger 2002/3 pointed at another card.</summary>
		static string Retarget( string dir, string card )
		{
			string file = Path.Combine( dir, "card_001.txt" );
			// Replace changes every "2002,3" in the file, not just the first.
			File.WriteAllText( file, File.ReadAllText( file ).Replace( "2002,3", card + ",3" ) );
			return dir;
		}

		/// <summary>
		/// Ten lines give a tenth character, whose files carry 010 in their names. The substory
		/// retargeted to 10001 is expected to open that character's card.
		/// </summary>
		[Fact]
		public void ASubstoryOfCharacter10SelectsItsCard()
		{
			string dir = Retarget( Folder(), "10001" );
			File.WriteAllText( Path.Combine( dir, "characters.txt" ), "Minister\nAdvisor\n3\n4\n5\n6\n7\n8\n9\nJudge\n" );
			File.WriteAllText( Path.Combine( dir, "card_010.txt" ), "1\n0,10\n0,0,0,0\n0\n0,0,0,0\n0\n\n" );
			File.WriteAllText( Path.Combine( dir, "card_text_010_EN.txt" ), "1\nOrder!\nNo\nYes\n\n" );
			Assert.Equal( "InputField \"Order!\"", Shown( Editor( dir, "select PanelDropdown 1\nselect SubstoryDropdown 1" ), "MainMessage" ) );
		}

		/// <summary>
		/// The folder has no card 2005, yet loading is expected to create one typed Substory.
		/// </summary>
		[Fact]
		public void ADelayedTriggerToACardBeyondTheFolderLoadsAsABlankSubstory()
		{
			Assert.DoesNotContain( "Exception", Editor( Retarget( Folder(), "2005" ), "" ) );
			Assert.Equal( "Substory", EditorMenu.CardAt( 2005 ).eType.ToString() );
		}

		/// <summary>
		/// Each row is a card id, its story type and its triggers joined by spaces, with an empty
		/// string for none.
		/// </summary>
		[Theory]
		[InlineData( 1001, "Substory", "2001" )]
		[InlineData( 1002, "Card", "1001" )]
		[InlineData( 1003, "Card", "1002 1001 2002" )]
		[InlineData( 2001, "Story", "" )]
		[InlineData( 2002, "Card", "1001 2001" )]
		public void EachCardGetsItsStoryTypeAndTriggers( int id, string type, string triggers )
		{
			Editor( Folder(), "" );
			Assert.Equal( type, EditorMenu.CardAt( id ).eType.ToString() );
			Assert.Equal( triggers, string.Join( " ", EditorMenu.CardAt( id ).triggers ) );
		}
	}
}
