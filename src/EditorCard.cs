/*
 * An editable card that keeps one message set per language in languageIds, its story kind, and the
 * ids of cards whose followups lead to it; the SetInfo overloads fill text and effects from parsed
 * lines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using calvovo;

public class EditorCard : Card
{
    /// <summary>
    /// Position here is the index into messages; GetLanguageIndex maps any other code, such as
    /// "DE", to 0.
    /// </summary>
    public static readonly string[] languageIds = new string[] { "EN", "NL" };

    public Messages[] messages;
    public enum EType { None, Card, Substory, Story, Tutorial }

    public EType eType;
    public List<int> triggers = new List<int>();

    /// <summary>
    /// Blank card: two empty message sets, one per languageIds entry, and both sides given the same
    /// default effect text.
    /// </summary>
    public EditorCard(int info)
    {
        eType = EType.None;
        messages = new Messages[] { new Messages(string.Empty, string.Empty, string.Empty), new Messages(string.Empty, string.Empty, string.Empty) };
        leftEffect = new Effect("0,0,0,0", string.Empty);
        rightEffect = new Effect("0,0,0,0", string.Empty);
    }

    public EditorCard()
    {
        type = Type.Created;
    }

    public void EditorReset()
    {
        triggers.Clear();
    }

    public void AddTrigger(int triggerId)
    {
        // Duplicates are dropped, so a card pointed at twice by the same source lists it once.
        if (!triggers.Contains(triggerId))
            triggers.Add(triggerId);
    }

    public static int GetLanguageIndex(string language)
    {
        for (int i = 0; i < languageIds.Length; i++)
        {
            if (language == languageIds[i])
            {
                return i;
            }
        }
        return 0;
    }

    public void SetInfo(string message, string leftMessage, string rightMessage, int language)
    {
        if (messages == null)
            messages = new Messages[2];
        messages[language] = new Messages(message, leftMessage, rightMessage);
    }

    public void SetInfo(int cardDetails, int character, string leftEffect1, string leftEffect2, string rightEffect1, string rightEffect2)
    {
        type = (Type)(cardDetails);
        this.character = character;
        leftEffect = new Effect(leftEffect1, leftEffect2);
        rightEffect = new Effect(rightEffect1, rightEffect2);
    }
}
