/*
 * Adds cards: Show fills a dropdown with "index. name" entries and shows the chosen character's
 * card count, and Create appends a blank card to that character's row of
 * StoryEditorPanel.main.cards. Close hides the dialog and has StoryEditorPanel redraw, so new
 * cards show on the board only then.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class NewCardPanel : aRoot<NewCardPanel>
{
	public Dropdown characterDropdown;
	public Text cardCountLabel;

	private int currentCharacter;

	public static void Show ()
	{
		main.gameObject.SetActive (true);
		StoryEditorPanel.showingWindow = true;

		List<string> characterList = new List<string> ();
		for (int a = 0; a < StoryEditorPanel.main.characters.Count; a++) {
			characterList.Add (a + ". " + StoryEditorPanel.main.characters [a]);
		}

		main.characterDropdown.ClearOptions ();
		main.characterDropdown.AddOptions (characterList);
		main.characterDropdown.value = main.currentCharacter;
		// Count - 1 leaves out each row's placeholder at slot 0.
		main.cardCountLabel.text = "Current card count: " + (StoryEditorPanel.main.cards [main.currentCharacter].Count - 1);
	}

	void Hide ()
	{
		main.gameObject.SetActive (false);
		StoryEditorPanel.showingWindow = false;
	}

	public void DidSelectCharacter ()
	{
		currentCharacter = characterDropdown.value;
		cardCountLabel.text = "Current card count: " + (StoryEditorPanel.main.cards [currentCharacter].Count - 1);
	}

	public void DidTapClose ()
	{
		Hide ();
		StoryEditorPanel.DidCloseNewCardPanel ();
	}

	public void DidTapCreate ()
	{
		// The next slot becomes the card number: a row with the placeholder and three cards gives
		// id character * 1000 + 4.
		StoryCard card = StoryCard.Create (currentCharacter, StoryEditorPanel.main.cards [currentCharacter].Count);
		StoryEditorPanel.main.cards [currentCharacter].Add (card);

		cardCountLabel.text = "Current card count: " + (StoryEditorPanel.main.cards [currentCharacter].Count - 1);
	}
}
