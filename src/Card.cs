/*
 * Holds the story's cards and the effects of a left or right choice, and loads them from text
 * assets into a static table. ReadCards splits each file on blank lines into one StoryCard per
 * block, numbered from 1, and GetCard finds a card by an id of file index times 1000 plus its
 * position. Effect parses an influence list and a trigger list from comma-separated strings, and
 * Effect1 and Effect2 write them back in the same shape. ReadCards must run before GetCard, and
 * ReadCharacters before GetCharacter.
 */
using System;

using UnityEngine;

public class Card {

	public const int linesPerInfo = 7;
	public const int linesPerText = 5;
	const int linesPerDeath = 3;


	//CARD ==========================================================================================================
	public enum Type { None, Single, Trigger, Effect, Death, Tutorial, Created, EffectCreated }
	public Type type;
	public int character;           //who is speaking

	public Messages messages;
	public Effect leftEffect;		//effect done if left
	public Effect rightEffect;      //effect done if right

	/// <summary>
	/// Indexed [file][position]; slot 0 of each file and the extra last file slot stay null, so
	/// lookups there return null.
	/// </summary>
	static StoryCard[][] cards;
	static string[] characters;

	public Card () {}

	public Card (int character, string message, string leftMessage, string rightMessage, string leftEffect1, string leftEffect2, string rightEffect1, string rightEffect2) {
		this.character = character;
		this.messages = new Messages(message, leftMessage, rightMessage);
		this.leftEffect = new Effect(leftEffect1, leftEffect2);
		this.rightEffect = new Effect(rightEffect1, rightEffect2);
	}

	public override string ToString() {
		// Cuts the main message to at most 20 characters, so shorter messages are shown whole
		// without a range error.
		return this.character.ToString() + ": " + this.messages.main.Substring(0, Math.Min(20, this.messages.main.Length));
	}

	//==================================================================
	public static void ReadCards (TextAsset[] cardFiles) {
        cards = new StoryCard[cardFiles.Length + 1][];
		for(int i = 0; i < cards.Length - 1; i++) {

            // Carriage returns are dropped first so Windows line endings still split on blank
            // lines; empty pieces make no cards.
            string[] cardStrings = cardFiles[i].text.Replace("\r", "").Split(new string[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
            cards[i] = new StoryCard[cardStrings.Length + 1];
            for (int j = 1; j < cards[i].Length; j++) {
                // Card j of file i gets id i*1000+j; the third block of file 2 is id 2003.
                cards[i][j] = StoryCard.Create(i * 1000 + j, cardStrings[j - 1]);//ugly code, but works
            }
        }
	}
	//==================================================================
	public static StoryCard GetCard (int id) {
		// Integer division and remainder undo the id scheme: 2003 gives file 2, card 3.
		return GetCard(id / 1000, id % 1000 );
	}
	//==================================================================
	public static StoryCard GetCard (int characterIndex, int cardIndex) {
		if(characterIndex < 0 || characterIndex >= cards.Length) {
			return null;
		}
        if (cards[characterIndex] == null || cardIndex < 0 || cardIndex >= cards[characterIndex].Length)
        {
			return null;
		}
		return cards[characterIndex][cardIndex];
	}
	//==================================================================
	public static void ReadCharacters (TextAsset charactersText) {
		// Each line is one name, and its position is the value stored in character; empty lines
		// are kept so the numbering holds.
		characters = charactersText.text.Replace("\r", "").Split(new string[] { "\n" }, StringSplitOptions.None);
	}
	//==================================================================
	public static string GetCharacter (int id) {
        // Negative ids give an empty name rather than an index error.
        if (id < 0) {
            return string.Empty;
        }
        return characters[id];
	}

	//==============================================================================================================
	//==============================================================================================================
	public class Effect {
		public const int InfluenceCount = 4;//law, culture, value, faith
		public int[] influence;				//4 stations
		public Followup[] followup;	//Trigger later on
		public int deathId;				//Trigger this card will trigger the death card instead of the next one
		//........................................................
		public Effect (string influenceInput, string triggersInput) {
			// Up to four numbers; missing ones become 0 and extra ones are ignored, so "3,-2"
			// gives {3,-2,0,0}.
			string[] array = influenceInput.Split(new char[] {','});
			influence = new int[Card.Effect.InfluenceCount];
			for(int i=0; i < influence.Length; i++) {
				if(i < array.Length) {
					influence[i] = calvovo.Parse.Integer(array[i]);
				}
				else {
					influence[i] = 0;
				}
			}
			//................
			array = triggersInput.Split(new char[] { ',' });
			// The death id comes first, then card and delay pairs: "0,1005,0,1012,3" gives deathId
			// 0 and followups (1005,0) and (1012,3); an unpaired last number is dropped by the
			// halving.
			deathId = calvovo.Parse.Integer(array[0]);
			followup = new Followup[(array.Length - 1) / 2];
			for(int i=0; i < followup.Length; i++) {
				followup[i] = new Followup(
					calvovo.Parse.Integer( array[i * 2 + 1] ),
					calvovo.Parse.Integer( array[i * 2 + 2] )
				);
			}
		}
		//........................................................
		public string Effect1 () {
			string result = string.Empty;
			for(int i=0; i < Card.Effect.InfluenceCount; i++) {
				result += influence[i] + ",";
			}
			return result.TrimEnd( new char[]{ ',' } );
		}
		//........................................................
		public string Effect2 () {
			// Writes the fields in the order the constructor reads them: death id, then each card
			// and delay.
			string result = deathId.ToString();
			for(int i=0; i < followup.Length; i++) {
				result += "," + followup[i].card + "," + followup[i].delay;
			}
			return result;
		}
		//........................................................
		public int NextCard () {
			// Returns the card of the first followup with delay 0, or 0 when none has one.
			for(int i=0; i < followup.Length; i++) {	//prioritize the ones with delay = 0
				if(followup[i].delay == 0) {
					return followup[i].card;
				}
			}
			return 0;
		}
	}
	//==========================================================================
	public class Followup {
		public int card;	//card
		public int delay;	//delay
		public Followup (int card, int delay) {
			this.card = card;
			this.delay = delay;
		}
	}
	//==========================================================================
	public class Messages {
		public string main;		//the message content
		public string left;		//if this will trigger something this is left message
		public string right;	//if this will trigger something this is right message
		public Messages (string main, string left, string right) {
			this.main = main;
			this.left = left;
			this.right = right;
		}
	}
	//end
}
