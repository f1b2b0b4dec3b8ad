using UnityEngine;

/// <summary>
/// Base of the session: the subclass keeps the user's progress as one string, read from
/// PlayerPrefs on Awake and written back when the program quits.
/// </summary>
public abstract class aSession<T> : aRoot<T> where T : aSession<T>
{
	static readonly string keyUserInfo = "pzuwqlrvnea";

	protected abstract string UserInfo { get; set; }

	void Awake()
	{
		UserInfo = PlayerPrefs.GetString( keyUserInfo );
	}

	void OnApplicationQuit()
	{
		PlayerPrefs.SetString( keyUserInfo, UserInfo );
	}
}
