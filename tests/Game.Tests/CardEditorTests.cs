using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The card editor scene through the player, on a folder of card files made in a temp dir.</summary>
	public class CardEditorTests
	{
		static readonly string[] files =
		{
			"characters.txt", "Minister\nAdvisor\n",
			"deaths.txt", "1\nLost the vote\n\n2\nExiled\n\n",
			"card_001.txt", "1\n2,1\n10,0,0,-5\n0,1002,0\n0,0,0,0\n0,1003,0,2002,3\n\n2\n0,1\n0,0,0,0\n1,1003,0\n0,5,0,0\n0,1003,0\n\n3\n0,1\n100,-100,0,0\n0\n0,0,0,0\n0\n\n",
			"card_text_001_EN.txt", "1\nShall we pass the law?\nNo\nYes\n\n2\nThe vote is close.\\nAre you sure?\nWait\nVote\n\n3\nIt is done.\nOk\nOk\n\n",
			"card_002.txt", "1\n0,2\n0,0,0,0\n0,2002,0\n0,0,0,0\n0,1001,4\n\n2\n0,2\n0,0,-10,0\n2\n0,0,0,20\n0,1003,5\n\n",
			"card_text_002_EN.txt", "1\nThe advisor knocks.\nSend away\nLet in\n\n2\nHe has a plan.\nNo\nTell me\n\n",
		};

		/// <summary>The card files above and 1.png, a PNG header of 40x30, in a new folder.</summary>
		static string Folder()
		{
			string dir = Directory.CreateTempSubdirectory( "cards" ).FullName;
			for( int i = 0; i < files.Length; i += 2 ) File.WriteAllText( Path.Combine( dir, files[i] ), files[i + 1] );
			File.WriteAllBytes( Path.Combine( dir, "1.png" ), new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 40, 0, 0, 0, 30, 8, 2, 0, 0, 0 } );
			return dir;
		}

		/// <summary>Loads the folder, runs the commands, then shows the screen.</summary>
		static string Editor( string dir, string commands )
		{
			return Run.Scene( "card-editor", "type LoadField " + dir + "\nclick Load\n" + commands + "\nshow\n" );
		}

		/// <summary>What the last shown object of that name shows.</summary>
		static string Shown( string screen, string name )
		{
			MatchCollection found = Regex.Matches( screen, "^ *" + name + @" \(.*?\) (.*)$", RegexOptions.Multiline );
			return found[found.Count - 1].Groups[1].Value;
		}

		[Fact]
		public void LoadingShowsTheFirstCardAndAMissingFolderChangesNothing()
		{
			string screen = Editor( Folder(), "type LoadField /no/such/folder\nclick Load" );
			Assert.Equal( "Dropdown 0 [Minister | Advisor]", Shown( screen, "CharacterDropdown" ) );
			Assert.Equal( "Dropdown 0 [Card 1 | Card 2 | Card 3]", Shown( screen, "CardDropdown" ) );
			Assert.Equal( "Image 40x30 alpha 1", Shown( screen, "CardImage" ) );
			Assert.Equal( "InputField \"Shall we pass the law?\"", Shown( screen, "MainMessage" ) );
			Assert.DoesNotContain( "Exception", screen );
		}

		[Fact]
		public void ChoosingACharacterAndCardShowsItsTextsInfluencesDeathsAndTriggers()
		{
			string screen = Editor( Folder(), "select CharacterDropdown 1\nselect CardDropdown 1" );
			Assert.Equal( "Image DefaultCard alpha 1", Shown( screen, "CardImage" ) );
			Assert.Equal( "InputField \"He has a plan.\"", Shown( screen, "MainMessage" ) );
			Assert.Equal( "InputField \"Tell me\"", Shown( screen, "RightMessage" ) );
			Assert.Equal( "InputField \"-10\"", Shown( screen, "LeftInfo3" ) );
			Assert.Equal( "InputField \"20\"", Shown( screen, "RightInfo4" ) );
			Assert.Equal( "InputField \"2\"", Shown( screen, "LeftDeath" ) );
			Assert.Equal( "Dropdown 0 [1003/5]", Shown( screen, "RightTriggerDropdown" ) );
		}

		[Fact]
		public void PlusAndMinusChangeAnInfluenceBy5WithinPlusMinus100()
		{
			string screen = Editor( Folder(), "select CardDropdown 2\nclick LeftPlus1\nclick LeftMinus2\nclick RightPlus3\nclick RightMinus4\nclick RightMinus4" );
			Assert.Equal( "InputField \"100\"", Shown( screen, "LeftInfo1" ) );
			Assert.Equal( "InputField \"-100\"", Shown( screen, "LeftInfo2" ) );
			Assert.Equal( "InputField \"5\"", Shown( screen, "RightInfo3" ) );
			Assert.Equal( "InputField \"-10\"", Shown( screen, "RightInfo4" ) );
		}

		[Fact]
		public void SavingTheCardKeepsTypedTextsAndNumbers()
		{
			string screen = Editor( Folder(), "type MainMessage Pass it now?\ntype LeftInfo1 30\ntype RightDeath 2\nclick SaveCard\nselect CardDropdown 1\nselect CardDropdown 0" );
			Assert.Equal( "InputField \"Pass it now?\"", Shown( screen, "MainMessage" ) );
			Assert.Equal( "InputField \"30\"", Shown( screen, "LeftInfo1" ) );
			Assert.Equal( "InputField \"2\"", Shown( screen, "RightDeath" ) );
		}

		[Fact]
		public void AddingACardToTheSecondCharacterSelectsIt()
		{
			string screen = Editor( Folder(), "select CharacterDropdown 1\nclick AddCard" );
			Assert.Equal( "Dropdown 2 [Card 1 | Card 2 | Card 3]", Shown( screen, "CardDropdown" ) );
			Assert.Equal( "InputField \"\"", Shown( screen, "MainMessage" ) );
		}

		[Theory]
		[InlineData( "2001", "2001/2", "2" )]
		[InlineData( "7005", "0/0", "0" )]
		public void AnAddedTriggerTakesAnExistingCardAndDelay( string card, string option, string delay )
		{
			string screen = Editor( Folder(), "click AddLeftTrigger\ntype LeftTriggerCard " + card + "\ntype LeftTriggerDelay 2\nselect LeftTriggerDropdown 0\nselect LeftTriggerDropdown 1" );
			Assert.Equal( "Dropdown 1 [1002/0 | " + option + "]", Shown( screen, "LeftTriggerDropdown" ) );
			Assert.Equal( "InputField \"" + delay + "\"", Shown( screen, "LeftTriggerDelay" ) );
		}

		[Fact]
		public void ANewCharacterIsAddedAndOneRenamed()
		{
			string screen = Editor( Folder(), "click NewCharacter\nselect CharacterEditorDropdown 0\ntype CharacterName Premier\nclick SaveCharacter\nselect CharacterDropdown 2" );
			Assert.Equal( "Dropdown 0 [Premier | Advisor | Character 3]", Shown( screen, "CharacterEditorDropdown" ) );
			Assert.Equal( "Dropdown 2 [Premier | Advisor | Character 3]", Shown( screen, "CharacterDropdown" ) );
			Assert.Equal( "Dropdown 0 [Card 1]", Shown( screen, "CardDropdown" ) );
		}

		[Theory]
		[InlineData( "select PanelDropdown 1", "StoryMenu", "CharacterEditorMenu" )]
		[InlineData( "select PanelDropdown 1\nselect PanelDropdown 0", "CharacterEditorMenu", "StoryMenu" )]
		public void ThePanelDropdownSwitchesBetweenCharactersAndStory( string commands, string shown, string hidden )
		{
			string screen = Editor( Folder(), commands );
			Assert.Contains( "\n  " + shown + " ", screen );
			Assert.DoesNotContain( "\n  " + hidden + " ", screen );
		}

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
			for( int i = 0; i < files.Length; i += 2 ) Assert.Equal( files[i + 1], File.ReadAllText( Path.Combine( saved, files[i] ) ) );
		}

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
