// The scene built in code, as Unity's scene file would hold it.
using UnityEngine;
using UnityEngine.UI;
using static Player.Scene;

namespace Player
{
	public static class CardEditorScene
	{
		public static void Build()
		{
		}
	}
}
