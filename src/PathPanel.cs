/*
 * Sets the save and load folder: the field opens with StoryEditorPanel.GetPath, and Save stores
 * the text in PlayerPrefs under keyPath; GetPath uses it only while that folder exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class PathPanel : aRoot<PathPanel>
{
	public InputField pathField;

	public static void Show ()
	{
		main.gameObject.SetActive (true);
		StoryEditorPanel.showingWindow = true;
		main.pathField.text = StoryEditorPanel.GetPath ();
	}

	void Hide ()
	{
		main.gameObject.SetActive (false);
		StoryEditorPanel.showingWindow = false;
	}

	public void OnTapCancel ()
	{
		Hide ();
	}

	public void OnTapSave ()
	{
		PlayerPrefs.SetString (StoryEditorPanel.keyPath, main.pathField.text);
		Hide ();
	}
}
