/*
 * Stores finished stories as a bit mask saved through UserInfo as a decimal string, so finishing
 * stories 0 and 2 sets the values 1 and 4 and saves "5".
 */
using UnityEngine;

public class Session : aSession<Session> {

	// USER INFO:
	// finished stories
	int finishedStories;

	protected override string UserInfo {
		get {
			return finishedStories.ToString();
		}
		set {
			int.TryParse(value, out finishedStories);
		}
	}

	public void DidFinishStory (int index) {
		finishedStories |= (1 << index);
	}

	public bool HasFinishedStory (int index) {
		return ((finishedStories & (1 << index)) != 0);
	}
}
