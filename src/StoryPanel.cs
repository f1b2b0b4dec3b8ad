/*
 * Lists stories as buttons, and a story is open when its index is below initialStories plus the
 * completed count read from PlayerPrefs. Tapping a button selects it and swaps the select image
 * for the continue button if the story is open, or for the wait image if it is not. Tapping again
 * clears the selection and swaps back. Each swap is a chain of scale animations. Select loads the
 * chosen story into the deck and begins play.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryPanel : aRoot<StoryPanel> {

	const int initialStories = 2;
	static public readonly string keyStoriesCompleted = "ygajhcpokjf";

	static public void Show () {
		main.gameObject.SetActive(true);
		main.currentSelection = -1;
		main.Refresh();
		main.selectImage.transform.localScale = Vector3.one;
		main.continueButton.transform.localScale = Vector3.zero;
	}

	public Button continueButton;
	public Image selectImage;
	public Image waitImage;
	public Button[] buttons;
	int currentSelection = -1;
	bool goSelection;

	public void DidTapButton (int index) {
		aSoundController.PlayButtonSound();
		// While something is selected, any tap only deselects, whichever button it is.
		if (currentSelection == -1) {
			int storiesCompleted = PlayerPrefs.GetInt(keyStoriesCompleted, 0);
			// With one story completed, indexes 0 to 2 are open.
			if (index < storiesCompleted + initialStories) {
				currentSelection = index;
				ShowContinueButton();
				goSelection = true;
			} else {
				currentSelection = index;
				ShowWaitButton();
				goSelection = false;
			}
		} else {
			currentSelection = -1;
			if (goSelection) {
				HideContinueButton();
			} else {
				HideWaitButton();
			}
		}

		Refresh();
	}

	void Refresh () {
		int storiesCompleted = PlayerPrefs.GetInt(keyStoriesCompleted, 0);
		for (int i=0; i<buttons.Length; ++i) {
			// The selected button is fully opaque; with nothing selected, every open button is.
			// All other buttons are half transparent.
			if (i == currentSelection || currentSelection == -1 && i < storiesCompleted + initialStories) {
				buttons[i].image.color = Color.white;
			} else {
				buttons[i].image.color = new Color(1, 1, 1, 0.5f);	
			}
		}
	}

	void ShowContinueButton () {
		ClearTransitions();
		// The select image is shrunk first only if it is visible; otherwise the second step runs
		// at once.
		if (selectImage.transform.localScale.x > 0) {
			ScaleTo(selectImage.transform, Vector3.zero).In(0.1f).EndWith(ShowContinueButton2);
		} else {
			ShowContinueButton2();
		}
	}

	void ShowContinueButton2 () {
		continueButton.interactable = true;
		ScaleTo(continueButton.transform, Vector3.one).In(0.1f);
	}

	void ShowWaitButton () {
		ClearTransitions();
		if (selectImage.transform.localScale.x > 0) {
			ScaleTo(selectImage.transform, Vector3.zero).In(0.1f).EndWith(ShowWaitButton2);
		} else {
			ShowWaitButton2();
		}
	}

	void ShowWaitButton2 () {
		ScaleTo(waitImage.transform, Vector3.one).In(0.1f);
	}

	void HideContinueButton () {
		ClearTransitions();
		// The button is made non-interactive at once, so it cannot be tapped while it shrinks.
		continueButton.interactable = false;
		if (continueButton.transform.localScale.x > 0) {
			ScaleTo(continueButton.transform, Vector3.zero).In(0.1f).EndWith(HideContinueButton2);
		} else {
			HideContinueButton2();
		}
	}

	void HideContinueButton2 () {
		ScaleTo(selectImage.transform, Vector3.one).In(0.1f);
		Refresh();
	}

	void HideWaitButton () {
		ClearTransitions();
		if (waitImage.transform.localScale.x > 0) {
			ScaleTo(waitImage.transform, Vector3.zero).In(0.1f).EndWith(HideWaitButton2);
		} else {
			HideWaitButton2();
		}
	}

	void HideWaitButton2 () {
		ScaleTo(selectImage.transform, Vector3.one).In(0.1f);
		Refresh();
	}	

	public void DidTapSelect () {
		aSoundController.PlayButtonSound();
		gameObject.SetActive(false);
		DeckScript.ReadInfo(currentSelection);		
		SceneController.main.Begin();
	}
}
