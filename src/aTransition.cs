using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an object's breezes: each frame steps every one once, then drops the finished ones.
/// </summary>
public class aTransition : MonoBehaviour
{
	List<aBreeze> breezes = new List<aBreeze>();

	public void Add( aBreeze breeze )
	{
		breezes.Add( breeze );
	}

	public void Clear()
	{
		breezes.Clear();
	}

	void Update()
	{
		// Steps a copy, so callbacks may add or clear breezes; one cleared meanwhile is skipped.
		foreach( aBreeze breeze in breezes.ToArray() )
		{
			if( !breeze.Finished && breezes.Contains( breeze ) )
			{
				breeze.Update();
			}
		}
		breezes.RemoveAll( breeze => breeze.Finished && breeze.RemoveOnFinish );
	}
}
