/*
 * Starts at the menu, loads a level through the loading screen and checks its cut-scenes:
 * tutorials that hold touches and slow time until they are dismissed, and episode titles whose
 * dialog a tap skips. The assertions read the touch environment, Time.timeScale and which texts
 * are on screen.
 */
using UnityEngine;
using Xunit;

// The tutorials and the episode titles of the level scenes that the host builds, entered from the
// menu through the loading screen.
public class CutSceneTests : GameTest
{
	/// <summary>
	/// The level is shifted by one for LoadLevel: elsewhere LoadLevel(2) opens GetLevelName(1), so
	/// Enter(prefs, 2) calls LoadLevel(3) for GetLevelName(2).
	/// </summary>
	private static void Enter(string prefs, int level)
	{
		AtMenu.Start(prefs);
		LoadingScreenManager.GetInstance().LoadLevel(level + 1);
	}

	/// <summary>
	/// A shown text is found by its object's name, W_ followed by the text in the current language;
	/// null means the text is not on screen.
	/// </summary>
	private static GameObject Said(StringConst.STR_KEY text)
	{
		return GameObject.Find("W_" + TextsFile.GetText(text));
	}

	[Fact]
	public void ATutorialShowsAtItsLevelsStartSlowingTheGameUntilItsButtonDismissesIt()
	{
		Enter(PrefsFile, 2);
		Program.Wait(1.5f);
		Assert.Equal(TouchManager.Environment.CUTSCENE, AtMenu.Touches);
		// While the tutorial shows, time runs at a twentieth of its pace, and at 1.5 s its exit
		// button is not there yet.
		Assert.Equal(0.05f, Time.timeScale);
		Assert.Null(GameObject.Find("gui_OneButton/exit"));
		Program.Wait(3f);
		Assert.NotNull(Said(StringConst.STR_KEY.TUTORIAL_2_1_RUN));
		Assert.NotNull(Said(StringConst.STR_KEY.TUTORIAL_2_2_RUN));

		AtMenu.Tap("gui_OneButton/exit");
		Program.Wait(1f);
		Assert.Equal(TouchManager.Environment.INGAME, AtMenu.Touches);
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameObject.Find("GUI_Tutorial"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ALevelLeftWhileItsTutorialShowsLeavesTheGameAtItsOwnPace()
	{
		Enter(PrefsFile, 2);
		// The menu is left from inside the tutorial's slow time, and the level selection must come
		// back at full pace.
		Program.Wait(12f);
		AtMenu.Tap("gui_menu");
		Program.Wait(20f);
		Assert.Equal("LevelSelection", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AnExitTouchedBeforeTheButtonShowsClosesTheTutorialOnceItsCaptionsAreShown()
	{
		Enter(PrefsFile, 2);
		Program.Wait(1.5f);
		// Exit is sent to the tutorial before its button exists; it takes effect after the
		// captions, within four seconds.
		GameObject.FindGameObjectWithTag("TutorialObject").GetComponent<Tutorial>().TouchBegin("exit");
		Program.Wait(4f);
		Assert.Equal(TouchManager.Environment.INGAME, AtMenu.Touches);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void AnEpisodeTitleShowsWithItsDialogUntilATapSkipsIt()
	{
		Enter(PrefsFile, 15);
		Program.Wait(2.5f);
		Assert.Equal(TouchManager.Environment.CUTSCENE, AtMenu.Touches);
		Assert.Null(Said(StringConst.STR_KEY.EP2_DIALOG1_J_JUMPIN));
		Program.Wait(1f);
		Assert.True(SfxManager.GetInstance().IsPlaying(SfxManager.Sounds.TS_Episode2_1a));
		Assert.NotNull(Said(StringConst.STR_KEY.EP2_DIALOG1_J_JUMPIN));

		// A drag that starts and ends at one point acts as a tap.
		Program.Drag(new Vector2(640f, 360f), new Vector2(640f, 360f));
		Assert.Null(GameObject.FindGameObjectWithTag("EpisodeTitleObject"));
		Assert.False(SfxManager.GetInstance().IsPlaying(SfxManager.Sounds.TS_Episode2_1a));
		Assert.Equal(TouchManager.Environment.INGAME, AtMenu.Touches);
		Program.Wait(2f);
		Assert.Null(Said(StringConst.STR_KEY.EP2_DIALOG1_J_JUMPIN));
		Assert.NotNull(Said(StringConst.STR_KEY.EP2_DIALOG2_W_ROUND_UP));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AtTheFirstLevelTheTutorialWaitsForTheTitleAndItsEndReturnsToPlay()
	{
		Enter(PrefsFile, 0);
		Program.Wait(3f);
		Assert.NotNull(GameObject.FindGameObjectWithTag("EpisodeTitleObject"));
		Assert.Null(GameObject.Find("GUI_Tutorial"));
		Assert.Equal(1f, Time.timeScale);
		Program.Wait(4f);
		Assert.Null(GameObject.FindGameObjectWithTag("EpisodeTitleObject"));
		Assert.NotNull(Said(StringConst.STR_KEY.TUTORIAL_1_3));

		AtMenu.Tap("gui_OneButton/exit");
		Program.Wait(1f);
		Assert.Equal(TouchManager.Environment.INGAME, AtMenu.Touches);
		Assert.Empty(Engine.Exceptions);
	}
}
