// The scene built in code, as Unity's scene file would hold it.
using UnityEngine;
using UnityEngine.UI;
using static Player.Scene;

namespace Player
{
	/// <summary>
	/// Builds the story editor: the card tree view, its toolbar, card and line prefabs, and the
	/// dialog panels it opens.
	/// </summary>
	public static class StoryEditorScene
	{
		/// <summary>
		/// Only the editor and its toolbar start active. Every dialog panel is created inactive at
		/// the centre under the root, so none of its controls can be found or clicked until
		/// something activates it.
		/// </summary>
		public static void Build()
		{
			// A new launch: no window is open yet (the flag is static and would outlive an earlier run).
			StoryEditorPanel.showingWindow = false;
			// One world unit a pixel, centred on the screen: a card's x is its offset from the centre, as its drag assumes.
			Add<Camera>( "Main Camera" ).orthographicSize = Screen.height / 2f;
			StoryEditorPanel editor = Add<StoryEditorPanel>( "StoryEditor" );
			Transform e = editor.transform;
			( (RectTransform) e ).sizeDelta = new Vector2( Screen.width, Screen.height );
			editor.cardPanelScroll = Add<ScrollRect>( "CardScroll", e );
			// Content sits inside the scroll view and is what the editor is given as the scroll
			// content.
			editor.scrollContent = (RectTransform) Scene.Object( "Content", editor.cardPanelScroll.transform ).transform;
			// Seven unlabeled toolbar buttons along y = -900, from x = -450 to 450 in steps of
			// 150.
			Button( "FirstCard", e, editor.DidTapFirstCard, -450, -900 );
			Button( "NewCharacter", e, editor.DidTapNewCharacter, -300, -900 );
			Button( "EditCharacter", e, editor.DidTapEditCharacter, -150, -900 );
			Button( "NewCard", e, editor.DidTapNewCard, 0, -900 );
			Button( "Save", e, editor.DidTapSaveInfo, 150, -900 );
			Button( "Load", e, editor.DidTapLoadInfo, 300, -900 );
			Button( "Path", e, editor.DidTapSelectPath, 450, -900 );

			// Prefabs: active themselves, under an inactive holder.
			Transform templates = Scene.Object( "Templates", null, 0, 0, false ).transform;
			// The card is created with no handler; DidTap is added once the StoryEditorCard exists
			// to supply it.
			Button cardButton = Button( "Card", templates, null );
			StoryEditorCard card = cardButton.gameObject.AddComponent<StoryEditorCard>();
			cardButton.onClick.AddListener( card.DidTap );
			editor.editorCardPrefab = card;
			( (RectTransform) card.transform ).sizeDelta = new Vector2( 100, 50 );
			// The collider matches the card's 100 x 50 size, with zero depth.
			card.gameObject.AddComponent<BoxCollider>().size = new Vector3( 100, 50, 0 );
			card.cardImage = cardButton.image;
			// The character and card numbers sit 10 to the left and 10 to the right of the card's
			// centre.
			card.characterLabel = Label( "CharacterNumber", card.transform, "", -10 );
			card.cardLabel = Label( "CardNumber", card.transform, "", 10 );
			// The three line prefabs share the inactive holder with the card prefab.
			editor.leftLinePrefab = Add<LineScript>( "LeftLine", templates );
			editor.rightLinePrefab = Add<LineScript>( "RightLine", templates );
			editor.straightLinePrefab = Add<LineScript>( "StraightLine", templates );

			CardEditorPanel cardEditor = Add<CardEditorPanel>( "CardEditorPanel", null, 0, 0, false );
			Transform c = cardEditor.transform;
			cardEditor.cardLabel = Label( "CardId", c );
			cardEditor.characterLabel = Label( "CardCharacter", c );
			cardEditor.cardMessage = Field( "Message", c, null );
			cardEditor.leftMessage = Field( "LeftAnswer", c, null );
			// The character dropdowns ignore the index and call their handlers. The card dropdowns
			// get no handler.
			cardEditor.leftCharacterDropdown = Dropdown( "LeftCharacter", c, v => cardEditor.DidChangeLeftCharacter() );
			cardEditor.leftCardDropdown = Dropdown( "LeftCard", c, null );
			cardEditor.leftFields = Fields( "Left", c );
			cardEditor.rightMessage = Field( "RightAnswer", c, null );
			cardEditor.rightCharacterDropdown = Dropdown( "RightCharacter", c, v => cardEditor.DidChangeRightCharacter() );
			cardEditor.rightCardDropdown = Dropdown( "RightCard", c, null );
			cardEditor.rightFields = Fields( "Right", c );
			// The toggle's handler receives the new bool directly.
			cardEditor.detailsToggle = Toggle( "Details", c, cardEditor.DidChangeDetailsToggle );
			cardEditor.detailsButton = Button( "EditDetails", c, cardEditor.DidTapDetailsButton );
			Button( "SaveCard", c, cardEditor.DidTapSave );
			Button( "CancelCard", c, cardEditor.DidTapCancel );

			// Each panel below follows the same pattern: its fields and labels, then a confirm
			// button and a cancel or close button.
			CharacterEditorPanel newCharacter = Add<CharacterEditorPanel>( "CharacterEditorPanel", null, 0, 0, false );
			newCharacter.characterField = Field( "CharacterName", newCharacter.transform, null );
			Button( "SaveCharacter", newCharacter.transform, newCharacter.DidTapSave );
			Button( "CancelCharacter", newCharacter.transform, newCharacter.DidTapCancel );

			EditCharacterPanel rename = Add<EditCharacterPanel>( "EditCharacterPanel", null, 0, 0, false );
			rename.characterDropdown = Dropdown( "RenameCharacter", rename.transform, v => rename.DidSelectCharacter() );
			rename.characterName = Field( "NewName", rename.transform, null );
			Button( "SaveName", rename.transform, rename.DidTapSave );
			Button( "CloseRename", rename.transform, rename.DidTapClose );

			NewCardPanel newCard = Add<NewCardPanel>( "NewCardPanel", null, 0, 0, false );
			newCard.characterDropdown = Dropdown( "CardsOf", newCard.transform, v => newCard.DidSelectCharacter() );
			newCard.cardCountLabel = Label( "CardCount", newCard.transform );
			Button( "CreateCard", newCard.transform, newCard.DidTapCreate );
			Button( "CloseNewCard", newCard.transform, newCard.DidTapClose );

			DetailsEditorPanel details = Add<DetailsEditorPanel>( "DetailsEditorPanel", null, 0, 0, false );
			details.detailsField = Field( "DetailsText", details.transform, null );
			Button( "SaveDetails", details.transform, details.DidTapSave );
			Button( "CancelDetails", details.transform, details.DidTapCancel );

			// The hover panel has labels only and no buttons.
			HoverPanel hover = Add<HoverPanel>( "HoverPanel", null, 0, 0, false );
			hover.characterLabel = Label( "HoverCharacter", hover.transform );
			hover.messageLabel = Label( "HoverMessage", hover.transform );
			hover.leftAnswerLabel = Label( "HoverLeft", hover.transform );
			hover.rightAnswerLabel = Label( "HoverRight", hover.transform );

			PathPanel path = Add<PathPanel>( "PathPanel", null, 0, 0, false );
			path.pathField = Field( "Folder", path.transform, null );
			Button( "SavePath", path.transform, path.OnTapSave );
			Button( "CancelPath", path.transform, path.OnTapCancel );

			SaveConfirmPanel save = Add<SaveConfirmPanel>( "SaveConfirmPanel", null, 0, 0, false );
			save.label = Label( "SaveQuestion", save.transform );
			Button( "OkSave", save.transform, save.DidTapOk );
			Button( "CancelSave", save.transform, save.DidTapCancel );

			LoadConfirmPanel load = Add<LoadConfirmPanel>( "LoadConfirmPanel", null, 0, 0, false );
			load.label = Label( "LoadQuestion", load.transform );
			Button( "OkLoad", load.transform, load.DidTapOk );
			Button( "CancelLoad", load.transform, load.DidTapCancel );

			// The warning panel has a single button, which dismisses it through DidTapOk.
			WarningPanel warning = Add<WarningPanel>( "WarningPanel", null, 0, 0, false );
			warning.label = Label( "Warning", warning.transform );
			Button( "CloseWarning", warning.transform, warning.DidTapOk );
		}

		/// <summary>The four influence fields of an answer; the last is its weeks.</summary>
		static InputField[] Fields( string side, Transform parent )
		{
			InputField[] fields = new InputField[4];
			// Names come out as LeftInfluence0, LeftInfluence1, LeftInfluence2 and LeftWeeks; the
			// same pattern applies to Right.
			for( int i = 0; i < 4; i++ ) fields[i] = Field( side + ( i < 3 ? "Influence" + i : "Weeks" ), parent, null );
			return fields;
		}
	}
}
