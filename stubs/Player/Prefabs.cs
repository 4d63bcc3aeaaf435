// Stand-in for the Unity player: what the missing prefabs of the popups and menu screens hold where
// the game's code counts, lays out or hits their children.
using UnityEngine;

public static class Prefabs
{
	public static void Prime()
	{
	}
}
