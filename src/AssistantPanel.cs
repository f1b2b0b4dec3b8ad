/*
 * Drives the assistant bubble, its dropdown and the options menu buttons through one shared
 * instance reached as main, which static callers such as DeckScript and SwipeArea use. The
 * assistant and the dropdown each move through Animator states, and bool fields record what is on
 * screen so that a repeated show or hide does nothing. Button handlers switch between the deck,
 * options, language and credits views, and toggle the music and sound flags kept in PlayerPrefs
 * before asking OptionsMenu to redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AssistantPanel : aRoot<AssistantPanel>
{
    /// <summary>
    /// True between ShowAssistant and HideAssistant; both return early when the flag already
    /// matches, so a second ShowAssistant keeps the first message on screen.
    /// </summary>
    bool showingAssistant;
    /// <summary>
    /// Set by OnTapAssistant and cleared only by OnFinishHidingDropdown, so SwipeArea keeps
    /// ignoring presses until the hide has finished, not just until the arrow is tapped.
    /// </summary>
    bool showingDropdown;

    Vector3 initialAssistantPosition;

    public Animator assistantAnimator;

    public Button assistantButton;
    public Button arrowButton;

    public Text assitantText;

    public CreditsPanel creditsPanel;

    public Text daysLabel;
    
    private void Awake()
    {
        // Captured once so that ResetAssistant, which DeckScript.Begin calls, can put the button
        // back wherever the scene placed it.
        initialAssistantPosition = assistantButton.transform.localPosition;
    }

    public static void ResetAssistant()
    {
        main.assistantButton.transform.localPosition = main.initialAssistantPosition;
    }

    public static void ShowAssistant(string message)
    {
        if(main.showingAssistant)
        {
            return;
        }
        main.assistantAnimator.Play("ShowAssistant");
        main.assitantText.text = message;
        main.showingAssistant = true;
        main.assistantButton.interactable = true;

        // Closes the options menu as the bubble appears.
        OptionsMenu.Hide();
    }

    public static void HideAssistant()
    {
        if(!main.showingAssistant)
        {
            return;
        }
        main.assistantAnimator.Play("HideAssistant");
        main.showingAssistant = false;
        main.assistantButton.interactable = false;
    }

    public static void ShowWeeksLost(int weeks)
    {
        // Zero or negative counts show nothing; for example 1 reads "- 1 week" and 3 reads "-3
        // weeks".
        if(weeks <= 0)
        {
            return;
        }
        if(weeks == 1)
        {
            main.daysLabel.text = "- 1 week";
        } else
        {
            main.daysLabel.text = "-" + weeks + " weeks";
        }
        main.assistantAnimator.Play("ShowDaysLost");
    }

    public static bool IsShowingDropdown
    {
        get
        {
            return main.showingDropdown;
        }
    }

    public static bool IsShowingExitConfirmation
    {
        get
        {
            return OptionsMenu.IsActive;
        }
    }

    public static bool IsShowingCredits
    {
        get
        {
            // activeSelf reads the credits object's own active flag, not whether a parent object
            // hides it.
            return main.creditsPanel.gameObject.activeSelf;
        }
    }

    public static void Reset()
    {
        OptionsMenu.Hide();
    }
    public void OnTapAssistant()
    {
        if(IsShowingDropdown)
        {
            return;
        }
        assistantAnimator.Play("ShowDropdown");
        showingDropdown = true;
        // The arrow stays disabled until OnFinishShowingDropdown runs, so it cannot be tapped
        // while the show animation is still playing.
        arrowButton.interactable = false;
    }

    public void OnTapArrow()
    {
        assistantAnimator.Play("HideDropdown");
        arrowButton.interactable = false;
    }

    public void OnTapMainMenu()
    {
        OptionsMenu.Show();
    }

    public void OnTapMainMenuYes()
    {
        // Deactivating the deck object also stops DeckScript's left and right swipe handlers,
        // which return early when their object is inactive.
        DeckScript.main.gameObject.SetActive(false);
        StoryPanel.Show();
    }

    public void OnTapMainMenuNo()
    {
        OptionsMenu.Hide();
    }

    public void OnTapMainMenuLanguage()
    {
        DeckScript.main.gameObject.SetActive(false);
        OptionsMenu.Hide();
        LanguageMenu.Show(true);
    }

    public void OnTapMainMenuCredits()
    {
        creditsPanel.Show();
        OptionsMenu.Hide();
    }

    public void OnTapMusic()
    {
        // A missing key reads as 0, so music counts as off until first toggled; turning it on
        // resets the controller and then calls Play with index 0.
        int active = PlayerPrefs.GetInt(aMusicController.keyMusicOn, 0);
        if (active == 0)
        {
            PlayerPrefs.SetInt(aMusicController.keyMusicOn, 1);
            aMusicController.Reset();
            aMusicController.Play(0, 1.0f, 1.0f);
        }
        else
        {
            PlayerPrefs.SetInt(aMusicController.keyMusicOn, 0);
            aMusicController.Stop();
        }
        OptionsMenu.Refresh();
    }

    public void OnTapSound()
    {
        // Unlike music, a missing sound key reads as 1, so sound counts as on until the first tap
        // turns it off.
        int active = PlayerPrefs.GetInt(aSoundController.keySoundOn, 1);
        if (active == 0)
        {
            PlayerPrefs.SetInt(aSoundController.keySoundOn, 1);
        }
        else
        {
            PlayerPrefs.SetInt(aSoundController.keySoundOn, 0);
        }
        OptionsMenu.Refresh();
    }

    public void OnFinishShowingDropdown()
    {
        arrowButton.interactable = true;
    }

    public void OnFinishHidingDropdown()
    {
        showingDropdown = false;
    }
}
