/// <summary>
/// A call kept for later; breezes run these when they begin or end.
/// </summary>
public abstract class aSummon
{
	public abstract void Call();
}

public class aSimpleCallback : aSummon
{
	public delegate void Method();
	Method method;

	public aSimpleCallback( Method method )
	{
		this.method = method;
	}

	public override void Call()
	{
		method();
	}
}

public class aSingleParamCallback<T> : aSummon
{
	public delegate void Method( T param );
	Method method;
	T param;

	public aSingleParamCallback( Method method, T param )
	{
		this.method = method;
		this.param = param;
	}

	public override void Call()
	{
		method( param );
	}
}
