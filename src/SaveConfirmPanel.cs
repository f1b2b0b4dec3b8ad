/*
 * Asks before saving: Show names the folder and sets showingWindow; Ok runs
 * StoryEditorPanel.DidTapOkSaveInfo then hides, and Cancel only hides.
 */
using UnityEngine.UI;

public class SaveConfirmPanel : aRoot<SaveConfirmPanel>
{
	public Text label;

	public static void Show (string path)
	{
		main.gameObject.SetActive (true);
		StoryEditorPanel.showingWindow = true;
		main.label.text = "Are you sure you want to save to " + path;
	}

	void Hide ()
	{
		main.gameObject.SetActive (false);
		StoryEditorPanel.showingWindow = false;
	}

	public void DidTapOk ()
	{
		StoryEditorPanel.main.DidTapOkSaveInfo ();
		Hide ();
	}

	public void DidTapCancel ()
	{
		Hide ();
	}
}
