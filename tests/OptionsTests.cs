/*
 * Drives the options window and the back key from the menu, reached as a phone boots into it.
 * AtMenu starts the program and passes the intro, taps or presses back with 0.3 s of play after
 * each, and catches console output with Printed, which is how link openings and store calls are
 * checked. Window and Touches read the popup shown and the touch environment for the assertions.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The menu reached as the phone reaches it, and what the program prints meanwhile.
internal static class AtMenu
{
	/// <summary>
	/// Returns InfoManager so a test can change and read the profile once episode selection shows.
	/// </summary>
	public static InfoManager Start(string prefs)
	{
		Program.Start(prefs);
		Program.Wait(0.5f);
		Program.Tap("intro_logo_button");
		Program.Wait(0.5f);
		return InfoManager.GetInstance();
	}

	public static void Tap(string name)
	{
		Program.Tap(name);
		Program.Wait(0.3f);
	}

	public static void Back()
	{
		// The back key goes through Program.Run under the name back.
		Program.Run("back");
		Program.Wait(0.3f);
	}

	public static string Printed(Action action)
	{
		// The old writer is put back in finally, so an action that throws does not leave the
		// console captured.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	public static PopupManager.PopupWindow Window
	{
		get { return PopupManager.GetInstance().m_CurrentWindow; }
	}

	public static TouchManager.Environment Touches
	{
		get { return TouchManager.GetInstance().m_Environment; }
	}
}

public class OptionsTests : GameTest
{
	[Fact]
	public void OptionsSwitchSoundsAndLanguageResetAfterTheConfirmationAndOpenTheLinksAndTheRestore()
	{
		InfoManager info = AtMenu.Start(PrefsFile);
		// Level 1 is unlocked first so that the reset's effect shows in IsUnlocked(1).
		info.Unlock(1);
		AtMenu.Tap("menuOptions");
		Assert.Equal(PopupManager.PopupWindow.MENU_OPTIONS, AtMenu.Window);
		AtMenu.Tap("musicOnOff");
		AtMenu.Tap("sfxOnOff");
		AtMenu.Tap("language");
		Assert.Equal(0, SfxManager.GetInstance().m_MusicOnOff);
		Assert.Equal(0, SfxManager.GetInstance().m_SoundOnOff);
		Assert.Equal(TextsFile.lang.DE, TextsFile.GetCurrentLang());
		PlayerPrefs.FilePath = PrefsFile;
		// With music and sound both off, the saved options hold only the language, shifted left by
		// two bits.
		Assert.Equal((int)TextsFile.lang.DE << 2, PlayerPrefs.GetInt("opts"));

		AtMenu.Tap("resetProfile");
		Assert.Equal(PopupManager.PopupWindow.RESET_PROFILE_CONFIRM, AtMenu.Window);
		Assert.True(info.IsUnlocked(1));
		// Only the confirmation clears the unlock and returns touches to level selection.
		AtMenu.Tap("popupTwoButton/confirm");
		Assert.False(info.IsUnlocked(1));
		Assert.Equal(TouchManager.Environment.LEVEL_SELECTION, AtMenu.Touches);

		AtMenu.Tap("menuOptions");
		AtMenu.Tap("unlockAll");
		Transform credits = GameObject.Find("CreditsAndPrivacy(Clone)").transform;
		string visit = null;
		for (int i = 0; i < credits.childCount; i++)
		{
			// The visit link is the child whose name ends in VisitUs; if there are several, the
			// last one wins.
			visit = credits.GetChild(i).name.EndsWith("VisitUs") ? credits.GetChild(i).name : visit;
		}
		string[] links = { "term", "privacy", visit };
		// Each link is paired by index with the page its confirmed popup prints, and after each
		// one the credits window is back.
		string[] pages = { "terms/", "privacy.html", "index" };
		for (int i = 0; i < links.Length; i++)
		{
			AtMenu.Tap(links[i]);
			Assert.Equal(PopupManager.PopupWindow.EXIT_APP_TO_WEB, AtMenu.Window);
			string printed = AtMenu.Printed(() => AtMenu.Tap("popupTwoButton/confirm"));
			Assert.Contains("OpenURL http://publisher.example/" + pages[i], printed);
			Assert.Equal(PopupManager.PopupWindow.CREDITS_AND_PRIVACY, AtMenu.Window);
		}
		AtMenu.Tap("top/confirm");
		Assert.Equal(PopupManager.PopupWindow.MENU_OPTIONS, AtMenu.Window);
		// The purchase button prints the restore call and closes the window.
		Assert.Contains(".Call restoreTransactions()", AtMenu.Printed(() => AtMenu.Tap("purchase")));
		Assert.Equal(PopupManager.PopupWindow.NO_WINDOW, AtMenu.Window);
		Assert.Equal(TouchManager.Environment.LEVEL_SELECTION, AtMenu.Touches);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AResetTurnedDownKeepsTheProfileAndTheLanguageWrapsAfterTheSeventh()
	{
		InfoManager info = AtMenu.Start(PrefsFile);
		info.Unlock(1);
		info.SetOption(InfoManager.OptionsMenu.LANGUAGE, (int)TextsFile.lang.RU);
		AtMenu.Tap("menuOptions");
		AtMenu.Tap("resetProfile");
		AtMenu.Tap("popupTwoButton/exit");
		Assert.Equal(PopupManager.PopupWindow.MENU_OPTIONS, AtMenu.Window);
		Assert.True(info.IsUnlocked(1));

		AtMenu.Tap("language");
		// From RU, one more language step wraps round to EN.
		Assert.Equal(TextsFile.lang.EN, TextsFile.GetCurrentLang());
	}

	[Fact]
	public void TheBackKeyStepsBackThroughTheMenuAndItsWindowsAndAsksBeforeLeaving()
	{
		AtMenu.Start(PrefsFile);
		AtMenu.Back();
		Assert.Equal(PopupManager.PopupWindow.ANDROID_BACKBUTTON_EXITAPP, AtMenu.Window);
		// The second back closes the leaving question and leaves touches on level selection.
		AtMenu.Back();
		Assert.Equal(TouchManager.Environment.LEVEL_SELECTION, AtMenu.Touches);

		AtMenu.Tap("gui_menucastle_1/Picture");
		Assert.Equal(LevelSelectionManager.MenuState.MS_LEVEL_SELECT, LevelSelectionManager.GetInstance().m_MenuState);
		AtMenu.Back();
		Assert.Equal(LevelSelectionManager.MenuState.MS_EPISODE_SELECT, LevelSelectionManager.GetInstance().m_MenuState);
		Assert.Equal(PopupManager.PopupWindow.NO_WINDOW, AtMenu.Window);

		AtMenu.Tap("menuOptions");
		AtMenu.Back();
		Assert.Equal(PopupManager.PopupWindow.NO_WINDOW, AtMenu.Window);
		Assert.Equal(TouchManager.Environment.LEVEL_SELECTION, AtMenu.Touches);

		AtMenu.Back();
		// Back at episodes asks again, and only the confirmation requests the quit.
		Assert.False(Engine.QuitRequested);
		AtMenu.Tap("popupTwoButton/confirm");
		Assert.True(Engine.QuitRequested);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void InALevelTheBackKeyStopsTheGameBehindItsQuestionAndAgainGoesOn()
	{
		AtMenu.Start(PrefsFile);
		LoadingScreenManager.GetInstance().LoadLevel(2);
		Program.Wait(6f);
		Assert.Equal(TouchManager.Environment.INGAME, AtMenu.Touches);

		AtMenu.Back();
		Assert.Equal(PopupManager.PopupWindow.ANDROID_BACKBUTTON_BACKTOMENU, AtMenu.Window);
		// The back question stops time; a second back closes it and brings back touches and full
		// pace.
		Assert.Equal(0f, Time.timeScale);
		AtMenu.Back();
		Assert.Equal(PopupManager.PopupWindow.NO_WINDOW, AtMenu.Window);
		Assert.Equal(TouchManager.Environment.INGAME, AtMenu.Touches);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Exceptions);
	}
}
