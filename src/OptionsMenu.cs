/*
 * Shows the music and sound settings as labels in the chosen language. Music defaults to off and
 * sound to on when no setting is stored. Refresh is static, so the labels can be updated without
 * reopening the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : aRoot<OptionsMenu> {

	public Text musicLabel;
	public Text soundLabel;

	static public void Show () {
		main.gameObject.SetActive(true);
		Refresh();
	}

	static public void Refresh () {
		if (PlayerPrefs.GetInt(aMusicController.keyMusicOn, 0) == 1) {
			main.musicLabel.text = LanguageMenu.GetMusicOnLabelText();
		} else {
			main.musicLabel.text = LanguageMenu.GetMusicOffLabelText();
		}

		if (PlayerPrefs.GetInt(aSoundController.keySoundOn, 1) == 1) {
			main.soundLabel.text = LanguageMenu.GetSoundOnLabelText();
		} else {
			main.soundLabel.text = LanguageMenu.GetSoundOffLabelText();
		}
	}

	static public void Hide () {
		main.gameObject.SetActive(false);
	}

	static public bool IsActive {
		get {
			return main.gameObject.activeSelf;
		}
	}
}
