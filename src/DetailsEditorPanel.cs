/*
 * Opens with the given text in detailsField; Save hands the edited text to
 * CardEditorPanel.SaveDetails before hiding, and Cancel only hides.
 */
using UnityEngine.UI;

public class DetailsEditorPanel : aRoot<DetailsEditorPanel>
{
	public InputField detailsField;

	public static void Show (string detailsText)
	{
		main.gameObject.SetActive (true);
		main.detailsField.text = detailsText;
	}

	void Hide ()
	{
		main.gameObject.SetActive (false);
	}

	public void DidTapCancel ()
	{
		Hide ();
	}

	public void DidTapSave ()
	{
		CardEditorPanel.SaveDetails (detailsField.text);
		Hide ();
	}
}
