/*
 * Turns horizontal drags into DeckScript swipe calls: a press records the starting x, each move
 * tilts the card by comparing the current x with it, and the release commits the answer on the
 * side where the finger ended. A dead zone of swipeLimit on each side sends small drags to the
 * middle. Presses are ignored while DeckScript refuses swipes or while the dropdown, exit
 * confirmation or credits are open, and the tutorial stage blocks one side.
 */
using UnityEngine;

public class SwipeArea : aMenuElement
{
    /// <summary>
    /// With swipeStart at 100, x 95 counts as left, 105 as right, and anything from 96 to 104 as
    /// middle.
    /// </summary>
    const float swipeLimit = 4.0f;

    Vector3 initialPosition;
    bool swiping;
    float swipeStart;
    
    public override void DidPress(bool inside)
    {
        if (!DeckScript.CanSwipe || AssistantPanel.IsShowingDropdown || AssistantPanel.IsShowingExitConfirmation || AssistantPanel.IsShowingCredits)
        {
            return;
        }
        swiping = true;
        swipeStart = anInterfaceController.GetCurrentPosition().x;
    }

    public override void DidRelease(bool inside)
    {
        if (swiping)
        {
            Vector3 currentPosition = anInterfaceController.GetCurrentPosition();
            if (currentPosition.x < swipeStart - swipeLimit)
            {
// Tutorial
                if (TutorialPanel.CurrentStage == 0 || DeckScript.IgnoreLeftAnswer)
                {
                    return;
                }
                DeckScript.DidReleaseLeft();
            } else if (currentPosition.x > swipeStart + swipeLimit)
            {
                // Tutorial stage 1 accepts no right answer.
                if (TutorialPanel.CurrentStage == 1)
                {
                    return;
                }
                DeckScript.DidReleaseRight();
            }
            else
            {
                DeckScript.DidReleaseMiddle();
            }
        }
        swiping = false;
    }

    public override void DidSwipe(Vector3 move)
    {
        // Moving never commits an answer; it only tilts the card or brings it back.
        if (swiping)
        {
            Vector3 currentPosition = anInterfaceController.GetCurrentPosition();
            if (currentPosition.x < swipeStart - swipeLimit)
            {
// Tutorial
                if (TutorialPanel.CurrentStage == 0 || DeckScript.IgnoreLeftAnswer)
                {
                    return;
                }
                DeckScript.DidSwipeLeft();
            } else if(currentPosition.x > swipeStart + swipeLimit)
            {
                if (TutorialPanel.CurrentStage == 1)
                {
                    return;
                }
                DeckScript.DidSwipeRight();
            }
            else
            {
                DeckScript.DidSwipeBack();
            }
        }
    }
}
