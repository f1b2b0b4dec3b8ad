/*
 * Animates one card of the deck: showing its back or its character front, sliding it in, flipping
 * it, tilting it left or right while a swipe is in progress, and throwing it off screen. Movement
 * uses chained tweens from the base class, whose EndWith callbacks carry each step to the next, as
 * Flip leads to Flip2 and then DidFinishFlip. DeckScript sets cardInfo before a flip and calls the
 * move and remove methods as swipes arrive. mask2 is lowered to -70 while the card tilts and
 * raised back to 166 when it returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardScript : aBranch
{
    public AudioClip flipCardSound;
    public AudioClip removeCardSound;
    public Image character;
    public Sprite cardBack, cardFront;
    public Mask mask1, mask2;
    public Text messageLabel;

    public StoryCard cardInfo;

    /// <summary>
    /// Reference point for RemoveLeft and RemoveRight: each throws the card 1200 units to one side
    /// and 140 down from here, at z -100.
    /// </summary>
    private Vector3 frontPosition = new Vector3(0.0f, 0.0f, -100.0f);
    public bool inInclineAnimation;
    
    public void ShowBack()
    {
        GetComponent<Image>().sprite = cardBack;
        character.sprite = null;
        // A fully transparent colour hides the character image while the back is showing.
        character.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        mask2.transform.localPosition = Vector3.up * 166.0f;
    }

    public void ShowCard()
    {
        GetComponent<Image>().sprite = cardFront;
        // A null cardInfo and character 0 both use image 0 in the full-size frame.
        if (cardInfo == null || cardInfo.Character == 0)
        {
            character.sprite = DeckScript.GetCharacterImage(0);
            character.rectTransform.sizeDelta = new Vector2(674.0f, 815.0f);
            character.rectTransform.localPosition = Vector3.zero;
        }
        else
        {
            Sprite sprite = DeckScript.GetCharacterImage(cardInfo.Character);
            // Picks the layout from the texture width: wider than 500 pixels fills the full 674 by
            // 815 frame, narrower textures get a 540 by 640 frame lowered by 87.5 units.
            if (sprite.texture.width > 500.0f)
            {
                character.rectTransform.sizeDelta = new Vector2(674.0f, 815.0f);
                character.rectTransform.localPosition = Vector3.zero;
            }
            else
            {
                character.rectTransform.sizeDelta = new Vector2(540.0f, 640.0f);
                character.rectTransform.localPosition = Vector3.down * 87.5f;
            }
            character.sprite = sprite;
        }
        character.color = Color.white;
    }

    public void SlideIn(float delay)
    {
        // The card lands 0.8 s after its delay and then calls Remove(1), which waits one more
        // second before destroying it; with a delay of 0.4 it lands at 1.2 s and is destroyed at
        // 2.2 s.
        MoveTo(Vector3.zero, true).In(0.8f).After(delay).EndWith((aSingleParamCallback<int>.Method)Remove, 1);
    }

    void Remove(int index)
    {
        // Index 1 is the call from SlideIn; it reschedules itself with 0 so destruction happens
        // one second later.
        if(index == 1)
        {
            Callback((aSingleParamCallback<int>.Method)Remove, 0).After(1.0f);
            return;
        }

        Destroy(gameObject);
    }

    public void Flip()
    {
        // Enlarged to 1.1 for the flip; DidFinishFlip restores scale 1.
        transform.localScale = Vector3.one * 1.1f;
        aSoundController.Play(flipCardSound, 1.0f, 1.0f);
        // At 90 degrees about y the card is edge-on, so Flip2 can swap to the front face unseen
        // before turning back to 0.
        RotateTo(new Vector3(0, 90.0f, 0), true).In(0.1f).EndWith((aSimpleCallback.Method)Flip2);
    }

    void Flip2()
    {
        ShowCard();
        RotateTo(Vector3.zero, true).In(0.1f).EndWith((aSimpleCallback.Method)DidFinishFlip);
    }

    void DidFinishFlip()
    {
        transform.localScale = Vector3.one;
        // Lets DeckScript accept swipes again, which may also open the tutorial.
        DeckScript.DidFlipCard();
    }

    public void MoveBack()
    {
        MoveTo(Vector3.zero, true).In(0.2f).EaseWith(EaseType.QuadraticOut);
        // A card tilted right rests near 355 degrees, so it is turned up to 360 rather than down
        // to 0; FinishedBackMovement then sets identity, the same orientation.
        if (transform.localRotation.eulerAngles.z > 180.0f)
        {
            RotateTo(Vector3.forward * 360.0f, true).In(0.2f).EaseWith(EaseType.QuadraticOut).EndWith((aSimpleCallback.Method)FinishedBackMovement);
        } else
        {
            RotateTo(Vector3.zero, true).In(0.2f).EaseWith(EaseType.QuadraticOut).EndWith((aSimpleCallback.Method)FinishedBackMovement);
        }
        inInclineAnimation = false;
        MoveTo(mask2.transform, Vector3.up * 166.0f, true).In(0.2f).EaseWith(EaseType.QuadraticOut);
    }

    public void MoveLeft()
    {
        messageLabel.alignment = TextAnchor.UpperLeft;
        mask2.transform.localEulerAngles = Vector3.back * 5.0f;
        MoveTo(Vector3.left * 50.0f, true).In(0.2f).EaseWith(EaseType.QuadraticOut);
        // A card coming from a right tilt sits above 300 degrees, so the left tilt targets 365,
        // equal to 5, keeping the target angle numerically close to the start.
        if (transform.eulerAngles.z > 300.0f)
        {
            RotateTo(Vector3.forward * 365.0f, true).In(0.2f).EaseWith(EaseType.QuadraticOut).EndWith((aSimpleCallback.Method)FinishedMovement);
        } else
        {
            RotateTo(Vector3.forward * 5.0f, true).In(0.2f).EaseWith(EaseType.QuadraticOut).EndWith((aSimpleCallback.Method)FinishedMovement);
        }
        inInclineAnimation = false;
        MoveTo(mask2.transform, Vector3.up * -70.0f, true).In(0.2f).EaseWith(EaseType.QuadraticOut);
    }

    public void MoveRight()
    {
        messageLabel.alignment = TextAnchor.UpperRight;
        mask2.transform.localEulerAngles = Vector3.forward * 5.0f;
        MoveTo(Vector3.right * 50.0f, true).In(0.2f).EaseWith(EaseType.QuadraticOut);
        // Target z is -5, the mirror of the 5 degrees used by MoveLeft.
        RotateTo(Vector3.back * 5.0f, true).In(0.2f).EaseWith(EaseType.QuadraticOut).EndWith((aSimpleCallback.Method)FinishedMovement);
        inInclineAnimation = false;
        MoveTo(mask2.transform, Vector3.up * -70.0f, true).In(0.2f).EaseWith(EaseType.QuadraticOut);
    }

    void FinishedMovement()
    {
        inInclineAnimation = false;
    }

    void FinishedBackMovement()
    {
        transform.localRotation = Quaternion.identity;
        inInclineAnimation = false;
    }

    public void RemoveLeft()
    {
        aSoundController.Play(removeCardSound, 1.0f, 1.0f);
        // After a 0.5 s pause the card travels for 0.4 s, ending at 0.9 s, just before
        // DeckScript's 1 s call to NextCard clears and reuses it.
        MoveTo(frontPosition + new Vector3(-1200.0f, -140.0f, 0.0f), true).In(0.4f).After(0.5f).EaseWith(EaseType.QuadraticOut);
        RotateTo(Vector3.forward * 190.0f, true).In(0.2f).After(0.5f).EaseWith(EaseType.QuadraticOut);
    }

    public void RemoveRight()
    {
        aSoundController.Play(removeCardSound, 1.0f, 1.0f);
        MoveTo(frontPosition + new Vector3(1200.0f, -140.0f, 0.0f), true).In(0.4f).After(0.5f).EaseWith(EaseType.QuadraticOut);
        RotateTo(Vector3.forward * 170.0f, true).In(0.2f).After(0.5f).EaseWith(EaseType.QuadraticOut);
    }


    void Update()
    {
        // Resets mask2's world rotation every frame, so it stays level however the card itself
        // turns.
        mask2.transform.rotation = Quaternion.identity;
    }
}
