/*
 * A node of a branching story with optional left and right links. ToString prints the neighbouring
 * ids around its own, e.g. "3<=5=>8".
 */
using UnityEngine;

public class Story {

	public int id;
	public Story left;
	public Story right;
	public bool isMainStory;

	public Story (int id, bool isMainStory) {
		this.id = id;
		this.isMainStory = isMainStory;
	}

	public override string ToString () {
		string output = this.id.ToString();
		if (left != null) {
			output = left.id.ToString() + "<=" + output;
		}
		if (right != null) {
			output = output + "=>" + right.id.ToString();
		}
		return output;
	}
}
