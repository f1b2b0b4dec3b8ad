/*
 * Lets the player pick a country and a language, both kept in PlayerPrefs, and applies the
 * language to menu texts and story images. The countries asset holds five lines per country: the
 * first is the button label, and GetLink returns the others by offset. Country and language start
 * unset (-1). The language buttons appear only once a country is chosen, and the continue button
 * only once a language is chosen. RefreshMenuLanguage splits the chosen label asset into blocks
 * and caches some of them for other menus to read through the getters.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageMenu : aRoot<LanguageMenu> {

	public const string keyLanguage = "bshwuskp";
	public const string keyCountry = "mapokwdrs";


	public Text[] countryButtonLabels;

	public TextAsset countriesInfo;

	public Button[] languageButtons;
	public TextAsset[] menuLabelsInfo;
	public Text[] menuLabels;
	public Text[] continueLabels;

	public Button continueButton;

	public Image[] storyImages;
	public Sprite[] StorySprites_en;
	public Sprite[] StorySprites_nl;
	public Sprite[] StorySprites_fr;
	public Sprite[] StorySprites_de;

	bool refreshCards;

	public enum Language { English, Dutch, Count };

	static public void Show (bool refreshCards) {
		main.gameObject.SetActive(true);
		main.refreshCards = refreshCards;
		string[] countryLabels = main.countriesInfo.text.Replace("\r", string.Empty).Split('\n');
		for (int i=0; i<main.countryButtonLabels.Length; ++i) {
			main.countryButtonLabels[i].text = countryLabels[i*5];
		}
		main.Refresh();
	}

	private void Refresh () {
		// -1 means no country has been chosen yet. In that case no country is highlighted, the
		// language buttons are hidden and continue stays off.
		int countryIndex = PlayerPrefs.GetInt(keyCountry, -1);
		SelectCountry(countryIndex);
		if (countryIndex >= 0) {
			int index = PlayerPrefs.GetInt(keyLanguage, -1);
			SelectLanguage(index, true);
			if (index >= 0) {
				continueButton.gameObject.SetActive(true);
			}
		} else {
			continueButton.gameObject.SetActive(false);
			SelectLanguage(-1, false);
		}
	}

	private void SelectCountry (int index) {
		for (int i=0; i<countryButtonLabels.Length; ++i) {
			if (i == index) {
				countryButtonLabels[i].color = Color.black;
			} else {
				countryButtonLabels[i].color = Color.white;
			}
		}
	}

	private void SelectLanguage (int index, bool canInteract) {
		for (int i=0; i<languageButtons.Length; ++i) {
			languageButtons[i].gameObject.SetActive(canInteract);
			if (i == index) {
				languageButtons[i].GetComponentInChildren<Text>().color = Color.black;
			} else {
				languageButtons[i].GetComponentInChildren<Text>().color = Color.white;
			}
		}
	}

	public void OnSelectCountry(int index) {
		aSoundController.PlayButtonSound();
		PlayerPrefs.SetInt(keyCountry, index);
		Refresh ();
	}

	public void OnSelectLanguage (int index) {
		aSoundController.PlayButtonSound();
		PlayerPrefs.SetInt(keyLanguage, index);
		Refresh();

		continueButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// When refreshCards is set, the deck is reloaded and shown again. Otherwise the player goes to
	/// the intro if it has not been shown, and to the story list if it has.
	/// </summary>
	public void OnTapOk () {
		gameObject.SetActive(false);
		RefreshMenuLanguage();
		if (refreshCards) {
			DeckScript.ReloadInfo();
			DeckScript.main.gameObject.SetActive(true);
		} else if (PlayerPrefs.GetInt(IntroPanel.keyShownIntro, 0) == 0) {
			IntroPanel.Show();
		} else {
			StoryPanel.Show();
		}
	}

	static public void RefreshMenuLanguage () {
		int langIndex = PlayerPrefs.GetInt(keyLanguage, 0);
		// A stored index out of range falls back to the first label asset.
		if (langIndex < 0 || langIndex >= main.menuLabelsInfo.Length) {
			langIndex = 0;
		}

		// Blocks are separated by a line holding only "!end", so a label may span several lines.
		// The first block is also used as the text of every continue label.
		string[] menuLabels = main.menuLabelsInfo[langIndex].text.Replace("\r", string.Empty).Split(new string[] { "\n!end\n" }, System.StringSplitOptions.RemoveEmptyEntries);
		for (int i=0; i<main.menuLabels.Length && i < menuLabels.Length; ++i) {
			if (main.menuLabels[i] != null) {
				main.menuLabels[i].text = menuLabels[i];
			}
		}
		for (int i=0; i<main.continueLabels.Length; ++i) {
			main.continueLabels[i].text = menuLabels[0];
		}

		// Refresh StoryImages
		for (int i=0; i<main.storyImages.Length; ++i) {
			if (langIndex == 1) {
				// dutch
				main.storyImages[i].sprite = main.StorySprites_nl[i];
			} else if (langIndex == 2) {
				// french
				main.storyImages[i].sprite = main.StorySprites_fr[i];
			} else if (langIndex == 3) {
				// german
				main.storyImages[i].sprite = main.StorySprites_de[i];
			} else{
				// english
				main.storyImages[i].sprite = main.StorySprites_en[i];
			}
		}

		// Blocks at these fixed positions are cached for OptionsMenu and ScoreMenu to read through
		// the getters below. Until this runs, the getters return the English defaults.
		main.weeksLabelText = menuLabels[6];
		main.musicOnLabel = menuLabels[16];
		main.musicOffLabel = menuLabels[17];
		main.soundOnLabel = menuLabels[18];
		main.soundOffLabel = menuLabels[19];
	}

	private string weeksLabelText = "WEEKS LEFT TO PASS LAW:";
	private string musicOnLabel = "Music: ON";
	private string musicOffLabel = "Music: OFF";
	private string soundOnLabel = "Sound: ON";
	private string soundOffLabel = "Sound: OFF";

	static public string GetWeeksLabelText () {
		return main.weeksLabelText;
	}

	static public string GetMusicOnLabelText () {
		return main.musicOnLabel;
	}
	static public string GetMusicOffLabelText () {
		return main.musicOffLabel;
	}

	static public string GetSoundOnLabelText () {
		return main.soundOnLabel;
	}
	static public string GetSoundOffLabelText () {
		return main.soundOffLabel;
	}

	/// <summary>
	/// The index selects a line within the chosen country's five-line block. When no country is
	/// stored, the first country is used.
	/// </summary>
	static public string GetLink (int index) {
		int countryIndex = PlayerPrefs.GetInt(keyCountry, 0);
		string[] countryLabels = main.countriesInfo.text.Replace("\r", string.Empty).Split('\n');
		return countryLabels[countryIndex*5 + index];
	}
}
