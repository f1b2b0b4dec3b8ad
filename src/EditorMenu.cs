/*
 * Card-deck editor that loads a folder of text and png files into a grid of EditorCards, shows one
 * card at a time in input fields and dropdowns, writes edits back into the cards and saves the
 * grid in the same text layout. Cards are addressed as character * 1000 + index, and dropdown
 * value v means character or card v + 1. ReadCards must finish before the dropdowns are built.
 * FindStories rebuilds story roots, card kinds and triggers after loading and after each card
 * save. CharacterEditorMenu and StoryMenu are the two right-hand panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;
using calvovo;

public class EditorMenu : aRoot<EditorMenu>
{
    public InputField loadField;
    public InputField saveField;
    /// <summary>
    /// Card ids pack character and index: 2005 / 1000 = character 2, 2005 % 1000 = card 5.
    /// </summary>
    const int charactersPerBlock = 1000;

    public Dropdown leftTabDropdown;

    public Dropdown characterDropdown;
    public Dropdown cardDropdown;
    public Image cardImage;
    public Sprite defaultCardSprite;
    public Button saveInfoButton;
    public Button reloadImagesButton;
    public Dropdown rightPanelDropdown;

    const string EN = "EN";

    /// <summary>
    /// Indexed [character][card]; list 0 and slot 0 of each list stay unused by the dropdowns and
    /// the save loop, which start at 1.
    /// </summary>
    List<List<EditorCard>> cards;
    private string slashString = "\\";
    List<Sprite> cardSprites = new List<Sprite>();

    string inputPath = string.Empty;
    string outputPath = string.Empty;

    public string[] deaths;

    int currentCharacter;
    int currentCard;

    void Awake()
    {
        // File paths are built with this separator: "\" on Windows, "/" elsewhere.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer)
            slashString = "/";
        inputPath = Directory.GetCurrentDirectory() + slashString + string.Empty;
        outputPath = string.Empty;
        loadField.text = inputPath;
        saveField.text = outputPath;
    }

    public void TapToLoadInfo()
    {
        inputPath = loadField.text;
        // A missing folder changes nothing, and the save, reload and panel controls are not
        // revealed.
        if (!Directory.Exists(inputPath))
            return;

        saveInfoButton.gameObject.SetActive(true);
        reloadImagesButton.gameObject.SetActive(true);
        rightPanelDropdown.gameObject.SetActive(true);
        CharacterEditorMenu.main.gameObject.SetActive(true);

        var files = Directory.GetFiles(inputPath, "*.txt");
        // ReadCards must run before ResetCardCharacters, which reads characters and cards.
        // ReloadImages must run before ReloadCard, which picks the sprite.
        ReadCards(files);
        ResetCardCharacters();
        CharacterEditorMenu.main.ResetCharcterDropdown();
        ReloadImages();
        ReloadCard();
    }

    public void TapToReloadImages()
    {
        ReloadImages();
    }

    void ResetCardCharacters()
    {
        // Character 1 is dropdown entry 0; the card dropdown is rebuilt for it.
        currentCharacter = 1;
        characterDropdown.ClearOptions();
        characterDropdown.AddOptions(characters);
        ResetCardDropdown();
    }

    void ResetCardDropdown()
    {
        currentCard = 1;
        var options = new List<string>();
        // Options start at index 1, so a character with 4 slots (0..3) lists Card 1 to Card 3.
        for (int i = 1; i < cards[currentCharacter].Count; i++)
        {
            options.Add("Card " + i);
        }
        cardDropdown.ClearOptions();
        cardDropdown.AddOptions(options);
    }

    public void RefreshDropdowns()
    {
        characterDropdown.ClearOptions();
        characterDropdown.AddOptions(characters);
        // Choosing the character calls TapToSelectCharacter, which resets currentCard to 1.
        int card = currentCard;
        characterDropdown.value = currentCharacter - 1;
        currentCard = card;

        // Rebuilt because TapToAddCard may have grown the list; the restored currentCard picks its
        // entry.
        var options = new List<string>();
        for (int i = 1; i < cards[currentCharacter].Count; i++)
        {
            options.Add("Card " + i);
        }
        cardDropdown.ClearOptions();
        cardDropdown.AddOptions(options);
        cardDropdown.value = currentCard - 1;
    }

    public static EditorCard CardAt(int cardId)
    {
        // Reads without creating anything, unlike GetCard; a missing character or card throws.
        return main.cards[cardId / charactersPerBlock][cardId % charactersPerBlock];
    }

    EditorCard GetCard(int cardId)
    {
        return GetCard(cardId / charactersPerBlock, cardId % charactersPerBlock);
    }

    /// <summary>
    /// Never returns null: grows both levels with blank cards as needed. For example, on an empty
    /// grid GetCard(3, 2) adds lists 0..3 and three blank cards to list 3, then returns the last
    /// one. This is how loading places cards and how followups to unknown ids get blank targets.
    /// </summary>
    EditorCard GetCard(int character, int cardIndex)
    {
        if (cards == null)
            cards = new List<List<EditorCard>>();
        while (cards.Count < character + 1)
        {
            cards.Add(new List<EditorCard>());
        }
        if (cards[character] == null)
            cards[character] = new List<EditorCard>();
        while (cards[character].Count < cardIndex + 1)
        {
            cards[character].Add(new EditorCard(0));
        }
        if (cards[character][cardIndex] == null)
            cards[character][cardIndex] = new EditorCard(0);
        return cards[character][cardIndex];
    }

    /// <summary>
    /// Only checks bounds and creates nothing; with three cards in list 2, ids 2000 to 2002 count
    /// as existing and 2003 does not.
    /// </summary>
    bool CardExists(int cardId)
    {
        if (cards == null)
            return false;
        int character = cardId / charactersPerBlock;
        int cardIndex = cardId % charactersPerBlock;
        if (cards.Count > character && cards[character].Count > cardIndex)
            return true;
        return false;
    }

    void SetCardInfo(int character, int cardIndex, string message, string leftAnswer, string rightAnswer, int language)
    {
        var editorCard = GetCard(character, cardIndex);
        editorCard.SetInfo(message, leftAnswer, rightAnswer, language);
    }

    void SetCardInfo(int character, int cardIndex, int cardDetails, int characterImage, string leftEffect1, string leftEffect2, string rightEffect1, string rightEffect2)
    {
        var editorCard = GetCard(character, cardIndex);
        editorCard.SetInfo(cardDetails, characterImage, leftEffect1, leftEffect2, rightEffect1, rightEffect2);
    }

    /// <summary>
    /// A new character gets an unused slot 0 and a blank card 1, so its card dropdown starts with
    /// one entry.
    /// </summary>
    public void AddCharacter()
    {
        cards.Add(new List<EditorCard>());
        cards[cards.Count - 1].Add(null);
        cards[cards.Count - 1].Add(new EditorCard(0));
    }

    void ReloadImages()
    {
        inputPath = loadField.text;
        if (!Directory.Exists(inputPath))
            return;
        cardSprites.Clear();
        // Each png is named by character number, so "3.png" becomes the sprite for character 3;
        // gaps in the list stay null.
        var files = Directory.GetFiles(inputPath, "*.png");
        for (int i = 0; i < files.Length; i++)
        {
            int characterId = Parse.Integer(Path.GetFileNameWithoutExtension(files[i]));
            var fileData = File.ReadAllBytes(files[i]);
            // The 2x2 size is a placeholder, since LoadImage resizes the texture to the decoded
            // image. The sprite covers the whole texture with a centred pivot.
            var tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
            while (cardSprites.Count <= characterId)
                cardSprites.Add(null);
            cardSprites[characterId] = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }

    public static Sprite GetImage(int characterId)
    {
        // Falls back to defaultCardSprite for characters with no png.
        if (main.cardSprites.Count > characterId && main.cardSprites[characterId] != null)
            return main.cardSprites[characterId];
        return main.defaultCardSprite;
    }

    public List<string> characters = new List<string>();

    /// <summary>
    /// Each file is matched by name: characters.txt, deaths.txt, card_text_NNN_XX.txt and
    /// card_NNN.txt; other names are ignored.
    /// </summary>
    public void ReadCards(string[] files)
    {
        string filename;
        for (int i = 0; i < files.Length; i++)
        {
            filename = Path.GetFileNameWithoutExtension(files[i]);
            if (filename == "characters")
            {
                characters = new List<string>(File.ReadAllLines(files[i]));
            }
            else if (filename == "deaths")
            {
                var lines = File.ReadAllLines(files[i]);
                deaths = new string[(lines.Length + 1) / 3];
                for (int d = 0; d < deaths.Length; d++)
                {
                    deaths[d] = lines[d * 3 + 1];
                }
            }
            else if (filename.StartsWith("card_text_"))
            {
                // "card_text_" must be tested before "card_", which also matches it. Chars 10 to
                // 12 hold the set number and the last two the language code, so card_text_002_NL
                // gives language index 1.
                int cardSet = Parse.Integer(filename.Substring(10, 3));
                int language = EditorCard.GetLanguageIndex(filename.Substring(filename.Length - 2));
                string[] lines = File.ReadAllLines(files[i]);
                // A written backslash-n in the file becomes a real line break; TapToSaveInfo turns
                // message breaks back.
                for (int l = 0; l < lines.Length; l++)
                    lines[l] = lines[l].Replace("\\n", "\n");
                // Five-line blocks: number, main message, left answer, right answer, blank. Block
                // c fills card c + 1, whatever its number line says.
                int amountOfCards = (lines.Length + 1) / 5;
                for (int c = 0; c < amountOfCards; c++)
                {
                    int lineStart = 5 * c;
                    SetCardInfo(cardSet, c + 1, lines[lineStart + 1], lines[lineStart + 2], lines[lineStart + 3], language);
                }
            }
            else if (filename.StartsWith("card_"))
            {
                int cardSet = Parse.Integer(filename.Substring(5, 3));
                string[] lines = File.ReadAllLines(files[i]);
                for (int l = 0; l < lines.Length; l++)
                    lines[l] = lines[l].Replace("\\n", "\n");
                // Seven-line blocks: number, "type,character", four effect lines, blank; 13 lines
                // give (13 + 1) / 7 = 2 cards.
                int amountOfCards = (lines.Length + 1) / 7;
                for (int c = 0; c < amountOfCards; c++)
                {
                    int lineStart = 7 * c;
                    var cardDetails = lines[lineStart + 1].Split(new char[] { ',' });
                    SetCardInfo(cardSet, c + 1, Parse.Integer(cardDetails[0]), Parse.Integer(cardDetails[1]), lines[lineStart + 2], lines[lineStart + 3], lines[lineStart + 4], lines[lineStart + 5]);
                }
            }
        }
        // Stories are worked out only after every file is read, since followups can point into
        // sets read later. A folder without card files opens on a blank card 1 of character 1.
        GetCard(1, 1);
        FindStories();
    }

    public void TapToSaveInfo()
    {
        // Writes the same layouts ReadCards reads, so a saved folder can be loaded again; nothing
        // is written if the folder is missing.
        outputPath = saveField.text;
        if (!Directory.Exists(outputPath))
            return;
        string filename = outputPath + slashString + "characters.txt";
        File.WriteAllLines(filename, characters.ToArray());
        filename = outputPath + slashString + "deaths.txt";
        var deathLines = new List<string>();
        for (int d = 0; d < deaths.Length; d++)
        {
            // Deaths are renumbered from 1 in three-line blocks.
            deathLines.Add((d + 1).ToString());
            deathLines.Add(deaths[d]);
            deathLines.Add(string.Empty);
        }
        File.WriteAllLines(filename, deathLines.ToArray());
        for (int c = 1; c < cards.Count; c++)
        {
            var lines = new List<string>();
            var language = new List<string>();
            for (int i = 1; i < cards[c].Count; i++)
            {
                var o = cards[c][i];
                lines.Add(i.ToString());
                // Type and character go back as one line, such as "2,3", which ReadCards splits on
                // the comma.
                lines.Add(((int)(o.type)).ToString() + "," + o.character);
                lines.Add(o.leftEffect.Effect1());
                lines.Add(o.leftEffect.Effect2());
                lines.Add(o.rightEffect.Effect1());
                lines.Add(o.rightEffect.Effect2());
                lines.Add(string.Empty);

                // Only messages[0], the EN text, is saved; text loaded for other languages is not
                // written.
                language.Add(i.ToString());
                language.Add(o.messages[0].main.Replace("\n", "\\n"));
                language.Add(o.messages[0].left.Replace("\n", "\\n"));
                language.Add(o.messages[0].right.Replace("\n", "\\n"));
                language.Add(string.Empty);
            }
            // D3 pads the set number, so character 7 gives card_007.txt and card_text_007_EN.txt.
            filename = outputPath + slashString + "card_" + c.ToString("D3") + ".txt";
            File.WriteAllLines(filename, lines.ToArray());
            filename = outputPath + slashString + "card_text_" + c.ToString("D3") + "_" + EN + ".txt";
            File.WriteAllLines(filename, language.ToArray());
        }
    }

    public void TapToSwitchPanels(Dropdown dropdown)
    {
        // Entry 0 shows the character editor; any other entry shows the story panel.
        if (dropdown.value == 0)
        {
            CharacterEditorMenu.main.gameObject.SetActive(true);
            StoryMenu.main.gameObject.SetActive(false);
        }
        else
        {
            CharacterEditorMenu.main.gameObject.SetActive(false);
            StoryMenu.main.gameObject.SetActive(true);
        }
    }

    public void TapToSelectCharacter(Dropdown target)
    {
        // Dropdown entries are zero-based and characters start at 1. Switching character goes back
        // to card 1.
        currentCharacter = target.value + 1;
        ResetCardDropdown();
        ReloadCard();
    }

    public void TapToSelectCard(Dropdown target)
    {
        currentCard = target.value + 1;
        ReloadCard();
    }

    public void TapToAddCard()
    {
        cards[currentCharacter].Add(new EditorCard(0));
        // The new card becomes current as the last slot.
        currentCard = cards[currentCharacter].Count - 1;
        RefreshDropdowns();
    }

    public InputField[] leftInfo;
    public InputField[] rightInfo;
    public InputField mainMessage;
    public InputField leftMessage;
    public InputField rightMessage;
    public InputField leftDeath;
    public InputField rightDeath;

    /// <summary>
    /// The index encodes slot and sign: n &gt; 0 adds 5 to slot n - 1, and a negative -n subtracts
    /// 5 from slot n - 1. Results clamp to -100..100, so 98 + 5 becomes 100. Only that one field is
    /// rewritten.
    /// </summary>
    public void TapToAdjustLeftInfluence(int index)
    {
        var card = GetCard(currentCharacter, currentCard);
        int r;
        if (index > 0)
        {
            r = 5;
            index--;
        }
        else
        {
            r = -5;
            index = -index - 1;
        }
        card.leftEffect.influence[index] += r;
        if (card.leftEffect.influence[index] > 100)
            card.leftEffect.influence[index] = 100;
        else if (card.leftEffect.influence[index] < -100)
            card.leftEffect.influence[index] = -100;
        leftInfo[index].text = card.leftEffect.influence[index].ToString();
    }

    /// <summary>
    /// Same scheme as TapToAdjustLeftInfluence, for the right answer.
    /// </summary>
    public void TapToAdjustRightInfluence(int index)
    {
        var card = GetCard(currentCharacter, currentCard);
        int r;
        if (index > 0)
        {
            r = 5;
            index--;
        }
        else
        {
            r = -5;
            index = -index - 1;
        }
        card.rightEffect.influence[index] += r;
        if (card.rightEffect.influence[index] > 100)
            card.rightEffect.influence[index] = 100;
        else if (card.rightEffect.influence[index] < -100)
            card.rightEffect.influence[index] = -100;
        rightInfo[index].text = card.rightEffect.influence[index].ToString();
    }

    public Dropdown leftTriggerDropdown;
    public InputField leftTriggerCard;
    public InputField leftTriggerDelay;

    public Dropdown rightTriggerDropdown;
    public InputField rightTriggerCard;
    public InputField rightTriggerDelay;

    /// <summary>
    /// Index of the followup shown in each trigger dropdown; -1 when the effect has none.
    /// </summary>
    int currentLeftTrigger = -1;
    int currentRightTrigger = -1;

    /// <summary>
    /// An id that names no card, per CardExists, resets the selected followup to card 0, delay 0.
    /// The dropdown is rebuilt so its "card/delay" label shows the new values.
    /// </summary>
    public void OnEndLeftTriggerEdit()
    {
        var card = GetCard(currentCharacter, currentCard);
        int newCard = Parse.Integer(leftTriggerCard.text);
        if (CardExists(newCard))
        {
            card.leftEffect.followup[currentLeftTrigger].card = newCard;
            card.leftEffect.followup[currentLeftTrigger].delay = Parse.Integer(leftTriggerDelay.text);
        }
        else
        {
            card.leftEffect.followup[currentLeftTrigger].card = 0;
            card.leftEffect.followup[currentLeftTrigger].delay = 0;
        }
        RefreshTriggerDropdown(leftTriggerDropdown, leftTriggerCard, leftTriggerDelay, card.leftEffect, ref currentLeftTrigger);
    }

    /// <summary>
    /// Same as OnEndLeftTriggerEdit, for the right answer.
    /// </summary>
    public void OnEndRightTriggerEdit()
    {
        var card = GetCard(currentCharacter, currentCard);
        int newCard = Parse.Integer(rightTriggerCard.text);
        if (CardExists(newCard))
        {
            card.rightEffect.followup[currentRightTrigger].card = newCard;
            card.rightEffect.followup[currentRightTrigger].delay = Parse.Integer(rightTriggerDelay.text);
        }
        else
        {
            card.rightEffect.followup[currentRightTrigger].card = 0;
            card.rightEffect.followup[currentRightTrigger].delay = 0;
        }
        RefreshTriggerDropdown(rightTriggerDropdown, rightTriggerCard, rightTriggerDelay, card.rightEffect, ref currentRightTrigger);
    }

    /// <summary>
    /// Copies the fields into the EN message set, both influences and both death ids. FindStories
    /// then recomputes story roots, card kinds and triggers, and ReloadCard redisplays the values
    /// as stored after parsing.
    /// </summary>
    public void TapToSaveCard()
    {
        var card = cards[currentCharacter][currentCard];
        card.messages[0].main = (mainMessage.text);
        card.messages[0].left = (leftMessage.text);
        card.messages[0].right = (rightMessage.text);
        for (int i = 0; i < 4; i++)
        {
            card.leftEffect.influence[i] = Parse.Integer(leftInfo[i].text);
            card.rightEffect.influence[i] = Parse.Integer(rightInfo[i].text);
        }
        card.leftEffect.deathId = Parse.Integer(leftDeath.text);
        card.rightEffect.deathId = Parse.Integer(rightDeath.text);
        FindStories();
        ReloadCard();
    }

    public static void SelectCard(int cardId)
    {
        // For example, 2005 selects character 2 (entry 1), then card 5 (entry 4).
        main.currentCharacter = cardId / charactersPerBlock;
        main.characterDropdown.value = main.currentCharacter - 1;
        // Set after the character: choosing it calls TapToSelectCharacter, which resets
        // currentCard to 1.
        main.currentCard = cardId % charactersPerBlock;
        main.cardDropdown.value = main.currentCard - 1;
        main.ReloadCard();
    }

    void ReloadCard()
    {
        var card = GetCard(currentCharacter, currentCard);
        if (card == null)
            return;
        // The sprite follows the character, not the card.
        cardImage.sprite = GetImage(currentCharacter);
        for (int i = 0; i < 4; i++)
        {
            leftInfo[i].text = card.leftEffect.influence[i].ToString();
            rightInfo[i].text = card.rightEffect.influence[i].ToString();
        }
        mainMessage.text = card.messages[0].main;
        leftMessage.text = card.messages[0].left;
        rightMessage.text = card.messages[0].right;

        leftDeath.text = card.leftEffect.deathId.ToString();
        rightDeath.text = card.rightEffect.deathId.ToString();

        RefreshTriggerDropdown(leftTriggerDropdown, leftTriggerCard, leftTriggerDelay, card.leftEffect, ref currentLeftTrigger);
        RefreshTriggerDropdown(rightTriggerDropdown, rightTriggerCard, rightTriggerDelay, card.rightEffect, ref currentRightTrigger);

        // StoryMenu is given the packed id, so character 2 card 5 is passed as 2005.
        StoryMenu.SetCard(currentCharacter * charactersPerBlock + currentCard);
    }

    /// <summary>
    /// Rebuilds one trigger dropdown as "card/delay" entries, such as "2005/3". The index is passed
    /// by ref so the caller's current trigger follows the clamping: a negative index or one past
    /// the end becomes 0. An effect with no followups sets the index to -1 and clears the fields.
    /// </summary>
    void RefreshTriggerDropdown(Dropdown triggerDropdown, InputField triggerCard, InputField triggerDelay, Card.Effect effect, ref int index)
    {
        if (index < 0)
            index = 0;
        if (effect.followup.Length > 0)
        {
            var options = new List<string>();
            for (int i = 0; i < effect.followup.Length; i++)
            {
                options.Add(effect.followup[i].card.ToString() + "/" + effect.followup[i].delay);
            }
            triggerDropdown.ClearOptions();
            triggerDropdown.AddOptions(options);
            if (index >= effect.followup.Length)
                index = 0;
            triggerDropdown.value = index;
            triggerCard.text = effect.followup[index].card.ToString();
            triggerDelay.text = effect.followup[index].delay.ToString();
        }
        else
        {
            index = -1;
            triggerDropdown.ClearOptions();
            triggerCard.text = string.Empty;
            triggerDelay.text = string.Empty;
        }
    }

    public void TapToChangeLeftTrigger(Dropdown dropdown)
    {
        var card = GetCard(currentCharacter, currentCard);
        // Values outside the followup list are ignored.
        if (dropdown.value >= 0 && dropdown.value < card.leftEffect.followup.Length)
        {
            currentLeftTrigger = dropdown.value;
            leftTriggerCard.text = card.leftEffect.followup[currentLeftTrigger].card.ToString();
            leftTriggerDelay.text = card.leftEffect.followup[currentLeftTrigger].delay.ToString();
        }
    }

    public void TapToChangeRightTrigger(Dropdown dropdown)
    {
        var card = GetCard(currentCharacter, currentCard);
        if (dropdown.value >= 0 && dropdown.value < card.rightEffect.followup.Length)
        {
            currentRightTrigger = dropdown.value;
            rightTriggerCard.text = card.rightEffect.followup[currentRightTrigger].card.ToString();
            rightTriggerDelay.text = card.rightEffect.followup[currentRightTrigger].delay.ToString();
        }
    }

    public void TapToAddLeftTrigger()
    {
        var card = GetCard(currentCharacter, currentCard);
        // The followup array is swapped for one a slot longer; the new last followup (card 0,
        // delay 0) becomes the selected trigger.
        int newLength = card.leftEffect.followup.Length + 1;
        card.leftEffect.followup = Resize<Card.Followup>.Array(card.leftEffect.followup, newLength);
        card.leftEffect.followup[newLength - 1] = new Card.Followup(0, 0);
        currentLeftTrigger = newLength - 1;
        RefreshTriggerDropdown(leftTriggerDropdown, leftTriggerCard, leftTriggerDelay, card.leftEffect, ref currentLeftTrigger);
    }

    /// <summary>
    /// Same as TapToAddLeftTrigger, for the right answer.
    /// </summary>
    public void TapToAddRightTrigger()
    {
        var card = GetCard(currentCharacter, currentCard);
        int newLength = card.rightEffect.followup.Length + 1;
        card.rightEffect.followup = Resize<Card.Followup>.Array(card.rightEffect.followup, newLength);
        card.rightEffect.followup[newLength - 1] = new Card.Followup(0, 0);
        currentRightTrigger = newLength - 1;
        RefreshTriggerDropdown(rightTriggerDropdown, rightTriggerCard, rightTriggerDelay, card.rightEffect, ref currentRightTrigger);
    }


    void FindTriggerredCards()
    {

    }

    /// <summary>
    /// Visit marks for the story walk, shaped like cards when FindStories starts.
    /// </summary>
    bool[][] didCheck;
    /// <summary>
    /// Story roots found by FindStories.
    /// </summary>
    List<Story> stories = new List<Story>();

    /// <summary>
    /// Clears all triggers first, since CheckEffect only adds them. Each card not yet reached
    /// becomes a root in id order, and its chain is walked. A root later reached by another card's
    /// immediate followup is removed again in CheckStory. For example, if 1002 leads at once to
    /// 1001, then 1001 starts as a root and is dropped and marked Card when 1002 is walked.
    /// </summary>
    void FindStories()
    {
        for (int i = 1; i < cards.Count; i++)
        {
            for (int c = 1; c < cards[i].Count; c++)
            {
                cards[i][c].EditorReset();
            }
        }
        stories.Clear();
        didCheck = new bool[cards.Count][];
        for (int i = 1; i < cards.Count; i++)
        {
            didCheck[i] = new bool[cards[i].Count];
        }
        for (int i = 1; i < cards.Count; i++)
        {
            for (int c = 1; c < cards[i].Count; c++)
            {
                // Bounds checks are needed because the walk can grow cards through GetCard beyond
                // the sizes didCheck was built for.
                if (i >= didCheck.Length || c >= didCheck[i].Length || didCheck[i][c])
                {
                    continue;
                }
                var story = new Story(i * charactersPerBlock + c, true);
                stories.Add(story);
                cards[i][c].eType = EditorCard.EType.Story;
                CheckStory(story);
            }
        }
    }

    /// <summary>
    /// Walks the immediate left and right followups depth first, marking each card visited. A card
    /// reached a second time is not walked again, and if it was a root it stops being one.
    /// </summary>
    void CheckStory(Story story)
    {
        int sc = story.id / charactersPerBlock;
        int sx = story.id % charactersPerBlock;
        // Ids outside didCheck are skipped, such as a followup to 5003 when only characters 1 to 3
        // were loaded.
        if (sc >= didCheck.Length || sx >= didCheck[sc].Length)
            return;
        if (didCheck[story.id / charactersPerBlock][story.id % charactersPerBlock])
        {
            RemoveStoryCard(story.id);
            return;
        }

        didCheck[story.id / charactersPerBlock][story.id % charactersPerBlock] = true;
        var card = GetCard(story.id / charactersPerBlock, story.id % charactersPerBlock);
        var left = CheckEffect(card.leftEffect, story.id);
        if (left != null)
        {
            story.left = left;
            CheckStory(left);
        }
        var right = CheckEffect(card.rightEffect, story.id);
        if (right != null)
        {
            story.right = right;
            CheckStory(right);
        }
    }

    /// <summary>
    /// Returns the immediate next card: a followup with delay 0 and an id above 0; with several,
    /// the last one wins. Delayed followups mark their target Substory unless it is already Card or
    /// Tutorial. Every followup adds cardId to its target's triggers.
    /// </summary>
    Story CheckEffect(Card.Effect effect, int cardId)
    {
        Story result = null;
        for (int i = 0; i < effect.followup.Length; i++)
        {
            if (effect.followup[i].delay == 0)
            {
                if (effect.followup[i].card > 0)
                {
                    result = new Story(effect.followup[i].card, true);
                    GetCard(effect.followup[i].card).eType = EditorCard.EType.Card;
                }
            }
            else
            {
                var substoryCard = GetCard(effect.followup[i].card);
                if (substoryCard.eType == EditorCard.EType.None || substoryCard.eType == EditorCard.EType.Story)
                    substoryCard.eType = EditorCard.EType.Substory;
            }
            main.GetCard(effect.followup[i].card / charactersPerBlock, effect.followup[i].card % charactersPerBlock).AddTrigger(cardId);
        }
        return result;
    }

    /// <summary>
    /// Drops the first root with this id and marks its card Card; returns false when the id is not
    /// a root.
    /// </summary>
    bool RemoveStoryCard(int cardId)
    {
        for (int i = 0; i < stories.Count; i++)
        {
            if (cardId == stories[i].id)
            {
                stories.RemoveAt(i);
                cards[cardId / charactersPerBlock][cardId % charactersPerBlock].eType = EditorCard.EType.Card;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts the cards on the longest path: null gives 0, a lone card 1, and a card with one leaf
    /// child 2.
    /// </summary>
    int GetStoryDepth(Story story)
    {
        if (story == null)
            return 0;
        int left = GetStoryDepth(story.left);
        int right = GetStoryDepth(story.right);
        if (left > right)
            return 1 + left;
        return 1 + right;
    }
}
