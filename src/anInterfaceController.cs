/*
 * Turns left-mouse input into press, swipe and release calls on aMenuElement components found by
 * raycast from the main camera. A mask built from layers limits what the ray can hit. Update runs
 * a two-state loop: on press it records the element and position, while held it reports each
 * frame's movement and moves the press to whichever element is now under the pointer, and on
 * release it ends the press.
 */
using UnityEngine;

public class anInterfaceController : aRoot<anInterfaceController> {

	public int[] layers;
	int layerMask;
	bool tapped;
	Vector3 tapPosition = Vector3.zero;
	aMenuElement currentElement;
	//============================================================================
	void Awake () {
		Debug.Log("anInterfaceController.Awake()");
		for(int i=0; i < layers.Length; i++) {
			// Layers are masked to 0..31 to fit one int bit; a duplicate layer sets the same bit.
			layerMask |= (1 << (layers[i] & 31));
		}
	}
	//============================================================================
	public static void AddLayer (int layer) {
		// Testing the bit first keeps the addition from carrying into another bit when the layer
		// is already set; RemoveLayer guards its subtraction the same way.
		if((main.layerMask & (1 << (layer & 31))) != 0) {	//layer exists
			return;
		}
		main.layerMask += (1 << (layer & 31));
	}
	//============================================================================
	public static void RemoveLayer (int layer) {
		if((main.layerMask & (1 << (layer & 31))) == 0) {	//layer did not exist
			return;
		}
		main.layerMask -= (1 << (layer & 31));
	}
	//============================================================================
	bool DidTap () {
		return Input.GetMouseButtonDown(0);
	}
	//============================================================================
	bool DidRelease () {
		return Input.GetMouseButtonUp(0);
	}
	//============================================================================
	Vector3 GetPosition () {
		return Camera.main.ScreenToWorldPoint(Input.mousePosition);
	}
	//============================================================================
	aMenuElement GetElement () {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// Only colliders within 200 units on masked layers count; a hit collider without
		// aMenuElement gives null.
		if(Physics.Raycast(ray, out hit, 200f, layerMask))	{
			return hit.collider.GetComponent<aMenuElement>();
		}
		return null;
	}
	//============================================================================
	public void Update () {	//if not camera to tap, nothing will happen
		// With no main camera the tap state is left as it is until one exists.
		if(Camera.main == null) {
			return;
		}
		if(!tapped) {//====================================================================================
			if(DidTap()) {//TAPP==============================================
				tapped = true;
				tapPosition = GetPosition();
				currentElement = GetElement();
				// true marks a real button press or release; false marks the pointer entering or
				// leaving an element while held. Inactive elements are still tracked, just not
				// told.
				if(currentElement != null && currentElement.IsActive) {
					currentElement.DidPress(true);
				}
			}
		}
		else {//====================================================================================
			if(DidRelease()) {//RELEASE =======================================
				tapped = false;
				if(currentElement != null) {
					if(currentElement.IsActive) {
						currentElement.DidRelease(true);
					}
					currentElement = null;
				}
			}
			else {//KEEP TAPPING =========================================
				//swipe
				Vector3 currentPosition;
				if(currentElement != null) {
					currentPosition = GetPosition();
					if(currentPosition != tapPosition) {
						if(currentElement.IsActive) {
							currentElement.DidSwipe(currentPosition - tapPosition);
						}
						// Movement is reported per frame: going from (0,0) to (0.3,0) sends
						// (0.3,0,0), and the next delta starts at (0.3,0).
						tapPosition = currentPosition;
					}
				}
				aMenuElement newElement = GetElement();
				if(newElement != currentElement) {	//current changes
					if(currentElement != null && currentElement.IsActive) {
						currentElement.DidRelease(false);
					}
					currentElement = newElement;
					if(currentElement != null && currentElement.IsActive) {
						currentElement.DidPress(false);
					}
				}
			}
		}
	}
	//============================================================================
	public static Vector3 GetCurrentPosition () {
		return main.GetPosition();
	}
	//===========================================================================
	protected string GetName () {
		return "anInterfaceController";
	}

}
