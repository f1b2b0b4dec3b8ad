/*
 * Board tile for one StoryCard: Init labels it, dragging slides it sideways, stores the new x as
 * the card's position and redraws the links, and resting on it for hoverDelay seconds shows
 * HoverPanel. A tap opens the card through StoryEditorPanel.DidTapCard.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoryEditorCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	private const float hoverDelay = 0.5f;
	private float currentHoverDelay;
	
	public Image cardImage;
	public Text characterLabel;
	public Text cardLabel;

	public StoryEditorCard leftCard;
	public StoryEditorCard rightCard;

	public StoryCard info;

	private bool isDragging;

	void IBeginDragHandler.OnBeginDrag (PointerEventData eventData)
	{
		isDragging = true;
		HoverPanel.Hide ();
	}

	void IDragHandler.OnDrag (PointerEventData eventData)
	{
		// x counts from the screen center: mouse x 1100 on a 1920-wide screen gives 140; y stays.
		info.position = Input.mousePosition.x - Screen.width / 2f;
		Debug.Log(info.position + " /// " + Input.mousePosition.x);
		transform.localPosition = new Vector3 (info.position, transform.localPosition.y, 0);
		
		StoryEditorPanel.main.RedrawLines();
	}

	void IEndDragHandler.OnEndDrag (PointerEventData eventData)
	{
		isDragging = false;
	}

	public void Init (StoryCard info)
	{
		this.info = info;

		// Id 2005 shows "2." and "5".
		characterLabel.text = (info.id / 1000).ToString () + ".";
		cardLabel.text = (info.id % 1000).ToString ();
		
		if (info.id < 1000) {
			cardImage.color = Color.black;
			characterLabel.color = Color.white;
			cardLabel.color = Color.white;
		}
	}

	public void DidTap ()
	{
		StoryEditorPanel.DidTapCard (this);
		
		HoverPanel.Hide ();
	}

	public void OnMouseEnter ()
	{
		HoverPanel.Hide ();
		currentHoverDelay = hoverDelay;
	}
	
	public void OnMouseOver ()
	{
		// The countdown pauses while a preview is up, a dialog is open or the tile is dragged;
		// OnMouseEnter restarts it.
		if (HoverPanel.IsVisible || StoryEditorPanel.showingWindow || isDragging)
			return;
		
		currentHoverDelay -= Time.deltaTime;
		
		if (currentHoverDelay < 0f)
			HoverPanel.Show (info);
	}
	
	public void OnMouseExit ()
	{
		HoverPanel.Hide ();
	}
}
