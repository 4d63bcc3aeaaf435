/*
 * Seeds the prefs file, starts at the menu and taps through the menu's windows other than options:
 * an achievement reached in play, the score table, a locked episode's purchase offer with and
 * without a price, and the banner and analytics calls. Prefs set before AtMenu.Start are saved so
 * the started program reads them, and store and banner calls are checked through the console text
 * that AtMenu.Printed catches. Swipe drags and then gives half a second of play before the next
 * step.
 */
using UnityEngine;
using Xunit;

// The menu's screens and windows beside the options: achievements, the score table, a locked
// episode's offer, and what reaches the phone's side.
public class PopupTests : GameTest
{
	/// <summary>
	/// Both points sit at mid-height; a drag from Right to Left moves one episode on.
	/// </summary>
	private static readonly Vector2 Right = new Vector2(900f, 360f);
	private static readonly Vector2 Left = new Vector2(300f, 360f);

	private static void Swipe(Vector2 from, Vector2 to)
	{
		Program.Drag(from, to);
		Program.Wait(0.5f);
	}

	[Fact]
	public void AGlassBrokenInPlayReachesItsAchievementWhichPopsUpIsKeptAndIsListed()
	{
		// 49 glasses broken before.
		PlayerPrefs.SetInt("ach" + (int)Achievments.bigEvent.GLASS_BREAK, 4900);
		// The count is saved before the start and stored as 100 per glass, so 4900 is one break
		// short of the 5000 checked after play.
		PlayerPrefs.Save();
		AtMenu.Start(PrefsFile);
		LoadingScreenManager.GetInstance().LoadLevel(2);
		Program.Wait(6f);
		// Thrown at the glass plank under the aliens.
		Program.Drag(new Vector2(640f, 360f), new Vector2(478f, 301f));
		Program.Wait(12f);
		Assert.Equal(PopupManager.PopupWindow.NEW_ACHIEVEMENT, AtMenu.Window);
		PlayerPrefs.FilePath = PrefsFile;
		Assert.Equal(5000, PlayerPrefs.GetInt("ach" + (int)Achievments.bigEvent.GLASS_BREAK));

		AtMenu.Back();
		AtMenu.Back();
		Program.Wait(5f);
		AtMenu.Tap("achievemts");
		Assert.Equal(TouchManager.Environment.ACHIEVMENTS, AtMenu.Touches);
		Transform rows = GameObject.Find("AchMenu").transform.Find("_DimmScreen");
		// A row for each achievement with a target: all but four.
		Assert.Equal((int)Achievments.bigEvent.LAST_EVENT - 4, rows.childCount);
		// The rows show under the hidden list layer, each with its texts.
		Transform glass = GameObject.Find("AchOneRow_" + (int)Achievments.bigEvent.GLASS_BREAK).transform;
		// The broken-glass row shows its title and a checked mark, while the other rows show their
		// progress as count over target.
		Assert.True(glass.Find("W_GLASS BREAKER").gameObject.active);
		Assert.True(glass.Find("gui_checked").gameObject.active);
		Assert.False(glass.Find("gui_unchecked").gameObject.active);
		Assert.True(GameObject.Find("AchOneRow_" + (int)Achievments.bigEvent.ORACLE).transform.Find("W_1/5").gameObject.active);
		Assert.True(GameObject.Find("AchOneRow_" + (int)Achievments.bigEvent.TRIER).transform.Find("W_0/200").gameObject.active);
		AtMenu.Tap("close_ach");
		Assert.Equal(TouchManager.Environment.LEVEL_SELECTION, AtMenu.Touches);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TheScoreTableListsEveryLevelWithItsHighScoreAndStars()
	{
		PlayerPrefs.SetInt("rms_version", InfoManager.RMS_VERSION);
		PlayerPrefs.SetInt("exp", 1);
		// The second level: unlocked, two stars, 12345 points.
		PlayerPrefs.SetInt("level_dominonorun", 1 | 2 << 1 | 12345 << 4);
		// The fields add up to 1 + 4 + 197520 = 197525.
		PlayerPrefs.Save();
		AtMenu.Start(PrefsFile);
		// A swipe from Left to Right moves one panel back, where the score button is.
		Swipe(Left, Right);
		AtMenu.Tap("TestButtonShowScore");

		Assert.Equal(TouchManager.Environment.SCORETABLE, AtMenu.Touches);
		Transform rows = GameObject.Find("AchMenu").transform.Find("_DimmScreen");
		// The last row is numbered 90 and carries the caption of index 89.
		Assert.NotNull(rows.Find("W_90."));
		Assert.NotNull(rows.Find("W_" + InfoManager.GetInstance().GetLevelCaption(89)));
		// The second level's number, score and stars share one row's height.
		Assert.Equal(rows.Find("W_2.").position.y, rows.Find("W_12345").position.y);
		Assert.Equal(rows.Find("W_2.").position.y, rows.Find("W_**").position.y);
		// There are three children for each of the 90 levels, plus one: 271.
		Assert.Equal(90 * 3 + 1, rows.childCount);
		AtMenu.Tap("close_scoreTable");
		Assert.Equal(TouchManager.Environment.LEVEL_SELECTION, AtMenu.Touches);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ALockedEpisodeOffersItsPurchaseWhichStaysUnpaidAndTheTestButtonOpensAll()
	{
		// The phone's store has sent each product's data once the game started.
		InfoManager info = AtMenu.Start(PrefsFile);
		// The product id is read first so that the printed purchase call can be matched to it.
		string product = BurstlyBinding.m_Purchases[(int)BurstlyBinding.Purchases.UnlockEpisode02];
		Swipe(Right, Left);
		AtMenu.Tap("gui_menucastle_2/Picture");
		// The locked episode first shows the restore hint, and its confirm opens the unlock offer
		// with the price on its button.
		Assert.Equal(PopupManager.PopupWindow.HINT_ABOUT_RESTORE, AtMenu.Window);
		AtMenu.Tap("popupOneButton/confirm");
		Assert.Equal(PopupManager.PopupWindow.UNLOCK_EP_2, AtMenu.Window);
		Assert.NotNull(GameObject.Find("gui_messagebox_buyF/confirm/W_EUR 0.99"));
		// The buy tap only prints the purchase call; two seconds later no window shows and the
		// episode is still locked.
		string printed = AtMenu.Printed(() => AtMenu.Tap("gui_messagebox_buyF/confirm"));
		Assert.Contains(".Call oneTimePurchase(" + product + ")", printed);
		Program.Wait(2f);
		Assert.Equal(PopupManager.PopupWindow.NO_WINDOW, AtMenu.Window);
		Assert.False(info.IsEpisodeUnlocked(1));

		Swipe(Left, Right);
		Swipe(Left, Right);
		// The test button unlocks episodes 1 and 5 and the last level.
		AtMenu.Tap("TestButtonUnlockAll");
		Assert.True(info.IsEpisodeUnlocked(1) && info.IsEpisodeUnlocked(5));
		Assert.True(info.IsUnlocked(info.GetLevelsCount() - 1));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WithoutAPriceTheOfferWaitsThenTellsOfNoConnection()
	{
		InfoManager info = AtMenu.Start(PrefsFile);
		// The store's data has not come.
		BurstlyBinding.m_Prices[(int)BurstlyBinding.Purchases.UnlockEpisode02] = string.Empty;
		Swipe(Right, Left);
		AtMenu.Tap("gui_menucastle_2/Picture");
		AtMenu.Tap("popupOneButton/confirm");
		Assert.Equal(PopupManager.PopupWindow.WAIT_TO_DATA, AtMenu.Window);
		// The waiting window lasts past 3.5 s and gives way to the OK window by 4.5 s.
		Program.Wait(3.5f);
		Assert.Equal(PopupManager.PopupWindow.WAIT_TO_DATA, AtMenu.Window);
		Program.Wait(1f);
		Assert.Equal(PopupManager.PopupWindow.OK_POPUP, AtMenu.Window);
		AtMenu.Tap("popupOneButton/exit");
		Assert.Equal(TouchManager.Environment.LEVEL_SELECTION, AtMenu.Touches);
		Assert.False(info.IsEpisodeUnlocked(1));
	}

	[Fact]
	public void BannersAndAnalyticsReachThePhonesSide()
	{
		string printed = AtMenu.Printed(() =>
		{
			AtMenu.Start(PrefsFile);
			AtMenu.Tap("menuOptions");
			AtMenu.Tap("gui_popup_options/confirm");
			AtMenu.Tap("gui_menucastle_1/Picture");
			AtMenu.Tap("levels/gui_menucastle_1");
			Program.Quit();
		});
		Assert.Contains(".Call ShowIcon(YOUR_ICON_ZONE_ID, 3, 357, True)", printed);
		Assert.Contains(".Call ShowInterstitial(YOUR_BOOTUP_ZONE_ID, -1)", printed);
		Assert.Contains(".Call logAnalyticsEventWithContext(navigation_action, button_pressed,Menu Options,", printed);
		Assert.Contains(".Call logAnalyticsEventWithContext(navigation_action, button_pressed,Options Return,", printed);
		Assert.Contains(".Call HideBanner()", printed);
		Assert.Contains(".Call logAnalyticsEventAppQuit()", printed);
	}
}
