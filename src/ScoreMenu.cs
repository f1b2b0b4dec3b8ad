/*
 * Shows the weeks remaining as a label and as a bar scaled horizontally by
 * weeksRemaining/totalWeeks, so 3 of 12 weeks gives a quarter-width bar. Reset shows a full bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreMenu : aRoot<ScoreMenu> {

	public Text weeksLabel;
	public RectTransform barFill;

	static public void Reset (int totalWeeks) {
		Refresh(totalWeeks, totalWeeks);
	}

	static public bool Refresh (int weeksRemaining, int totalWeeks) {
		main.weeksLabel.text = LanguageMenu.GetWeeksLabelText() + " " + weeksRemaining.ToString();
		main.barFill.localScale = new Vector3((float) weeksRemaining / (float) totalWeeks, 1, 1);
		return false;
	}
}
