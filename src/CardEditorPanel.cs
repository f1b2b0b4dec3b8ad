/*
 * Edits one StoryCard in a modal panel: Show stores the card, flags the story editor as showing a
 * window and copies the card's fields into the inputs and dropdowns. Card ids pack a character
 * index and a card number as character*1000 + number. Refresh unpacks them with /1000 and %1000,
 * and DidTapSave packs them again from the dropdowns. For characters above 0 the card dropdown
 * starts at card 1, so its position is offset by one there. Save writes the fields back to the
 * card and passes it to StoryEditorPanel.DidSaveCard, while Cancel only hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CardEditorPanel : aRoot<CardEditorPanel> {

	public Text cardLabel;
	public Text characterLabel;
	public InputField cardMessage;
	public InputField leftMessage;
	public Dropdown leftCharacterDropdown;
	public Dropdown leftCardDropdown;
	public InputField rightMessage;
	public Dropdown rightCharacterDropdown;
	public Dropdown rightCardDropdown;
	StoryCard card;

	public InputField[] leftFields;
	public InputField[] rightFields;

	public Toggle detailsToggle;
	public Button detailsButton;

	static public void Show (StoryCard card) {
		main.gameObject.SetActive(true);
		StoryEditorPanel.showingWindow = true;
		main.card = card;
		main.Refresh();
	}

	void Refresh () {
		// Example: id 2005 shows as "2.5" and takes its name from characters[2].
		cardLabel.text = (card.id/1000).ToString() + "." + (card.id%1000);
		characterLabel.text = StoryEditorPanel.main.characters[card.id / 1000];
		cardMessage.text = card.message;
		leftMessage.text = card.leftAnswer;
		rightMessage.text = card.rightAnswer;

		List<string> options = new List<string>();
		int i;
		for (i=0; i<StoryEditorPanel.main.characters.Count; ++i) {
			options.Add(i.ToString() + "." + StoryEditorPanel.main.characters[i]);
		}
		leftCharacterDropdown.ClearOptions();
		leftCharacterDropdown.AddOptions(options);
		leftCharacterDropdown.value = card.leftCard/1000;
		RefreshCardDropDown(leftCardDropdown, card.leftCard/1000, card.leftCard%1000);
		rightCharacterDropdown.ClearOptions();
		rightCharacterDropdown.AddOptions(options);
		rightCharacterDropdown.value = card.rightCard/1000;
		RefreshCardDropDown(rightCardDropdown, card.rightCard/1000, card.rightCard%1000);

		leftFields[3].text = card.leftInfluence[3].ToString();
		rightFields[3].text = card.rightInfluence[3].ToString();

		if (card.details != null) {
			detailsToggle.isOn = true;
			detailsButton.gameObject.SetActive(true);
		} else {
			detailsToggle.isOn = false;
			detailsButton.gameObject.SetActive(false);
		}
	}

	private void RefreshCardDropDown (Dropdown dropdown, int character, int defaultCard) {
		List<string> options = new List<string>();
		// Character 0 lists from index 0, and any other character skips index 0, so a list of 4
		// cards for character 2 shows "2.1" to "2.3".
		for (int i = (character == 0) ? 0 : 1; i<StoryEditorPanel.main.cards[character].Count; ++i) {
			options.Add(character.ToString()+"."+i);
		}
		dropdown.ClearOptions();
		dropdown.AddOptions(options);
		// Undoes the skipped first entry, so card 3 of character 2 sits at dropdown position 2.
		if (character > 0) {
			dropdown.value = defaultCard-1;
		} else {
			dropdown.value = defaultCard;
		}
	}

	public void DidChangeLeftCharacter () {
		RefreshCardDropDown(leftCardDropdown, leftCharacterDropdown.value, 0);
	}

	public void DidChangeRightCharacter () {
		RefreshCardDropDown(rightCardDropdown, rightCharacterDropdown.value, 0);
	}

	public void DidChangeDetailsToggle (bool toggle) {
		// A null details value means the card has none. An empty string marks details that are
		// switched on but not yet written. Switching on keeps any text the card already has.
		if (detailsToggle.isOn) {
			if (card.details == null) {
				card.details = string.Empty;
			}
		} else {
			card.details = null;
		}
		// Only the details button follows; the fields keep what was typed and not yet saved.
		detailsButton.gameObject.SetActive(card.details != null);
	}

	public void DidTapDetailsButton () {
		DetailsEditorPanel.Show(card.details);
	}

	static public void DidCloseCharacterCreation () {
		main.Refresh ();
	}

	static public void SaveDetails (string detailsText) {
		// Stores the text edited in the details panel on the card being shown, without its
		// trailing newlines and spaces.
		main.card.details = detailsText.TrimEnd(new char[] { '\n', '\r', ' '});
	}

	public void DidTapSave () {
		int leftCard;
		// Packs the id again, the inverse of Refresh: character 2 at dropdown position 2 gives
		// 2*1000 + 3 = 2003. For character 0 the dropdown position is the id.
		if (leftCharacterDropdown.value > 0) {
			leftCard = leftCharacterDropdown.value * 1000 + (leftCardDropdown.value+1);
		} else {
			leftCard = leftCardDropdown.value;
		}

		int rightCard;
		if (rightCharacterDropdown.value > 0) {
			rightCard = rightCharacterDropdown.value * 1000 + (rightCardDropdown.value+1);
		} else {
			rightCard = rightCardDropdown.value;
		}

		// Rejects a link to the card itself before anything on the card changes, and leaves the
		// panel open.
		if (leftCard == card.id || rightCard == card.id) {
			WarningPanel.Show("You cannot link an answer to the same card as the current one.");
			return;
		}

		card.message = cardMessage.text.TrimEnd(new char[] { '\n', '\r', ' '});
		card.leftAnswer = leftMessage.text.TrimEnd(new char[] { '\n', '\r', ' '});
		card.rightAnswer = rightMessage.text.TrimEnd(new char[] { '\n', '\r', ' '});
		card.leftCard = leftCard;
		card.rightCard = rightCard;
		Hide();
		StoryEditorPanel.DidSaveCard(card);

		int.TryParse(leftFields[3].text, out card.leftInfluence[3]);
		int.TryParse(rightFields[3].text, out card.rightInfluence[3]);
	}

	public void DidTapCancel () {
		Hide();
	}

	private void Hide () {
		gameObject.SetActive(false);
		StoryEditorPanel.showingWindow = false;
	}
}
