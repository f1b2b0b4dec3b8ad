// The card editor scene (EditorMenu), built in code as Unity's scene file would hold it: the folder
// fields, the selected card's fields, then the characters panel and the story panel (both start
// active, their Start hides them until a folder is loaded).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Player.Scene;

namespace Player
{
	public static class CardEditorScene
	{
		/// <summary>
		/// Every control is wired straight to an EditorMenu, CharacterEditorMenu or StoryMenu
		/// method. Program.Run keeps the scene root inactive during the build, so these components
		/// see their fields already filled when the root is switched on.
		/// </summary>
		public static void Build()
		{
			EditorMenu menu = Add<EditorMenu>( "EditorMenu" );
			menu.deaths = new string[0];
			Transform m = menu.transform;
			menu.loadField = Field( "LoadField", m, null, -300, 900 );
			Button( "Load", m, menu.TapToLoadInfo, 0, 900, "Load" );
			menu.saveField = Field( "SaveField", m, null, -300, 850 );
			menu.saveInfoButton = Button( "Save", m, menu.TapToSaveInfo, 0, 850, "Save" );
			menu.reloadImagesButton = Button( "ReloadImages", m, menu.TapToReloadImages, 200, 900, "Reload images" );
			// The lambda ignores the new index and reads menu.rightPanelDropdown only when it
			// fires, after the field is assigned, so it can pass the dropdown itself even though
			// it is made first. The character, card and trigger dropdowns below follow the same
			// pattern.
			menu.rightPanelDropdown = Dropdown( "PanelDropdown", m, v => menu.TapToSwitchPanels( menu.rightPanelDropdown ), 300, 850 );
			// Option 0 is Characters and option 1 is Story, so value 1 means Story.
			menu.rightPanelDropdown.AddOptions( new List<string> { "Characters", "Story" } );
			// Save, Reload images and the panel switch start inactive. Program's Find skips
			// inactive objects, so clicking them fails while they stay that way.
			foreach( Component hidden in new Component[] { menu.saveInfoButton, menu.reloadImagesButton, menu.rightPanelDropdown } ) hidden.gameObject.SetActive( false );
			menu.characterDropdown = Dropdown( "CharacterDropdown", m, v => menu.TapToSelectCharacter( menu.characterDropdown ), -400, 800 );
			menu.cardDropdown = Dropdown( "CardDropdown", m, v => menu.TapToSelectCard( menu.cardDropdown ), -200, 800 );
			Button( "AddCard", m, menu.TapToAddCard, 0, 800, "Add card" );
			menu.cardImage = Add<Image>( "CardImage", m, -300, 700 );
			menu.defaultCardSprite = Sprite( "DefaultCard", 200, 200 );
			menu.mainMessage = Field( "MainMessage", m, null, -300, 600 );
			menu.leftMessage = Field( "LeftMessage", m, null, -400, 550 );
			menu.rightMessage = Field( "RightMessage", m, null, -200, 550 );
			menu.leftInfo = new InputField[4];
			menu.rightInfo = new InputField[4];
			// Four rows of influence fields at y = 500, 450, 400, 350, each field with a plus and
			// a minus button beside it.
			for( int i = 0; i < 4; i++ )
			{
				// n is a fresh copy on each pass, so every lambda keeps its own value from 1 to 4;
				// LeftMinus3, for example, calls TapToAdjustLeftInfluence(-3).
				int n = i + 1;
				float y = 500 - 50 * i;
				menu.leftInfo[i] = Field( "LeftInfo" + n, m, null, -500, y );
				Button( "LeftPlus" + n, m, () => menu.TapToAdjustLeftInfluence( n ), -440, y );
				Button( "LeftMinus" + n, m, () => menu.TapToAdjustLeftInfluence( -n ), -400, y );
				menu.rightInfo[i] = Field( "RightInfo" + n, m, null, -300, y );
				Button( "RightPlus" + n, m, () => menu.TapToAdjustRightInfluence( n ), -240, y );
				Button( "RightMinus" + n, m, () => menu.TapToAdjustRightInfluence( -n ), -200, y );
			}
			menu.leftDeath = Field( "LeftDeath", m, null, -500, 300 );
			menu.rightDeath = Field( "RightDeath", m, null, -300, 300 );
			menu.leftTriggerDropdown = Dropdown( "LeftTriggerDropdown", m, v => menu.TapToChangeLeftTrigger( menu.leftTriggerDropdown ), -500, 250 );
			// Both trigger fields report to one handler that takes no text; the edited string is
			// dropped.
			menu.leftTriggerCard = Field( "LeftTriggerCard", m, s => menu.OnEndLeftTriggerEdit(), -500, 200 );
			menu.leftTriggerDelay = Field( "LeftTriggerDelay", m, s => menu.OnEndLeftTriggerEdit(), -440, 200 );
			Button( "AddLeftTrigger", m, menu.TapToAddLeftTrigger, -500, 150, "Add trigger" );
			menu.rightTriggerDropdown = Dropdown( "RightTriggerDropdown", m, v => menu.TapToChangeRightTrigger( menu.rightTriggerDropdown ), -300, 250 );
			menu.rightTriggerCard = Field( "RightTriggerCard", m, s => menu.OnEndRightTriggerEdit(), -300, 200 );
			menu.rightTriggerDelay = Field( "RightTriggerDelay", m, s => menu.OnEndRightTriggerEdit(), -240, 200 );
			Button( "AddRightTrigger", m, menu.TapToAddRightTrigger, -300, 150, "Add trigger" );
			Button( "SaveCard", m, menu.TapToSaveCard, -400, 100, "Save card" );

			// A null parent puts this under the scene root, and its controls sit at offsets from
			// (300, 700).
			CharacterEditorMenu people = Add<CharacterEditorMenu>( "CharacterEditorMenu", null, 300, 700 );
			Transform p = people.transform;
			people.characterDropdown = Dropdown( "CharacterEditorDropdown", p, v => people.TapToSelectCharacter(), 0, 0 );
			people.characterNameField = Field( "CharacterName", p, null, 0, -50 );
			Button( "NewCharacter", p, people.TapToCreateNewCharacter, 0, -100, "New" );
			Button( "SaveCharacter", p, people.TapToSaveCharacter, 100, -100, "Save" );

			// Placed at the same spot as the characters panel, so the two overlap.
			StoryMenu story = Add<StoryMenu>( "StoryMenu", null, 300, 700 );
			story.substoryDropdown = Dropdown( "SubstoryDropdown", story.transform, v => story.TapToSelectSubstory( story.substoryDropdown ), 0, 0 );
			story.triggerCards = new EditorTreeCard[6];
			// Six cards in a row at x = -250, -150, -50, 50, 150, 250, all named TriggerCard. A
			// command must use TriggerCard#k to reach any card after the first.
			for( int i = 0; i < story.triggerCards.Length; i++ ) story.triggerCards[i] = TreeCard( story, "TriggerCard", story.transform, -250 + 100 * i, -100, 0 );
			// Depth 3 gives 1 + 2 + 4 + 8 = 15 cards: Tree, TreeL, TreeR, TreeLL and so on.
			story.card = TreeCard( story, "Tree", story.transform, 0, -250, 3 );
		}

		/// <summary>An EditorTreeCard whose button selects its card, with depth levels of children under it.</summary>
		static EditorTreeCard TreeCard( StoryMenu story, string name, Transform parent, float x, float y, int depth )
		{
			// Made with no handler and an empty label. The select listener is added once the
			// EditorTreeCard exists, because the lambda needs that card.
			Button button = Button( name, parent, null, x, y, "" );
			EditorTreeCard card = button.gameObject.AddComponent<EditorTreeCard>();
			card.button = button;
			button.onClick.AddListener( () => story.TapToSelectCard( card ) );
			// Children sit 150 below their parent, spread by 40 times the remaining depth: ±120
			// under the top card, then ±80, then ±40, each relative to its own parent. Depth 0
			// ends the recursion.
			if( depth > 0 )
			{
				card.leftCard = TreeCard( story, name + "L", card.transform, -40 * depth, -150, depth - 1 );
				card.rightCard = TreeCard( story, name + "R", card.transform, 40 * depth, -150, depth - 1 );
			}
			return card;
		}
	}
}
