/*
 * Shows the opening logo with menu texts in the stored language. Continue starts the music if it
 * is enabled, then opens the language menu on first launch and the intro or story list afterwards.
 */
using UnityEngine;

public class LogoMenu : aRoot<LogoMenu> {

	static public void Show () {
		main.gameObject.SetActive(true);
		LanguageMenu.RefreshMenuLanguage();
	}

	public void Continue () {
		aSoundController.PlayButtonSound();
		gameObject.SetActive(false);
		if (PlayerPrefs.GetInt(aMusicController.keyMusicOn, 0) == 1) {
			aMusicController.Play(0, 1, 1);
		}

		if (PlayerPrefs.HasKey(LanguageMenu.keyLanguage)) {
			if (PlayerPrefs.GetInt(IntroPanel.keyShownIntro, 0) == 0) {
				IntroPanel.Show();
			} else {
				StoryPanel.Show();
			}
		} else {
			SceneController.ShowLanguage();
		}
	}
}
