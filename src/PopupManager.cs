/*
 * Shows and runs the game's modal popups: one popup GameObject at a time, built from prefabs
 * loaded through Resources and filled with localized text, plus a queue of delayed requests that
 * Update opens once no window is showing. CreateWindow and CreateOkPopup record the window kind in
 * m_CurrentWindow, replace any existing popup object and switch the touch system to its popup
 * environment, saving the previous one. DismissCurrentPopup destroys the popup and either restores
 * that environment or reopens the window recorded as the back target. Clicks reach TouchHandling
 * as collider names, and the 'exit' and 'confirm' names (often set by renaming prefab children)
 * decide whether a click dismisses or runs the window's action. Episode offers first go through
 * CallNetDataPopup, which waits for a store price, with an optional restore hint and a timeout,
 * before opening the offer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A single instance is expected: GetInstance creates it on demand, and all popup state lives on
/// that instance apart from the static m_DisablePopup flag and the static sound helpers.
/// </summary>
public class PopupManager : MonoBehaviour
{
	////////////////////////////////////////////
	#region ENUM STUFF
	public enum PopupWindow
	{
		/// <summary>
		/// NO_WINDOW is the first member, so it has the value 0 and is the default of
		/// m_CurrentWindow before Init runs; DestroyPopup also treats it as 'whatever is open'.
		/// </summary>
		NO_WINDOW,
		BUY_COINS,
		NO_COINS,
		UNLOCK_EP_2,
		UNLOCK_EP_3,
		UNLOCK_EP_4,
		UNLOCK_EP_5,
		UNLOCK_EP_6,
		UNLOCK_EP_ALL,
		UNLOCK_EP_COMING_SOON,
		EPISODE1_END,
		EPISODE2_END,
		EPISODE3_END,
		EPISODE4_END,
		EPISODE5_END,
		EPISODE6_END,
		LEVEL_UP,
		OK_POPUP,
		MENU_OPTIONS,
		NEW_ACHIEVEMENT,
		RESET_PROFILE_CONFIRM,
		CREDITS_AND_PRIVACY,
		EXIT_APP_TO_WEB,
		ANDROID_BACKBUTTON_BACKTOMENU,
		ANDROID_BACKBUTTON_EXITAPP,
		WAIT_TO_DATA,
		DIALOG_NO_DATA,
		ALREADY_PURCHASED,
		HINT_ABOUT_RESTORE,
	}
	#endregion
	////////////////////////////////////////////

	////////////////////////////////////////////
	#region SINGLETON & BASIC INIT STUFF
	private struct DelayedPopups
	{
		/// <summary>
		/// Absolute game time, filled in by callers as Time.time plus the requested delay; Update
		/// compares it against Time.time.
		/// </summary>
		public float m_DelayTime; // we will se popup AFTER this time
		public PopupWindow m_Type;
		public StringConst.STR_KEY m_TextId;  //used only by OkPOPUP
		public string m_Note;  // text note after the text

		/// <summary>
		/// CreateWindow's queued entries pass STR_KEY.EMPTY as the text id, which is read only when
		/// the kind is OK_POPUP.
		/// </summary>
		public DelayedPopups(float delay, PopupWindow type, StringConst.STR_KEY txt = StringConst.STR_KEY.EMPTY, string note = "") { m_DelayTime = delay; m_Type = type; m_TextId = txt; m_Note = note; }
	}

	/// <summary>
	/// Static, so it is shared by every instance; while true, CreateWindow and CreateOkPopup drop
	/// every request, queued ones included. Init resets it to false.
	/// </summary>
	private static bool m_DisablePopup;
	private static PopupManager m_Singleton = null;
	private static GameObject m_GameObject = null;
	private bool m_MusicOn = true;// stores option status to not acessing save.
	/// <summary>
	/// Same cache for the sound-effects option; both flags are reloaded from the saved options when
	/// the options window opens (UpdateOptionWindov with isNew).
	/// </summary>
	private bool m_SfxOn = true;
	private bool m_Initialized;
	/// <summary>
	/// Window that a back or exit click may reopen, overwritten by every CreateWindow call from its
	/// backup argument; DismissCurrentPopup only acts on MENU_OPTIONS, CREDITS_AND_PRIVACY and
	/// UNLOCK_EP_COMING_SOON.
	/// </summary>
	private PopupWindow m_BackupButton;
	/// <summary>
	/// Offer window that CallNetDataPopup wants to show once the store price is known;
	/// UpdateLoading opens it from the WAIT_TO_DATA window.
	/// </summary>
	private PopupWindow m_NextWindow;
	/// <summary>
	/// Time.time at which CallNetDataPopup started waiting; the timeout in UpdateLoading counts
	/// from here, not from when the loading window appears.
	/// </summary>
	private float m_DataWaitingBeginTime;
	private Main.WEB m_GoToWebPage;
	/// <summary>
	/// Purchase id whose price is awaited and shown on the offer's confirm button; set by
	/// CallNetDataPopup.
	/// </summary>
	private BurstlyBinding.Purchases m_LookingForPurchase;
	/// <summary>
	/// Bit mask of a purchase the player already owns, kept from the moment ALREADY_PURCHASED opens
	/// until its confirm click, which unlocks the matching episodes.
	/// </summary>
	private int m_MaskAalreadyPurchased;

	/// <summary>
	/// Queued delayed requests; Update only looks at index 0, so entries open in insertion order,
	/// each no earlier than its own time.
	/// </summary>
	private List<DelayedPopups> m_PopupList;
	/// <summary>
	/// The one live popup object; creating any window destroys the previous one first, so at most
	/// one popup is on screen.
	/// </summary>
	private GameObject m_PopupWindow;
	/// <summary>
	/// Touch environment in force before the first popup of a chain; SetTouchEnviromentToPopup
	/// saves it only when leaving a non-popup environment, and DismissCurrentPopup restores it.
	/// </summary>
	private TouchManager.Environment m_SavedTouchEnviroment;
	/// <summary>
	/// Extra seconds added to the base 3-second price wait; AskForPurchasesData sets it to 1.5 when
	/// it shows the restore hint, and CallNetDataPopup resets it to 0.
	/// </summary>
	private float m_AditionalWaitingTime;
	private bool m_ShowHintAboutRestore;
	/// <summary>
	/// Language option id shown in the options window, cycled by ShiftLanguage through 0 to 6.
	/// </summary>
	private int m_LangId;
	private int m_OriginalLangId;
	/// <summary>
	/// Set by UpdateGuiPos; the next DismissCurrentPopup that gets past its early return asks
	/// InfoManager to reposition the rest of the GUI.
	/// </summary>
	private bool m_WasThereAnyResolutionChange;

	/// <summary>
	/// Lazily creates a new GameObject carrying this component on first use. Unity runs Awake
	/// during AddComponent, so m_PopupList exists before the instance is returned.
	/// </summary>
	public static PopupManager GetInstance()
	{
		if (m_Singleton == null)
		{
			m_GameObject = new GameObject("#PopupManager");
			m_Singleton = m_GameObject.AddComponent<PopupManager>();
		}
		return m_Singleton;
	}
	void Awake()
	{
		// The delayed-popup queue exists as soon as the manager is made.
		m_PopupList = new List<DelayedPopups>();
	}
	/// <summary>
	/// Lazy first-use setup, run from Update, CreateWindow, CreateOkPopup or CreateOkPopup2,
	/// whichever comes first.
	/// </summary>
	void Init()
	{
		m_CurrentWindow = PopupWindow.NO_WINDOW;
		m_Initialized = true;
		m_DisablePopup = false;
	}
	void Update()
	{
		// show the first delayed popup when its time has come and no other window is open
		if (m_PopupList.Count > 0 && m_CurrentWindow == PopupWindow.NO_WINDOW)
		{
			// Timing example: an entry queued at Time.time 10 with a delay of 2 holds 12 and opens
			// on the first frame after 12 in which no window is open.
			if (m_PopupList[0].m_DelayTime < Time.time)
			{
				// OK popups carry a text id and note, so they go back through CreateOkPopup; other
				// kinds use CreateWindow with delay 0, so they are not queued again. CreateWindow
				// can still drop the request while popups are disabled or the touch system is
				// LOADING.
				if (m_PopupList[0].m_Type == PopupWindow.OK_POPUP)
					CreateOkPopup(m_PopupList[0].m_TextId, m_PopupList[0].m_Note);
				else
					CreateWindow(m_PopupList[0].m_Type, PopupWindow.NO_WINDOW, m_PopupList[0].m_Note);
				// The entry is removed even when the call above dropped it, so a rejected delayed
				// popup is not retried.
				m_PopupList.RemoveAt(0);
			}
		}

		if (!m_Initialized)
			Init();

		if (m_PopupWindow != null)
		{
			// These kinds are re-centred every frame at the same screen point CreatePopup and
			// CreateUnlockEpPopup use (half width, 52% height), so they follow camera or
			// resolution changes; z is kept.
			if (m_CurrentWindow == PopupWindow.OK_POPUP || m_CurrentWindow == PopupWindow.UNLOCK_EP_COMING_SOON || m_CurrentWindow == PopupWindow.ANDROID_BACKBUTTON_EXITAPP
				|| m_CurrentWindow == PopupWindow.UNLOCK_EP_2 || m_CurrentWindow == PopupWindow.UNLOCK_EP_3 || m_CurrentWindow == PopupWindow.UNLOCK_EP_4
				|| m_CurrentWindow == PopupWindow.UNLOCK_EP_5 || m_CurrentWindow == PopupWindow.UNLOCK_EP_6
				|| m_CurrentWindow == PopupWindow.WAIT_TO_DATA || m_CurrentWindow == PopupWindow.HINT_ABOUT_RESTORE)
			{
				// keep the popup in the middle of the screen
				Vector3 pos = m_PopupWindow.transform.position;
				Vector3 center = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.5f), (InfoManager.GetInstance().GetScreenHeight() * 0.52f), 0.0f));
				pos.x = center.x;
				pos.y = center.y;
				m_PopupWindow.transform.position = pos;
			}
		}

		// While the loading window is up, each frame polls the store price or times out.
		if (m_CurrentWindow == PopupWindow.WAIT_TO_DATA)
			UpdateLoading();
	}
	/// <summary>
	/// Callers read this to test which popup is open; only this class changes it.
	/// </summary>
	public PopupWindow m_CurrentWindow { get; private set;}
	#endregion
	////////////////////////////////////////////

	////////////////////////////////////////////
	#region CREATE WINDOWS STUFF

	public void CreateWindow(PopupWindow theme, PopupWindow backup = PopupWindow.NO_WINDOW, string addNote = null, float popupDelay = 0)
	{
		// Requests are dropped, not queued, while popups are disabled or the touch system is in
		// its LOADING environment.
		if (m_DisablePopup || TouchManager.GetInstance().m_Environment == TouchManager.Environment.LOADING)
		{
			return;
		}

		// A positive delay only queues the request; Update later calls back here with delay 0.
		// Example: popupDelay 1.5 at Time.time 20 stores 21.5.
		if (popupDelay > 0)
		{
			m_PopupList.Add(new DelayedPopups(Time.time + popupDelay, theme, StringConst.STR_KEY.EMPTY, addNote));
			return;
		}

		if (!m_Initialized)
			Init();


		// Asking again for the window that is already open does nothing, so repeated clicks do not
		// rebuild it.
		if (m_CurrentWindow == theme)
		{
			Debug.Log(" new window (" + theme + " is already opened, touch enviroment = " + TouchManager.GetInstance().m_Environment + ": at" + Time.time);
			return;
		}

		// Set before the popup is built, because CreateUnlockEpPopup reads m_CurrentWindow to pick
		// its button caption.
		m_CurrentWindow = theme;
		// The old object is destroyed directly rather than through DismissCurrentPopup, so the
		// saved touch environment is not restored between two windows.
		if (m_PopupWindow != null)
			GameObject.Destroy(m_PopupWindow);

		// Every call overwrites the back target, so it always belongs to the window now opening.
		m_BackupButton = backup;
		switch (theme)
		{
			case PopupWindow.BUY_COINS:
				{
					// The bundle label is built from the coin amount and a fixed price text; a
					// confirm text is passed, so the two-button layout is used.
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.POPUP_BUY_COINS_R1), TextsFile.GetText(StringConst.STR_KEY.BUTTON_BUNDLE) + " " + InfoManager.GetInstance().COINS_TRADE_DEAFULT + "# " + "0.99$ ",
									StringConst.STR_KEY.EMPTY, true);
				}
				break;
			case PopupWindow.NO_COINS:
				{
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.POPUP_NO_COINS_R1), TextsFile.GetText(StringConst.STR_KEY.POPUP_NO_COINS_R2),
									StringConst.STR_KEY.EMPTY, true);
				}
				break;
			case PopupWindow.EPISODE1_END:
				{
					m_PopupWindow = CreateEpisodeEndPopup(StringConst.STR_KEY.EPISODE1_END);
				}
				break;
			case PopupWindow.EPISODE2_END:
				{
					m_PopupWindow = CreateEpisodeEndPopup(StringConst.STR_KEY.EPISODE2_END);
				}
				break;
			case PopupWindow.EPISODE3_END:
				{
					m_PopupWindow = CreateEpisodeEndPopup(StringConst.STR_KEY.EPISODE3_END);
				}
				break;
			case PopupWindow.EPISODE4_END:
				{
					m_PopupWindow = CreateEpisodeEndPopup(StringConst.STR_KEY.EPISODE4_END);
				}
				break;
			case PopupWindow.EPISODE5_END:
				{
					m_PopupWindow = CreateEpisodeEndPopup(StringConst.STR_KEY.EPISODE5_END);
				}
				break;
			case PopupWindow.EPISODE6_END:
				{
					m_PopupWindow = CreateEpisodeEndPopup(StringConst.STR_KEY.EPISODE6_END);
				}
				break;
			// LEVEL_UP builds no popup object, but m_CurrentWindow still becomes LEVEL_UP.
			case PopupWindow.LEVEL_UP:
				break;
			// Each unlock case logs the press through InfoManager, builds the offer for that
			// episode number and plays the unlock sound; the offer's price comes from
			// m_LookingForPurchase.
			case PopupWindow.UNLOCK_EP_2:
				{

					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.Episode2Locked);
					Debug.Log("Episode 2 Locked");
					m_PopupWindow = CreateUnlockEpPopup(2);
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_LevelUnlocking_1a, 1, 0.8f);
				}
				break;
			case PopupWindow.UNLOCK_EP_3:
				{
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.Episode3Locked);
					m_PopupWindow = CreateUnlockEpPopup(3);
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_LevelUnlocking_1a, 1, 0.8f);
				}
				break;
			case PopupWindow.UNLOCK_EP_4:
				{
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.Episode4Locked);
					m_PopupWindow = CreateUnlockEpPopup(4);
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_LevelUnlocking_1a, 1, 0.8f);
				}
				break;
			case PopupWindow.UNLOCK_EP_5:
				{
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.Episode5Locked);
					m_PopupWindow = CreateUnlockEpPopup(5);
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_LevelUnlocking_1a, 1, 0.8f);
				}
				break;
			case PopupWindow.UNLOCK_EP_6:
				{
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.Episode6Locked);
					m_PopupWindow = CreateUnlockEpPopup(6);
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_LevelUnlocking_1a, 1, 0.8f);

				}
				break;
			// Loading window; UpdateLoading, called from Update, later replaces it with the
			// awaited offer or a time-out message.
			case PopupWindow.WAIT_TO_DATA:
				{
					playConfirmSound();
					m_PopupWindow = ShowLoading();
				}
				break;
			case PopupWindow.HINT_ABOUT_RESTORE:
				{
					// One-button layout (no confirm text or id) in the long white style; its only
					// button child, created as 'exit', is renamed 'confirm' so a click runs the
					// HINT_ABOUT_RESTORE action, which opens WAIT_TO_DATA, instead of dismissing.
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.IAP_RESTOREPURCH_HINT), null,
									StringConst.STR_KEY.EMPTY, true, true);
					GameObject word = m_PopupWindow.transform.FindChild("exit").gameObject; word.name = "confirm";
				}
				break;
			case PopupWindow.UNLOCK_EP_COMING_SOON:
				{
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.EpisodeCommingSoon);
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.UNLOCK_EP3), TextsFile.GetText(StringConst.STR_KEY.CAPTION_UNLOCK_EP3), StringConst.STR_KEY.EMPTY, true);
				}
				break;
			// Options builds its own full-screen layout, then loads the saved music, sound and
			// language values into the cached fields and draws the checkboxes.
			case PopupWindow.MENU_OPTIONS:
				{
					m_PopupWindow = InitOptions();
					UpdateOptionWindov(true);
				}
				break;
			case PopupWindow.RESET_PROFILE_CONFIRM:
				{
					// YES as the confirm id gives a two-button popup whose back button reads NO
					// (see CreatePopup).
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.RESET_PROFILE_CONFIRM), null, StringConst.STR_KEY.YES, true);
				}
				break;
			case PopupWindow.NEW_ACHIEVEMENT:
				{
					// addNote, the achievement text, goes on a new line below the heading.
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.NEW_ACHIEVEMENT) + "\n" + addNote, null, StringConst.STR_KEY.EMPTY, true);
				}
				break;
			case PopupWindow.CREDITS_AND_PRIVACY:
				{
					m_PopupWindow = CreateCreditsAndPrivacy();
				}
				break;
			case PopupWindow.EXIT_APP_TO_WEB:
				{
					// _AutoFormat false leaves the title unwrapped and centred at a fixed offset.
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.STR_EXIT_GAME) + "|||" + TextsFile.GetText(StringConst.STR_KEY.STR_ARE_YOU_SURE), null, StringConst.STR_KEY.YES, false);
				}
				break;
			case PopupWindow.ALREADY_PURCHASED:
				{
					// OK as the confirm id makes the back button read BUTTON_CANCEL.
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.IAP_EP_CONFIRM),null, StringConst.STR_KEY.OK, true);
				}
				break;

			// Both Android back-button confirmations move the popup to local z -30 instead of the
			// world z of -3 set by CreatePopup, and play the cancel sound.
			case PopupWindow.ANDROID_BACKBUTTON_EXITAPP:
				{
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.STR_EXIT_GAME) + "|||" + TextsFile.GetText(StringConst.STR_KEY.STR_ARE_YOU_SURE), null, StringConst.STR_KEY.YES, false);
					Vector3 pos = m_PopupWindow.transform.localPosition; pos.z = -30; m_PopupWindow.transform.localPosition = pos;
					playCancelSound();
				}
				break;
			case PopupWindow.ANDROID_BACKBUTTON_BACKTOMENU:
				{
					m_PopupWindow = CreatePopup(TextsFile.GetText(StringConst.STR_KEY.STR_EXIT_MENU) + "|||" + TextsFile.GetText(StringConst.STR_KEY.STR_ARE_YOU_SURE), null, StringConst.STR_KEY.YES, false);
					Vector3 pos = m_PopupWindow.transform.localPosition; pos.z = -30; m_PopupWindow.transform.localPosition = pos;
					playCancelSound();
				}
				break;

		}
		///// change touch environment

		SetTouchEnviromentToPopup();
	}
	/// <summary>
	/// Same queue-or-show pattern as CreateWindow, but with no LOADING check and no already-open
	/// test, so a second OK popup replaces the first. The note is appended straight after the text,
	/// with no separator.
	/// </summary>
	public void CreateOkPopup(StringConst.STR_KEY txtId, string note = "", float delay = 0)
	{
		if (m_DisablePopup)
		{
			return;
		}
	
		if (delay > 0)
		{
			m_PopupList.Add(new DelayedPopups(Time.time +delay, PopupWindow.OK_POPUP, txtId, note));
			return;
		}
		if (!m_Initialized)
			Init();
	
		m_CurrentWindow = PopupWindow.OK_POPUP;
		if (m_PopupWindow != null) GameObject.Destroy(m_PopupWindow);
		// No confirm text, so the one-button layout with an OK label under 'exit' is built;
		// pressing it dismisses the popup.
		m_PopupWindow = CreatePopup(TextsFile.GetText(txtId) + note, null, StringConst.STR_KEY.EMPTY);
		SetTouchEnviromentToPopup();

	}

	/// <summary>
	/// Shows a one-button popup with a title and a wrapped white body text, at once and without the
	/// disable check or the queue; UpdateLoading uses it for the connection time-out message.
	/// </summary>
	public void CreateOkPopup2(StringConst.STR_KEY txtId1, StringConst.STR_KEY txtId2)
	{
		if (!m_Initialized)	Init();

		m_CurrentWindow = PopupManager.PopupWindow.OK_POPUP;
		if (m_PopupWindow != null) GameObject.Destroy(m_PopupWindow);
		m_PopupWindow = CreatePopup(TextsFile.GetText(txtId1), null);

		GameObject word = TextManager.GetInstance().GetWord(TextsFile.GetText(txtId2), TextManager.TextSkin.F_White, TextManager.Align.ACenter);
		// Wrap width is 90% of the half-width of the desk's middle piece, in world units from its
		// renderer bounds.
		TextManager.GetInstance().Wrapper(word, m_PopupWindow.transform.FindChild("desk").transform.Find("mid").transform.renderer.bounds.extents.x * 0.9f, TextManager.Align.ACenter, 1.25f); // 1.25 is line distance
		word.name = "BodyText";
		word.transform.parent = m_PopupWindow.transform.FindChild("desk").transform;
		word.transform.localScale = Vector3.one * 0.28f;
		// Placed on the desk at a small y offset, slightly in front on z.
		word.transform.localPosition = new Vector3(0, 0.03f, 0.01f);
		SetTouchEnviromentToPopup();
	}
	/// <summary>
	/// Does nothing when no popup object exists. Because the environment is saved only when it is
	/// not already POPUP, a popup opened from another popup keeps the environment that was active
	/// before the first one, and DismissCurrentPopup finally restores that.
	/// </summary>
	private void SetTouchEnviromentToPopup()
	{/*if popup is not null*/

		if (m_PopupWindow != null)
		{
			if (TouchManager.GetInstance().m_Environment != TouchManager.Environment.POPUP)
			{
				m_SavedTouchEnviroment = TouchManager.GetInstance().m_Environment;
				TouchManager.GetInstance().SkipTouchEndToShowPopup(false);
			}
		
			TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.POPUP);
	
		}
	}
	/// <summary>
	/// Entry point for episode offers: chooses the purchase id for the theme (themes outside the
	/// switch keep UnlockAllEpisodes), reads its price, and either opens the offer at once or goes
	/// through the restore hint and/or the loading window, leaving m_NextWindow and the start time
	/// for UpdateLoading.
	/// </summary>
	public void CallNetDataPopup(PopupWindow _theme)
	{
		BurstlyBinding.InitPurchases(false);
		m_LookingForPurchase = BurstlyBinding.Purchases.UnlockAllEpisodes;
		switch (_theme)
		{
			case PopupWindow.UNLOCK_EP_2:
				{
					m_LookingForPurchase = BurstlyBinding.Purchases.UnlockEpisode02;
				}
				break;
			case PopupWindow.UNLOCK_EP_3:
				{
					m_LookingForPurchase = BurstlyBinding.Purchases.UnlockEpisode03;
				}
				break;
			case PopupWindow.UNLOCK_EP_4:
				{
					m_LookingForPurchase = BurstlyBinding.Purchases.UnlockEpisode04;
				}
				break;
			case PopupWindow.UNLOCK_EP_5:
				{
					m_LookingForPurchase = BurstlyBinding.Purchases.UnlockEpisode05;
				}
				break;
			case PopupWindow.UNLOCK_EP_6:
				{
					m_LookingForPurchase = BurstlyBinding.Purchases.UnlockEpisode06;
				}
				break;
			case PopupWindow.UNLOCK_EP_ALL:
				{
					m_LookingForPurchase = BurstlyBinding.Purchases.UnlockAllEpisodes;
				}
				break;
		}
		String price = BurstlyBinding.GetPrice(m_LookingForPurchase);

		Debug.Log("Asked for the price and the price is <" + price + ">; at:" + Time.time);

		m_AditionalWaitingTime = 0;
		m_ShowHintAboutRestore = false;

		
		// Price known: with no recorded purchases the restore hint is shown first and the offer
		// waits in m_NextWindow; confirming the hint opens WAIT_TO_DATA, which finds the price on
		// its first update and opens the offer.
		if (price != null && price != string.Empty) // price arledy exist
		{
			if (AskForPurchasesData())
			{
				m_NextWindow = _theme;
				m_DataWaitingBeginTime = Time.time;
			}
			else
			{
				CreateWindow(_theme,PopupWindow.NO_WINDOW);
			}
		}
		else // price is still loading
		{
			// Price not known yet: if the hint was shown it stays up until confirmed, otherwise
			// the loading window opens now. In both cases the wait timer starts here.
			if (!AskForPurchasesData()) //if it was called, we wait a bit longer
			{
				CreateWindow(PopupWindow.WAIT_TO_DATA, PopupWindow.NO_WINDOW);
			}
			m_NextWindow = _theme;
			m_DataWaitingBeginTime = Time.time;
		}
	}
	/// <summary>
	/// Returns true only when InfoManager records no purchases at all (m_Purchases == 0); it then
	/// opens the restore hint and lengthens the wait by 1.5 seconds.
	/// </summary>
	private bool AskForPurchasesData()
	{
		if (InfoManager.GetInstance().m_Purchases == 0)
		{
			m_AditionalWaitingTime = 1.5f;
			CreateWindow(PopupWindow.HINT_ABOUT_RESTORE, PopupWindow.NO_WINDOW);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Polls every frame while WAIT_TO_DATA is open. Timeout example: a wait started at Time.time
	/// 10 with the hint shown has a limit of 3 + 1.5, so the time-out popup appears on the first
	/// frame after 14.5 unless the price arrived first.
	/// </summary>
	private void UpdateLoading()
	{
		if (m_CurrentWindow == PopupWindow.WAIT_TO_DATA)
		{
			String price = BurstlyBinding.GetPrice(m_LookingForPurchase);
			if (price != string.Empty && price != null)
			{
				// Opening the next window replaces WAIT_TO_DATA, which ends the polling.
				CreateWindow(m_NextWindow, PopupWindow.NO_WINDOW);

			}
			else
			{
				if (Time.time - m_DataWaitingBeginTime > 3 + m_AditionalWaitingTime)
				{
					Debug.Log(" :-( CONNECTION TIME OUT. At: " + Time.time);
					// The time-out popup is an OK_POPUP, so m_CurrentWindow leaves WAIT_TO_DATA
					// and polling stops.
					CreateOkPopup2(StringConst.STR_KEY.STR_UH_OH, StringConst.STR_KEY.STR_NO_INT);
				}
			}
		}
	}
	/// <summary>
	/// Instantiates the loading prefab without parenting or positioning it; Update re-centres it
	/// each frame.
	/// </summary>
	private GameObject ShowLoading()
	{
		GameObject popup = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_POPUP/_Loading", typeof(GameObject)));

		return popup;
	}
	/// <summary>
	/// Mask example: a click on episode 3 tests m_Purchases against PURCHASE_UNLOCK_EP3 |
	/// PURCHASE_UNLOCK_ALL, so owning either bit shows ALREADY_PURCHASED instead of buying.
	/// Otherwise the one-time purchase starts, the episode mask is added to
	/// InfoManager.m_AskedForUsePurchase, the restore flag is cleared and the offer closes.
	/// </summary>
	private void ClickToBuyInap(BurstlyBinding.Purchases _id,int _mask)
	{
		if ((InfoManager.GetInstance().m_Purchases & (_mask | InfoManager.PURCHASE_UNLOCK_ALL)) != 0)
		{
			Debug.Log(" click buy button for " + _id + ". BUT you are arledy have it! (" + InfoManager.GetInstance().m_Purchases + ") at:" + Time.time);// testing purpouse

			CreateWindow(PopupWindow.ALREADY_PURCHASED);
			// Stored after the window opens; it is read only when that window's confirm button is
			// pressed.
			m_MaskAalreadyPurchased = _mask;
			
		}
		else
		{
			Debug.Log(" click buy button for " + _id + "; at:" + Time.time);// testing purpouse
			BurstlyBinding.OneTimePurchase(_id);
			InfoManager.m_AskedForUsePurchase |= _mask; // set only masks needded (no restore buttons..)
			InfoManager.GetInstance().m_RestorePurchase = false;
			DismissCurrentPopup();
		}
		// Played on both branches.
		playConfirmSound();
	}
	/// <summary>
	/// Builds a standard dialog: the two-button prefab when a confirm text or id is given,
	/// otherwise the one-button prefab. The popup is parented to this manager and placed at half
	/// width, 52% height and world z -3. Button labels go under the prefab's 'confirm' and 'exit'
	/// children, the names TouchHandling reacts to.
	/// </summary>
	private GameObject CreatePopup(string title, string confirm = null, StringConst.STR_KEY confirmId = StringConst.STR_KEY.EMPTY, bool _AutoFormat = true, bool _WhiteLong = false)
	{
		GameObject popup;
		bool twoButtons = true;
		if (confirm != null || confirmId != StringConst.STR_KEY.EMPTY)
		{
			popup = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_POPUP/gui_TwoButton", typeof(GameObject)));
			popup.name = "popupTwoButton";
		}
		else
		{
			popup = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_POPUP/gui_OneButton", typeof(GameObject)));
			popup.name = "popupOneButton";
			twoButtons = false;
		}
		popup.transform.parent = this.gameObject.transform;
		Vector3 pos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.5f), (InfoManager.GetInstance().GetScreenHeight() * 0.52f), 0.0f));
		pos.z = -3;
		popup.transform.position = pos;
		popup.transform.FindChild("_DimmScreen").transform.localPosition = new Vector3(0, 0, 0.01f);

		// title text
		Transform mid = popup.transform.FindChild("desk").transform.FindChild("mid");
		// Auto-formatted titles are created left aligned and then wrapped with centre alignment;
		// unformatted ones are centred directly.
		GameObject titleObj = TextManager.GetInstance().GetWord(title, TextManager.TextSkin.F_Normal, _AutoFormat ? TextManager.Align.ALeft : TextManager.Align.ACenter);
		titleObj.name = "Title";
		titleObj.transform.parent = popup.transform.FindChild("desk").transform;
		titleObj.transform.localScale = Vector3.one * 0.28f;
		if (_AutoFormat)
		{
			// The long white variant uses a smaller scale and a wider wrap (95%) and lifts the
			// title by 0.035 per row, e.g. 4 rows raise it by 0.14; the normal variant lifts it by
			// its own half-height.
			if (_WhiteLong)
			{
				titleObj.transform.localScale = Vector3.one * 0.25f;
				TextManager.GetInstance().Wrapper(titleObj, mid.renderer.bounds.extents.x * 0.95f, TextManager.Align.ACenter, 0.9f);
				titleObj.transform.localPosition = mid.transform.localPosition + Vector3.forward * 0.2f + Vector3.up * (titleObj.GetComponent<Boundary>().GetTextData().m_Rows * 0.035f);
			}
			else
			{
				TextManager.GetInstance().Wrapper(titleObj, mid.renderer.bounds.extents.x * 0.9f, TextManager.Align.ACenter, 0.9f);
				titleObj.transform.localPosition = mid.transform.localPosition + Vector3.forward * 0.2f + Vector3.up * (titleObj.GetComponent<Boundary>().extents.y * 1f);
			}
		}
		else
		{
			titleObj.transform.localPosition = mid.transform.localPosition + new Vector3(0, 0.15f, 0.01f);
		}

		// buttons
		if (twoButtons)
		{
			// A confirm id takes precedence over the confirm string; the back label follows the
			// confirm id: OK pairs with BUTTON_CANCEL, YES with NO, anything else with
			// BUTTON_BACK.
			string confirmText = (confirmId == StringConst.STR_KEY.EMPTY) ? confirm : TextsFile.GetText(confirmId);
			StringConst.STR_KEY backText = (confirmId == StringConst.STR_KEY.OK) ? StringConst.STR_KEY.BUTTON_CANCEL
											: (confirmId == StringConst.STR_KEY.YES) ? StringConst.STR_KEY.NO : StringConst.STR_KEY.BUTTON_BACK;
			GameObject confirmWord = TextManager.GetInstance().GetWord(confirmText, TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
			confirmWord.name = "GET";
			confirmWord.transform.parent = popup.transform;
			// Label fit: scale so the half-height becomes 0.5, shrink if the half-width would
			// exceed 2.7, cap at 2. Example: extents (1.5, 0.25) give 2, then 2 × 1.5 = 3 > 2.7,
			// so 2.7 / 1.5 = 1.8.
			float scale = 0.5f / confirmWord.GetComponent<Boundary>().extents.y;
			if (scale * confirmWord.GetComponent<Boundary>().extents.x > 2.7f)
				scale = 2.7f / confirmWord.GetComponent<Boundary>().extents.x;
			if (scale > 2)
				scale = 2;
			confirmWord.transform.localScale = Vector3.one * scale;
			// The label is scaled while parented to the popup root, then moved under 'confirm';
			// assigning transform.parent keeps its world size, and only the local position is
			// reset.
			confirmWord.transform.parent = confirmWord.transform.parent.Find("confirm").transform;
			confirmWord.transform.localPosition = new Vector3(-0.01f, 0, 0.01f);
			SetBackButton(backText, popup);
			// Two-button popups use a smaller title scale, applied after wrapping.
			titleObj.transform.localScale = Vector3.one * 0.25f;
		}
		else
		{
			// One-button popups get a single OK label under 'exit', so their only button
			// dismisses.
			SetBackButton(StringConst.STR_KEY.OK, popup);
		}
		return popup;
	}
	/// <summary>
	/// Puts a text label under the 'exit' child of parent, using the same fit rule as the confirm
	/// label in CreatePopup; TouchHandling treats 'exit' as dismiss.
	/// </summary>
	public void SetBackButton(StringConst.STR_KEY txt, GameObject parent)
	{
		GameObject word = TextManager.GetInstance().GetWord(TextsFile.GetText(txt), TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
		word.name = "BACK";
		word.transform.parent = parent.transform;
		float scale = 0.5f / word.GetComponent<Boundary>().extents.y;
		if (scale * word.GetComponent<Boundary>().extents.x > 2.7f)
			scale = 2.7f / word.GetComponent<Boundary>().extents.x;
		if (scale > 2)
			scale = 2;
		word.transform.localScale = Vector3.one * scale;
		word.transform.parent = word.transform.parent.Find("exit").transform;
		word.transform.localPosition = new Vector3(-0.01f, 0, 0.01f);
	}
	/// <summary>
	/// Builds the offer for _episode 2 to 6: a line on stars still needed, a body text, a confirm
	/// button with the single-episode price and a button with the all-episodes price. It reads
	/// m_CurrentWindow for the caption and m_LookingForPurchase for the confirm price, so both must
	/// be set before it runs.
	/// </summary>
	private GameObject CreateUnlockEpPopup(int _episode)
	{
		GameObject popup = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_POPUP/unlock_episode", typeof(GameObject)));
		popup.name = "unlock_episode";
		popup.transform.parent = this.gameObject.transform;
		Vector3 pos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.5f), (InfoManager.GetInstance().GetScreenHeight() * 0.52f), 0.0f));
		pos.z = -3;
		popup.transform.position = pos;
		popup.transform.FindChild("_DimmScreen").transform.localPosition = new Vector3(0, 0, 0.01f);

		Transform dialog = popup.transform.FindChild("gui_buy_dialog").transform.FindChild("gui_messagebox_buyF").transform;

		// stars still needed to unlock the episode
		int starsNeeded = 0;
		switch (_episode)
		{
			case 2: starsNeeded = LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_2; break;
			case 3: starsNeeded = LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_3; break;
			case 4: starsNeeded = LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_4; break;
			case 5: starsNeeded = LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_5; break;
			case 6: starsNeeded = LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_6; break;
		}
		// Example: a threshold of 30 stars with 18 collected gives 12.
		starsNeeded -= LevelSelectionManager.GetInstance().m_TotalStars;

		// The star count replaces the last 'XX' tag of the first text, the head text of the
		// episode (looked up by _episode - 1) replaces the last 'XY' tag of the second, and the
		// episode number then replaces the last 'ID' tag in the joined title.
		String title = insertString(TextsFile.GetText(StringConst.STR_KEY.IAP_EPISODE_UNLOCK_01), 'X', 'X', "" + starsNeeded);
		title = title + " " + insertString(TextsFile.GetText(StringConst.STR_KEY.IAP_EPISODE_UNLOCK_02), 'X', 'Y', " " + LevelSelectionManager.GetInstance().GetEpisodeHeadText(_episode - 1));
		title = insertString(title, 'I', 'D', "" + _episode);

		GameObject titleObj = TextManager.GetInstance().GetWord(title, TextManager.TextSkin.F_Normal, TextManager.Align.ACenter);
		titleObj.name = "Title1";
		titleObj.transform.parent = dialog;
		titleObj.transform.localScale = Vector3.one * 0.2f;
		titleObj.transform.localPosition = new Vector3(0, 0.191f, 0.1f);

		GameObject bodyObj = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.IAP_EPISODE_UNLOCK_03), TextManager.TextSkin.F_White, TextManager.Align.ALeft);
		TextManager.GetInstance().Wrapper(bodyObj, dialog.renderer.bounds.extents.x * 0.99f, TextManager.Align.ACenter, 1.25f); // 1.25 is line distance
		bodyObj.name = "Title2";
		bodyObj.transform.parent = dialog;
		bodyObj.transform.localScale = Vector3.one * 0.2f;
		// The body is raised by 0.022 per wrapped row, e.g. 3 rows raise it by 0.066.
		float rowsOffset = bodyObj.GetComponent<Boundary>().GetTextData().m_Rows * 0.022f;
		bodyObj.transform.localPosition = new Vector3(0, -0.041f + rowsOffset, 0.1f);

		// unlock this episode button
		dialog.FindChild("unlock_ep").name = "confirm";
		GameObject priceObj = TextManager.GetInstance().GetWord(BurstlyBinding.GetPrice(m_LookingForPurchase), TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
		priceObj.transform.localScale = Vector3.one * 2.5f;
		priceObj.transform.parent = dialog.FindChild("confirm");
		priceObj.transform.localPosition = new Vector3(0, 0, 0.01f);

		StringConst.STR_KEY buttonTextId = StringConst.STR_KEY.EMPTY;
		// The caption is chosen from the window being opened; any other kind leaves EMPTY.
		switch (m_CurrentWindow)
		{
			case PopupWindow.UNLOCK_EP_2: buttonTextId = StringConst.STR_KEY.IAP_EPISODE2_BUTTON; break;
			case PopupWindow.UNLOCK_EP_3: buttonTextId = StringConst.STR_KEY.IAP_EPISODE3_BUTTON; break;
			case PopupWindow.UNLOCK_EP_4: buttonTextId = StringConst.STR_KEY.IAP_EPISODE4_BUTTON; break;
			case PopupWindow.UNLOCK_EP_5: buttonTextId = StringConst.STR_KEY.IAP_EPISODE5_BUTTON; break;
			case PopupWindow.UNLOCK_EP_6: buttonTextId = StringConst.STR_KEY.IAP_EPISODE6_BUTTON; break;
		}
		GameObject buttonText = TextManager.GetInstance().GetWord(TextsFile.GetText(buttonTextId), TextManager.TextSkin.F_Normal, TextManager.Align.ACenter);
		TextManager.GetInstance().Wrapper(buttonText, dialog.renderer.bounds.extents.x * 0.48f, TextManager.Align.ACenter, 1.1f);
		// A caption wrapped onto more than one row gets a smaller scale (1.7 instead of 1.8) and
		// sits higher above the button (0.117 instead of 0.085).
		if (buttonText.GetComponent<Boundary>().GetTextData().m_Rows > 1)
		{
			buttonText.transform.localScale = Vector3.one * 1.7f;
			buttonText.transform.parent = dialog;
			buttonText.transform.localPosition = dialog.FindChild("confirm").transform.localPosition + new Vector3(0, 0.117f, 0);
		}
		else
		{
			buttonText.transform.localScale = Vector3.one * 1.8f;
			buttonText.transform.parent = dialog;
			buttonText.transform.localPosition = dialog.FindChild("confirm").transform.localPosition + new Vector3(0, 0.085f, 0);
		}

		// unlock all episodes button
		dialog.FindChild("unlock_all").name = "unlockAllEpisodes";
		// The renamed 'unlockAllEpisodes' child is matched by TouchHandling, which buys the
		// all-episodes purchase; its price is read for UnlockAllEpisodes directly, independent of
		// m_LookingForPurchase.
		GameObject allPriceObj = TextManager.GetInstance().GetWord(BurstlyBinding.GetPrice(BurstlyBinding.Purchases.UnlockAllEpisodes), TextManager.TextSkin.F_Yellow, TextManager.Align.ACenter);
		allPriceObj.transform.localScale = Vector3.one * 2.5f;
		allPriceObj.transform.parent = dialog.FindChild("unlockAllEpisodes");
		allPriceObj.transform.localPosition = new Vector3(0, 0, 0.01f);

		GameObject allText = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.IAP_FULL_BUTTON), TextManager.TextSkin.F_Normal, TextManager.Align.ACenter);
		TextManager.GetInstance().Wrapper(allText, dialog.renderer.bounds.extents.x * 0.48f, TextManager.Align.ACenter, 1.1f);
		if (allText.GetComponent<Boundary>().GetTextData().m_Rows > 1)
		{
			allText.transform.localScale = Vector3.one * 1.7f;
			allText.transform.parent = dialog;
			allText.transform.localPosition = dialog.FindChild("unlockAllEpisodes").transform.localPosition + new Vector3(0, 0.117f, 0);
		}
		else
		{
			allText.transform.localScale = Vector3.one * 1.8f;
			allText.transform.parent = dialog;
			allText.transform.localPosition = dialog.FindChild("unlockAllEpisodes").transform.localPosition + new Vector3(0, 0.085f, 0);
		}

		return popup;
	}
	// replaces the last two-char tag (_find01 followed by _find02) with _what
	private string insertString(string _subject, char _find01, char _find02, string _what)
	{
		// Scans every position and keeps the last match. Example: 'aXXbXXc' with X, X and '5'
		// matches at 1 and 4, keeps 4 and returns 'aXXb5c'; a tag at the very end, as in 'abXX',
		// gives 'ab5'. With no match, including an empty or one-char subject, the input comes back
		// unchanged and is logged.
		int index = -1;
		for (int i = 0; i < _subject.Length - 1; i++)
		{
			if (_subject[i].Equals(_find01) && _subject[i + 1].Equals(_find02))
				index = i;
		}
		if (index < 0 || index >= _subject.Length)
		{
			Debug.Log("there is no: <" + _find01 + "" + _find02 + ">  (" + _subject + ") at:" + Time.time);
			return _subject;
		}
		string head = _subject.Remove(index);
		if (index + 2 < _subject.Length)
			return head + _what + _subject.Substring(index + 2);
		return head + _what;
	}
	/// <summary>
	/// Closes the popup only if it is the given kind, or whatever is open when NO_WINDOW is passed,
	/// and reports whether it did. Unlike DismissCurrentPopup, it neither restores the touch
	/// environment nor reopens a back target.
	/// </summary>
	public bool DestroyPopup(PopupWindow type)
	{
		if (m_CurrentWindow == type || type == PopupWindow.NO_WINDOW)
		{
			GameObject.Destroy(m_PopupWindow);
			m_PopupWindow = null;
			m_CurrentWindow = PopupWindow.NO_WINDOW;
			return true;
		}
		return false;
	}
	#endregion
	////////////////////////////////////////////

	////////////////////////////////////////////
	#region TOUCH HANDLING STUFF
	public bool TouchHandling(string guiraycollidername)
	{
		// Returns true whenever a popup object exists, whether or not the name matched a button,
		// so the caller can treat the touch as taken by the popup; false only when no popup is
		// open.
		if (m_PopupWindow != null)
		{
			// 'exit' dismisses with backButon true, so the back target may be reopened; two-button
			// popups play the cancel sound, one-button ones the confirm sound.
			if (guiraycollidername == "exit")
			{
				if (m_PopupWindow.name == "popupTwoButton")
					playCancelSound();
				else
					playConfirmSound();
				DismissCurrentPopup(true);
			}
			else if (guiraycollidername == "confirm")
			{
				// 'confirm' runs the current window's action. After the switch the confirm sound
				// plays, except for CREDITS_AND_PRIVACY and MENU_OPTIONS, which play the cancel
				// sound and return early.
				switch (m_CurrentWindow)
				{
					case PopupWindow.NO_COINS:
						{
							// The coin shop that replaces NO_COINS keeps NO_COINS's back target.
							CreateWindow(PopupWindow.BUY_COINS, m_BackupButton);
						}
						break;
					case PopupWindow.UNLOCK_EP_COMING_SOON:
						{
							InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.CyteraMobileButton);
							m_GoToWebPage = Main.WEB.CYTERA_GAMES;
							// Leaving for the web first asks for confirmation; the coming-soon
							// window is its back target, so cancelling reopens it.
							CreateWindow(PopupWindow.EXIT_APP_TO_WEB, PopupWindow.UNLOCK_EP_COMING_SOON);
						}
						break;
					case PopupWindow.EXIT_APP_TO_WEB:
						{
							// After confirming, the credits window is reopened only if the request
							// came from it; from any other window the popup simply closes before
							// the web page opens.
							DismissCurrentPopup(m_BackupButton == PopupWindow.CREDITS_AND_PRIVACY);
							Main.GoToWeb(m_GoToWebPage);
						}
						break;
					case PopupWindow.HINT_ABOUT_RESTORE:
						{
							// Confirming the restore hint opens the loading window; the offer held
							// in m_NextWindow follows once UpdateLoading sees the price.
							CreateWindow(PopupWindow.WAIT_TO_DATA);
						}
						break;
					case PopupWindow.ALREADY_PURCHASED:
						{
							DismissCurrentPopup();
							Debug.Log(" unlock ep:" + m_MaskAalreadyPurchased + " ; at:" + Time.time);
							// The stored mask picks what to unlock: the all-episodes mask unlocks
							// ids 2 up to but not including COMING_SOON_EPISODE_ID, a
							// single-episode mask only its own episode; the result is saved.
							if (m_MaskAalreadyPurchased == InfoManager.PURCHASE_UNLOCK_ALL)
							{
								for (int i = 2; i < LevelSelectionManager.COMING_SOON_EPISODE_ID; ++i)
								{
									InfoManager.GetInstance().UnlockAndRepaintEpisode(i, true);
								}
							}
							else if (m_MaskAalreadyPurchased == InfoManager.PURCHASE_UNLOCK_EP2)
							{
								InfoManager.GetInstance().UnlockAndRepaintEpisode(2, true);
							}
							else if (m_MaskAalreadyPurchased == InfoManager.PURCHASE_UNLOCK_EP3)
							{
								InfoManager.GetInstance().UnlockAndRepaintEpisode(3, true);
							}
							else if (m_MaskAalreadyPurchased == InfoManager.PURCHASE_UNLOCK_EP4)
							{
								InfoManager.GetInstance().UnlockAndRepaintEpisode(4, true);
							}
							else if (m_MaskAalreadyPurchased == InfoManager.PURCHASE_UNLOCK_EP5)
							{
								InfoManager.GetInstance().UnlockAndRepaintEpisode(5, true);
							}
							else if (m_MaskAalreadyPurchased == InfoManager.PURCHASE_UNLOCK_EP6)
							{
								InfoManager.GetInstance().UnlockAndRepaintEpisode(6, true);
							}
							InfoManager.GetInstance().Save();
						}
						break;
					case PopupWindow.UNLOCK_EP_2:
						{
							// Buying starts from the offer's confirm button; owning the episode or
							// the full unlock leads to ALREADY_PURCHASED instead.
							ClickToBuyInap(BurstlyBinding.Purchases.UnlockEpisode02, InfoManager.PURCHASE_UNLOCK_EP2);
						}
						break;
					case PopupWindow.UNLOCK_EP_3:
						{
							ClickToBuyInap(BurstlyBinding.Purchases.UnlockEpisode03, InfoManager.PURCHASE_UNLOCK_EP3);
						}
						break;
					case PopupWindow.UNLOCK_EP_4:
						{
							ClickToBuyInap(BurstlyBinding.Purchases.UnlockEpisode04, InfoManager.PURCHASE_UNLOCK_EP4);
						}
						break;
					case PopupWindow.UNLOCK_EP_5:
						{
							ClickToBuyInap(BurstlyBinding.Purchases.UnlockEpisode05, InfoManager.PURCHASE_UNLOCK_EP5);
						}
						break;
					case PopupWindow.UNLOCK_EP_6:
						{
							ClickToBuyInap(BurstlyBinding.Purchases.UnlockEpisode06, InfoManager.PURCHASE_UNLOCK_EP6);
						}
						break;
					// Each episode-end confirm logs the press, calls the banner hook, closes the
					// popup and loads level 0 through the loading screen; episode 6 passes the
					// PostGame scene instead of EpisodeFinished.
					case PopupWindow.EPISODE1_END:
						{
							InfoManager.GetInstance().ButtonPressed( InfoManager.ButtonType.Episode1EndCongrat );
							BurstlyBinding.getShowBanner(BurstlyBinding.LaunchScene.EpisodeFinished,false);
							DismissCurrentPopup();
							LoadingScreenManager.GetInstance().LoadLevel(0, null);
						}
						break;
					case PopupWindow.EPISODE2_END:
						{
							InfoManager.GetInstance().ButtonPressed( InfoManager.ButtonType.Episode2EndCongrat );
							BurstlyBinding.getShowBanner(BurstlyBinding.LaunchScene.EpisodeFinished, false);
							DismissCurrentPopup();

							LoadingScreenManager.GetInstance().LoadLevel(0, null);
						}
						break;
					case PopupWindow.EPISODE3_END:
						{
							InfoManager.GetInstance().ButtonPressed( InfoManager.ButtonType.Episode3EndCongrat );
							BurstlyBinding.getShowBanner(BurstlyBinding.LaunchScene.EpisodeFinished, false);
							DismissCurrentPopup();

							LoadingScreenManager.GetInstance().LoadLevel(0, null);
						}
						break;
					case PopupWindow.EPISODE4_END:
						{
							InfoManager.GetInstance().ButtonPressed( InfoManager.ButtonType.Episode4EndCongrat );
							BurstlyBinding.getShowBanner(BurstlyBinding.LaunchScene.EpisodeFinished, false);
							DismissCurrentPopup();

							LoadingScreenManager.GetInstance().LoadLevel(0, null);
						}
						break;
					case PopupWindow.EPISODE5_END:
						{
							InfoManager.GetInstance().ButtonPressed( InfoManager.ButtonType.Episode5EndCongrat );
							BurstlyBinding.getShowBanner(BurstlyBinding.LaunchScene.EpisodeFinished, false);
							DismissCurrentPopup();

							LoadingScreenManager.GetInstance().LoadLevel(0, null);
						}
						break;
					case PopupWindow.EPISODE6_END:
						{
							InfoManager.GetInstance().ButtonPressed( InfoManager.ButtonType.Episode6EndCongrat );
							BurstlyBinding.getShowBanner(BurstlyBinding.LaunchScene.PostGame, false);
							DismissCurrentPopup();

							LoadingScreenManager.GetInstance().LoadLevel(0, null);
						}
						break;
					case PopupWindow.CREDITS_AND_PRIVACY:
						{
							InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.CreditsAndPrivacyReturn);
							DismissCurrentPopup();
							// Closing the credits returns to the options window.
							CreateWindow(PopupWindow.MENU_OPTIONS);
							playCancelSound();
							return true;
						}
					case PopupWindow.MENU_OPTIONS:
						{
							InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.OptionsReturn);
							// Closing the options shows the level-selection menu again and re-runs
							// SetLocalizedTexts after the options may have changed the language.
							InfoManager.GetInstance().SetVisibility(LevelSelectionManager.GetInstance().m_GUIMenu.transform, true);
							DismissCurrentPopup();
							LevelSelectionManager.GetInstance().HideMenu(false, false);
							LevelSelectionManager.GetInstance().SetLocalizedTexts(true);
							playCancelSound();
							return true;
						}
					case PopupWindow.NEW_ACHIEVEMENT:
						{
							DismissCurrentPopup();
							// Achievement popups are chained: when one closes, the achievements
							// manager is asked for the next.
							InfoManager.GetInstance().GetAchievmentsManager().GetNextPopup();
						}
						break;
					case PopupWindow.RESET_PROFILE_CONFIRM:
						{
							InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.OptionsReset);
							// The profile is reset before the menu is shown again and
							// re-localized.
							LevelSelectionManager.GetInstance().ResetProfile();
							DismissCurrentPopup();
							LevelSelectionManager.GetInstance().HideMenu(false, true);
							LevelSelectionManager.GetInstance().SetLocalizedTexts(true);
							InfoManager.GetInstance().SetVisibility(LevelSelectionManager.GetInstance().m_GUIMenu.transform, true);
						}
						break;
					case PopupWindow.ANDROID_BACKBUTTON_EXITAPP:
						{
							// The touch system is told the app is quitting before
							// Application.Quit; the popup is not dismissed here.
							TouchManager.GetInstance().SetAppQuitting(true);		
							Application.Quit();
							Debug.Log("EXIT APP at: " + Time.time);
						}
						break;
					case PopupWindow.ANDROID_BACKBUTTON_BACKTOMENU:
						{
							DismissCurrentPopup();
							// Hands control back to the saved environment with true;
							// DismissCurrentPopup has already made the same call with false for
							// this window kind.
							TouchManager.GetInstance().GoBackToAppFromGeneralPopup(m_SavedTouchEnviroment, true); 
						}
						break;
				}
				playConfirmSound();
			}
			else if (guiraycollidername == "musicOnOff")
			{
				// Toggles the cached flag, redraws the checkboxes, stores 1 or 0 in the saved
				// options, plays the on or off sound and saves at once.
				m_MusicOn = !m_MusicOn;
				UpdateOptionWindov();
				if (m_MusicOn)
				{
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.OptionsMusicON);
					InfoManager.GetInstance().SetOption(InfoManager.OptionsMenu.MUSIC, 1);
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_OptionOn_1a, 1, 0.8f);
				}
				else
				{
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.OptionsMusicOFF);
					InfoManager.GetInstance().SetOption(InfoManager.OptionsMenu.MUSIC, 0);
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_OptionOff_1a, 1, 0.8f);
				}
				InfoManager.GetInstance().Save();
			}
			else if (guiraycollidername == "sfxOnOff")
			{
				m_SfxOn = !m_SfxOn;

				UpdateOptionWindov();
				if (m_SfxOn)
				{
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.OptionsSFXON);
					InfoManager.GetInstance().SetOption(InfoManager.OptionsMenu.SOUNDS, 1);
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_OptionOn_1a,1,0.8f);
				}
				else
				{
					// For sound effects off, the off sound is requested before the option is
					// stored as 0.
					SfxManager.GetInstance().Play(SfxManager.Sounds.TS_OptionOff_1a, 1, 0.8f);
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.OptionsSFXOFF);
					InfoManager.GetInstance().SetOption(InfoManager.OptionsMenu.SOUNDS, 0);
				}
				InfoManager.GetInstance().Save();
			}
			else if (guiraycollidername == "language")
			{
				// Language, profile reset, credits and the web links below come from buttons
				// inside the options or credits windows.
				ShiftLanguage();
				InfoManager.GetInstance().Save();
				playConfirmSound();
			}
			else if (guiraycollidername == "resetProfile")
			{
				// The confirmation's back target is the options window, so pressing NO reopens
				// options.
				CreateWindow(PopupWindow.RESET_PROFILE_CONFIRM, PopupWindow.MENU_OPTIONS);
				playConfirmSound();
			}
			else if (guiraycollidername == "unlockAll")
			{
				// The options button named unlockAll carries the credits title (see
				// WriteTextsToOptionsButtons) and opens the credits window.
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.CreditsAndPrivacy);
				CreateWindow(PopupWindow.CREDITS_AND_PRIVACY);
				playConfirmSound();
			}
			else if (guiraycollidername == "unlockAllEpisodes")
			{
				ClickToBuyInap(BurstlyBinding.Purchases.UnlockAllEpisodes, InfoManager.PURCHASE_UNLOCK_ALL);
			}
			else if (guiraycollidername == "term")
			{
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.TermsOfUse);
				m_GoToWebPage = Main.WEB.CYTERA_TERMS;
				// Each link sets the target page, then opens the web confirmation with the credits
				// window as its back target.
				CreateWindow(PopupWindow.EXIT_APP_TO_WEB, PopupWindow.CREDITS_AND_PRIVACY);
				playConfirmSound();
			}
			else if (guiraycollidername == "privacy")
			{
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.PrivacyPolicies);
				m_GoToWebPage = Main.WEB.CYTERA_PRIVACY;
				CreateWindow(PopupWindow.EXIT_APP_TO_WEB, PopupWindow.CREDITS_AND_PRIVACY);
				playConfirmSound();
			}
			else if (guiraycollidername == "CustomerSupport")
			{
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.CyteraCustomerSupport);
				m_GoToWebPage = Main.WEB.CYTERA_CUSTOMER_SUPPORT;
				CreateWindow(PopupWindow.EXIT_APP_TO_WEB, PopupWindow.CREDITS_AND_PRIVACY);
				playConfirmSound();
			}
			else if (guiraycollidername == "CyteraVisitUs")
			{
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.CyteraVisitUs);
				m_GoToWebPage = Main.WEB.CYTERA_VISIT_US;
				CreateWindow(PopupWindow.EXIT_APP_TO_WEB, PopupWindow.CREDITS_AND_PRIVACY);
				playConfirmSound();
			}
			else if (guiraycollidername == "purchase")
			{
				// Restore purchases: closes the options, shows the menu again, then starts
				// recovery of past transactions and marks every purchase as requested for restore.
				InfoManager.GetInstance().SetVisibility(LevelSelectionManager.GetInstance().m_GUIMenu.transform, true);
				DismissCurrentPopup();
				LevelSelectionManager.GetInstance().HideMenu(false, true);
				LevelSelectionManager.GetInstance().SetLocalizedTexts(true);
				BurstlyBinding.InitPurchases(false);
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.RestorePurchases);
				BurstlyBinding.RecoverPastTransactions(true);
				InfoManager.m_AskedForUsePurchase = InfoManager.PURCHASE_RESTORE_ALL;
				InfoManager.GetInstance().m_RestorePurchase = true;
				playConfirmSound();
				
			}
			return true;
		}
		return false;
	}
	private void ShiftLanguage()
	{
		// Cycles 0 to 6, wrapping from 6 back to 0; the option is then stored and the options
		// texts are redrawn, and TouchHandling saves afterwards.
		m_LangId++;
		if (m_LangId >= 7) m_LangId = 0;
		// The analytics button type is computed as an offset from OptionsLanguageEnglish, so those
		// enum values must stay consecutive in language-id order.
		InfoManager.GetInstance().ButtonPressed( (InfoManager.ButtonType)((int)InfoManager.ButtonType.OptionsLanguageEnglish + m_LangId) );

		InfoManager.GetInstance().SetOption(InfoManager.OptionsMenu.LANGUAGE, m_LangId);
		UpdateOptionWindov();
	
	}
	/// <summary>
	/// Closes the current popup and hands control back. Android back-button windows return through
	/// GoBackToAppFromGeneralPopup and episode offers log the return before the popup is destroyed.
	/// With backButon set and a back target of options, credits or coming soon, that window reopens
	/// and the method returns while the touch environment stays POPUP. Otherwise the saved
	/// environment is restored, episode pictures are refreshed if level selection needs it, and a
	/// pending resolution change is applied.
	/// </summary>
	public void DismissCurrentPopup(bool backButon = false)
	{
		if (m_CurrentWindow == PopupWindow.NO_WINDOW) return;

		PopupWindow backup = m_CurrentWindow;
		switch (backup)
		{
			case PopupWindow.ANDROID_BACKBUTTON_BACKTOMENU:
			case PopupWindow.ANDROID_BACKBUTTON_EXITAPP:
				{
					TouchManager.GetInstance().GoBackToAppFromGeneralPopup(m_SavedTouchEnviroment, false);
				}
				break;
			case PopupWindow.UNLOCK_EP_2:
			case PopupWindow.UNLOCK_EP_3:
			case PopupWindow.UNLOCK_EP_4:
			case PopupWindow.UNLOCK_EP_5:
			case PopupWindow.UNLOCK_EP_6:
				{
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.EpisodeLockedReturn);
				}
				break;
		}
		DestroyPopup(PopupManager.PopupWindow.NO_WINDOW);
		m_CurrentWindow = PopupWindow.NO_WINDOW;

		// Only these three back targets reopen a window; NEW_ACHIEVEMENT, RESET_PROFILE_CONFIRM
		// and every other value fall through to the normal restore.
		if (backButon && m_BackupButton != PopupWindow.NO_WINDOW)
		{
			switch (m_BackupButton)
			{
				case PopupWindow.MENU_OPTIONS: CreateWindow(PopupWindow.MENU_OPTIONS); return;
				case PopupWindow.NEW_ACHIEVEMENT: break;
				case PopupWindow.RESET_PROFILE_CONFIRM: break;
				case PopupWindow.CREDITS_AND_PRIVACY: CreateWindow(PopupWindow.CREDITS_AND_PRIVACY); return;
				case PopupWindow.UNLOCK_EP_COMING_SOON: CreateWindow(PopupWindow.UNLOCK_EP_COMING_SOON); return;
				default: break;
			}
		}

		// Restores the environment saved when the first popup of the chain opened.
		TouchManager.GetInstance().SetEnvironment(m_SavedTouchEnviroment);

		if (m_SavedTouchEnviroment == TouchManager.Environment.LEVEL_SELECTION && LevelSelectionManager.GetInstance().m_EpisodePicturesNeedRefresh)
		{
			LevelSelectionManager.GetInstance().RefreshEpisodePictures();
		}

		if (m_WasThereAnyResolutionChange)
		{
			// resolution has changed while the popup was on screen, update position
			InfoManager.GetInstance().UpdateGuiPos();
			m_WasThereAnyResolutionChange = false; // this call clears the flag
		}
	}
	#endregion
	////////////////////////////////////////////

	////////////////////////////////////////////
	#region OPTION STUFF
	private GameObject InitOptions()
	{
		// Hides the level-selection menu, then builds the options layout from the orthographic
		// camera: the prefab at the screen centre, the close button in the top-left corner, the
		// title bar at the level-selection title position, and the top and bottom panels at the
		// screen edges.
		LevelSelectionManager.GetInstance().HideMenu(true, false);
		
		// sound manager
		SfxManager.GetInstance().Init();
		

		GameObject obj = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_POPUP/gui_popup_options", typeof(GameObject)));
		obj.name = "gui_popup_options";
		obj.transform.parent = this.gameObject.transform;
		obj.transform.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.5f), (InfoManager.GetInstance().GetScreenHeight() * 0.5f), 0.0f));
		Transform exitButton = obj.transform.Find("confirm");
		exitButton.transform.localScale = Vector3.one * 1.08f;
		// Corner placement: the world point of screen (0, height), plus the button's half-width to
		// the right and half-height down, puts its top-left edge on the screen's top-left corner
		// when its pivot is at its bounds centre. UpdateGuiPos repeats this after a resolution
		// change.
		exitButton.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.up * Screen.height) + Vector3.right * exitButton.renderer.bounds.extents.x + Vector3.down * exitButton.renderer.bounds.extents.y;

		// title bar
		GameObject tabObj = obj.transform.FindChild("gui_bar_episodename").gameObject;
		// Requires a '#LevelSelection' object with a 'gui_bar_episodename(Clone)' child in the
		// scene; the copied height is clamped to at most 4.23 and z set to -1.5.
		tabObj.transform.position = (GameObject.Find("#LevelSelection").transform.FindChild("gui_bar_episodename(Clone)")).transform.position;
		tabObj.transform.position = new Vector3(tabObj.transform.position.x, Mathf.Min(tabObj.transform.position.y, 4.23f),-1.5f); //bring it more closer to camera
		tabObj.transform.localScale = Vector3.one * 1.161f;

		Camera portCam = InfoManager.GetInstance().GetOrthoCam();

		//upper bar
		GameObject barObj = obj.transform.FindChild("gui_panel_top").gameObject;
		barObj.transform.position = portCam.ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.5f), InfoManager.GetInstance().GetScreenHeight(), 0.0f));
		// bottom bar
		barObj = obj.transform.FindChild("gui_panel_bottom").gameObject;
		Vector3 barPos = portCam.ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.5f), 0/*JUST BECAUSE THIS IS NOT A SAC SCREEN!*/, 0.0f));
		Vector3 barSize = barObj.renderer.bounds.extents * 2;
		// The bottom panel is lowered by a quarter of its full height (half its extent), so part
		// of it sits below the screen edge.
		barPos.y -= barSize.y * 0.25f;
		barObj.transform.position = barPos;

		WriteTextsToOptionsButtons(obj);

		return obj;
	}
	/// <summary>
	/// Writes the localized labels onto the options buttons. Each block first destroys the button's
	/// first child, taken to be the previous label, so the method can run again after a language
	/// change, as UpdateOptionWindov does, without stacking labels.
	/// </summary>
	private void WriteTextsToOptionsButtons(GameObject opt )
	{// optionButton
		{
			GameObject tabObj = opt.transform.FindChild("gui_bar_episodename").gameObject;
			if (tabObj.transform.childCount > 0) { GameObject delTxt = tabObj.transform.GetChild(0).gameObject; Destroy(delTxt); }
			GameObject word = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.OPTIONS), TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
			word.transform.parent = tabObj.transform;
			Vector3 targetPos = Vector3.zero + Vector3.forward * 0.1f/*becouse its parent has it differens*/;
			Vector3 titleSize = tabObj.renderer.bounds.extents * 2;
			targetPos.y += titleSize.y * 0.01f;
			word.transform.localPosition = targetPos;
			word.transform.localScale = Vector3.one * 0.19f;
		}
		// language button
		{
			if (opt.transform.FindChild("language").transform.childCount > 0)
			{
				GameObject delTxt = opt.transform.FindChild("language").transform.GetChild(0).gameObject; Destroy(delTxt);
			}
			GameObject word = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.LANGUAGE), TextManager.TextSkin.F_Normal, TextManager.Align.ACenter );
			word.transform.parent = opt.transform.FindChild("language").transform;
			Vector3 targetPos = Vector3.zero;
			// The language label's x offset is 1% of the button's world width.
			Vector3 barSize = opt.transform.FindChild("language").renderer.bounds.extents * 2;
			targetPos.x += barSize.x * 0.01f;
			targetPos.z = 0.1f; targetPos.y = 0.007f;
			word.transform.localPosition = targetPos;
			word.transform.localScale = Vector3.one * 0.25f;
		}
		// reset button
		{
			if (opt.transform.FindChild("resetProfile").transform.childCount > 0)
			{
				GameObject delTxt = opt.transform.FindChild("resetProfile").transform.GetChild(0).gameObject; Destroy(delTxt);
			}
			GameObject word = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.RESET_PROFILE), TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
			word.transform.parent = opt.transform.FindChild("resetProfile").transform;
			word.transform.localPosition = new Vector3(0, 0.009f, 0.1f);
			word.transform.localScale = Vector3.one * 0.2f;
		}
		// restore purchase button
		{
			if (opt.transform.FindChild("purchase").transform.childCount > 0)
			{
				GameObject delTxt = opt.transform.FindChild("purchase").transform.GetChild(0).gameObject; Destroy(delTxt);
			}

			GameObject word = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.RESTORE_PURCHASES), TextManager.TextSkin.F_Blue, TextManager.Align.ACenter );
			word.transform.parent = opt.transform.FindChild("purchase").transform;
			TextManager.GetInstance().Wrapper(word, opt.transform.FindChild("purchase").renderer.bounds.extents.x * 0.9f, TextManager.Align.ACenter, 1.2f); // 1.2 is line distance
			
			// A restore label wrapped onto more rows is placed higher (0.031 instead of 0.009);
			// the scale stays 0.2.
			if (word.GetComponent<Boundary>().GetTextData().m_Rows > 1)
			{
				word.transform.localPosition = new Vector3(0, 0.031f, 0.1f);
				word.transform.localScale = Vector3.one * 0.2f;
			}
			else {
				word.transform.localPosition = new Vector3(0, 0.009f, 0.1f);
				word.transform.localScale = Vector3.one * 0.2f;
			}
		}
		// credits and privacy button
		{
			if (opt.transform.FindChild("unlockAll").transform.childCount > 0)
			{
				GameObject delTxt = opt.transform.FindChild("unlockAll").transform.GetChild(0).gameObject; Destroy(delTxt);
			}
			GameObject word = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.STR_CREDITS_TITLE), TextManager.TextSkin.F_Blue, TextManager.Align.ALeft);
			word.transform.parent = opt.transform.FindChild("unlockAll").transform;
			word.transform.localScale = Vector3.one * 0.17f;
			TextManager.GetInstance().Wrapper(word, word.transform.parent.renderer.bounds.extents.x, TextManager.Align.ACenter, 0.8f);
			// The credits label sits at 0.012 for one row and at 0.03 for more, slightly in front
			// of the button.
			word.transform.localPosition = Vector3.zero + ((word.GetComponent<Boundary>().GetTextData().m_Rows <= 1) ?/*then*/	Vector3.up * 0.012f
																																			: /*else*/ Vector3.up * 0.03f) + Vector3.forward * 0.1f;
		}
	}
	/// <summary>
	/// Redraws the options window from the cached flags; with isNew it first loads music, sound and
	/// language from the saved options, where a stored 1 means on. Returns early when no popup
	/// exists.
	/// </summary>
	private void UpdateOptionWindov(bool isNew = false)
	{
		if (m_PopupWindow == null || m_CurrentWindow == PopupWindow.NO_WINDOW) return; /*nothing to do here*/
		//
		if (isNew)
		{
			m_MusicOn = (InfoManager.GetInstance().GetOptionValue(InfoManager.OptionsMenu.MUSIC) == 1);
			m_SfxOn = (InfoManager.GetInstance().GetOptionValue(InfoManager.OptionsMenu.SOUNDS) == 1);
			m_LangId = InfoManager.GetInstance().GetOptionValue(InfoManager.OptionsMenu.LANGUAGE);
			m_OriginalLangId = m_LangId;
		}
		Transform musicButton = m_PopupWindow.transform.FindChild("musicOnOff");
		if (m_MusicOn)
		{
			// Each toggle shows exactly one of its checked and unchecked children.
			musicButton.transform.FindChild("gui_button_unchecked").gameObject.active = false;
			musicButton.transform.FindChild("gui_button_checked").gameObject.active = true;
		}
		else
		{
			musicButton.transform.FindChild("gui_button_unchecked").gameObject.active = true;
			musicButton.transform.FindChild("gui_button_checked").gameObject.active = false;
		}
		Transform sfxButton = m_PopupWindow.transform.FindChild("sfxOnOff");
		if (m_SfxOn)
		{
			sfxButton.transform.FindChild("gui_button_unchecked").gameObject.active = false;
			sfxButton.transform.FindChild("gui_button_checked").gameObject.active = true;
		}
		else
		{
			sfxButton.transform.FindChild("gui_button_unchecked").gameObject.active = true;
			sfxButton.transform.FindChild("gui_button_checked").gameObject.active = false;
		}
		// Labels are rewritten on every call, so a language change shows at once.
		WriteTextsToOptionsButtons(m_PopupWindow);
	}
	#endregion
	////////////////////////////////////////////

	////////////////////////////////////////////
	#region OKPOPUP
	public static void playSfx(SfxManager.Sounds _sound)
	{
		// Static, so these sound helpers need no PopupManager instance; all of them play with the
		// fixed arguments 1 and 0.8.
		SfxManager.GetInstance().Play(_sound, 1, 0.8f);
	}
	public static void playConfirmSound()
	{
		SfxManager.GetInstance().Play(SfxManager.Sounds.TS_Button1_1a, 1, 0.8f);
	}
	public static void playCancelSound()
	{
		SfxManager.GetInstance().Play(SfxManager.Sounds.TS_Revert_1a, 1, 0.8f);
	}

	/// <summary>
	/// Builds the end-of-episode screen: the dim layer is hidden, the prefab's 'exit' button is
	/// renamed 'confirm' and moved under the inner screen so its click runs the EPISODE*_END
	/// action, and a heading, the wrapped body text, fireworks and the stage-cleared sound are
	/// added while the reward screen is hidden. The popup is neither parented to the manager nor
	/// positioned here.
	/// </summary>
	public GameObject CreateEpisodeEndPopup(StringConst.STR_KEY _text)
	{
		GameObject popup = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_POPUP/EpisodeFinished", typeof(GameObject)));

		Transform endEpisodeScreen = popup.transform.FindChild("gui_episodefinished").transform.FindChild("gui_episodefinished").transform;
		popup.transform.FindChild("_DimmScreen").gameObject.active = false;

		GameObject selectLevelButton = popup.transform.FindChild("exit").gameObject;
		selectLevelButton.name = "confirm";
		selectLevelButton.transform.parent = endEpisodeScreen;

		GameObject confirmText = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.NEXT_EPISODE), TextManager.TextSkin.F_Yellow, TextManager.Align.ACenter);
		confirmText.transform.parent = selectLevelButton.transform;
		confirmText.transform.localPosition = new Vector3(-0.01f, 0, 0.01f);


		InfoManager.GetInstance().FireworksEffect(InfoManager.FireworksType.EPISODE_FINISHED);

		// The label is stretched on x only: (button world width − 0.58) / label half-width,
		// divided by the button's and its grandparent's x scales to undo their scaling; y stays
		// 0.2. Example: a 2.58-wide button, a label half-width of 1 and both scales 1 give an x
		// scale of 2.
		confirmText.transform.localScale = new Vector3((((selectLevelButton.renderer.bounds.extents.x * 2) - 0.58f) / (confirmText.GetComponent<Boundary>().extents.x)) /(selectLevelButton.transform.localScale.x) / (selectLevelButton.transform.parent.parent.localScale.x), 0.2f, 1.0f);

		GameObject topText = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.CONGRATULATIONS), TextManager.TextSkin.F_Yellow, TextManager.Align.ACenter);
		topText.transform.parent = endEpisodeScreen;
		topText.transform.localScale = Vector3.one * 0.26f;
		topText.transform.localPosition = new Vector3(0f, 0.2f, 0.01f);


		GameObject bodyText = TextManager.GetInstance().GetWord(TextsFile.GetText(_text), TextManager.TextSkin.F_White, TextManager.Align.ACenter);
		bodyText.transform.parent = endEpisodeScreen;
		bodyText.transform.localScale = Vector3.one * 0.15f;
		bodyText.transform.localPosition = new Vector3(0f, 0.112f, 0.01f);
		TextManager.GetInstance().Wrapper(bodyText, endEpisodeScreen.renderer.bounds.extents.x*1.1f, TextManager.Align.ACenter, 1f); // 1 is line distance

		ScoreManager.GetInstance().HideRewardScreen();
		SfxManager.GetInstance().Play(SfxManager.Sounds.TS_Stage_Cleared_1a, 1, 0.8f);

		return popup;
	}

	/// <summary>
	/// Builds the full-screen credits window: top and bottom bars at the screen edges, three
	/// decorations placed from the bottom corners, a close button renamed 'confirm' in the top-left
	/// corner, the term and privacy buttons along the bottom, and a credits text whose tagged lines
	/// are replaced by clickable link texts.
	/// </summary>
	private GameObject CreateCreditsAndPrivacy()
	{
		GameObject credits = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_POPUP/CreditsAndPrivacy", typeof(GameObject)));


		
		Camera cam = InfoManager.GetInstance().GetOrthoCam();

		//upper bar
		GameObject barObj = credits.transform.FindChild("top").gameObject;
		barObj.transform.position = cam.ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.5f), InfoManager.GetInstance().GetScreenHeight(), 0.0f));
		
		// bottom bar
		barObj = credits.transform.FindChild("down").gameObject;
		Vector3 barPos = cam.ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.5f), 0/*JUST BECAUSE THIS IS NOT A SAC SCREEN!*/, 0.0f));
		Vector3 barSize = credits.transform.FindChild("down").transform.FindChild("gui_panel_bottom").renderer.bounds.extents * 2;
		barPos.y -= barSize.y * 0.25f;
		
		barObj.transform.position = barPos;
		// After world placement the bar's local z is reset to 0, so only x and y come from the
		// camera.
		barPos = barObj.transform.localPosition; barPos.z = 0; barObj.transform.localPosition = barPos;
		// 3 aliens marches up
		GameObject objAlien = barObj.transform.FindChild("gui_menu_alien01").gameObject;
		{
			Vector3 objSize = objAlien.renderer.bounds.extents;
			// The first decoration is placed from the bottom-right corner, the other two from the
			// bottom-left, each shifted inward and upward by its own half-size times a factor.
			barPos = cam.ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth()), 0/*JUST BECAUSE THIS IS NOT A SAC SCREEN!*/, 0.0f));
			barPos.x -= objSize.x * 1.3f;
			barPos.y += objSize.y * 1.6f;
			barPos.z = -0.05f;
			objAlien.transform.position = barPos;
		}
		objAlien = barObj.transform.FindChild("gui_menu_alien02").gameObject;
		{
			Vector3 objSize = objAlien.renderer.bounds.extents;
			barPos = cam.ScreenToWorldPoint(new Vector3((0), 0/*JUST BECAUSE THIS IS NOT A SAC SCREEN!*/, 0.0f));
			barPos.x += objSize.x * 1.3f;
			barPos.y += objSize.y * 1.45f;
			barPos.z = -0.05f;
			objAlien.transform.position = barPos;
		}
		objAlien = barObj.transform.FindChild("gui_menu_alien03").gameObject;
		{
			Vector3 objSize = objAlien.renderer.bounds.extents;
			barPos = cam.ScreenToWorldPoint(new Vector3((0), 0/*JUST BECAUSE THIS IS NOT A SAC SCREEN!*/, 0.0f));
			barPos.x += objSize.x * 2.52f;
			barPos.y += objSize.y * 1.25f;
			barPos.z = -0.15f;
			objAlien.transform.position = barPos;
		}

		// 2. gui_close_info button
		Transform exitButton = credits.transform.FindChild("top").transform.FindChild("close_credits").gameObject.transform;
		// Renamed 'confirm' so the CREDITS_AND_PRIVACY confirm action, which returns to options,
		// handles the close button.
		exitButton.name = "confirm";
		exitButton.transform.localScale = Vector3.one * 1.45f;
		exitButton.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.up * Screen.height) 
				+ Vector3.right * exitButton.renderer.bounds.extents.x + Vector3.down * exitButton.renderer.bounds.extents.y;
	
		// title bar
		Transform tabObj = credits.transform.FindChild("top").transform.FindChild("gui_bar_episodename").transform;
		tabObj.position = (GameObject.Find("#LevelSelection").transform.FindChild("gui_bar_episodename(Clone)")).transform.position;
		tabObj.position = new Vector3(tabObj.position.x, Mathf.Min(tabObj.position.y, 4.23f), -1.5f); //bring it more closer to camera
		tabObj.localScale = Vector3.one * 1.548f;
		GameObject word = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.STR_CREDITS_TITLE), TextManager.TextSkin.F_Blue, TextManager.Align.ALeft);
		word.transform.parent = credits.transform.FindChild("top").transform.FindChild("gui_bar_episodename").transform;
		TextManager.GetInstance().Wrapper(word, word.transform.parent.renderer.bounds.extents.x *0.75f, TextManager.Align.ACenter, 1.25f); // 1.25 is line distance
		// Title scale and height depend on the wrapped row count.
		if (word.GetComponent<Boundary>().GetTextData().m_Rows > 1)
		{
			word.transform.localPosition = new Vector3(0, 0.035f, 0.01f);
			word.transform.localScale = Vector3.one * 0.15f;
		}
		else 
		{	word.transform.localPosition = new Vector3(0, 0.02f, 0.01f);
			word.transform.localScale = Vector3.one * 0.18f;
		}


		// 3. unlockAll // prlvacy button
		{	
			Transform butObj = credits.transform.FindChild("privacy");
			// Privacy sits at 75% of screen width and term at 25%, both raised by half their
			// height from the bottom edge; UpdateGuiPos repeats these positions.
			Vector3 posBut = cam.ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.75f),0, 0.0f));
			posBut.y+= (butObj.renderer.bounds.extents).y;
			butObj.position = posBut;
			GameObject txtObj = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.STR_POLICIES_SHORT),TextManager.TextSkin.F_Blue,TextManager.Align.ALeft);
			txtObj.transform.parent=butObj;	
			TextManager.GetInstance().Wrapper(txtObj, butObj.renderer.bounds.extents.x *0.85f, TextManager.Align.ACenter, 1.25f); // 1.25 is line distance
			// Label layout by rows: one row at 0.01 with scale 0.18, two rows at 0.025 with 0.18,
			// three or more at 0.04 with 0.16.
			if (txtObj.GetComponent<Boundary>().GetTextData().m_Rows == 1)
			{
				txtObj.transform.localPosition = Vector3.zero + Vector3.up * 0.01f;
				txtObj.transform.localScale = Vector3.one * 0.18f;
			}
			else if (txtObj.GetComponent<Boundary>().GetTextData().m_Rows > 2)
			{
				txtObj.transform.localPosition = Vector3.zero + Vector3.up * 0.04f ;
				txtObj.transform.localScale = Vector3.one * 0.16f;
			}
			else
			{
				txtObj.transform.localPosition = Vector3.zero + Vector3.up * 0.025f;
				txtObj.transform.localScale = Vector3.one * 0.18f;
			}
		}
		// 4. term button
		{	Transform butObj = credits.transform.FindChild("term");
			Vector3 posBut = cam.ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.25f),0, 0.0f));
			posBut.y+= (butObj.renderer.bounds.extents).y;
			butObj.position = posBut;
			GameObject txtObj = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.STR_TERMS_SHORT),TextManager.TextSkin.F_Blue,TextManager.Align.ALeft);
			txtObj.transform.parent=butObj;	
			TextManager.GetInstance().Wrapper(txtObj, butObj.renderer.bounds.extents.x *0.85f, TextManager.Align.ACenter, 1.25f); // 1.25 is line distance
			if (txtObj.GetComponent<Boundary>().GetTextData().m_Rows == 1)
			{
				txtObj.transform.localPosition = Vector3.zero + Vector3.up * 0.01f;
				txtObj.transform.localScale = Vector3.one * 0.18f;
			}
			else if (txtObj.GetComponent<Boundary>().GetTextData().m_Rows > 2)
			{
				txtObj.transform.localPosition = Vector3.zero + Vector3.up * 0.04f ;
				txtObj.transform.localScale = Vector3.one * 0.16f;
			}
			else
			{
				txtObj.transform.localPosition = Vector3.zero + Vector3.up * 0.025f;
				txtObj.transform.localScale = Vector3.one * 0.18f;
			}
		}
		#region custom tags
		String text = TextsFile.GetText(StringConst.STR_KEY.STR_CREDITS_01);
		text += "||" + TextsFile.GetText(StringConst.STR_KEY.STR_APP_NAME);
		text += "|" + TextsFile.GetText(StringConst.STR_KEY.STR_VERSION);
		{
			text += " 1.2.2";
		}
		text += "||" + TextsFile.GetText(StringConst.STR_KEY.STR_CREDITS_02);
		// The 'a' and 'b' parts mark where the two link texts go; the loop below finds them by
		// child name.
		text += "|a||"+ TextsFile.GetText(StringConst.STR_KEY.CUSTOMER_SUPPORT);
		text += "|b||";
		text += TextsFile.GetText(StringConst.STR_KEY.UNITY_TEXT_ONE) + "|";
		text += TextsFile.GetText(StringConst.STR_KEY.UNITY_TEXT_TWO);
		#endregion

		// k scales the credits text and both links alike, so they stay aligned.
		int cyteraVisitIndex = 0;	int cyteraCSIndex = 0; float k = 1.4f; //  K is a magic number in case gui should be changed all in one place 
		GameObject textObj = TextManager.GetInstance().GetWord(text, TextManager.TextSkin.F_White, TextManager.Align.ACenter);
		textObj.transform.parent = credits.transform;
		textObj.transform.localScale = Vector3.one * (k);
		textObj.transform.position = cam.ScreenToWorldPoint(new Vector3(
												(InfoManager.GetInstance().GetScreenWidth() * 0.5f),
												(InfoManager.GetInstance().GetScreenHeight() * 0.85f), 0.0f));

		// Keeps the index of the last child whose name ends in 'a' and of the last ending in 'b';
		// if none does, the index stays 0 and the first child is replaced.
		for (int i = 0; i < textObj.transform.childCount; i++)
		{
			cyteraVisitIndex = textObj.transform.GetChild(i).name.EndsWith("a") ? i : cyteraVisitIndex;
			cyteraCSIndex = textObj.transform.GetChild(i).name.EndsWith("b") ? i : cyteraCSIndex;
		}

		#region visit us link
		GameObject cyteraVisitTextObj = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.VISIT_US_LINK), TextManager.TextSkin.F_Normal, TextManager.Align.ACenter);
		cyteraVisitTextObj.transform.parent = credits.transform;
		cyteraVisitTextObj.transform.localScale = Vector3.one * (k);
		cyteraVisitTextObj.transform.position = textObj.transform.GetChild(cyteraVisitIndex).transform.position;
		// The placeholder child is hidden and the link text takes its exact position.
		textObj.transform.GetChild(cyteraVisitIndex).gameObject.active = false;

		cyteraVisitTextObj.gameObject.AddComponent<BoxCollider>();
		// The collider on the "GUI" layer, together with the object name, lets TouchHandling
		// receive it as "CyteraVisitUs".
		cyteraVisitTextObj.gameObject.GetComponent<BoxCollider>().size = new Vector3(3.7F, 0.25F, 0.1F);
		cyteraVisitTextObj.layer = LayerMask.NameToLayer("GUI");
		cyteraVisitTextObj.name = "CyteraVisitUs";
		#endregion

		#region customer support link
		GameObject cyteraCSTextObj = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.CUSTOMER_SUPPORT_LINK), TextManager.TextSkin.F_Normal, TextManager.Align.ACenter);
		cyteraCSTextObj.transform.parent = credits.transform;
		cyteraCSTextObj.transform.localScale = Vector3.one * (k);
		cyteraCSTextObj.transform.position = textObj.transform.GetChild(cyteraCSIndex).transform.position;
		textObj.transform.GetChild(cyteraCSIndex).gameObject.active = false;

		cyteraCSTextObj.gameObject.AddComponent<BoxCollider>();
		// The customer-support link gets a wider collider than the visit link (6.2 against 3.7) on
		// the same GUI layer, and reaches TouchHandling as 'CustomerSupport'.
		cyteraCSTextObj.gameObject.GetComponent<BoxCollider>().size = new Vector3(6.2F, 0.25F, 0.1F);
		cyteraCSTextObj.layer = LayerMask.NameToLayer("GUI");
		cyteraCSTextObj.name = "CustomerSupport";
		#endregion

		return credits;
	}
	#endregion
	////////////////////////////////////////////
	public void UpdateGuiPos()
	{
		// The flag is set even when no window is open, so the next DismissCurrentPopup that gets
		// past its early return repositions the rest of the GUI. Only the options and credits
		// layouts are re-anchored here; the centred kinds are handled by Update.
		m_WasThereAnyResolutionChange = true;

		switch (m_CurrentWindow)
		{
			case PopupWindow.MENU_OPTIONS:
				Transform exitButton = m_PopupWindow.transform.Find("confirm");
				// Each lookup is checked before use, because the window may not have that child.
				if (exitButton)
				{
					exitButton.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.up * Screen.height) + Vector3.right * exitButton.renderer.bounds.extents.x + Vector3.down * exitButton.renderer.bounds.extents.y;
				}
				break;
			case PopupWindow.CREDITS_AND_PRIVACY:
				exitButton = m_PopupWindow.transform.FindChild("top").transform.Find("confirm");
				if (exitButton)
				{
					exitButton.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.up * Screen.height) + Vector3.right * exitButton.renderer.bounds.extents.x + Vector3.down * exitButton.renderer.bounds.extents.y;
				}
				Transform but = m_PopupWindow.transform.Find("privacy");
				Vector3 pos;
				if (but)
				{
					pos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.75f), 0, 0.0f));
					pos.y += (but.renderer.bounds.extents).y;
					but.position = pos;
				}
				but = m_PopupWindow.transform.Find("term");
				if (but)
				{
					pos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3((InfoManager.GetInstance().GetScreenWidth() * 0.25f), 0, 0.0f));
					pos.y += (but.renderer.bounds.extents).y;
					but.position = pos;
				}
				break;
			default: 
				Debug.Log(" popup manager windwo = " + m_CurrentWindow + "; at" + Time.time);
				break;
		}
	}
}
