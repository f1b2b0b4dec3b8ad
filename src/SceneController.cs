/*
 * Starts the game flow: Start hides the deck and every menu panel, loads the tip texts and then
 * shows the logo. Other menus call its static methods to open the language menu or to end a run.
 * Ending a run adds one to the stored games-played count before the end menu is shown.
 */
using UnityEngine;

public class SceneController : aRoot<SceneController> {

	private const string keyGamesPlayed = "gamesplayed";

	void Start () {
		aRoot<DeckScript>.main.gameObject.SetActive(false);
        aRoot<TipMenu>.main.gameObject.SetActive(false);
		TipMenu.Init();
        aRoot<LanguageMenu>.main.gameObject.SetActive(false);
		aRoot<EndMenu>.main.gameObject.SetActive(false);
		aRoot<StoryPanel>.main.gameObject.SetActive(false);
		aRoot<LogoMenu>.main.gameObject.SetActive(false);
		aRoot<IntroPanel>.main.gameObject.SetActive(false);
		LogoMenu.Show();
	}

	static public void ShowTip () {
		TipMenu.Show();
	}

	static public void DidFinishTips () {
	}

    static public void ShowLanguage () {
        LanguageMenu.Show(false);
    }

    static public void ShowEndMenu (int cardId, string message) {
    	int gamesPlayed = PlayerPrefs.GetInt(keyGamesPlayed, 0);
    	PlayerPrefs.SetInt(keyGamesPlayed, gamesPlayed + 1);
    	aRoot<DeckScript>.main.gameObject.SetActive(false);
    	EndMenu.Show(cardId, message);
    }

    public void Begin () {
		aRoot<DeckScript>.main.gameObject.SetActive(true);
		DeckScript.Begin(1001);
    }
}
