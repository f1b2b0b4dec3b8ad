/*
 * Runs a swipe tutorial driven by DidSwipe. The first two swipes step from message 0 to message 2,
 * and the second also records in PlayerPrefs that the tutorial was shown. A DidSwipe scheduled
 * three seconds later hides the panel. The pointer shows only for messages 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : aRoot<TutorialPanel> {

	public static readonly string keyTutorial = "vgoscjwss";

    public Image pointer;
    public Text[] messages;

	int currentMessage = -1;

    bool hasShownTutorial;

    public static int CurrentStage {
        get {
            return main.currentMessage;
        }
    }

	static public void Show () {
        main.gameObject.SetActive(true);
        main.ShowMessage(0);
    }

    static public void Hide () {
        main.gameObject.SetActive(false);
    }

    static public bool HasShownTutorial {
        get {
            // PlayerPrefs is read again only while the cached value is false, so once it is true
            // it is never read again.
            if (!main.hasShownTutorial) {
                main.hasShownTutorial = (PlayerPrefs.GetInt(keyTutorial, 0) == 1);
            }
            return main.hasShownTutorial;
        }

        set {
            main.hasShownTutorial = value;
            PlayerPrefs.SetInt(keyTutorial, (value) ? 1 : 0);
        }
    }

    public void ShowMessage (int index) {
        currentMessage = index;
        for (int i=0; i<messages.Length; ++i) {
            messages[i].gameObject.SetActive(i == index);
        } 

        pointer.gameObject.SetActive(index >= 0 && index < 2);
    }    

    public static void DidSwipe () {
        if (main.currentMessage == 0) {
            main.ShowMessage(1);
        } else if (main.currentMessage == 1) {
            main.ShowMessage(2);
            HasShownTutorial = true;

            main.Callback(DidSwipe).After(3);
        } else {
            Hide();
        }

        
    }
}
