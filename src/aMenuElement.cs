using UnityEngine;

/// <summary>
/// What anInterfaceController presses, swipes and releases; only an active element gets the calls.
/// </summary>
public class aMenuElement : MonoBehaviour
{
	public bool IsActive
	{
		get
		{
			return gameObject.activeInHierarchy;
		}
	}

	public virtual void DidPress( bool inside ){}
	public virtual void DidRelease( bool inside ){}
	public virtual void DidSwipe( Vector3 move ){}
}
