/*
 * Shows a tip screen with a blinking "Loading..." label. Init must run first to split the tips
 * file into lines. Show then opens a tip panel by index, or picks a random tip line. Blink toggles
 * the label through timed callbacks and finally changes its text to "Tap to continue".
 */
using UnityEngine;
using UnityEngine.UI;

public class TipMenu : aRoot<TipMenu> {

	public Text tipLabel;
	public Text continueLabel;

	public TextAsset tipsTextFile;

	string[] tipMessages;

	static public void Init () {
		main.tipMessages = main.tipsTextFile.text.Replace("\r", string.Empty).Split(new string[] { "\n" }, System.StringSplitOptions.None);
	}

	public RectTransform[] tipPanels;

	private void HidePanels () {
		foreach (RectTransform rect in tipPanels) {
			rect.gameObject.SetActive(false);
		}
	 }

	static public void Show () {
		main.Show(0);
	}

	private void Show (int index = -1) {
		HidePanels();
		if (index >= 0 && index < main.tipPanels.Length) {
			main.tipLabel.text = string.Empty;
			main.tipPanels[index].gameObject.SetActive(true);
		} else {
			// Any other index shows a random tip text with no panel.
			main.tipLabel.text = main.tipMessages[Random.Range(0, main.tipMessages.Length)];
		}
		main.gameObject.SetActive(true);
		main.continueLabel.gameObject.SetActive(false);
		main.continueLabel.text = "Loading...";
		main.Blink(10);
	}

	

	private void Blink (int count) {
		// Starting from 10, the label is hidden on even counts for 0.1 s and shown on odd counts
		// for 0.2 s. It therefore flashes five times and ends visible after about 1.5 s.
		if (count == 0) {
			DidFinishLoading();
		} else if (count % 2 == 0) {
			continueLabel.gameObject.SetActive(false);
			Callback(Blink, count - 1).After(0.1f);
		} else {
			continueLabel.gameObject.SetActive(true);
			Callback(Blink, count - 1).After(0.2f);
		}
	}

	private void DidFinishLoading () {
		continueLabel.text = "Tap to continue";
	}

	public void Continue () {
		gameObject.SetActive(false);
		SceneController.DidFinishTips();
	}
}
