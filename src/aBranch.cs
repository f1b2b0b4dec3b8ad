/*
 * Gives a MonoBehaviour factory methods that build breezes: movement, fade, text fade, scale,
 * rotation, resize and callback steps. Each method works out a start value, an end value and their
 * difference, taking them from the target's current state or from the arguments. It then queues
 * the breeze on this GameObject's aTransition component and returns it so it can be configured
 * further by chaining. When no target is passed, the breeze acts on this object's own transform or
 * renderer. Enabled keeps the isEnabled flag and the GameObject's active state in step.
 */
using UnityEngine;

public class aBranch : MonoBehaviour
{
	protected bool isEnabled = false;

	/// <summary>
	/// The getter returns the cached flag rather than querying the GameObject, so it reflects only
	/// changes made through this setter.
	/// </summary>
	public virtual bool Enabled
	{
		get
		{ 
			return isEnabled;
		}
		set
		{ 
			isEnabled = value;
			gameObject.SetActive( isEnabled );
		}
	}

	/// <summary>
	/// Looks the component up on every access and adds one the first time, so every breeze made by
	/// this object is queued on the same aTransition.
	/// </summary>
	protected aTransition transition
	{
		get
		{
			aTransition component = GetComponent<aTransition>();
			if( component == null )
			{
				component = gameObject.AddComponent<aTransition>();
			}
			return component;
		}
	}

	/// <summary>
	/// Calling this before any breeze exists still adds an aTransition, because it goes through the
	/// getter.
	/// </summary>
	public void ClearTransitions()
	{
		transition.Clear();
	}

	/// <summary>
	/// Destroys the whole GameObject, not only this component; the inner call resolves to
	/// Object.Destroy because it passes an argument.
	/// </summary>
	protected void Destroy()
	{
		Destroy( gameObject );
	}

	/// <summary>
	/// The method becomes the beginning callback of an aCallback, which has no target of its own;
	/// aBreeze.WaitUpdate calls it once the breeze's delay has run out.
	/// </summary>
	public aCallback Callback( aSimpleCallback.Method method )
	{
		aCallback breeze = new aCallback();
		breeze.SetBeginningCallback( method );
		transition.Add( breeze );
		return breeze;
	}

	public aCallback Callback( aSingleParamCallback<int>.Method method, int param )
	{
		aCallback breeze = new aCallback();
		breeze.SetBeginningCallback( method, param );
		transition.Add( breeze );
		return breeze;
	}

	public aCallback Callback( aSingleParamCallback<float>.Method method, float param )
	{
		aCallback breeze = new aCallback();
		breeze.SetBeginningCallback( method, param );
		transition.Add( breeze );
		return breeze;
	}

	public aCallback Callback( aSingleParamCallback<string>.Method method, string param )
	{
		aCallback breeze = new aCallback();
		breeze.SetBeginningCallback( method, param );
		transition.Add( breeze );
		return breeze;
	}

	public aCallback Callback( aSingleParamCallback<bool>.Method method, bool param )
	{
		aCallback breeze = new aCallback();
		breeze.SetBeginningCallback( method, param );
		transition.Add( breeze );
		return breeze;
	}

	/// <summary>
	/// Accepts any aSummon instance directly instead of wrapping a method in one.
	/// </summary>
	public aCallback Callback( aSummon callback )
	{
		aCallback breeze = new aCallback();
		breeze.SetBeginningCallback( callback );
		transition.Add( breeze );
		return breeze;
	}


	public aMovement Move( Vector3 distance )
	{
		// Always works in world space: the start is the current position and the end is position
		// plus distance. The aMovement constructor places the transform at that start as soon as
		// the breeze is built.
		aMovement breeze = new aMovement( transform, transform.position, transform.position + distance, distance, false );
		transition.Add( breeze );
		return breeze;
	}

	public aMovement Move( Transform target, Vector3 distance )
	{
		aMovement breeze = new aMovement( target, target.position, target.position + distance, distance, false );
		transition.Add( breeze );
		return breeze;
	}

	/// <summary>
	/// Local mode reads localPosition and passes true, otherwise world position and false. In both
	/// cases the end is start plus distance.
	/// </summary>
	public aRectMovement MoveRect( RectTransform target, Vector3 distance, bool localMovement = true )
	{
		if( localMovement )
		{
			aRectMovement breeze = new aRectMovement( target, target.localPosition, target.localPosition + distance, distance, true );
			transition.Add( breeze );
			return breeze;
		}
		else
		{
			aRectMovement breeze = new aRectMovement( target, target.position, target.position + distance, distance, false );
			transition.Add( breeze );
			return breeze;
		}
	}

	/// <summary>
	/// The distance is derived as final minus initial, for example (0,0,0) to (4,2,0) gives
	/// (4,2,0). The transform jumps to initialPosition at once, because the aMovement constructor
	/// sets it.
	/// </summary>
	public aMovement Move( Vector3 initialPosition, Vector3 finalPosition, bool localMovement = true )
	{
		aMovement breeze = new aMovement( transform, initialPosition, finalPosition, finalPosition - initialPosition, localMovement );
		transition.Add( breeze );
		return breeze;
	}

	public aMovement Move( Transform target, Vector3 initialPosition, Vector3 finalPosition, bool localMovement = true )
	{
		aMovement breeze = new aMovement( target, initialPosition, finalPosition, finalPosition - initialPosition, localMovement );
		transition.Add( breeze );
		return breeze;
	}


	public aMovement MoveTo( Vector3 finalPosition, bool localMovement = true )
	{
		// Reads the start at this call, in the space localMovement selects, so the move begins
		// from wherever the transform is when the breeze is created, not when its delay ends.
		Vector3 initPos = localMovement ? transform.localPosition : transform.position;
		
		aMovement breeze = new aMovement( transform, initPos, finalPosition, finalPosition - initPos, localMovement );
		transition.Add( breeze );
		return breeze;
	}

	public aMovement MoveTo( Transform target, Vector3 finalPosition, bool localMovement = true )
	{
		Vector3 initPos = localMovement ? target.localPosition : target.position;
		
		aMovement breeze = new aMovement( target, initPos, finalPosition, finalPosition - initPos, localMovement );
		transition.Add( breeze );
		return breeze;
	}

	/// <summary>
	/// The start is derived backwards from the end: finalPosition (5,0,0) with distance (2,0,0)
	/// moves from (3,0,0) to (5,0,0).
	/// </summary>
	public aMovement MoveTo( Vector3 finalPosition, Vector3 distance, bool localMovement = true )
	{
		aMovement breeze = new aMovement( transform, finalPosition - distance, finalPosition, distance, localMovement );
		transition.Add( breeze );
		return breeze;
	}

	public aMovement MoveTo( Transform target, Vector3 finalPosition, Vector3 distance, bool localMovement = true )
	{
		aMovement breeze = new aMovement( target, finalPosition - distance, finalPosition, distance, localMovement );
		transition.Add( breeze );
		return breeze;
	}


	/// <summary>
	/// The current position becomes the end and initialPosition the start; the constructor then
	/// snaps the transform to initialPosition, so the object jumps there before sliding back.
	/// </summary>
	public aMovement MoveFrom( Vector3 initialPosition, bool localMovement = true )
	{
		Vector3 fimPos = localMovement ? transform.localPosition : transform.position;
		
		aMovement breeze = new aMovement( transform, initialPosition, fimPos, fimPos - initialPosition, localMovement );
		transition.Add( breeze );
		return breeze;
	}

	public aMovement MoveFrom( Transform target, Vector3 initialPosition, bool localMovement = true )
	{
		Vector3 fimPos = localMovement ? target.localPosition : target.position;
		
		aMovement breeze = new aMovement( target, initialPosition, fimPos, fimPos - initialPosition, localMovement );
		transition.Add( breeze );
		return breeze;
	}

	/// <summary>
	/// The end is initial plus distance, for example initial (1,1,0) with distance (0,3,0) ends at
	/// (1,4,0).
	/// </summary>
	public aMovement MoveFrom( Vector3 initialPosition, Vector3 distance, bool localMovement = true )
	{
		aMovement breeze = new aMovement( transform, initialPosition, initialPosition + distance, distance, localMovement );
		transition.Add( breeze );
		return breeze;
	}

	public aMovement MoveFrom( Transform target, Vector3 initialPosition, Vector3 distance, bool localMovement = true )
	{
		aMovement breeze = new aMovement( target, initialPosition, initialPosition + distance, distance, localMovement );
		transition.Add( breeze );
		return breeze;
	}

	
	/// <summary>
	/// Fades this object's SpriteRenderer by a relative amount: alpha 1 with deltaAlpha -0.75 ends
	/// at 0.25. Returns null and queues nothing when there is no SpriteRenderer, so the result must
	/// be checked before chaining.
	/// </summary>
	public aFade Fade( float deltaAlpha )
	{
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		if( sr == null )
		{
			return null;
		}
		
		aFade breeze = new aFade( sr, sr.color.a, sr.color.a + deltaAlpha, deltaAlpha );
		transition.Add( breeze );
		return breeze;
	}

	/// <summary>
	/// The explicit-target overloads return null for a null target instead of throwing.
	/// </summary>
	public aFade Fade( SpriteRenderer target, float deltaAlpha )
	{
		if( target == null )
		{
			return null;
		}
		
		aFade breeze = new aFade( target, target.color.a, target.color.a + deltaAlpha, deltaAlpha );
		transition.Add( breeze );
		return breeze;
	}

	/// <summary>
	/// The renderer's current alpha is not read; the first Perform sets alpha on the curve from
	/// initialAlpha.
	/// </summary>
	public aFade Fade( float initialAlpha, float finalAlpha )
	{
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		if( sr == null )
		{
			return null;
		}
		
		aFade breeze = new aFade( sr, initialAlpha, finalAlpha, finalAlpha - initialAlpha );
		transition.Add( breeze );
		return breeze;
	}

	public aFade Fade( SpriteRenderer target, float initialAlpha, float finalAlpha )
	{
		if( target == null )
		{
			return null;
		}
		
		aFade breeze = new aFade( target, initialAlpha, finalAlpha, finalAlpha - initialAlpha );
		transition.Add( breeze );
		return breeze;
	}


	/// <summary>
	/// The start alpha is read at creation, so FadeTo(0) from alpha 0.8 stores a change of -0.8.
	/// </summary>
	public aFade FadeTo( float finalAlpha )
	{
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		if( sr == null )
		{
			return null;
		}
		
		aFade breeze = new aFade( sr, sr.color.a, finalAlpha, finalAlpha - sr.color.a );
		transition.Add( breeze );
		return breeze;
	}

	public aFade FadeTo( SpriteRenderer target, float finalAlpha )
	{
		if( target == null )
		{
			return null;
		}
		
		aFade breeze = new aFade( target, target.color.a, finalAlpha, finalAlpha - target.color.a );
		transition.Add( breeze );
		return breeze;
	}


	/// <summary>
	/// The current alpha becomes the end and initialAlpha the start, so an object can fade in to
	/// whatever alpha it already has.
	/// </summary>
	public aFade FadeFrom( float initialAlpha )
	{
		SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
		if( sr == null )
		{
			return null;
		}
		
		aFade breeze = new aFade( sr, initialAlpha, sr.color.a, sr.color.a - initialAlpha );
		transition.Add( breeze );
		return breeze;
	}

	public aFade FadeFrom( SpriteRenderer target, float initialAlpha )
	{
		if( target == null )
		{
			return null;
		}
		
		aFade breeze = new aFade( target, initialAlpha, target.color.a, target.color.a - initialAlpha );
		transition.Add( breeze );
		return breeze;
	}


	/// <summary>
	/// Same pattern as FadeTo, but for a TextMesh colour; returns null when this object has no
	/// TextMesh.
	/// </summary>
	public aTextFade FadeTextTo( float finalAlpha )
	{
		TextMesh tmesh = gameObject.GetComponent<TextMesh>();
		if( tmesh == null )
		{
			return null;
		}
		
		aTextFade breeze = new aTextFade( tmesh, tmesh.color.a, finalAlpha, finalAlpha - tmesh.color.a );
		transition.Add( breeze );
		return breeze;
	}

	public aTextFade FadeTextTo( TextMesh target, float finalAlpha )
	{
		if( target == null )
		{
			return null;
		}
		
		aTextFade breeze = new aTextFade( target, target.color.a, finalAlpha, finalAlpha - target.color.a );
		transition.Add( breeze );
		return breeze;
	}


	/// <summary>
	/// The change is final minus initial, for example (1,1,1) to (2,2,1) gives (1,1,0).
	/// </summary>
	public aScale Scale( Vector3 initialScale, Vector3 finalScale )
	{
		aScale breeze = new aScale( transform, initialScale, finalScale, finalScale - initialScale );
		transition.Add( breeze );
		return breeze;
	}

	public aScale Scale( Transform target, Vector3 initialScale, Vector3 finalScale )
	{
		aScale breeze = new aScale( target, initialScale, finalScale, finalScale - initialScale );
		transition.Add( breeze );
		return breeze;
	}


	/// <summary>
	/// Starts from the localScale read at this call.
	/// </summary>
	public aScale ScaleTo( Vector3 finalScale )
	{
		Vector3 initScale = transform.localScale;
		aScale breeze = new aScale( transform, initScale, finalScale, finalScale - initScale );
		transition.Add( breeze );
		return breeze;
	}

	public aScale ScaleTo( Transform target, Vector3 finalScale )
	{
		Vector3 initScale = target.localScale;
		aScale breeze = new aScale( target, initScale, finalScale, finalScale - initScale );
		transition.Add( breeze );
		return breeze;
	}


	public aRotation RotateTo( Vector3 finalRotation, bool localMovement = true )
	{
		// eulerAngles reports angles in 0 to 360, so RotateTo((10,0,0)) from 350 passes a change
		// of -340, not +20.
		Vector3 initRot = localMovement ? transform.localRotation.eulerAngles : transform.rotation.eulerAngles;
		
		aRotation breeze = new aRotation( transform, initRot, finalRotation, finalRotation - initRot, localMovement );
		transition.Add( breeze );
		return breeze;
	}

	public aRotation RotateTo( Transform target, Vector3 finalRotation, bool localMovement = true )
	{
		Vector3 initRot = localMovement ? target.localRotation.eulerAngles : target.rotation.eulerAngles;
		
		aRotation breeze = new aRotation( target, initRot, finalRotation, finalRotation - initRot, localMovement );
		transition.Add( breeze );
		return breeze;
	}


	public aResize ResizeTo( Vector2 finalSize )
	{
		// Casting to RectTransform throws InvalidCastException when this object's transform is not
		// one; sizeDelta is the value animated.
		Vector2 initSize = ((RectTransform) transform).sizeDelta;
		aResize breeze = new aResize( (RectTransform) transform, initSize, finalSize, finalSize - initSize );
		transition.Add( breeze );
		return breeze;
	}


	public aResize ResizeTo( RectTransform target, Vector2 finalSize )
	{
		Vector2 initSize = target.sizeDelta;
		aResize breeze = new aResize( target, initSize, finalSize, finalSize - initSize );
		transition.Add( breeze );
		return breeze;
	}

}
