// Stand-in for the Unity player: the game's scenes. Unity would load them from the build; here the
// host lists them and builds, for the scene being loaded, the objects that the game's code looks up
// in it and that no prefab brings. One small layout serves every level.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	public const string Menu = "LevelSelection";

	public static void Register()
	{
		Engine.Scenes.Clear();
		Engine.Scenes.Add(Menu);
		Engine.BuildScene = Build;
		Engine.PrefabScripts["Prefabs/Game_Logic/_Main"] = new Type[] { typeof(Main) };
		PrimeMenuPrefab();
		Prefabs.Prime();
	}

	// What the menu's missing prefab holds where the code counts, lays out or hits its children:
	// the episode panels (a leading one, six episodes, the coming-soon one), each with a picture
	// to tap, and one screen below them the 15 level castles of an episode with their locks, and the
	// back button.
	private static void PrimeMenuPrefab()
	{
		Transform menu = ((GameObject)Resources.Load("Prefabs/Game_Logic/_LevelSelection4", typeof(GameObject))).transform;
		Transform episodes = menu.Find("GUI_EpisodesSelect");
		for (int i = 0; i <= LevelSelectionManager.COMING_SOON_EPISODE_ID; i++)
		{
			Gui(episodes.Find("gui_menucastle_" + i).Find("Picture"), Vector3.one);
		}
		Transform levelSelect = menu.Find("GUI_LevelSelect");
		Transform episode = levelSelect.Find("EP1");
		episode.localPosition = new Vector3(0f, -10f, 0f);
		Transform levels = episode.Find("levels");
		for (int i = 0; i < 15; i++)
		{
			Transform castle = levels.Find("gui_menucastle_" + (i + 1));
			castle.localPosition = new Vector3(-6f + 3f * (i % 5), 2.5f - 2.5f * (i / 5), 0f);
			Gui(castle, Vector3.one);
			Gui(castle.Find("gui_stage_locked"), Vector3.one);
		}
		Gui(levelSelect.Find("_gui_episodes_back"), Vector3.one * 0.1f);
	}

	private static void Gui(Transform button, Vector3 size)
	{
		button.gameObject.layer = LayerMask.NameToLayer("GUI");
		button.gameObject.AddComponent<BoxCollider>().size = size;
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
			CutScenes.Build(scene);
		}
	}

	// The menu: its manager's scene copy (which hands over to the one made from the prefab), the
	// intro with its logo and camera, and the GUI camera.
	private static void BuildMenu()
	{
		GameObject menu = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Game_Logic/_LevelSelection4", typeof(GameObject)));
		menu.name = "_LevelSelection4";
		menu.GetComponent<LevelSelectionManager>();

		GameObject intro = Engine.Placeholder("Intro");
		Transform logo = intro.transform.Find("intro_logo_eng");
		// The intro camera looks back at the logo, whose play button sits at its centre.
		logo.Find("Camera001").localPosition = new Vector3(5f, 0f, 0f);
		intro.transform.Find("intro_logo_button");

		GameObject gui = new GameObject("GUI_Camera");
		gui.tag = "GUI_Camera";
		gui.AddComponent<Camera>().orthographic = true;
	}
}
