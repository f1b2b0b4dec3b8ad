/*
 * Asks before loading: Show names the folder and sets showingWindow; Ok runs
 * StoryEditorPanel.DidTapOkLoadInfo then hides, and Cancel only hides.
 */
using UnityEngine.UI;

public class LoadConfirmPanel : aRoot<LoadConfirmPanel>
{
	public Text label;

	public static void Show (string path)
	{
		main.gameObject.SetActive (true);
		StoryEditorPanel.showingWindow = true;
		main.label.text = "Are you sure you want to load from " + path;
	}

	void Hide ()
	{
		main.gameObject.SetActive (false);
		StoryEditorPanel.showingWindow = false;
	}

	public void DidTapOk ()
	{
		StoryEditorPanel.main.DidTapOkLoadInfo ();
		Hide ();
	}

	public void DidTapCancel ()
	{
		Hide ();
	}
}
