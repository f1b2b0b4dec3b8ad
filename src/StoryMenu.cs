/*
 * Fills a card panel: the main tree card, a dropdown of the card's delayed follow-ups from both
 * its left and right effects, and one tree card per trigger. Tapping a card or a dropdown entry
 * passes that card id to EditorMenu.SelectCard.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StoryMenu : aRoot<StoryMenu>
{
	public EditorTreeCard[] triggerCards;
	public EditorTreeCard card;

	public Dropdown substoryDropdown;

	private void Start(){
		gameObject.SetActive(false);
	}

	public static void SetCard(int cardId){
		main.card.SetCard(cardId);
		EditorCard _card = EditorMenu.CardAt(cardId);
		foreach(EditorTreeCard etc in main.triggerCards){
			etc.gameObject.SetActive(false);
		}

		List<string> subOptions = new List<string>();
		// Entry 0 is a placeholder, so TapToSelectSubstory ignores value 0.
		subOptions.Add("Pick substory");
		for(int i=0; i<_card.leftEffect.followup.Length; i++){
			// Only follow-ups with a positive delay are listed; card 12 with delay 3 appears as
			// "12/3".
			if(_card.leftEffect.followup[i].delay > 0){
				subOptions.Add(_card.leftEffect.followup[i].card+"/"+_card.leftEffect.followup[i].delay);
			}
		}
		for(int i=0; i<_card.rightEffect.followup.Length; i++){
			if(_card.rightEffect.followup[i].delay > 0){
				subOptions.Add(_card.rightEffect.followup[i].card+"/"+_card.rightEffect.followup[i].delay);
			}
		}
		main.substoryDropdown.ClearOptions();
		main.substoryDropdown.AddOptions(subOptions);

		// Trigger i fills slot i, and slots beyond the trigger count stay hidden from the earlier
		// loop.
		for(int i=0; i<_card.triggers.Count; i++){
			main.triggerCards[i].gameObject.SetActive(true);
			main.triggerCards[i].SetCard(_card.triggers[i]);
		}
	}

	public void TapToSelectCard(EditorTreeCard card){
		EditorMenu.SelectCard(card.id);
	}


	public void TapToSelectSubstory(Dropdown dropdown){
		if(dropdown.value > 0){
			// Option text is "card/delay", so the text before the slash is the card id.
			string idString = dropdown.options[dropdown.value].text.Split('/')[0];
			EditorMenu.SelectCard(calvovo.Parse.Integer(idString));
		}
	}
}
