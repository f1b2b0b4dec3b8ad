/*
 * Scrolls a credits list from top to bottom over fullScrollTime seconds, again and again:
 * ResetScroll, handed to Callback(...).After, starts each countdown.
 */
using UnityEngine;
using UnityEngine.UI;
using calvovo;

public class CreditsPanel : aBranch
{
    const float fullScrollTime = 30f;
    public ScrollRect scroll;
    float scrollTime;

    public void Show()
    {
        gameObject.SetActive(true);
        scrollTime = 0f;
        scroll.verticalNormalizedPosition = 1f;
        Callback(ResetScroll).After(1f);
    }

    void ResetScroll()
    {
        scrollTime = fullScrollTime;
    }

    void Update()
    {
        if (scrollTime > 0f)
        {
            scrollTime -= Time.deltaTime;
            if (scrollTime <= 0f)
                Callback(ResetScroll).After(0.5f);
            // Remaining time maps to position: 15 s left of 30 gives 0.5, halfway; 1 is the top.
            scroll.verticalNormalizedPosition = scrollTime / fullScrollTime;
        }
    }

    public void OnTapBack()
    {
        gameObject.SetActive(false);
    }
}
