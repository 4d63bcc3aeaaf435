// Stand-in for the player (the host): the tutorial and episode-title objects of the level scenes
// that have them, as their missing prefabs hold them; the game's code finds them by their tags.
// A tutorial is its little scene, with the camera that films it, and its panel in front of the GUI
// camera: the table for the captions and the continue button ("exit") that dismisses it. An episode
// title, at an episode's first level, is the title clip, which plays by itself as a clip does on
// start, and the events of that clip, which put the episode's dialog up as subtitles.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CutScenes
{
	// The levels that teach something, with the captions of their tutorial.
	private static readonly Dictionary<string, StringConst.STR_KEY[]> s_Tutorials = new Dictionary<string, StringConst.STR_KEY[]>
	{
		{ "level_connectedbuildings", new[] { StringConst.STR_KEY.TUTORIAL_1_1, StringConst.STR_KEY.TUTORIAL_1_2, StringConst.STR_KEY.TUTORIAL_1_3 } },
		{ "level_obstacled", new[] { StringConst.STR_KEY.TUTORIAL_2_1_RUN, StringConst.STR_KEY.TUTORIAL_2_2_RUN } },
		{ "level_metaltutor", new[] { StringConst.STR_KEY.TUTORIAL_3_1_METAL, StringConst.STR_KEY.TUTORIAL_3_2_METAL } },
		{ "level_glasstutor", new[] { StringConst.STR_KEY.TUTORIAL_4_1_GLASS, StringConst.STR_KEY.TUTORIAL_4_2_GLASS, StringConst.STR_KEY.TUTORIAL_4_3_GLASS } },
		{ "level_4_6", new[] { StringConst.STR_KEY.TUTORIAL_5_1_CHOPER, StringConst.STR_KEY.TUTORIAL_5_2_CHOPER, StringConst.STR_KEY.TUTORIAL_5_3_CHOPER } },
		{ "level_12bombintroduction", new[] { StringConst.STR_KEY.TUTORIAL_7_1_PRESENT, StringConst.STR_KEY.TUTORIAL_7_2_PRESENT, StringConst.STR_KEY.TUTORIAL_7_3_PRESENT } },
		{ "level_0_ballshowcase_2_wooden", new[] { StringConst.STR_KEY.TUTORIAL_6_1_BALLON, StringConst.STR_KEY.TUTORIAL_6_2_BALLON, StringConst.STR_KEY.TUTORIAL_6_3_BALLON } },
		{ "level_freezetutor", new[] { StringConst.STR_KEY.TUTORIAL_8_1_FREEZING, StringConst.STR_KEY.TUTORIAL_8_2_FREEZING, StringConst.STR_KEY.TUTORIAL_8_3_FREEZING } },
	};

	public static void Build(string scene)
	{
		int level = InfoManager.GetInstance().GetLevelIndex(scene);
		if (level >= 0 && level % 15 == 0)
		{
			BuildEpisodeTitle(level / 15 + 1);
		}
		StringConst.STR_KEY[] captions;
		if (s_Tutorials.TryGetValue(scene, out captions))
		{
			BuildTutorial(captions);
		}
	}

	private static void BuildTutorial(StringConst.STR_KEY[] captions)
	{
		// The little scene, away from the level, and the camera that films it.
		GameObject scene = Engine.Placeholder("Tutorial");
		scene.tag = "TutorialObject";
		scene.layer = LayerMask.NameToLayer("Tutorial");
		scene.transform.position = new Vector3(0f, -100f, 0f);
		scene.transform.Find("Camera001").localPosition = new Vector3(0f, 2f, -8f);
		scene.transform.Find("Camera001_target");
		Tutorial tutorial = scene.AddComponent<Tutorial>();
		tutorial.m_Text1 = captions[0];
		tutorial.m_Text2 = captions[1];
		tutorial.m_Text3 = captions.Length > 2 ? captions[2] : StringConst.STR_KEY.EMPTY;

		// The panel, in front of the GUI camera: the table with the film above and the button below.
		GameObject panel = Engine.Placeholder("GUI_Tutorial");
		panel.tag = "GUITutorialObject";
		Transform camera = ActionGUIManager.GetInstance().transform;
		panel.transform.position = camera.position + camera.forward * 10f;
		Transform table = panel.transform.Find("gui_tutorial_tablefront");
		table.localScale = new Vector3(10f, 6f, 1f);
		panel.transform.Find("gui_tutorial_tableback").localPosition = new Vector3(0f, 1f, 0.1f);
		panel.transform.Find("gui_tutorial_character").localPosition = new Vector3(-4f, -1f, -0.1f);
		Transform button = table.Find("gui_OneButton");
		button.localPosition = new Vector3(0f, -0.35f, -0.1f);
		button.localScale = new Vector3(0.25f, 0.15f, 1f);
		GameObject exit = button.Find("exit").gameObject;
		exit.layer = LayerMask.NameToLayer("GUI_CutScene");
		exit.AddComponent<BoxCollider>();
	}

	private static void BuildEpisodeTitle(int episode)
	{
		GameObject title = Engine.Placeholder("EpisodeTitleRoot");
		title.tag = "EpisodeTitleObject";
		title.AddComponent<EpisodeTitle>();
		Transform clip = title.transform.Find("EpisodeTitle");
		clip.Find("multi_language");
		clip.GetComponent<Animation>().Play("Take 001");
		title.AddComponent<TitleClipEvents>().m_Episode = episode;
	}

	// The events of the title clip: once the clip shows, the episode's dialog goes up, line after
	// line, each said by the character that its key names (EP1_DIALOG2_W_...: W).
	private class TitleClipEvents : MonoBehaviour
	{
		public int m_Episode;
		private bool m_Said;

		private void Update()
		{
			if (m_Said || !transform.Find("EpisodeTitle").gameObject.active)
			{
				return;
			}
			m_Said = true;
			foreach (StringConst.STR_KEY key in Enum.GetValues(typeof(StringConst.STR_KEY)))
			{
				string[] words = key.ToString().Replace("EP_", "EP").Split('_');
				if (words[0] == "EP" + m_Episode && words[1].StartsWith("DIALOG"))
				{
					TextManager.GetInstance().DisplaySubtitle(Speaker(words[2]), key);
				}
			}
		}

		private static TextManager.Character Speaker(string letter)
		{
			switch (letter)
			{
				case "B": return TextManager.Character.C_DialogBuzzToTheStars;
				case "W": return TextManager.Character.C_DialogWoodySpaceCalling;
				case "J": return TextManager.Character.C_DialogJessieHelpMe;
				case "H": return TextManager.Character.C_DialogHamSpace;
				case "R": return TextManager.Character.C_DialogRex;
			}
			return TextManager.Character.C_DialogAliens;
		}
	}
}
