/*
 * Renames characters: Show opens the dialog, sets StoryEditorPanel.showingWindow and fills a
 * dropdown with "index. name" entries from StoryEditorPanel.main.characters. Picking an entry
 * loads its name into the field; Save writes it back and rebuilds the dropdown, and Close hides
 * the dialog and has StoryEditorPanel redraw the board.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class EditCharacterPanel : aRoot<EditCharacterPanel>
{
	public Dropdown characterDropdown;
	public InputField characterName;

	/// <summary>
	/// Kept between openings, so the dialog reopens on the last chosen character.
	/// </summary>
	private int currentCharacter;

	public static void Show ()
	{
		main.gameObject.SetActive (true);
		StoryEditorPanel.showingWindow = true;
		main.Refresh ();
	}

	void Hide ()
	{
		main.gameObject.SetActive (false);
		StoryEditorPanel.showingWindow = false;
	}

	void Refresh ()
	{
		List<string> characterList = new List<string> ();

		for (int a = 0; a < StoryEditorPanel.main.characters.Count; a++) {
			characterList.Add (a + ". " + StoryEditorPanel.main.characters [a]);
		}

		main.characterDropdown.ClearOptions ();
		main.characterDropdown.AddOptions (characterList);
		main.characterDropdown.value = main.currentCharacter;
		main.characterName.text = StoryEditorPanel.main.characters [main.currentCharacter];
	}

	public void DidSelectCharacter ()
	{
		currentCharacter = characterDropdown.value;
		characterName.text = StoryEditorPanel.main.characters [currentCharacter];
	}

	public void DidTapClose ()
	{
		Hide ();
		StoryEditorPanel.DidCloseNewCardPanel ();
	}

	public void DidTapSave ()
	{
		StoryEditorPanel.main.characters [currentCharacter] = characterName.text;
		Refresh ();
	}
}
