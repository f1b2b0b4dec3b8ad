/// <summary>
/// Names the curves of aBreeze.EaseFunctions, in the same order.
/// </summary>
public enum EaseType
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
}
