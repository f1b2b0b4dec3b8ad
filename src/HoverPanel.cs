/*
 * Card preview of character, message and answers, with the character taken as id / 1000:
 * StoryEditorCard shows it after a hover delay, hides it on tap, drag or leave, and checks
 * IsVisible first.
 */
using UnityEngine.UI;

public class HoverPanel : aRoot<HoverPanel>
{
	public Text characterLabel;
	public Text messageLabel;
	public Text leftAnswerLabel;
	public Text rightAnswerLabel;

	public static void Show (StoryCard card)
	{
		main.gameObject.SetActive (true);
		main.characterLabel.text = StoryEditorPanel.main.characters [card.id / 1000];
		main.messageLabel.text = card.message;
		main.leftAnswerLabel.text = card.leftAnswer;
		main.rightAnswerLabel.text = card.rightAnswer;
	}

	public static void Hide ()
	{
		main.gameObject.SetActive (false);
	}

	public static bool IsVisible {
		get{ return main.gameObject.activeSelf; }
	}
}
