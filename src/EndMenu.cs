/*
 * Death screen: Show slides in the death card with its message box hidden. DeathCardScript calls
 * OnFinishCardAnimation to reveal the box and allow taps. DidTap then counts one more completed
 * story and returns to the story panel.
 */
using UnityEngine;
using UnityEngine.UI;
using calvovo;

public class DeathCardScript : MonoBehaviour
{
    public void OnFinishAnimation()
    {
        EndMenu.OnFinishCardAnimation();
    }
}

public class EndMenu : aRoot<EndMenu>
{
    public GameObject messageBox;
    public Text messageLabel;
    public Animator deathCardAnimator;
    public Image deathCard;

    bool ready;

    public static void Show(int cardId, string message)
    {
        main.gameObject.SetActive(true);
        main.messageLabel.text = message;
        main.Show(cardId);
    }

    void Awake()
    {
    }

    void Show(int cardId)
    {
        ready = false;
        messageBox.SetActive(false);
        deathCard.sprite = DeckScript.GetDeathCard(cardId);
        deathCardAnimator.Play("MoveIn");
    }

    public static void OnFinishCardAnimation()
    {
        main.messageBox.SetActive(true);
        main.ready = true;
    }

    public void DidTap()
    {
        // Taps before the card has finished moving in are ignored.
        if (!ready)
            return;
        main.gameObject.SetActive(false);
        // A missing counter reads as 0, so the first finished story stores 1.
        int completed = PlayerPrefs.GetInt(StoryPanel.keyStoriesCompleted, 0);
        PlayerPrefs.SetInt(StoryPanel.keyStoriesCompleted, completed + 1);
        StoryPanel.Show();
    }

    public void DidTapWWW()
    {
        // The three link buttons open LanguageMenu.GetLink slots 1, 2 and 3.
        Application.OpenURL(LanguageMenu.GetLink(1));
    }

    public void DidTapTwitter()
    {
        Application.OpenURL(LanguageMenu.GetLink(2));
    }

    public void DidTapFacebook()
    {
        Application.OpenURL(LanguageMenu.GetLink(3));
    }
}
