// Stand-in for the Unity player: the game's scenes. Unity would load them from the build; here the
// host lists them and builds, for the scene being loaded, the objects that the game's code looks up
// in it and that no prefab brings. One small layout serves every level.
using System;
using UnityEngine;

public static class Scenes
{
	public const string Menu = "LevelSelection";

	public static void Register()
	{
		Engine.Scenes.Clear();
		Engine.Scenes.Add(Menu);
		Engine.BuildScene = Build;
		Engine.PrefabScripts["Prefabs/Game_Logic/_Main"] = new Type[] { typeof(Main) };
	}

	public static void Build(string scene)
	{
		// Scene n + 1 is level n of the score table, which the game has read by the time it loads a level.
		if (scene != Menu && Engine.Scenes.Count == 1)
		{
			for (int n = 0; n < InfoManager.GetInstance().GetLevelsCount(); n++)
			{
				Engine.Scenes.Add(InfoManager.GetInstance().GetLevelName(n));
			}
		}
		// The scene's baked lightmaps, which UndeadObjects swaps.
		LightmapSettings.lightmaps = new LightmapData[] { new LightmapData(), new LightmapData() };
		if (scene == Menu)
		{
			BuildMenu();
		}
		else
		{
			LevelScene.Build();
		}
	}

	private static void BuildMenu()
	{
		new GameObject("_LevelSelection4").AddComponent<LevelSelectionManager>();
	}
}
