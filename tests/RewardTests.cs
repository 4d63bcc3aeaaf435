using UnityEngine;
using Xunit;

// The level end: the reward and fail screens, stars, unlocks and the after-game buttons.
public class RewardTests : GameTest
{
	// The program starts, its intro is dismissed, and the level of that index is loaded as the
	// menu loads it. Level 13 has neither tutorial nor episode title, and 3 balls, 1 for 3 stars;
	// level 14 neither.
	private void Enter(int index)
	{
		AtMenu.Start(PrefsFile);
		LoadingScreenManager.GetInstance().LoadLevel(index + 1);
		Program.Wait(6f);
	}

	// Aliens die as a hit kills them (each scores, the last one ends the level won when none is
	// left), some blocks fall, collectible stars are taken; then the level end runs out.
	private static ScoreManager End(int aliens, int blocks, int stars, bool fail)
	{
		ScoreManager score = ScoreManager.GetInstance();
		for (int i = 0; i < aliens; i++)
		{
			AlienManager.GetInstance().RemoveOne();
			score.AddScore(1, ScoreManager.counter.ALIEN);
		}
		for (int i = 0; i < blocks; i++)
		{
			score.AddScore(1, ScoreManager.counter.BLOCK);
		}
		for (int i = 0; i < stars; i++)
		{
			score.AddScore(1, ScoreManager.counter.STARS);
		}
		if (fail)
		{
			AlienManager.GetInstance().LevelFail();
		}
		Program.Wait(12f);
		// The popups of the achievements reached come one after the other: each is closed as its
		// button does.
		for (int i = 0; i < 20 && PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.NEW_ACHIEVEMENT; i++)
		{
			PopupManager.GetInstance().TouchHandling("exit");
			Program.Wait(1.5f);
		}
		return score;
	}

	private static Transform BackTable()
	{
		return ScoreManager.GetInstance().m_ResultScreen.transform.Find("back_envelope").Find("caption_reward_backtable");
	}

	// Whether the back table holds an active label of that name (a lookup by name would make one).
	private static bool Shows(string label)
	{
		Transform table = BackTable();
		for (int i = 0; i < table.childCount; i++)
		{
			if (table.GetChild(i).name == label && table.GetChild(i).gameObject.active)
			{
				return true;
			}
		}
		return false;
	}

	// A tap on the screen's button; the loading runs out.
	private static void Tap(string screen, string button)
	{
		Program.Tap(screen + "/" + button);
		Program.Wait(4f);
	}

	[Fact]
	public void AWonLevelCountsItsScoreGivesItsStarsAndOpensTheNextForGood()
	{
		Enter(13);
		End(3, 3, 1, false);

		// 3 aliens, 3 balls left, 3 blocks and a collectible star: 1500 + 7500 + 75 + 5000, two
		// stars of three.
		Transform table = BackTable();
		Assert.True(Shows("W_14075"));
		Assert.True(table.Find("Star_A").gameObject.active && table.Find("Star_B").gameObject.active);
		Assert.False(table.Find("Star_C").gameObject.active);
		Assert.Equal(0, ScoreManager.GetInstance().m_LevelHiscore);
		Assert.Empty(Engine.Exceptions);

		Program.Quit();
		Restart();
		Program.Start(PrefsFile);
		Assert.Equal(2, InfoManager.GetInstance().GetTopStarScore(13));
		Assert.Equal(14075, InfoManager.GetInstance().GetHighScore(InfoManager.GetInstance().GetLevelName(13)));
		Assert.True(InfoManager.GetInstance().IsUnlocked(14));
	}

	[Fact]
	public void ALostLevelShowsTheFailScreenAndOpensNothing()
	{
		Enter(13);
		ScoreManager score = End(1, 2, 0, true);

		Assert.NotNull(GameObject.Find("_FailScreen(Clone)"));
		Assert.Null(score.m_ResultScreen);
		Assert.Equal(TouchManager.Environment.REWARD_SCREEN, TouchManager.GetInstance().m_Environment);
		Assert.False(InfoManager.GetInstance().IsUnlocked(14));
		Assert.Equal(0, InfoManager.GetInstance().GetTopStarScore(13));
		Assert.True(InfoManager.GetInstance().m_IsPreviousLevelLost);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheAfterGameButtonsRetryGoOnAndLeave()
	{
		Enter(13);
		End(3, 0, 0, false);
		Tap("_RewardScreen_Nov12(Clone)", "buttonPrev_envelope");
		Assert.Equal(InfoManager.GetInstance().GetLevelName(13), Application.loadedLevelName);
		Assert.True(InfoManager.GetInstance().m_IsThisLevelRestarted);

		End(3, 0, 0, false);
		Tap("_RewardScreen_Nov12(Clone)", "buttonNext_envelope");
		Assert.Equal(InfoManager.GetInstance().GetLevelName(14), Application.loadedLevelName);

		End(0, 0, 0, true);
		Tap("_FailScreen(Clone)", "buttonMenu_envelope");
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
	}

	[Fact]
	public void EnoughStarsOpenTheNextEpisodeInTheMenu()
	{
		Enter(13);
		// The 14 other levels of the first episode with two stars each: 28 of the 30 the second
		// episode needs.
		for (int i = 0; i < 15; i++)
		{
			if (i != 13)
			{
				InfoManager.GetInstance().SetTopStarScore(InfoManager.GetInstance().GetLevelName(i), 12000, 1);
			}
		}
		Assert.False(InfoManager.GetInstance().IsEpisodeUnlocked(1));

		End(3, 0, 1, false);
		Assert.True(InfoManager.GetInstance().IsEpisodeUnlocked(1));
		// The reward screen tells of the new episode first.
		Assert.Equal(PopupManager.PopupWindow.OK_POPUP, PopupManager.GetInstance().m_CurrentWindow);
		Program.Tap("popupOneButton/exit");
		Program.Wait(1f);
		Tap("_RewardScreen_Nov12(Clone)", "buttonMenu_envelope");

		Transform episode = LevelSelectionManager.GetInstance().transform.Find("GUI_EpisodesSelect").GetChild(2);
		Assert.True(episode.Find("gui_episode_unlocked").gameObject.active);
		Assert.False(episode.Find("#Lock").gameObject.active);
	}

	[Fact]
	public void SkipOpensTheNextLevelOnlyOnce()
	{
		Enter(13);
		End(1, 0, 0, true);
		Tap("_FailScreen(Clone)", "buttonSkip_envelope");
		Assert.Equal(InfoManager.GetInstance().GetLevelName(14), Application.loadedLevelName);
		Assert.True(InfoManager.GetInstance().IsUnlocked(14));
		float exp = InfoManager.GetInstance().GetPlayerExp();

		// Lost again and skipped again: the next level is open already, nothing more is given.
		LoadingScreenManager.GetInstance().LoadLevel(14);
		Program.Wait(6f);
		End(1, 0, 0, true);
		Tap("_FailScreen(Clone)", "buttonSkip_envelope");
		Assert.Equal(InfoManager.GetInstance().GetLevelName(14), Application.loadedLevelName);
		Assert.Equal(exp, InfoManager.GetInstance().GetPlayerExp());
	}

	[Fact]
	public void NextAfterAnEpisodesLastLevelShowsTheEpisodeEndInstead()
	{
		Enter(14);
		End(3, 0, 0, false);
		Tap("_RewardScreen_Nov12(Clone)", "buttonNext_envelope");

		Assert.Equal(PopupManager.PopupWindow.EPISODE1_END, PopupManager.GetInstance().m_CurrentWindow);
		Assert.Equal(InfoManager.GetInstance().GetLevelName(14), Application.loadedLevelName);
		Assert.Equal(1, InfoManager.m_GoToEpisodeSelect);
		Assert.False(BackTable().gameObject.active);

		// Its close leads to the menu's episodes, at the next one.
		AtMenu.Back();
		Program.Wait(5f);
		Assert.Equal(LevelSelectionManager.MenuState.MS_EPISODE_SELECT, LevelSelectionManager.GetInstance().m_MenuState);
		Assert.Equal(1, InfoManager.GetInstance().m_CurrentEpisode);
	}

	[Fact]
	public void ThreeStarsShowEveryStarAndThenOnlyTheHintToBetterTheHighScore()
	{
		Enter(13);
		// 3 aliens, 3 balls left and the 3 collectible stars: 24000, above the most the level expects.
		End(3, 0, 3, false);
		Assert.True(BackTable().Find("Star_C").gameObject.active);
		StringConst.STR_KEY hint = InfoManager.GetInstance().m_LastTenHints[0];
		Assert.InRange(hint, StringConst.STR_KEY.HINT_THREE_STARS_1, StringConst.STR_KEY.HINT_THREE_STARS_4);

		Tap("_RewardScreen_Nov12(Clone)", "buttonPrev_envelope");
		End(3, 0, 3, false);
		Assert.Equal(24000, ScoreManager.GetInstance().m_LevelHiscore);
		Assert.Equal(StringConst.STR_KEY.HINT_GOING_TO_BETTER_HS, InfoManager.GetInstance().m_LastTenHints[1]);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ATapMakesTheTallyCountAtOnce()
	{
		Enter(13);
		for (int i = 0; i < 3; i++)
		{
			AlienManager.GetInstance().RemoveOne();
			ScoreManager.GetInstance().AddScore(1, ScoreManager.counter.ALIEN);
		}
		// The balls left pop up for 2.2 s, then the tally counts each of its bars for 0.8 s.
		Program.Wait(2.6f);
		Assert.False(Shows("W_09000"));
		Program.Drag(new Vector2(640f, 360f), new Vector2(640f, 360f));
		Assert.True(Shows("W_09000"));
	}

	[Fact]
	public void TheHintsOfAResultComeEachOnceThenRandomOnes()
	{
		Enter(13);
		for (int i = 0; i < 5; i++)
		{
			End(0, 0, 0, true);
			Tap("_FailScreen(Clone)", "buttonPrev_envelope");
		}
		// A lost level gets the hints of one star: the four of them, then a random one.
		System.Collections.Generic.List<StringConst.STR_KEY> hints = InfoManager.GetInstance().m_LastTenHints;
		Assert.Equal(5, hints.Count);
		Assert.Equal(4, new System.Collections.Generic.HashSet<StringConst.STR_KEY>(hints.GetRange(0, 4)).Count);
		Assert.All(hints.GetRange(0, 4), h => Assert.InRange(h, StringConst.STR_KEY.HINT_ONESTARS_1, StringConst.STR_KEY.HINT_ONESTARS_4));
		Assert.InRange(hints[4], StringConst.STR_KEY.HINT_RANDOM_1, StringConst.STR_KEY.HINT_RANDOM_20);
	}

	[Fact]
	public void AnAchievementReachedAtTheEndShowsItsPopupAfterTheHint()
	{
		Enter(13);
		// Two levels with stars already: the third one reaches the achievement for three.
		InfoManager.GetInstance().SetTopStarScore(InfoManager.GetInstance().GetLevelName(0), 12000, 1);
		InfoManager.GetInstance().SetTopStarScore(InfoManager.GetInstance().GetLevelName(1), 12000, 1);
		Assert.False(InfoManager.GetInstance().GetAchievmentsManager().IsNeedToShowPopup());
		for (int i = 0; i < 3; i++)
		{
			AlienManager.GetInstance().RemoveOne();
			ScoreManager.GetInstance().AddScore(1, ScoreManager.counter.ALIEN);
		}
		for (int f = 0; f < 600 && PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.NO_WINDOW; f++)
		{
			Engine.Frame(Program.FrameTime);
		}
		Assert.Equal(PopupManager.PopupWindow.NEW_ACHIEVEMENT, PopupManager.GetInstance().m_CurrentWindow);
		Assert.Single(InfoManager.GetInstance().m_LastTenHints);
		Assert.Equal(3f, InfoManager.GetInstance().GetAchievmentsManager().GetProgres(Achievments.bigEvent.HOW_TO_PLAY));

		PopupManager.GetInstance().TouchHandling("exit");
		Program.Wait(2f);
		Assert.Equal(PopupManager.PopupWindow.NO_WINDOW, PopupManager.GetInstance().m_CurrentWindow);
		Assert.Equal(TouchManager.Environment.REWARD_SCREEN, TouchManager.GetInstance().m_Environment);
	}
}
