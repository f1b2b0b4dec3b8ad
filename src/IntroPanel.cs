/*
 * Steps through intro message objects one at a time and shows only the current one. Show records
 * in PlayerPrefs that the intro was seen, and tapping past the last message hides the panel and
 * opens StoryPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroPanel : aRoot<IntroPanel> {

	public static readonly string keyShownIntro = "qhaotplcksd";

	static public void Show () {
		main.gameObject.SetActive(true);
		main.ShowMessage(0);
		PlayerPrefs.SetInt(keyShownIntro, 1);
	}

	static public void Hide () {
		main.gameObject.SetActive(false);
	}

	public GameObject[] messages;
	private int currentMessage;

	private void ShowMessage (int index) {
		currentMessage = index;
		for (int i=0; i<messages.Length; ++i) {
			messages[i].SetActive(i == index);
		}	
	}

	public void OnTapContinue () {
		aSoundController.PlayButtonSound();
		if (currentMessage < messages.Length-1) {
			ShowMessage(currentMessage+1);
		} else {
			Hide();
			StoryPanel.Show();
		}
	}
}
