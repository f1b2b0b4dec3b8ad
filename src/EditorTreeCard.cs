/*
 * One node of a prefab tree that draws a card's story chain. SetCard labels the node and fills its
 * left and right child nodes from the card's answers, recursing until it reaches nodes that lack a
 * child reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorTreeCard : MonoBehaviour
{
    public Button button;
    public Image image;

    public EditorTreeCard leftCard;
    public EditorTreeCard rightCard;

    public int id;
    /// <summary>
    /// Saved in Awake so a centred left child can be put back.
    /// </summary>
    float initialX;

    void Awake()
    {
        image = GetComponent<Image>();
        initialX = transform.localPosition.x;
    }

    public void ResetPosition()
    {
        var p = transform.localPosition;
        p.x = initialX;
        transform.localPosition = p;
    }

    public void SetCard(int cardId)
    {
        id = cardId;
        button.GetComponentInChildren<Text>().text = cardId.ToString();
        // The image comes from the character block: 2005 / 1000 gives character 2.
        image.sprite = EditorMenu.GetImage(cardId / 1000);
        if (leftCard == null || rightCard == null)
            return;
        Debug.Log(cardId);
        var card = EditorMenu.CardAt(cardId);
        int leftId = card.leftEffect.NextCard();
        int rightId = card.rightEffect.NextCard();
        if (leftId > 0)
        {
            leftCard.gameObject.SetActive(true);
            // Both answers lead to the same card, so it is shown once, centred at x 0, and the
            // right node is hidden.
            if (leftId == rightId)
            {
                Vector3 p = leftCard.transform.localPosition;
                p.x = 0f;
                leftCard.transform.localPosition = p;
                rightCard.gameObject.SetActive(false);
            }
            else
            {
                leftCard.ResetPosition();
            }
            leftCard.SetCard(leftId);
        }
        else
        {
            leftCard.gameObject.SetActive(false);
        }
        if (rightId > 0)
        {
            // Already shown as the centred left node.
            if (leftId == rightId)
                return;
            rightCard.gameObject.SetActive(true);
            rightCard.SetCard(rightId);
        }
        else
        {
            rightCard.gameObject.SetActive(false);
        }
    }
}
