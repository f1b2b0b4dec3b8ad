/*
 * Defines the timed-step base that every breeze derives from, a fluent generic layer over it, a
 * shared table of easing curves, and the fade and movement steps. A breeze advances through
 * repeated Update calls, each of which runs whichever of WaitUpdate, RunUpdate or EndUpdate is
 * current. WaitUpdate counts down the delay and then fires the beginning callback and Begin.
 * RunUpdate advances time and calls Perform, and the last frame calls End, Finish and the ending
 * callback. Finish counts loops and either restarts the pass or marks the breeze finished.
 * Subclasses override Begin, Perform and End and apply the eased fraction currentTime / time to
 * their own target.
 */
using UnityEngine;

public abstract class aBreeze 
{
	/// <summary>
	/// IsType compares against this value and Type maps it to ofType; subclasses set it from their
	/// breezeType field.
	/// </summary>
	protected int typeId;
	/// <summary>
	/// Duration in seconds; SetTime also resets progress and reselects the update method, which a
	/// direct assignment does not.
	/// </summary>
	public float time;
	protected float totalTime = 0;
	/// <summary>
	/// Elapsed seconds of the current pass, clamped to time on the last frame.
	/// </summary>
	protected float currentTime = 0;
	public float delay = 0;
	protected float totalDelay = 0;
	/// <summary>
	/// Seconds still to wait; WaitUpdate counts it below zero and then clears it to 0.
	/// </summary>
	protected float currentDelay = 0;
	/// <summary>
	/// Read through RemoveOnFinish; when false, Finish rewinds and pauses the breeze instead of
	/// leaving it finished.
	/// </summary>
	protected bool removeOnFinish = true;
	/// <summary>
	/// Number of passes; -1 means endless, because Finish decrements only positive counts.
	/// </summary>
	protected int loops = 1;
	protected int currentLoops = 1;
	protected bool paused = false;
	protected bool finished = false;
	protected aSummon beginningCallback;
	protected aSummon endingCallback;

	public enum ofType
	{
		None = 0,
		Move = 1,
		Scale = 2,
		Rotate = 3,
		Colour = 4,
		Fade = 5,
		RotateAround = 6,
		UserDefined1 = 7
	}

	/// <summary>
	/// Starting on EndUpdate means a breeze given no time and no delay calls End, Finish and its
	/// ending callback on its first Update.
	/// </summary>
	public aBreeze()
	{
		updateMethod = EndUpdate;
	}

	public bool IsType( int breezeType )
	{
		return typeId == breezeType;
	}

	public bool IsType( ofType breezeType )
	{
		return typeId == (int) breezeType;
	}

	public ofType Type
	{
		get
		{
			// Any typeId above 7 is reported as UserDefined1, so different user types look the
			// same here; IsType(int) still tells them apart.
			if( typeId <= 7 )
			{
				return (ofType) typeId;
			}
			else
			{
				return ofType.UserDefined1;
			}
		}
	}

	/// <summary>
	/// Resets progress to 0 and reselects the update method, so a positive time switches from
	/// EndUpdate to WaitUpdate.
	/// </summary>
	public void SetTime( float time )
	{
		this.time = time;
		currentTime = 0;
		SelectUpdateMethod();
	}

	/// <summary>
	/// Sets both the stored and the remaining delay; Finish reuses the stored value each time it
	/// restarts a loop.
	/// </summary>
	public void SetDelay( float delay )
	{
		this.delay = delay;
		currentDelay = delay;
		SelectUpdateMethod();
	}

	/// <summary>
	/// Does not reselect the update method; the counter is read only when Finish runs.
	/// </summary>
	public void SetLoops( int loops )
	{
		this.loops = loops;
		currentLoops = loops;
	}

	public bool Finished
	{
		get{ return finished; }
	}

	public bool RemoveOnFinish
	{
		get { return removeOnFinish; }
	}

	/// <summary>
	/// Only sets the flag; it calls neither End nor the ending callback and leaves updateMethod
	/// unchanged.
	/// </summary>
	public void ForceFinish()
	{
		finished = true;
	}

	/// <summary>
	/// Only one beginning callback is held; each overload replaces any earlier one.
	/// </summary>
	public void SetBeginningCallback( aSimpleCallback.Method call )
	{
		beginningCallback = new aSimpleCallback( call );
	}

	public void SetBeginningCallback( aSingleParamCallback<int>.Method call, int param )
	{
		beginningCallback = new aSingleParamCallback<int>( call, param );
	}

	public void SetBeginningCallback( aSingleParamCallback<float>.Method call, float param )
	{
		beginningCallback = new aSingleParamCallback<float>( call, param );
	}

	public void SetBeginningCallback( aSingleParamCallback<string>.Method call, string param )
	{
		beginningCallback = new aSingleParamCallback<string>( call, param );
	}

	public void SetBeginningCallback( aSingleParamCallback<bool>.Method call, bool param )
	{
		beginningCallback = new aSingleParamCallback<bool>( call, param );
	}

	public void SetBeginningCallback( aSummon callback )
	{
		beginningCallback = callback;
	}

	/// <summary>
	/// Likewise only one ending callback is held; setting it again replaces the previous one.
	/// </summary>
	public void SetEndingCallback( aSimpleCallback.Method call )
	{
		endingCallback = new aSimpleCallback( call );
	}

	public void SetEndingCallback( aSingleParamCallback<int>.Method call, int param )
	{
		endingCallback = new aSingleParamCallback<int>( call, param );
	}

	public void SetEndingCallback( aSingleParamCallback<float>.Method call, float param )
	{
		endingCallback = new aSingleParamCallback<float>( call, param );
	}

	public void SetEndingCallback( aSingleParamCallback<string>.Method call, string param )
	{
		endingCallback = new aSingleParamCallback<string>( call, param );
	}

	public void SetEndingCallback( aSingleParamCallback<bool>.Method call, bool param )
	{
		endingCallback = new aSingleParamCallback<bool>( call, param );
	}

	public void SetEndingCallback( aSummon callback )
	{
		endingCallback = callback;
	}

	
	/// <summary>
	/// Hooks for subclasses: Begin runs once per pass after the delay, Perform on each running
	/// frame, and End on the last frame to set the final value.
	/// </summary>
	protected virtual void Begin(){}
	protected virtual void Perform(){}
	protected virtual void End(){}

	protected delegate void UpdateMethod();
	protected UpdateMethod updateMethod;
	protected EaseFunction easeFunction;
	
	/// <summary>
	/// While paused nothing advances, including the delay countdown. After the last loop Finish
	/// leaves updateMethod null when the breeze is removed on finish, so Update must not be called
	/// again on it.
	/// </summary>
	public void Update()
	{
		if( paused )
		{
			return;
		}
		
		updateMethod();
	}

	/// <summary>
	/// Picks WaitUpdate while any delay is left or time remains to run, otherwise EndUpdate. A zero
	/// delay still goes through WaitUpdate, whose first subtraction drops currentDelay below 0.
	/// </summary>
	protected void SelectUpdateMethod()
	{
		if( currentDelay > 0 || currentTime < time )
		{
			updateMethod = WaitUpdate;
		}
		else
		{
			updateMethod = EndUpdate;
		}
	}

	/// <summary>
	/// With Loop(3), currentLoops goes 3, 2, 1, 0 over three passes and only the third sets
	/// finished. With -1 it never reaches 0, so every pass restarts with a fresh delay and
	/// currentTime 0.
	/// </summary>
	protected void Finish()
	{
		if( currentLoops > 0 )
		{
			--currentLoops;
		}

		if( currentLoops == 0 )
		{
			finished = true;
			updateMethod = null;

			// A breeze that is kept gets its counters restored and is paused; SelectUpdateMethod
			// here replaces the null set just above.
			if( !removeOnFinish )
			{
				currentDelay = delay;
				currentTime = time;
				SelectUpdateMethod();
				currentLoops = loops;
				paused = true;
			}
		}
		else
		{
			currentDelay = delay;
			currentTime = 0;
			SelectUpdateMethod();
		}
	}

	protected void WaitUpdate()
	{
		// Decrements before testing, so with a 0.1 s delay and 0.04 s frames the values are 0.06,
		// 0.02 and -0.02, and the pass starts on the third frame.
		currentDelay -= Time.deltaTime;
		if( currentDelay < 0 )
		{
			currentDelay = 0;

			if( beginningCallback != null )
			{
				beginningCallback.Call();
			}

			// The beginning callback fires before Begin, which then lets the subclass apply its
			// first value in the same frame.
			Begin();
			if( currentTime < time )
			{
				updateMethod = RunUpdate;
			}
			else
			{
				// A zero time skips RunUpdate, and the pass ends in the same frame the delay
				// expires.
				EndUpdate();
			}
		}
	}

	protected void RunUpdate()
	{
		// With time 0.5 and 0.2 s frames, the frames at 0.2 and 0.4 call Perform; at 0.6 time is
		// clamped to 0.5 and the pass ends. The test is strict, so an exact 0.5 still performs at
		// fraction 1.
		currentTime += Time.deltaTime;
		if( currentTime > time )
		{
			currentTime = time;
			// End runs before Finish, so the final value is set even when Finish restarts a loop.
			// The ending callback runs after Finish, so on the last pass it sees finished already
			// true.
			End();
			Finish();

			if( endingCallback != null )
			{
				endingCallback.Call();
			}
		}
		else
		{
			Perform();
		}
	}

	protected void EndUpdate()
	{
		End();
		Finish();

		if( endingCallback != null )
		{
			endingCallback.Call();
		}
	}

	/// <summary>
	/// EaseWith and defaultEaseFunction index into this table in listed order, from 0 Linear to 21
	/// CircularInOut; an index outside 0 to 21 throws IndexOutOfRangeException.
	/// </summary>
	public static aBreeze.EaseFunction[] EaseFunctions = new aBreeze.EaseFunction[] 
	{
		Linear,
		QuadraticIn,
		QuadraticOut,
		QuadraticInOut,
		CubicIn,
		CubicOut,
		CubicInOut,
		QuarticIn,
		QuarticOut,
		QuarticInOut,
		QuinticIn,
		QuinticOut,
		QuinticInOut,
		SinusoidalIn,
		SinusoidalOut,
		SinusoidalInOut,
		ExponentialIn,
		ExponentialOut,
		ExponentialInOut,
		CircularIn,
		CircularOut,
		CircularInOut
	};

	/// <summary>
	/// Maps the elapsed fraction, 0 to 1, to an eased fraction. The exponential curves are off by
	/// about 0.001 at the ends, and End sets the exact final value anyway.
	/// </summary>
	public delegate float EaseFunction( float f );

	/// <summary>
	/// Index into EaseFunctions, read by the aFade and aMovement constructors; changing it affects
	/// only breezes created afterwards.
	/// </summary>
	public static int defaultEaseFunction = 0;

	/// <summary>
	/// Half of pi, so the sinusoidal in and out curves cover a quarter wave over 0 to 1.
	/// </summary>
	public const float pi12 = Mathf.PI / 2.0f;

	public static float Linear( float f )
	{
		return f;
	}

	public static float QuadraticIn( float f )
	{
		return f * f;
	}

	public static float QuadraticOut( float f )
	{
		return -f * (f - 2.0f);
	}

	/// <summary>
	/// Two half-curves meet at 0.5 with value 0.5: f 0.25 gives 0.125 and f 0.75 gives 0.875.
	/// </summary>
	public static float QuadraticInOut( float f )
	{
		if( f < 0.5f )
		{
			return 2.0f * f * f;
		}
		else
		{
			return 4.0f * f - 1.0f - 2.0f * f * f;
		}
	}

	public static float CubicIn( float f )
	{
		return f * f * f;
	}

	public static float CubicOut( float f )
	{
		// Shifts f to run from -1 to 0; f 0.5 gives -0.125 + 1 = 0.875.
		--f;
		return f * f * f + 1;
	}

	public static float CubicInOut( float f )
	{
		if( f < 0.5f )
		{
			return 4.0f * f * f * f;
		}
		else
		{
			// Maps f in 0.5 to 1 onto -1 to 0; f 0.75 becomes -0.5 and yields 1 - 0.0625 = 0.9375.
			f *= 2.0f;
			f -= 2.0f;
			return 1.0f + ( f * f * f ) / 2.0f;
		}
	}

	public static float QuarticIn( float f )
	{
		f *= f;
		return f * f;
	}

	public static float QuarticOut( float f )
	{
		--f;
		f *= f;
		return 1 - f * f;
	}

	public static float QuarticInOut( float f )
	{
		if( f < 0.5f )
		{
			// f 0.25 squares to 0.0625, and 8 * 0.0625 * 0.0625 gives 0.03125.
			f *= f;
			return 8.0f * f*f;
		}
		else
		{
			f *= 2.0f;
			f -= 2.0f;
			f *= f;
			return 1.0f - ( f * f ) / 2.0f;
		}
	}

	public static float QuinticIn( float f )
	{
		float squared = f * f;
		return squared * squared * f;
	}

	public static float QuinticOut( float f )
	{
		--f;
		float squared = f * f;
		return 1 + squared * squared*f;
	}

	public static float QuinticInOut( float f )
	{
		if( f < 0.5f )
		{
			float squared = f * f;
			return 16.0f * squared * squared*f;
		}
		else
		{
			f *= 2.0f;
			f -= 2.0f;
			float squared = f * f;
			return 1.0f + ( squared * squared * f ) / 2.0f;
		}
	}

	public static float SinusoidalIn( float f )
	{
		return 1.0f - Mathf.Cos( f * pi12 );
	}

	public static float SinusoidalOut( float f )
	{
		return Mathf.Sin( f * pi12 );
	}

	/// <summary>
	/// Half a cosine wave: 0 at 0, 0.5 at 0.5 and 1 at 1.
	/// </summary>
	public static float SinusoidalInOut( float f )
	{
		return 0.5f - (Mathf.Cos( f * Mathf.PI ) / 2.0f);
	}

	public static float ExponentialIn( float f )
	{
		// 2^(10(f-1)) is about 0.00098 at 0 and 1 at 1; ExponentialOut mirrors it, reaching about
		// 0.99902 at 1.
		return Mathf.Pow( 2, 10 * (f - 1) );
	}

	public static float ExponentialOut( float f )
	{
		return 1.0f - Mathf.Pow( 2, -10 * f );
	}

	public static float ExponentialInOut( float f )
	{
		if (f < 0.5f)
		{
			return Mathf.Pow( 2, 20 * f - 10 ) / 2.0f;
		}
		else
		{
			return 1.0f - Mathf.Pow( 2, 10 - 20 * f ) / 2.0f;
		}
	}

	public static float CircularIn( float f )
	{
		// f must stay within 0 to 1, as RunUpdate's clamp keeps it, or the square root yields NaN.
		return 1.0f - Mathf.Sqrt( 1.0f - f * f );
	}

	public static float CircularOut( float f )
	{
		--f;
		return Mathf.Sqrt( 1.0f - f * f );
	}

	public static float CircularInOut( float f )
	{
		if( f < 0.5f )
		{
			// f 0.25 gives sqrt(0.75) ≈ 0.866, so 0.5 - 0.433 ≈ 0.067.
			return 0.5f - Mathf.Sqrt( 1.0f - 4.0f * f * f ) / 2.0f;
		}
		else
		{
			f *= 2.0f;
			f -= 2.0f;
			return 0.5f + Mathf.Sqrt( 1.0f - f * f ) / 2.0f;
		}
	}
}

/// <summary>
/// The self-referencing type parameter lets every setter return the concrete subclass. A chain such
/// as Move(...).In(1).After(0.5) then keeps aMovement's own methods, like EaseWith, available.
/// </summary>
public abstract class aBreeze <T> : aBreeze where T : aBreeze<T>
{
	protected aBreeze() : base() 
	{
	}

	public T BeginWith( aSimpleCallback.Method call )
	{
		SetBeginningCallback( call );
		return (T) this;
	}

	public T BeginWith( aSingleParamCallback<int>.Method call, int param )
	{
		SetBeginningCallback( call, param );
		return (T) this;
	}

	public T BeginWith( aSingleParamCallback<float>.Method call, float param )
	{
		SetBeginningCallback( call, param );
		return (T) this;
	}

	public T BeginWith( aSingleParamCallback<string>.Method call, string param )
	{
		SetBeginningCallback( call, param );
		return (T) this;
	}

	public T BeginWith( aSummon callback )
	{
		SetBeginningCallback( callback );
		return (T) this;
	}

	/// <summary>
	/// Order relative to In does not matter, since both reselect the update method from the current
	/// delay and time.
	/// </summary>
	public T After( float delay )
	{
		SetDelay( delay );
		return (T) this;
	}

	public T EndWith( aSimpleCallback.Method call )
	{
		SetEndingCallback( call );
		return (T) this;
	}

	public T EndWith( aSingleParamCallback<int>.Method call, int param )
	{
		SetEndingCallback( call, param );
		return (T) this;
	}

	public T EndWith( aSingleParamCallback<float>.Method call, float param )
	{
		SetEndingCallback( call, param );
		return (T) this;
	}

	public T EndWith( aSingleParamCallback<string>.Method call, string param )
	{
		SetEndingCallback( call, param );
		return (T) this;
	}

	public T EndWith( aSingleParamCallback<bool>.Method call, bool param )
	{
		SetEndingCallback( call, param );
		return (T) this;
	}

	public T EndWith( aSummon callback )
	{
		SetEndingCallback( callback );
		return (T) this;
	}

	
	public T In( float time )
	{
		SetTime( time );
		return (T) this;
	}

	/// <summary>
	/// Loop(0) sets currentLoops to 0, which Finish does not decrement, so the breeze finishes
	/// after one pass, as with Loop(1).
	/// </summary>
	public T Loop( int loops )
	{
		SetLoops( loops );
		return (T) this;
	}

	public T LoopInfinitely()
	{
		SetLoops( -1 );
		return (T) this;
	}
}

/// <summary>
/// Has no target and overrides none of the hooks; it only carries the beginning and ending
/// callbacks through its delay and time.
/// </summary>
public class aCallback : aBreeze<aCallback> 
{
	public aCallback()
	{
		
	}
}

public class aFade : aBreeze<aFade>
{
	protected SpriteRenderer target;
	protected float initialAlpha;
	protected float finalAlpha;
	protected float deltaAlpha;

	/// <summary>
	/// The constructor hands this to typeId, so IsType and Type report Fade.
	/// </summary>
	protected int breezeType = (int) ofType.Fade;

	public aFade( SpriteRenderer target, float initialAlpha, float finalAlpha, float deltaAlpha )
	{
		this.target = target;
		this.initialAlpha = initialAlpha;
		this.finalAlpha = finalAlpha;
		this.deltaAlpha = deltaAlpha;
		typeId = breezeType;
		// The ease is taken from the shared default at construction; EaseWith replaces it.
		easeFunction = EaseFunctions[defaultEaseFunction];
	}

	protected override void Perform()
	{
		// From alpha 1 with deltaAlpha -1 and Linear, alpha is 0.5 at half the time.
		SetAlpha( initialAlpha + deltaAlpha * easeFunction( currentTime / time ) );
	}

	protected override void End()
	{
		SetAlpha( finalAlpha );
	}

	private void SetAlpha( float alpha )
	{
		// Color is a struct, so it is copied, edited and assigned back; assigning target.color.a
		// directly would not compile.
		Color col = target.color;
		col.a = alpha;
		target.color = col;
	}

	public aFade EaseWith( EaseType easeType )
	{
		// The EaseType value is cast to an index into EaseFunctions.
		easeFunction = EaseFunctions[ (int) easeType ];
		return this;
	}

	public aFade EaseWith( int easeType )
	{
		easeFunction = EaseFunctions[ easeType ];
		return this;
	}
}
public class aMovement : aBreeze<aMovement>
{
	protected Transform target;
	public Vector3 initialPosition;
	public Vector3 finalPosition;
	public Vector3 distance;
	
	protected int breezeType = (int) ofType.Move;
	protected bool localMovement = defaultToLocalMovement;

	protected delegate void PerformMethod();
	/// <summary>
	/// Set in the constructor and by the EaseWith variants: full-ease methods apply one curve to
	/// the whole vector, differential ones ease x and y separately.
	/// </summary>
	protected PerformMethod performMethod;
	/// <summary>
	/// The default ease until EaseYWith is called, so EaseXWith alone works.
	/// </summary>
	protected EaseFunction easeYFunction;

	public static bool defaultToLocalMovement = true;

	public aMovement( Transform target, Vector3 initialPosition, Vector3 finalPosition, Vector3 distance, bool localMovement  )
	{
		this.target = target;
		this.initialPosition = initialPosition;
		this.finalPosition = finalPosition;
		this.distance = distance;
		this.localMovement = localMovement;
		typeId = breezeType;

		// The target is moved to the start as soon as the breeze is built, before any delay.
		if( localMovement )
		{
			target.localPosition = initialPosition;
			performMethod = PerformLocalFullEase;
		}
		else
		{
			target.position = initialPosition;
			performMethod = PerformGlobalFullEase;
		}

		easeFunction = easeYFunction = EaseFunctions[defaultEaseFunction];
	}

	/// <summary>
	/// Applies the value for the current time on the frame the delay ends, so the target starts on
	/// the curve; with no perform method it jumps straight to the end value.
	/// </summary>
	protected override void Begin()
	{
		if( performMethod == null )
		{
			End();
		}
		else
		{
			performMethod();
		}
	}

	protected override void Perform()
	{
		performMethod();
	}

	protected void PerformLocalFullEase()
	{
		target.localPosition = initialPosition + distance * easeFunction( currentTime / time );
	}

	protected void PerformLocalDiferentialEase()
	{
		// The z offset is fixed at 0, so z stays at initialPosition.z during the run and only End
		// sets finalPosition.z.
		target.localPosition = initialPosition + new Vector3
		( 
		     distance.x * easeFunction( currentTime / time ), 
		     distance.y * easeYFunction( currentTime / time ),
		     0 
		);
	}

	protected void PerformGlobalFullEase()
	{
		target.position = initialPosition + distance * easeFunction( currentTime / time );
	}
	
	protected void PerformGlobalDiferentialEase()
	{
		target.position = initialPosition + new Vector3
		( 
		     distance.x * easeFunction( currentTime / time ), 
		     distance.y * easeYFunction( currentTime / time ),
		     0 
		);
	}

	/// <summary>
	/// Sets finalPosition in the space chosen at construction, replacing whatever the last eased
	/// frame left.
	/// </summary>
	protected override void End()
	{
		if( localMovement )
		{
			target.localPosition = finalPosition;
		}
		else
		{
			target.position = finalPosition;
		}
	}
	
	/// <summary>
	/// Switches back to one curve for all axes, dropping any per-axis mode selected earlier.
	/// </summary>
	public aMovement EaseWith( EaseType easeType )
	{
		easeFunction = EaseFunctions[ (int) easeType ];
		performMethod = localMovement ? ( PerformMethod )PerformLocalFullEase : PerformGlobalFullEase;
		return this;
	}
	
	public aMovement EaseWith( int easeType )
	{
		easeFunction = EaseFunctions[ easeType ];
		performMethod = localMovement ? ( PerformMethod )PerformLocalFullEase : PerformGlobalFullEase;
		return this;
	}
	
	/// <summary>
	/// Sets the x curve, which is the same field EaseWith uses, and switches to the per-axis
	/// methods. EaseXWith and EaseYWith may come in either order, but a later EaseWith switches
	/// back to one curve.
	/// </summary>
	public aMovement EaseXWith( EaseType easeType )
	{
		easeFunction = EaseFunctions[ (int) easeType ];
		performMethod = localMovement ? ( PerformMethod )PerformLocalDiferentialEase : PerformGlobalDiferentialEase;
		return this;
	}
	
	public aMovement EaseXWith( int easeType )
	{
		easeFunction = EaseFunctions[ easeType ];
		performMethod = localMovement ? ( PerformMethod )PerformLocalDiferentialEase : PerformGlobalDiferentialEase;
		return this;
	}
	
	public aMovement EaseYWith( EaseType easeType )
	{
		easeYFunction = EaseFunctions[ (int) easeType ];
		performMethod = localMovement ? ( PerformMethod )PerformLocalDiferentialEase : PerformGlobalDiferentialEase;
		return this;
	}
	
	public aMovement EaseYWith( int easeType )
	{
		easeYFunction = EaseFunctions[ easeType ];
		performMethod = localMovement ? ( PerformMethod )PerformLocalDiferentialEase : PerformGlobalDiferentialEase;
		return this;
	}
}
