/*
 * Static show and hide for a single message panel: Show activates it and sets the name and message
 * labels, and Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;
using calvovo;

public class MessageMenu : aRoot<MessageMenu>
{
    public Text nameLabel;
    public Text messageLabel;

    public static void Hide()
    {
        main.gameObject.SetActive(false);
    }

    public static void Show(string name, string message)
    {
        main.gameObject.SetActive(true);
        main.nameLabel.text = name;
        main.messageLabel.text = message;
    }
}
