/*
 * Runs the card game for one story: it loads the card and character text for the chosen story and
 * language, plays the opening deal, shows the current card, and on each committed swipe applies
 * that answer's effects and moves to the next card. The single instance is reached as main by
 * static entry points that SwipeArea, AssistantPanel and CardScript call. currentCard is the state
 * every step reads, while cardIncline records the pending answer, -1 for left, 1 for right and 0
 * for none, and decides both the answer text shown and the direction the card is thrown.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeckScript : aRoot<DeckScript>
{
    /// <summary>
    /// Spacing between the deck cards sliding in, and also the pause before the top card flips.
    /// </summary>
    public const float cardSlideDelay = 0.2f;
    public const int influenceDeath = 5;

    /// <summary>
    /// Starting week count for each of the four stories, indexed by currentStory; ScoreMenu
    /// receives it as the total.
    /// </summary>
    static readonly int[] storyWeeks = new int[] { 52, 52, 52, 52 };
    /// <summary>
    /// Counts down as answers spend time; Reset sets it back to the story's total.
    /// </summary>
    int weeksRemaining;

    public CardScript cardPrefab;
    public CardScript deckCard;

    public CardScript topCard;
    public Card topCardInfo;

    public RectTransform leftMask;
    public RectTransform rightMask;

    public RectTransform deckArea;

    public TextAsset[] t1CardInfoFile;
    public TextAsset[] t2CardInfoFile;
    public TextAsset[] t3CardInfoFile;
    public TextAsset[] t4CardInfoFile;

    public TextAsset[] t1CardInfoFile_nl;
    public TextAsset[] t2CardInfoFile_nl;
    public TextAsset[] t3CardInfoFile_nl;
    public TextAsset[] t4CardInfoFile_nl;

    public TextAsset[] t1CardInfoFile_fr;
    public TextAsset[] t2CardInfoFile_fr;
    public TextAsset[] t3CardInfoFile_fr;
    public TextAsset[] t4CardInfoFile_fr;

    public TextAsset[] t1CardInfoFile_de;
    public TextAsset[] t2CardInfoFile_de;
    public TextAsset[] t3CardInfoFile_de;
    public TextAsset[] t4CardInfoFile_de;

    public Sprite[] t1CharacterImages;
    public Sprite[] t2CharacterImages;
    public Sprite[] t3CharacterImages;
    public Sprite[] t4CharacterImages;

    public Sprite[] t1DeathCards;
    public Sprite[] t2DeathCards;
    public Sprite[] t3DeathCards;
    public Sprite[] t4DeathCards;

    int currentStory;
    StoryCard currentCard;

    public TextAsset[] charactersTextFile;
    public TextAsset[] charactersTextFile_nl;
    public TextAsset[] charactersTextFile_fr;
    public TextAsset[] charactersTextFile_de;

    /// <summary>
    /// Four values that start at 50 and are clamped to 0..100; influenceBonus holds the sign of the
    /// last change to each.
    /// </summary>
    int[] influence;
    int[] influenceBonus;

    int cardIncline;
    /// <summary>
    /// Set true by DidFlipCard; SwipeArea ignores presses while it is false.
    /// </summary>
    bool canSwipe = true;
// Tutorial
    bool didSwipeInTutorial;

    void Awake()
    {
    }

    public static void ReloadInfo()
    {
        ReadInfo(main.currentStory);
        // Looks the card up again by id so the card on screen shows the newly loaded language.
        main.currentCard = Card.GetCard(main.currentCard.id);

        ScoreMenu.Refresh(main.weeksRemaining, storyWeeks[main.currentStory]);

        main.Refresh();
    }

    static public void ReadInfo(int storyIndex)
    {
        main.currentStory = storyIndex;
        // Stays the choice when storyIndex is outside 0 to 3.
        TextAsset[] textFile = main.t2CardInfoFile;
        // 1 selects the _nl files, 2 the _fr files, 3 the _de files, and any other value the files
        // without a suffix.
        int lang = PlayerPrefs.GetInt("bshwuskp", 0);
        switch(storyIndex)
        {
            case 0:
                if(lang == 1)
                {
                    textFile = main.t1CardInfoFile_nl;
                } else if(lang == 2)
                {
                    textFile = main.t1CardInfoFile_fr;
                } else if (lang == 3)
                {
                    textFile = main.t1CardInfoFile_de;
                } else
                {
                    textFile = main.t1CardInfoFile;
                }
                break;
            case 1:
                if(lang == 1)
                {
                    textFile = main.t2CardInfoFile_nl;
                } else if(lang == 2)
                {
                    textFile = main.t2CardInfoFile_fr;
                } else if (lang == 3)
                {
                    textFile = main.t2CardInfoFile_de;
                } else
                {
                    textFile = main.t2CardInfoFile;
                }
                break;
            case 2:
                if(lang == 1)
                {
                    textFile = main.t3CardInfoFile_nl;
                } else if(lang == 2)
                {
                    textFile = main.t3CardInfoFile_fr;
                } else if (lang == 3)
                {
                    textFile = main.t3CardInfoFile_de;
                } else
                {
                    textFile = main.t3CardInfoFile;
                }
                break;
            case 3:
                if (lang == 1)
                {
                    textFile = main.t4CardInfoFile_nl;
                } else if(lang == 2)
                {
                    textFile = main.t4CardInfoFile_fr;
                } else if (lang == 3)
                {
                    textFile = main.t4CardInfoFile_de;
                } else
                {
                    textFile = main.t4CardInfoFile;
                }
                break;
        }

        // Character names follow the same language as the cards.
        if (lang == 1)
        {
            Card.ReadCharacters(main.charactersTextFile_nl[main.currentStory]);
        } else if(lang == 2)
        {
            Card.ReadCharacters(main.charactersTextFile_fr[main.currentStory]);
        } else if (lang == 3)
        {
            Card.ReadCharacters(main.charactersTextFile_de[main.currentStory]);
        } else
        {
            Card.ReadCharacters(main.charactersTextFile[main.currentStory]);
        }

        Card.ReadCards(textFile);
    }

    void Reset()
    {
        topCard.gameObject.SetActive(false);
        deckCard.gameObject.SetActive(false);

        cardIncline = 0;

        // Every game starts with each influence at 50 and no bonus.
        influence = new int[] { 50, 50, 50, 50 };
        influenceBonus = new int[4];

        ScoreMenu.Reset(storyWeeks[currentStory]);
        weeksRemaining = storyWeeks[currentStory];

        AssistantPanel.Reset();
    }

    void AddCards(int count)
    {
        for (int i = 0; i < count; i++)
        {
            CardScript newCard = Instantiate(cardPrefab);
            newCard.transform.SetParent(deckArea.transform);
            newCard.transform.localScale = Vector3.one;
            // Each card starts far up and to the left so SlideIn moves it in to the deck centre.
            newCard.transform.localPosition = new Vector3(-2000.0f, 700.0f, 0.0f);

            newCard.ShowBack();
            // Delays of 0.2, 0.4 and so on make the cards arrive one after another; with 5 cards
            // the last lands at 1.8 s.
            newCard.SlideIn(DeckScript.cardSlideDelay * (i + 1));
        }
    }

    void FlipCard()
    {
        topCard.Flip();
    }

    public static void DidFlipCard()
    {
        main.canSwipe = true;
// Tutorial
        if (TutorialPanel.HasShownTutorial)
        {
            return;
        }
        TutorialPanel.Show();
    }

    void RemoveCard()
    {
        if (topCard == null)
        {
            return;
        }
        if (cardIncline == 0)
        {
            // Integer Random.Range excludes its upper bound, giving 0 or 1, so this yields -1 or 1
            // when no direction was chosen.
            cardIncline = 2 * Random.Range(0, 2) - 1;
        }
        if (cardIncline == -1)
        {
            topCard.RemoveLeft();
        } else
        {
            topCard.RemoveRight();
        }

        // Clearing the incline before Refresh blanks the answer label on the departing card.
        cardIncline = 0;
        Refresh();
    }

    void NextCard(int info)
    {
        main.leftMask.gameObject.SetActive(true);
        main.rightMask.gameObject.SetActive(true);

        deckCard.ShowBack();
        deckCard.gameObject.SetActive(true);

        // Stops any tween left over from the throw before the same top card is placed back at the
        // centre.
        topCard.ClearTransitions();
        topCard.transform.localPosition = Vector3.zero;
        topCard.transform.localRotation = Quaternion.identity;
        topCard.ShowBack();
        topCard.gameObject.SetActive(true);

        topCard.cardInfo = currentCard;

        // The flip starts at 0.2 s and takes about 0.2 s, so Refresh at 0.5 s runs once the front
        // is showing.
        Callback((aSimpleCallback.Method)FlipCard).After(DeckScript.cardSlideDelay);
        Callback((aSimpleCallback.Method)Refresh).After(0.5f);
    }

    public static void Begin(int index)
    {
        main.Reset();
        AssistantPanel.ResetAssistant();

        ScoreMenu.Reset(storyWeeks[main.currentStory]);

        main.deckCard.gameObject.SetActive(false);
        main.topCard.gameObject.SetActive(false);
        main.leftMask.gameObject.SetActive(false);
        main.rightMask.gameObject.SetActive(false);

        main.AddCards(5);
        
        main.currentCard = Card.GetCard(index);
        // NextCard at 2 s comes after the last slide-in has landed at 1.8 s.
        main.Callback((aSingleParamCallback<int>.Method)main.NextCard, 0).After(2.0f);

        MessageMenu.Hide();
    }

    void Refresh()
    {
        if(currentCard == null)
        {
            // With no card, the message menu is cleared instead.
            MessageMenu.Show(string.Empty, string.Empty);
            return;
        }
        MessageMenu.Show(Card.GetCharacter(currentCard.Character), currentCard.message);

        // Only details longer than 8 characters open the assistant, and ShowAssistant ignores the
        // call while the bubble is already up.
        if (currentCard.details != null && currentCard.details.Length > 8)
        {
            AssistantPanel.ShowAssistant(currentCard.details);
        }
        if (cardIncline == -1)
        {
            topCard.messageLabel.text = currentCard.leftAnswer;
        }
        else if (cardIncline == 1)
        {
            topCard.messageLabel.text = currentCard.rightAnswer;
        }
        else
        {
            topCard.messageLabel.text = string.Empty;
        }
    }

    void PerformEffect(int[] effectInfluence)
    {
        // Only the first three entries take influence changes, clamped so that 50 + 30 gives 80
        // and 20 - 40 gives 0; the fourth effect value is time, handled below.
        for(int i = 0; i < influence.Length - 1; i++)
        {
            influence[i] = Mathf.Clamp(influence[i] + effectInfluence[i], 0, 100);
            if(effectInfluence[i] == 0)
            {
                influenceBonus[i] = 0;
            } else if (effectInfluence[i] > 0)
            {
                influenceBonus[i] = 1;
            } else
            {
                influenceBonus[i] = -1;
            }
        }
        // Values under 7 count as weeks and larger ones are divided by 7 with integer division: 3
        // costs 3 weeks, 14 costs 2, 10 costs 1. A negative value adds weeks back, and
        // ShowWeeksLost shows nothing for it.
        if(effectInfluence[3] < 7)
        {
            weeksRemaining -= effectInfluence[3];
            AssistantPanel.ShowWeeksLost(effectInfluence[3]);
        } else
        {
            weeksRemaining -= effectInfluence[3] / 7;
            AssistantPanel.ShowWeeksLost(effectInfluence[3] / 7);
        }

        ScoreMenu.Refresh(weeksRemaining, storyWeeks[currentStory]);
    }

    int BeyondInfluence()
    {
        for(int i = 0; i < influence.Length; i++)
        {
            if(influence[i] <= 0)
            {
                return -(i + 1);
            }
            if(influence[i] >= 100)
            {
                return i + 1;
            }
        }
        return 0;
    }

    public static void DidSwipeBack()
    {
        // Acts only when a direction is pending, so moves inside the dead zone do not replay
        // MoveBack each time.
        if(main.cardIncline != 0)
        {
            main.topCard.MoveBack();
            main.cardIncline = 0;
            main.Refresh();
        }
    }

    public static void DidSwipeLeft()
    {
        if(!main.gameObject.activeSelf)
        {
            return;
        }
        if (main.cardIncline != -1 && !main.topCard.inInclineAnimation)
        {
            main.topCard.MoveLeft();
            main.cardIncline = -1;
            main.Refresh();
// Tutorial
            if (TutorialPanel.CurrentStage == 1)
            {
                main.didSwipeInTutorial = true;
            }
        }
    }

    public static bool CanSwipe
    {
        get
        {
            return main.canSwipe;
        }
    }

    /// <summary>
    /// True for one card id in story 0 and one in story 1; SwipeArea then refuses left swipes on
    /// those cards.
    /// </summary>
    public static bool IgnoreLeftAnswer
    {
        get
        {
            return (main.currentStory == 0 && main.currentCard.id == 10002) || (main.currentStory == 1 && main.currentCard.id == 8002);
        }
    }

    public static void DidReleaseLeft()
    {
        if(!main.gameObject.activeSelf)
        {
            return;
        }
// Tutorial
        if (TutorialPanel.CurrentStage == 1)
        {
            TutorialPanel.DidSwipe();
            DidSwipeBack();
            main.didSwipeInTutorial = false;
            return;
        }
        main.PerformLeftEffect();
    }

    public static void DidSwipeRight()
    {
        if(!main.gameObject.activeSelf)
        {
            return;
        }
        if (main.cardIncline != 1)
        {
            main.topCard.MoveRight();
            main.cardIncline = 1;
            main.Refresh();
// Tutorial
            if (TutorialPanel.CurrentStage == 0)
            {
                main.didSwipeInTutorial = true;
            }
        }
    }

    public static void DidReleaseRight()
    {
        if(!main.gameObject.activeSelf)
        {
            return;
        }
// Tutorial
        if (TutorialPanel.CurrentStage == 0)
        {
            TutorialPanel.DidSwipe();
            DidSwipeBack();
            main.didSwipeInTutorial = false;
            return;
        }
        main.PerformRightEffect();
    }

    public static void DidReleaseMiddle()
    {
// Tutorial
        if (main.didSwipeInTutorial == true)
        {
            TutorialPanel.DidSwipe();
            main.didSwipeInTutorial = false;
        }
    }

    void PerformLeftEffect()
    {
        // RemoveCard throws the card in the cardIncline direction and clears it; then the effect
        // is applied and currentCard moves to the answer's target card.
        RemoveCard();
        AssistantPanel.HideAssistant();
        PerformEffect(currentCard.leftInfluence);
        currentCard = Card.GetCard(currentCard.leftCard);

        Debug.Log(currentCard.id);

        // A death card ends the game through the end menu instead of being dealt; otherwise
        // NextCard waits 1 s, after the 0.9 s throw has finished.
        if (currentCard.IsDeath)
        {
            SceneController.ShowEndMenu(currentCard.id, currentCard.message);
        } else
        {
            Callback((aSingleParamCallback<int>.Method)NextCard, 0).After(1.0f);
        }
    }

    void PerformRightEffect()
    {
        RemoveCard();
        AssistantPanel.HideAssistant();
        PerformEffect(currentCard.rightInfluence);
        currentCard = Card.GetCard(currentCard.rightCard);

        Debug.Log(currentCard.id);

        if (currentCard.IsDeath)
        {
            SceneController.ShowEndMenu(currentCard.id, currentCard.message);
        } else
        {
            Callback((aSingleParamCallback<int>.Method)NextCard, 0).After(1.0f);
        }
    }

    static public Sprite GetCharacterImage(int index)
    {
        switch (main.currentStory)
        {
            case 0:
                // The index is clamped into the array, so 12 with 8 images gives image 7.
                return main.t1CharacterImages[Mathf.Clamp(index, 0, main.t1CharacterImages.Length - 1)];
            case 1:
                return main.t2CharacterImages[Mathf.Clamp(index, 0, main.t2CharacterImages.Length - 1)];
            case 2:
                return main.t3CharacterImages[Mathf.Clamp(index, 0, main.t3CharacterImages.Length - 1)];
            case 3:
                return main.t4CharacterImages[Mathf.Clamp(index, 0, main.t4CharacterImages.Length - 1)];
            default:
                return main.t1CharacterImages[0];
        }
    }

    public static Sprite GetDeathCard(int cardId)
    {
        // Only the last three digits pick the image, so 4003 gives 3; results out of range,
        // negative ones included, fall back to image 0.
        int id = cardId % 1000;
        switch (main.currentStory)
        {
            case 0:
                if (id >= 0 && id < main.t1DeathCards.Length)
                {
                    return main.t1DeathCards[id];
                }
                return main.t1DeathCards[0];
            case 1:
                if (id >= 0 && id < main.t2DeathCards.Length)
                {
                    return main.t2DeathCards[id];
                }
                return main.t2DeathCards[0];
            case 2:
                if (id >= 0 && id < main.t3DeathCards.Length)
                {
                    return main.t3DeathCards[id];
                }
                return main.t3DeathCards[0];
            case 3:
                if (id >= 0 && id < main.t4DeathCards.Length)
                {
                    return main.t4DeathCards[id];
                }
                return main.t4DeathCards[0];
            default:
                return main.t1DeathCards[0];
        }
    }
}
