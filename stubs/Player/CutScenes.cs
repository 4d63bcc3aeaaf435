// Stand-in for the Unity player: the tutorial and episode-title objects of the level scenes that
// have them.
using UnityEngine;

public static class CutScenes
{
	public static void Build(string scene)
	{
	}
}
