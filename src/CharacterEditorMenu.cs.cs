/*
 * Unity panel that edits the shared character name list at aRoot<EditorMenu>.main.characters;
 * currentCharacter tracks the selected index, and each change rebuilds this dropdown and the
 * editor's dropdowns so they show the same names.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterEditorMenu : aRoot<CharacterEditorMenu> {
	public Dropdown characterDropdown;
	public InputField characterNameField;

	private int currentCharacter;

	void Start(){
		gameObject.SetActive (false);
	}

	public void ResetCharcterDropdown(){
		// Resets to index 1, the second entry, not the first.
		currentCharacter = 1;
		RefreshCharacterDropDown ();
	}

	public void RefreshCharacterDropDown(){
		characterDropdown.ClearOptions ();
		characterDropdown.AddOptions (aRoot<EditorMenu>.main.characters);
		characterDropdown.value = currentCharacter;
	}

	public void TapToSelectCharacter(){
		currentCharacter = characterDropdown.value;
		characterNameField.text = aRoot<EditorMenu>.main.characters [currentCharacter];
	}

	public void TapToCreateNewCharacter(){
		// The number comes from the count before adding, so three names give "Character 4".
		aRoot<EditorMenu>.main.characters.Add ("Character " + (aRoot<EditorMenu>.main.characters.Count + 1));
		aRoot<EditorMenu>.main.RefreshDropdowns ();

		RefreshCharacterDropDown ();
		// Set after the rebuild so the selection lands on the newly added last entry.
		currentCharacter = aRoot<EditorMenu>.main.characters.Count - 1;
		characterDropdown.value = currentCharacter;
		aRoot<EditorMenu>.main.AddCharacter ();
	}


	public void TapToSaveCharacter(){
		// Renames the entry at the tracked index in place.
		aRoot<EditorMenu>.main.characters[currentCharacter] = characterNameField.text;
		aRoot<EditorMenu>.main.RefreshDropdowns ();
		RefreshCharacterDropDown ();
	}

}
