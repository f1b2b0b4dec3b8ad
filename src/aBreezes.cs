/*
 * Breezes that each drive one property over time: a transform's Euler angles, its local scale, a
 * RectTransform's size or position, or a TextMesh's alpha. Each is built with a start value, an
 * end value and a change, and takes its ease curve from EaseFunctions. Perform writes start +
 * change × ease(currentTime / time), and End writes the end value as given. The two agree at the
 * finish only when the caller passes the change as end minus start.
 */
using UnityEngine;

/// <summary>
/// Eases a transform's Euler angles, local or world.
/// </summary>
public class aRotation : aBreeze<aRotation>
{
	Transform target;
	Vector3 initialRotation;
	Vector3 finalRotation;
	Vector3 deltaRotation;
	bool localRotation;

	public aRotation( Transform target, Vector3 initialRotation, Vector3 finalRotation, Vector3 deltaRotation, bool localRotation )
	{
		this.target = target;
		this.initialRotation = initialRotation;
		this.finalRotation = finalRotation;
		this.deltaRotation = deltaRotation;
		this.localRotation = localRotation;
		typeId = (int) ofType.Rotate;
		easeFunction = EaseFunctions[defaultEaseFunction];
	}

	protected override void Perform()
	{
		// Example: with a curve that returns its input, initialRotation (0, 0, 0), deltaRotation
		// (0, 90, 0), time 2 and currentTime 0.5 give (0, 22.5, 0).
		SetRotation( initialRotation + deltaRotation * easeFunction( currentTime / time ) );
	}

	protected override void End()
	{
		// The end value is set directly, so the last angles written are exactly finalRotation,
		// whatever the curve returned on the last step.
		SetRotation( finalRotation );
	}

	void SetRotation( Vector3 rotation )
	{
		// Local angles are relative to the parent, while world angles include the parent's, so the
		// same vector gives a different pose under a rotated parent.
		if( localRotation )
		{
			target.localEulerAngles = rotation;
		}
		else
		{
			target.eulerAngles = rotation;
		}
	}

	public aRotation EaseWith( EaseType easeType )
	{
		// The cast relies on EaseType listing the curves in the same order as EaseFunctions;
		// returning this lets the call be chained after construction.
		easeFunction = EaseFunctions[ (int) easeType ];
		return this;
	}
}

public class aScale : aBreeze<aScale>
{
	Transform target;
	Vector3 initialScale;
	Vector3 finalScale;
	Vector3 deltaScale;

	public aScale( Transform target, Vector3 initialScale, Vector3 finalScale, Vector3 deltaScale )
	{
		this.target = target;
		this.initialScale = initialScale;
		this.finalScale = finalScale;
		this.deltaScale = deltaScale;
		typeId = (int) ofType.Scale;
		easeFunction = EaseFunctions[defaultEaseFunction];
	}

	protected override void Perform()
	{
		// Scale is always set in local space; unlike rotation and movement, there is no
		// world-space option.
		target.localScale = initialScale + deltaScale * easeFunction( currentTime / time );
	}

	protected override void End()
	{
		target.localScale = finalScale;
	}
}

public class aResize : aBreeze<aResize>
{
	RectTransform target;
	Vector2 initialSize;
	Vector2 finalSize;
	Vector2 deltaSize;

	public aResize( RectTransform target, Vector2 initialSize, Vector2 finalSize, Vector2 deltaSize )
	{
		this.target = target;
		this.initialSize = initialSize;
		this.finalSize = finalSize;
		this.deltaSize = deltaSize;
		easeFunction = EaseFunctions[defaultEaseFunction];
	}

	protected override void Perform()
	{
		target.sizeDelta = initialSize + deltaSize * easeFunction( currentTime / time );
	}

	protected override void End()
	{
		target.sizeDelta = finalSize;
	}
}

public class aRectMovement : aBreeze<aRectMovement>
{
	RectTransform target;
	Vector3 initialPosition;
	Vector3 finalPosition;
	Vector3 distance;
	bool localMovement;

	public aRectMovement( RectTransform target, Vector3 initialPosition, Vector3 finalPosition, Vector3 distance, bool localMovement )
	{
		this.target = target;
		this.initialPosition = initialPosition;
		this.finalPosition = finalPosition;
		this.distance = distance;
		this.localMovement = localMovement;
		easeFunction = EaseFunctions[defaultEaseFunction];
	}

	protected override void Perform()
	{
		SetPosition( initialPosition + distance * easeFunction( currentTime / time ) );
	}

	protected override void End()
	{
		SetPosition( finalPosition );
	}

	void SetPosition( Vector3 position )
	{
		if( localMovement )
		{
			target.localPosition = position;
		}
		else
		{
			target.position = position;
		}
	}
}

public class aTextFade : aBreeze<aTextFade>
{
	TextMesh target;
	float initialAlpha;
	float finalAlpha;
	float deltaAlpha;

	public aTextFade( TextMesh target, float initialAlpha, float finalAlpha, float deltaAlpha )
	{
		this.target = target;
		this.initialAlpha = initialAlpha;
		this.finalAlpha = finalAlpha;
		this.deltaAlpha = deltaAlpha;
		easeFunction = EaseFunctions[defaultEaseFunction];
	}

	protected override void Perform()
	{
		SetAlpha( initialAlpha + deltaAlpha * easeFunction( currentTime / time ) );
	}

	protected override void End()
	{
		SetAlpha( finalAlpha );
	}

	void SetAlpha( float alpha )
	{
		// Color is a struct, so the alpha is changed on a copy and the whole colour is written
		// back; the other channels keep their current values.
		Color col = target.color;
		col.a = alpha;
		target.color = col;
	}
}
