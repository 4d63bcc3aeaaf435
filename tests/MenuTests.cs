/*
 * Walks the menu by its touches: the intro, swipes between episode panels, an episode's castles,
 * and a level loaded through the loading screen. StartAtEpisodes gets past the intro through
 * AtMenu and returns the menu's manager; Castle picks a child under the first episode's level list
 * so a test can check which castles are active. After each step the tests read the menu state, the
 * touch environment or the loaded scene.
 */
using UnityEngine;
using Xunit;

// The start as the phone does it: the menu with its intro, the episodes and levels, and the way
// into a level.
public class MenuTests : GameTest
{
	private LevelSelectionManager StartAtEpisodes()
	{
		AtMenu.Start(PrefsFile);
		return LevelSelectionManager.GetInstance();
	}

	private Transform Castle(LevelSelectionManager menu, int level)
	{
		// The index is a child position under EP1/levels, so 0 is the first level's castle.
		return menu.transform.Find("GUI_LevelSelect").Find("EP1").Find("levels").GetChild(level);
	}

	[Fact]
	public void BootShowsTheIntroUntilItsButtonIsTapped()
	{
		Program.Start(PrefsFile);
		Program.Wait(0.5f);
		Assert.Equal(LevelSelectionManager.MenuState.MS_Intro, LevelSelectionManager.GetInstance().m_MenuState);
		Assert.NotNull(GameObject.Find("Intro"));

		// The logo button ends the intro, moves to episode selection and starts the menu music.
		Program.Tap("intro_logo_button");
		Program.Wait(0.5f);

		Assert.Equal(LevelSelectionManager.MenuState.MS_EPISODE_SELECT, LevelSelectionManager.GetInstance().m_MenuState);
		Assert.Null(GameObject.Find("Intro"));
		Assert.Contains(GameObject.Find("#SfxManager").GetComponents<AudioSource>(), source => source.clip.name == "Menu" && source.isPlaying);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SwipesMoveBetweenEpisodesAndATapOpensItsLevels()
	{
		LevelSelectionManager menu = StartAtEpisodes();
		// A right-to-left swipe moves one episode on, and the reverse swipe moves one back.
		Program.Drag(new Vector2(900f, 360f), new Vector2(300f, 360f));
		Assert.Equal(1, InfoManager.GetInstance().m_CurrentEpisode);
		Program.Drag(new Vector2(300f, 360f), new Vector2(900f, 360f));
		Assert.Equal(0, InfoManager.GetInstance().m_CurrentEpisode);
		// The locked second episode's card bears its name, a glyph a letter.
		Transform card = menu.transform.Find("GUI_EpisodesSelect").GetChild(2).Find("txt");
		Assert.Equal(menu.GetEpisodeHeadText(1).Length, card.childCount);

		Program.Tap("gui_menucastle_1");
		Assert.Equal(LevelSelectionManager.MenuState.MS_LEVEL_SELECT, menu.m_MenuState);
		// In a fresh profile only the first of these two castle children is active.
		Assert.True(Castle(menu, 0).gameObject.active);
		Assert.False(Castle(menu, 1).gameObject.active);

		Program.Wait(0.5f);
		Program.Tap("_gui_episodes_back");
		// The game's logo, on the leading panel, opens nothing.
		Program.Drag(new Vector2(300f, 360f), new Vector2(900f, 360f));
		Program.Tap("4_logo/gui_menu_logo");
		// The logo tap unlocks nothing and leaves the menu on episode selection.
		Assert.False(InfoManager.GetInstance().IsUnlocked(1));
		Assert.Equal(LevelSelectionManager.MenuState.MS_EPISODE_SELECT, menu.m_MenuState);
	}

	[Fact]
	public void AnUnlockedLevelLoadsThroughTheLoadingScreenAndALockedOneDoesNot()
	{
		LevelSelectionManager menu = StartAtEpisodes();
		Program.Tap("gui_menucastle_1");
		Program.Wait(0.5f);
		// The locked level shows its lock, which answers with the lock sound.
		Program.Tap("levels/gui_menucastle_2/gui_stage_locked");
		Assert.Contains(GameObject.Find("#SfxManager").GetComponents<AudioSource>(), source => source.clip.name == "TS_LevelUnlocked_1a" && source.isPlaying);
		// Two seconds after the lock is tapped, the menu scene is still the one loaded.
		Program.Wait(2f);
		Assert.Equal("LevelSelection", Application.loadedLevelName);

		Program.Tap("levels/gui_menucastle_1");
		// The level tap hands touches to the loading screen at once; the level is in play after
		// four seconds and the cut-scenes.
		Assert.Equal(TouchManager.Environment.LOADING, TouchManager.GetInstance().m_Environment);
		Program.Wait(4f);
		PastCutScenes();

		Assert.Equal(InfoManager.GetInstance().GetLevelName(0), Application.loadedLevelName);
		Assert.Equal(1, Application.loadedLevel);
		// In play, the Init object and the loading screen's manager are gone and the level's Main
		// is present.
		Assert.Null(GameObject.Find("Init"));
		Assert.NotNull(GameObject.Find("_Main").GetComponent<Main>());
		Assert.False(LoadingScreenManager.HasInstance());
		Assert.Equal(TouchManager.Environment.INGAME, TouchManager.GetInstance().m_Environment);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheLevelsMenuButtonLeadsBackToItsEpisodeAndRetryRestartsIt()
	{
		LevelSelectionManager menu = StartAtEpisodes();
		Program.Tap("gui_menucastle_1");
		Program.Wait(0.5f);
		Program.Tap("levels/gui_menucastle_1");
		Program.Wait(4f);
		PastCutScenes();
		string level = Application.loadedLevelName;
		GameObject main = GameObject.Find("_Main");

		Program.Tap("gui_retry");
		Program.Wait(4f);
		PastCutScenes();
		Assert.Equal(level, Application.loadedLevelName);
		// _Main is compared by reference, because retry builds the same scene anew.
		Assert.NotEqual(main, GameObject.Find("_Main"));
		Assert.Equal(TouchManager.Environment.INGAME, TouchManager.GetInstance().m_Environment);

		Program.Tap("gui_menu");
		Program.Wait(4f);
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		Assert.Equal(LevelSelectionManager.MenuState.MS_LEVEL_SELECT, LevelSelectionManager.GetInstance().m_MenuState);
		Assert.Equal(0, InfoManager.GetInstance().m_CurrentEpisode);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheMenusSceneCopyGivesWayToTheManagerMadeBeforeItStarts()
	{
		Program.Start(PrefsFile);
		Engine.LoadScene(Scenes.Menu);
		LevelSelectionManager made = LevelSelectionManager.GetInstance();
		Program.Wait(0.1f);
		// Exactly the manager made before the scene started must remain.
		Assert.Equal(new Object[] { made }, Object.FindObjectsOfType(typeof(LevelSelectionManager)));
	}
}
