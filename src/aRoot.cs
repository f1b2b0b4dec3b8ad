/// <summary>
/// Base of the scene's one-of-a-kind scripts. main is set when the component is added, so it is
/// reachable before any Awake and while its object is inactive.
/// </summary>
public class aRoot<T> : aBranch where T : aRoot<T>
{
	public static T main;

	protected aRoot()
	{
		main = (T) this;
	}
}
