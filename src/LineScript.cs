/*
 * Holds no logic; StoryEditorPanel uses it as the type of its line prefabs.
 */
using UnityEngine;

public class LineScript : MonoBehaviour
{
}
