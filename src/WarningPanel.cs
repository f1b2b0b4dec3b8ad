using UnityEngine.UI;

/// <summary>
/// Shows an editor message until Ok is tapped.
/// </summary>
public class WarningPanel : aRoot<WarningPanel>
{
	public Text label;

	public static void Show (string message)
	{
		main.gameObject.SetActive (true);
		main.label.text = message;
	}

	public void DidTapOk ()
	{
		gameObject.SetActive (false);
	}
}
