/// <summary>
/// Base of the session: the subclass keeps the user's progress as one string.
/// </summary>
public abstract class aSession<T> : aRoot<T> where T : aSession<T>
{
	protected abstract string UserInfo { get; set; }
}
