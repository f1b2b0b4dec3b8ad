/*
 * Adds a named character to the story editor by appending the name to the character list and a new
 * card list holding StoryCard.empty, so both lists stay the same length.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CharacterEditorPanel : aRoot<CharacterEditorPanel> {

	public InputField characterField;

	static public void Show () {
		main.gameObject.SetActive(true);
		StoryEditorPanel.showingWindow = true;
		main.characterField.text = string.Empty;
	}

	private void Hide () {
		gameObject.SetActive(false);
		StoryEditorPanel.showingWindow = false;
	}

	public void DidTapCancel () {
		Hide();
	}

	public void DidTapSave () {
		// An empty name is ignored and the panel stays open.
		if (characterField.text.Length > 0) {
			StoryEditorPanel.main.characters.Add(characterField.text);

			StoryEditorPanel.main.cards.Add(new List<StoryCard>() { StoryCard.empty });

			Hide();
		}
	}
}
