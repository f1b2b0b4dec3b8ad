/*
 * A story card holds a message, two answers and, per answer, a target card id, influenceCount
 * influence values and a death card id. Info writes it as sections joined by "***\n" and
 * Create(int, string) reads that text back. Ids pack character * 1000 + card number, which
 * Character and IsDeath decode; cards built from empty start with placeholder texts and zeroed
 * influence arrays.
 */
using System;
using UnityEngine;

public class StoryCard
{
	const string splitString = "***\n";

	public const int influenceCount = 4;

	public int id;

	public int leftCard;
	public int rightCard;

	public int[] leftInfluence;
	public int[] rightInfluence;

	public int leftDeathCard;
	public int rightDeathCard;

	public string message = string.Empty;
	public string leftAnswer = string.Empty;
	public string rightAnswer = string.Empty;

	public string details;

	public float position = 4000;

	/// <summary>
	/// Sections are 0 message, 1 left answer, 2 left numbers, 3 right answer, 4 right numbers, then
	/// optional 5 position and 6 details. Left numbers "1002,1,0,-1,0,3" give leftCard 1002,
	/// influences {1, 0, -1, 0} and leftDeathCard 3; numbers left out stay 0.
	/// </summary>
	public static StoryCard Create (int id, string info)
	{
		StoryCard card = StoryCard.empty;
		card.id = id;
		// Appending "\n" and then trimming removes trailing line breaks. Empty fields are kept, so
		// an empty message or answer stays in its place.
		string[] values = (info + "\n").TrimEnd ("\r\n".ToCharArray ()).Replace ("\r", string.Empty).Split (new string[]{ splitString }, StringSplitOptions.None);

		card.message = values [0];
		Debug.Log("id: " + id + "info: " + info);
		card.leftAnswer = values [1];
		card.rightAnswer = values [3];

		string[] left = values [2].Split (',');

		card.leftCard = calvovo.Parse.Integer (left [0]);
		card.leftInfluence = new int[influenceCount];

		if (left.Length > 1)
			card.leftInfluence [0] = calvovo.Parse.Integer (left [1]);

		if (left.Length > 2)
			card.leftInfluence [1] = calvovo.Parse.Integer (left [2]);

		if (left.Length > 3)
			card.leftInfluence [2] = calvovo.Parse.Integer (left [3]);

		if (left.Length > 4)
			card.leftInfluence [3] = calvovo.Parse.Integer (left [4]);

		if (left.Length > 5)
			card.leftDeathCard = calvovo.Parse.Integer (left [5]);

		string[] right = values [4].Split (',');

		card.rightCard = calvovo.Parse.Integer (right [0]);
		card.rightInfluence = new int[influenceCount];

		if (right.Length > 1)
			card.rightInfluence [0] = calvovo.Parse.Integer (right [1]);

		if (right.Length > 2)
			card.rightInfluence [1] = calvovo.Parse.Integer (right [2]);

		if (right.Length > 3)
			card.rightInfluence [2] = calvovo.Parse.Integer (right [3]);

		if (right.Length > 4)
			card.rightInfluence [3] = calvovo.Parse.Integer (right [4]);

		if (right.Length > 5)
			card.rightDeathCard = calvovo.Parse.Integer (right [5]);
		
		// Without a position section the card keeps 4000, which ArrangeCards reads as not yet
		// placed; text that fails to parse gives 0.
		if (values.Length > 5)
			float.TryParse (values [5], out card.position);
		else
			card.position = 4000;

		if (values.Length > 6)
			card.details = values [6];
		
		return card;
	}

	/// <summary>
	/// Each read builds a new card, so callers may change it.
	/// </summary>
	public static StoryCard empty { 
		get {
			StoryCard card = new StoryCard ();
			card.leftInfluence = new int[influenceCount];
			card.rightInfluence = new int[influenceCount];
			card.message = "Message";
			card.leftAnswer = "Left answer";
			card.rightAnswer = "Right answer";
			return card;
		} 
	}

	/// <summary>
	/// Id 1001 is character 1, card 1: the card the board's depth search starts from.
	/// </summary>
	public static StoryCard first { 
		get {
			StoryCard card = StoryCard.empty;
			card.id = 1001;
			return card;
		} 
	}

	public static StoryCard Create (int character, int cardId)
	{
		StoryCard card = StoryCard.empty;
		// Character 2 and cardId 5 give id 2005.
		card.id = character * 1000 + cardId;

		return card;
	}

	public string Info ()
	{
		string leftString = leftCard + "," + 
		                    leftInfluence [0] + "," + 
		                    leftInfluence [1] + "," + 
		                    leftInfluence [2] + "," + 
		                    leftInfluence [3] + "," + 
		                    leftDeathCard;
		
		string rightString = rightCard + "," + 
		                     rightInfluence [0] + "," + 
		                     rightInfluence [1] + "," + 
		                     rightInfluence [2] + "," + 
		                     rightInfluence [3] + "," + 
		                     rightDeathCard;
		
		// Section order matches the indexes Create reads; details go last and only when set.
		string result = message + splitString + 
				        leftAnswer + splitString + 
				        leftString + splitString + 
				        rightAnswer + splitString + 
				        rightString + splitString + 
				        position;

		if (details != null)
			return result + splitString + details;

		return result;
	}

	public int Character {
		get {
			return id / 1000;
		}
	}

	/// <summary>
	/// Ids below 1000 are character 0; StoryEditorCard draws those tiles black.
	/// </summary>
	public bool IsDeath {
		get {
			return id < 1000;
		}
	}
}
