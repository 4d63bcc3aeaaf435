/*
 * Routes Unity touch input and the Escape key to whichever screen is active, chosen by the
 * Environment value set through SetEnvironment. Update polls Input each frame, follows one finger
 * id kept in m_TouchIndex, and turns its phases into TouchBegan, TouchMoved and TouchEnded. Each
 * of these first casts a ray from the orthographic camera into the GUI layers. The name of the
 * object hit at touch start is kept, so a release only counts as a button press when it lands on
 * that same object. TouchEnded tries the named buttons in ClickedGUI first and otherwise hands the
 * touch to the current environment's handler. Init must run before the first touch, because it
 * creates the position list that TouchBegan clears.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/**
 * Singleton for handling Touches
 */
public class TouchManager : MonoBehaviour
{
	/// <summary>
	/// Selects which subsystem receives touch and back-key events. TouchBegan, TouchMoved,
	/// TouchEnded and AndroidBackButton each switch on it, and a value a switch does not list gets
	/// no handling there.
	/// </summary>
	public enum Environment {
		INGAME,
		LEVEL_SELECTION,
		REWARD_SCREEN,
		ALIEN_LETTER,
		CUTSCENE,
		READY_FOR_CUTSCENE,
		TUTORIAL,
		LOADING,
		INGAME_ENDING,
		ACHIEVMENTS,
		SCORETABLE,
		SHOP,
		POPUP,
		TOO_SMALL_FOR_TUTORIAL,
	};
	
	#region private
	private bool m_MouseDrag = false;
	/// <summary>
	/// When true, Update returns before updating the in-game handler or reading any touch.
	/// </summary>
	private bool m_IsReplay = false;
	/// <summary>
	/// Set by TouchBegan and cleared by TouchEnded. TouchMoved ignores moves while it is false.
	/// </summary>
	private bool m_TouchActive = false;
	/// <summary>
	/// Name of the GUI object under the finger when the touch began, or null. A release counts as a
	/// press only if the object under the finger at release has this same name, so sliding off a
	/// button before lifting cancels it.
	/// </summary>
	private string m_TouchBeganRay = null;
	/// <summary>
	/// When set, the next TouchEnded clears touch state and press feedback but dispatches nothing.
	/// The reward screen sets it from its TouchBegin result, and SkipTouchEndToShowPopup sets it
	/// from outside.
	/// </summary>
	private bool m_SkipTouchEnd = false;
	private EpisodeTitle m_EpisodeTitleHandler;
	/// <summary>
	/// The GUI object currently shrunk as press feedback, plus its scale before shrinking so
	/// ReleaseTouchedGuiItem can restore it exactly.
	/// </summary>
	private GameObject m_TouchedGuiItem;
	private Vector3 m_TouchedGuiItemOriginalScale;
	/// <summary>
	/// Time.timeScale saved when the back key pauses play; GoBackToAppFromGeneralPopup restores it.
	/// </summary>
	private float m_TimeScaleBeforeAndoridBackKey;
	#endregion
	
	/**
	 * Only instance of this object
	 */
	
	private static TouchManager m_Singleton=null;
	
	/// <summary>
	/// Finger id being tracked, or -1 when no touch is in progress. While it is set, Update ignores
	/// other fingers.
	/// </summary>
	public int m_TouchIndex { get; private set; }
	public TouchManager.Environment m_Environment { get; private set; }
	public IngameTouch m_IngameTouch {get; private set; }
	
	/// <summary>
	/// A screen position paired with a time stamp.
	/// </summary>
	public struct TimedPos
	{
		public Vector2 m_Pos;
		public float m_TimeStamp;
		
		public TimedPos(Vector2 pos, float time)
		{
			m_Pos = pos;
			m_TimeStamp = time;
		}
	}
	public Vector2 m_LastPositionsDirectionMagnitude {get; private set; }
	public float m_LastPositionsDirectionTimes {get; private set; }  
	private List<TimedPos> m_LastPositions = null;
	
	public void SetEpisodeTitleHandler(EpisodeTitle which)
	{
		m_EpisodeTitleHandler = which;
	}
	
	/// <summary>
	/// Prepares per-session touch state. Passing true also switches to LEVEL_SELECTION, while false
	/// leaves the environment unchanged. The in-game handler is created only when none exists and
	/// is reused on later calls until LevelEndClear destroys it.
	/// </summary>
	public void 
	Init(bool menu)
	{
		if (menu)
		{
			SetEnvironment(Environment.LEVEL_SELECTION);
		}
		
		m_TouchIndex = -1;
		m_LastPositions = new List<TimedPos>();
		m_LastPositionsDirectionMagnitude = Vector2.zero;
		m_LastPositionsDirectionTimes = 0.0f;

		if (m_IngameTouch==null)
		{
			// Parented to the manager, whose object survives scene loads, so the handler lasts
			// with it.
			m_IngameTouch = new GameObject("#IngameTouch").AddComponent<IngameTouch>();
			
			m_IngameTouch.transform.parent = this.gameObject.transform;
			
			m_IngameTouch.Init();
		}
	}
	
	Ray m_DebugRay;
	/// <summary>
	/// Converts the screen position to a world point with the orthographic camera, backs it off 50
	/// units against the camera's forward direction, and casts 100 units forward. This finds
	/// colliders up to 50 units on either side of that point. Only the GUI and GUI_CutScene layers
	/// are tested, and the result is the closest hit's object or null. The ray is kept in
	/// m_DebugRay for OnDrawGizmos.
	/// </summary>
	public GameObject GetGuRayObject(Vector2 position)
	{
		RaycastHit hit;
		hit = new RaycastHit();
		
		Vector3 point = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(position);
		
		m_DebugRay = new Ray(point - InfoManager.GetInstance().GetOrthoCam().transform.forward * 50.0f, InfoManager.GetInstance().GetOrthoCam().transform.forward);
			
		if (Physics.Raycast(m_DebugRay, out hit, 100.0f, 
			1 << LayerMask.NameToLayer("GUI") | 1 << LayerMask.NameToLayer("GUI_CutScene")))
		{
			return hit.collider.gameObject;
		}
		
		return null;
	}
	
	/// <summary>
	/// Draws the most recent GUI ray in the editor; the added upward offset only changes the
	/// drawing.
	/// </summary>
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		
		Gizmos.DrawRay(m_DebugRay.origin, m_DebugRay.direction * 100.0f + Vector3.up*3.0f);
	}
	
	/// <summary>
	/// Handles the fixed set of named buttons and returns true when one consumed the release, which
	/// makes TouchEnded stop there. A hit counts only when its name matches the object under the
	/// finger at touch start. Nothing is handled here while a popup is open, which leaves popups to
	/// PopupManager. Unlisted names fall through to false and reach the environment handler.
	/// </summary>
	private bool ClickedGUI(Vector2 position, GameObject guiRay)
	{
		if (guiRay != null) {
			if (m_TouchBeganRay==null || guiRay.name != m_TouchBeganRay)
				return false;

			if (m_Environment == Environment.POPUP)
				return false;
			
			switch (guiRay.name) {
			// Restores both GUI layers on the GUI camera, switches back to in-game input, and
			// destroys the pressed object itself.
			case "dismiss":
				ActionGUIManager.GetInstance ().camera.cullingMask = 1 << LayerMask.NameToLayer ("GUI_CutScene") | 1 << LayerMask.NameToLayer ("GUI");
				GetInstance ().SetEnvironment (Environment.INGAME);
				ActionGUIManager.GetInstance ().ActivateGui (true);
				UnityEngine.Object.Destroy (guiRay);
				return true;
				
			case "gui_retry":
			case "buttonPrev_envelope":
				// A retry during play also counts a foul ball and logs a restart with the unused
				// balls and the level index. From the end screens it is only recorded as an
				// after-game retry.
				if (m_Environment == Environment.INGAME) {
					InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.InGameRetry);
					InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.FOUL_BALL, 1);
					
					AnalyticsInterface.LogAnalyticsEventWithContext("game_action",
                    "context,stage,action,fail,type,restart,message," +
					  ScoreManager.GetInstance().GetNotUsedBalls() + ",level,"  + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName));
					
				} else {
					InfoManager.GetInstance ().ButtonPressed (InfoManager.ButtonType.AfterGameRetry);
					
				}
					
				SfxManager.GetInstance ().StopRewardsScreenSounds ();

				ScoreManager.GetInstance ().EndRewardGoToNextScreen ();
				
				ActionGUIManager.GetInstance ().DecreaseActionButtonVisibility (false);
				ScoreManager.GetInstance ().EndRewardGoToNextScreen ();
				LoadingScreenManager.GetInstance().LoadLevel (-1);
				
				InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.TRIER, 1);
				
				return true;
				
			// Consumed without action so the release never reaches the environment handler.
			case "buttonRepl_envelope": // split effect
				return true;
				
			case "gui_menu":
				GoToMenuButton();
				return true;

			case "buttonSkip":
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.AfterGameSkipStage);
				
				GoToNextLevel();
				return true;
					
			case "buttonNext_envelope":
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.AfterGameNextStage);
				
				GoToNextLevel();
				return true;

			case "buttonSkip_envelope":
				// Skipping from the end screen unlocks the following level if it exists and is
				// still locked, grants one experience point and saves, then continues like the
				// next button. Example: on index 4 of 10 levels, index 5 is unlocked if locked; on
				// index 9 the check 10 < 10 fails and nothing is unlocked.
				int nextLevel = InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) + 1;
				
				if (nextLevel < InfoManager.GetInstance().GetLevelsCount() &&
					!InfoManager.GetInstance().IsUnlocked(nextLevel)) {
					InfoManager.GetInstance().Unlock(nextLevel);
					InfoManager.GetInstance().AddPlayerExp(1);
					InfoManager.GetInstance().Save();
				}
				
				GoToNextLevel();
				return true;
				
			case "buttonMenu_envelope":
				PopupManager.playConfirmSound();
				ScoreManager.GetInstance ().EndRewardGoToNextScreen ();
				
				LoadingScreenManager.GetInstance().LoadLevel (0);
				
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.AfterGameMenu);
				return true;
				
			// Unlocks everything in the saved data and in the level-selection view, then refreshes
			// which episodes show as locked.
			case "TestButtonUnlockAll":
				Debug.Log("Unlock all cheat. At: " + Time.time);
				
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.OptionsUnlock);
				
				InfoManager.GetInstance().UnlockAll();
				LevelSelectionManager.GetInstance().UnlockAll();
				LevelSelectionManager.GetInstance().LockUnlockEpisodes();				
				
				return true;
			
			case "TestButtonShowScore":
				// The main menu GUI is hidden before the score table is shown; the achievements
				// and options buttons follow the same pattern.
				InfoManager.GetInstance().SetVisibility(LevelSelectionManager.GetInstance().m_GUIMenu.transform, false);
				InfoManager.GetInstance().GetScoreTable().ShowThem();
				
				PopupManager.playConfirmSound();
				
				return true;
				
			case "TestButtonConsumePurchases":
				Debug.Log("Test Button Consume Purchases. At: " + Time.time);
				InfoManager.GetInstance().ConsumePurchases();
				return true;
			
			case "menuOptions":
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.MenuOptions);
				
				InfoManager.GetInstance().SetVisibility(LevelSelectionManager.GetInstance().m_GUIMenu.transform, false);
				PopupManager.GetInstance().CreateWindow(PopupManager.PopupWindow.MENU_OPTIONS, PopupManager.PopupWindow.NO_WINDOW);
				
				PopupManager.playConfirmSound();
				return true;
				
			case "achievemts":
				InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.MenuAchievements);
				
				InfoManager.GetInstance().SetVisibility(LevelSelectionManager.GetInstance().m_GUIMenu.transform, false);
				InfoManager.GetInstance().GetAchievmentsManager().ShowThem();
				
				PopupManager.playConfirmSound();
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Leaves for the menu scene. It is shared by the in-game menu button, the reward-screen back
	/// key and a confirmed back-to-menu popup. During play it also logs a quit and counts a foul
	/// ball. It stops reward sounds and ends the reward screen before LoadLevel(0).
	/// </summary>
	private void GoToMenuButton()
	{
		if (m_Environment == Environment.INGAME) {
			AnalyticsInterface.LogAnalyticsEventWithContext("game_action", "context,stage,action,fail,type,quit,message,,level," + InfoManager.GetInstance ().GetLevelIndex (Application.loadedLevelName));
			
			InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.InGameMenu);
			InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.FOUL_BALL, 1);
		}
		else {
			InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.AfterGameMenu);
		}
		
		SfxManager.GetInstance ().StopRewardsScreenSounds ();
		
		ScoreManager.GetInstance ().EndRewardGoToNextScreen ();
		
		ActionGUIManager.GetInstance().DecreaseActionButtonVisibility(false) ;
		
		PopupManager.playConfirmSound();
		LoadingScreenManager.GetInstance().LoadLevel (0);
	}
	
	/// <summary>
	/// Moves on from a finished level. When the next index is 15, 30, 45, 60, 75 or 90, it loads
	/// nothing itself: it opens the matching episode-end popup and sets that episode as current and
	/// as the one to return to. Otherwise it goes to the menu if the next level is locked or past
	/// the last one, and else loads it. Example: finishing index 7 gives nextLevel 8, which, if
	/// unlocked and in range, loads with 9 and GetLevelName(8).
	/// </summary>
	private void GoToNextLevel()
	{
		SfxManager.GetInstance ().StopRewardsScreenSounds ();
		ScoreManager.GetInstance().EndRewardGoToNextScreen();
		
		PopupManager.playConfirmSound();
		
		int nextLevel = InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) + 1;
		
		ScoreManager.GetInstance().EndRewardGoToNextScreen();
		
		CameraManager.GetInstance().camera.cullingMask = 1 >> LayerMask.NameToLayer("Default");
		
		//show popup
		if(nextLevel == 90) {
			InfoManager.m_GoToEpisodeSelect = 6;
			InfoManager.GetInstance().SetCurrentEpisode(6);
			PopupManager.GetInstance ().CreateWindow (PopupManager.PopupWindow.EPISODE6_END, PopupManager.PopupWindow.NO_WINDOW);
		} else if(nextLevel == 75) {
			InfoManager.m_GoToEpisodeSelect = 5;
			InfoManager.GetInstance().SetCurrentEpisode(5);
			PopupManager.GetInstance ().CreateWindow (PopupManager.PopupWindow.EPISODE5_END, PopupManager.PopupWindow.NO_WINDOW);
		} else if(nextLevel == 60) {	
			
			InfoManager.m_GoToEpisodeSelect = 4;
			InfoManager.GetInstance().SetCurrentEpisode(4);
			PopupManager.GetInstance ().CreateWindow (PopupManager.PopupWindow.EPISODE4_END, PopupManager.PopupWindow.NO_WINDOW);
		} else if(nextLevel == 45) {
			InfoManager.m_GoToEpisodeSelect = 3;
			InfoManager.GetInstance().SetCurrentEpisode(3);
			PopupManager.GetInstance ().CreateWindow (PopupManager.PopupWindow.EPISODE3_END, PopupManager.PopupWindow.NO_WINDOW);
		} else if(nextLevel == 30) {
			InfoManager.m_GoToEpisodeSelect = 2;
			InfoManager.GetInstance().SetCurrentEpisode(2);
			PopupManager.GetInstance ().CreateWindow (PopupManager.PopupWindow.EPISODE2_END, PopupManager.PopupWindow.NO_WINDOW);
		} else if(nextLevel == 15) {
			InfoManager.m_GoToEpisodeSelect = 1;
			InfoManager.GetInstance().SetCurrentEpisode(1);
			PopupManager.GetInstance ().CreateWindow (PopupManager.PopupWindow.EPISODE1_END, PopupManager.PopupWindow.NO_WINDOW);
		} else
		if (!InfoManager.GetInstance().IsUnlocked(nextLevel))
		{
			Debug.Log(" YOU CAN NOT GO TO NEXT LEVEL! id = " + nextLevel + "; at:" + Time.time);
			LoadingScreenManager.GetInstance ().LoadLevel (0);
		}	
		else if (nextLevel >=InfoManager.GetInstance().GetLevelsCount())
		{
			LoadingScreenManager.GetInstance ().LoadLevel (0);			
		}
		else
		{
			string level = InfoManager.GetInstance().GetLevelName(nextLevel);
			LoadingScreenManager.GetInstance().LoadLevel (nextLevel+1, level);
		}
	}
	
	/// <summary>
	/// Both resource methods forward to the in-game handler; without one, the amount reads as 0.
	/// </summary>
	public void ResetIngameMovementResourcesAmount()
	{
		if (m_IngameTouch != null) {
			m_IngameTouch.ResetIngameMovementResourcesAmount ();
		}
	}
	
	public float GetIngameMovementResourcesAmount()
	{
		if (m_IngameTouch != null) {
			return m_IngameTouch.GetIngameMovementResourcesAmount ();
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// While set, TouchedGuiItem returns at once, so no button is shrunk.
	/// </summary>
	bool m_AppQuitting=false;
	public void SetAppQuitting(bool state)
	{
		m_AppQuitting = state;
	}
	
	/// <summary>
	/// Gives press feedback by scaling the object to 95% and dividing its box collider size by
	/// 0.95, which keeps the hit area the same in world space. For example, a 1.0 box on a 1.0
	/// scale becomes about 1.0526 on 0.95. The previous item is restored first, so at most one is
	/// shrunk, and repeated calls from TouchMoved do not compound. Objects named
	/// gui_episode_unlocked and #Lock are skipped. The object must carry a BoxCollider.
	/// </summary>
	private void TouchedGuiItem(GameObject _obj)
	{
		if (m_AppQuitting)
			return;
		
		if (_obj==null) return;
		if (_obj.name=="gui_episode_unlocked") return;
		if (_obj.name=="#Lock") return;
		
		ReleaseTouchedGuiItem();
		
		m_TouchedGuiItemOriginalScale = _obj.transform.localScale;
		_obj.transform.localScale = m_TouchedGuiItemOriginalScale*0.95f;
		
		_obj.GetComponent<BoxCollider>().size /= 0.95f;
		
		m_TouchedGuiItem = _obj;
	}
	
	/// <summary>
	/// Reverses TouchedGuiItem by multiplying the collider back by 0.95 and restoring the saved
	/// scale. It does nothing when no item is pressed.
	/// </summary>
	private void ReleaseTouchedGuiItem()
	{
		if (m_TouchedGuiItem != null) {
			m_TouchedGuiItem.GetComponent<BoxCollider>().size *= 0.95f;
			m_TouchedGuiItem.transform.localScale = m_TouchedGuiItemOriginalScale;
			m_TouchedGuiItem = null;
		}
	}
	
	/// <summary>
	/// Lazily creates the manager on a new #TouchManager object that survives scene loads; later
	/// calls return that same component.
	/// </summary>
	public static TouchManager GetInstance()
	{			
		if(m_Singleton == null)
		{
			GameObject obj = new GameObject();
			obj.name = "#TouchManager";
			
			m_Singleton = obj.AddComponent<TouchManager>();
			DontDestroyOnLoad(obj);
			return m_Singleton;
		}
		return m_Singleton;
	}
	
	/// <summary>
	/// Destroys the manager's object and clears the static field, so the next GetInstance builds a
	/// fresh one.
	/// </summary>
	private void DropInstance()
	{
		Destroy(m_Singleton.gameObject);
		m_Singleton = null;
	}
	
	public void SetEnvironment(Environment which)
	{
		m_Environment = which;
	}
	
	void TouchBeganLevelSelect(int touchIndex, Vector2 position)
	{
		LevelSelectionManager.GetInstance().TouchBegan(touchIndex, position);
	}
	
	void TouchMovedLevelSelect(int touchIndex, Vector2 position)
	{
		LevelSelectionManager.GetInstance().TouchMoved(touchIndex, position);
	}
	
	void TouchEndedLevelSelect(int touchIndex, Vector2 position)
	{
		LevelSelectionManager.GetInstance().TouchEnded(touchIndex, position);
	}
	
	private bool m_TouchBeganHasHappen = false;
	public void SkipTouchEndToShowPopup(bool _show=true) { m_SkipTouchEnd = _show; } 
	
	/// <summary>
	/// Starts tracking a finger. It records the finger id, hides a visible ad banner, and resets
	/// the position history. It also notes which GUI object, if any, is under the finger, before
	/// dispatching by environment. Any touch skips a cutscene. On the reward screen, the score
	/// manager's answer decides whether the matching release is swallowed.
	/// </summary>
	void TouchBegan(int touchIndex, Vector2 position, float deltaTime)
	{
		m_TouchIndex = touchIndex;
		m_TouchBeganHasHappen = true;
		
		if (InfoManager.GetInstance().IsAdVisible ()) {
			InfoManager.GetInstance().HideBannerInTime();
		}
		
		m_LastPositionsDirectionMagnitude = Vector2.zero;
		m_LastPositionsDirectionTimes = 0.0f;
		
		m_LastPositions.Clear();
		
		var guiRayObj = GetGuRayObject(position);
		if (guiRayObj != null) {
			m_TouchBeganRay = guiRayObj.name;
			TouchedGuiItem(guiRayObj);
		} else {
			m_TouchBeganRay = null;
		}
		
		m_TouchActive = true;
		
		switch (m_Environment)
		{
		case Environment.CUTSCENE:
		case Environment.READY_FOR_CUTSCENE:
			if (m_EpisodeTitleHandler != null) {
				m_EpisodeTitleHandler.Skip();
			}
			break;
		
		case Environment.REWARD_SCREEN:
			m_SkipTouchEnd = ScoreManager.GetInstance ().TouchBegin (position);
			break;
		
		case Environment.SCORETABLE: 
			InfoManager.GetInstance ().GetScoreTable ().TouchBegin (guiRayObj == null ? null : guiRayObj.name, position);
			break;
			
			
		case Environment.ACHIEVMENTS:
			InfoManager.GetInstance ().GetAchievmentsManager().TouchBegin (guiRayObj == null ? null : guiRayObj.name, position);
			break;
		
		case Environment.INGAME_ENDING:
			break;
			
		case Environment.INGAME:
			
			if (m_IngameTouch!=null)
				m_IngameTouch.TouchBegan(guiRayObj,position);
				
			break;
			
		case Environment.LEVEL_SELECTION:
			
			TouchBeganLevelSelect(touchIndex, position);
			
			break;
			
		case Environment.SHOP:
			break;
		}
	}
	
	/// <summary>
	/// Ignores moves unless a touch has begun. Press feedback stays only while the finger remains
	/// over the object where the touch started. Moving onto empty space restores it, and moving
	/// onto a different GUI object leaves it unchanged. The score table and achievements get no
	/// object name during moves.
	/// </summary>
	void TouchMoved(int touchIndex, Vector2 position)
	{
		if (!m_TouchActive)
		{
			return;
		}
		
		var guiRayObj = GetGuRayObject(position);
		if (guiRayObj != null) {
			if (m_TouchBeganRay == guiRayObj.name) {
				TouchedGuiItem(guiRayObj);
			}
		} else {
			ReleaseTouchedGuiItem();
		}
		
		switch (m_Environment)
		{
		case Environment.SCORETABLE: 
			InfoManager.GetInstance ().GetScoreTable ().TouchMove (null, position);
			break;
			
		case Environment.ACHIEVMENTS: 
			InfoManager.GetInstance ().GetAchievmentsManager().TouchMove (null, position);
			break;
			
		case Environment.INGAME_ENDING:
			break;
			
		case Environment.INGAME:
			if (m_IngameTouch != null)
				m_IngameTouch.TouchMove(guiRayObj, position);
			break;
			
		case Environment.LEVEL_SELECTION:
			TouchMovedLevelSelect(touchIndex, position);
			break;
			
		case Environment.SHOP:
			break;
		}
	}
	
	/// <summary>
	/// Ends the current touch at screen position zero when Unity sends the pause message, so no
	/// finger stays tracked across it.
	/// </summary>
	private void OnApplicationPause() {
		TouchEnded(m_TouchIndex, Vector3.zero);
	}
	
	/// <summary>
	/// Finishes the tracked touch. During LOADING it returns before clearing anything, so the
	/// finger stays tracked. Otherwise it clears state and releases feedback before any early
	/// return, then checks in order: the skip flag, the intro screen, the named buttons, and
	/// finally the environment handler.
	/// </summary>
	void TouchEnded(int touchIndex, Vector2 position)
	{
		if (m_Environment == Environment.LOADING)
		{				
			Debug.Log(" Cancel Touch End! Enviroment = " + m_Environment + "; at:" + Time.time);
			return;
		}
		
		m_TouchIndex = -1;
		m_TouchBeganHasHappen = false;
		m_TouchActive = false;
		
		ReleaseTouchedGuiItem();
		
		if (m_SkipTouchEnd)
		{
			m_SkipTouchEnd = false;
			return;
		}
		
		var guiRayObj = GetGuRayObject(position);
		
		// The level-selection intro takes a release anywhere, ahead of every button.
		if (LevelSelectionManager.HasInstance() && LevelSelectionManager.GetInstance().GetMenuState() == LevelSelectionManager.MenuState.MS_Intro) {
			LevelSelectionManager.GetInstance().ClickedIntro(position);
			return;
		}
		
		if (ClickedGUI(position, guiRayObj))
			return;
		
		switch (m_Environment)
		{
		case Environment.CUTSCENE:
			{
				var tutorialObject = GameObject.FindGameObjectWithTag("TutorialObject");
				// The tutorial gets the start object's name only when the release lands on that
				// same object, and otherwise an empty string. Popups, the score table and
				// achievements use the same rule, with empty or null.
				if (tutorialObject != null && guiRayObj && tutorialObject.GetComponent<Tutorial>() != null) {
					tutorialObject.GetComponent<Tutorial>().TouchBegin(
						guiRayObj == null ? string.Empty :
							m_TouchBeganRay == null || guiRayObj.name != m_TouchBeganRay ? string.Empty : m_TouchBeganRay);
				}
			}
			break;
			
		case Environment.POPUP:
			PopupManager.GetInstance().TouchHandling(guiRayObj == null ? string.Empty :
							m_TouchBeganRay == null || guiRayObj.name != m_TouchBeganRay ? string.Empty : m_TouchBeganRay);
			break;
			
		case Environment.SCORETABLE: 
			InfoManager.GetInstance ().GetScoreTable ().TouchEnd (guiRayObj == null ? null :
							m_TouchBeganRay == null || guiRayObj.name != m_TouchBeganRay ? null : m_TouchBeganRay, position);
			break;
			
		case Environment.ACHIEVMENTS: 
			InfoManager.GetInstance ().GetAchievmentsManager().TouchEnd (guiRayObj == null ? null :
							m_TouchBeganRay == null || guiRayObj.name != m_TouchBeganRay ? null : m_TouchBeganRay, position);
			break;
			
		case Environment.INGAME_ENDING:
			break;
			
		case Environment.INGAME:
			
			if (m_IngameTouch != null)
				m_IngameTouch.TouchEnd(guiRayObj, position);
			
			break;
			
		case Environment.LEVEL_SELECTION:
			TouchEndedLevelSelect(touchIndex, position);
			break;
			
		case Environment.SHOP:
			break;
		}
	}

	///////
	
	private void Update ()
	{
        // Each frame handles the back key first, then updates the in-game handler, then reads
        // touches.
        if (UpdateHardwareKyes())
		{
			return;
		}
		
		if (m_IsReplay)
		{
			return;
		}
		
		if (m_Environment == Environment.INGAME)
		{
			if (m_IngameTouch!=null)
				m_IngameTouch.Update();
		}
		
		bool touchMoved = false;

		// No touches remain although one began, so the missed release is ended at position zero.
		if (Input.touchCount == 0 && m_TouchBeganHasHappen) {
			TouchEnded(m_TouchIndex, Vector2.zero);
		}
		
		for (int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			// Skips a new finger while one is tracked. It also skips any non-starting phase from a
			// finger other than the tracked one, so only one finger drives input at a time.
			if (m_TouchIndex != -1 && touch.phase == TouchPhase.Began || (touch.fingerId != m_TouchIndex && touch.phase != TouchPhase.Began)) {
				
				Debug.Log("Touch index is " + m_TouchIndex + ", current touch index is " + touch.fingerId + " phase is " + touch.phase);
				continue;
			}
			
			switch (touch.phase)
			{
			case TouchPhase.Began:
				{
					Debug.Log("orientation is " + Input.deviceOrientation);
					TouchBegan(touch.fingerId, touch.position, touch.deltaTime);
				}
				break;
					
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				TouchMoved(touch.fingerId, touch.position);
				touchMoved = true;
				break;
					
			case TouchPhase.Ended:
				TouchEnded(touch.fingerId, touch.position);
				break;
			}
		}
		// A move reported for a touch that is not active is ended here, which resets the tracked
		// finger.
		if (touchMoved && !m_TouchActive) {
			TouchEnded(m_TouchIndex, Vector3.zero);
		}
	}
	
	/// <summary>
	/// Destroys the in-game handler; the next Init creates a fresh one.
	/// </summary>
	public void LevelEndClear()
	{
		if (m_IngameTouch != null) {
			Destroy(m_IngameTouch.gameObject);
			m_IngameTouch = null;
		}
	}
	
	/// <summary>
	/// Frames counted since the back key was last handled. AndroidBackButton ignores presses until
	/// the count reaches 10, so repeats within ten frames are dropped.
	/// </summary>
	private float m_LastHandledBackButtonFrame = 0;
	
	/// <summary>
	/// Increments the frame counter on every call and routes an Escape press, which is how Unity
	/// reports the Android back button.
	/// </summary>
	private bool UpdateHardwareKyes()
	{
		m_LastHandledBackButtonFrame ++;
	
		if (Input.GetKeyDown(KeyCode.Escape) ) {
			AndroidBackButton();
		}
	
		return false;
	}
	
	/// <summary>
	/// Maps the back key to each environment. Achievements close. A popup is confirmed for options,
	/// credits and episode-end windows and exited otherwise. The reward screen goes to the menu,
	/// and play pauses behind a back-to-menu popup. Level selection steps back from levels to
	/// episodes, or offers to quit from episode selection.
	/// </summary>
	private void AndroidBackButton()
	{
		if (m_LastHandledBackButtonFrame < 10) {
			return;
		}
		
		m_LastHandledBackButtonFrame = 0;
		
		switch (m_Environment) {
		
		case Environment.ACHIEVMENTS:
			InfoManager.GetInstance().GetAchievmentsManager().TouchEnd("close_ach", Vector2.zero);
			break;
			
		case Environment.POPUP:
			{
				if (PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.MENU_OPTIONS ||
					PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.CREDITS_AND_PRIVACY ||
					PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.EPISODE1_END ||
					PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.EPISODE2_END ||
					PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.EPISODE3_END ||
					PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.EPISODE4_END ||
					PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.EPISODE5_END ||
					PopupManager.GetInstance().m_CurrentWindow == PopupManager.PopupWindow.EPISODE6_END) {
						PopupManager.GetInstance().TouchHandling("confirm");
				} else {
						PopupManager.GetInstance().TouchHandling("exit");
				}
			}
			break;
			
		case Environment.REWARD_SCREEN:
			GoToMenuButton();
			break;
			
		case Environment.INGAME:
		case Environment.INGAME_ENDING:
			{
				// During play, a buzz ball is cancelled if possible; otherwise the in-game touch
				// is ended at position zero.
				if (m_Environment == Environment.INGAME && !m_IngameTouch.CancelBuzzBall()) {
					m_IngameTouch.TouchEnd(null, new Vector2(0,0));
				}
				
		    	if (Time.timeScale > 0) { // according to above logic one should never hit the close button while timeScale is 0. Double check here anyway for extra safety.
		    		m_TimeScaleBeforeAndoridBackKey = Time.timeScale;
		    		Time.timeScale = 0.0f;
		    	} else {
		    		Debug.Log("Double check for back button! at:" + Time.time);
		    	}
		    	// The popup opens after the time scale is stored, so returning through
		    	// GoBackToAppFromGeneralPopup can restore it.
		    	PopupManager.GetInstance().CreateWindow(PopupManager.PopupWindow.ANDROID_BACKBUTTON_BACKTOMENU, PopupManager.PopupWindow.NO_WINDOW);
			}
			break;
			
		case Environment.LEVEL_SELECTION:
			if (LevelSelectionManager.GetInstance().m_MenuState == LevelSelectionManager.MenuState.MS_LEVEL_SELECT) {
				LevelSelectionManager.GetInstance().BackToEpisodeSelectButton();
			} else if (LevelSelectionManager.GetInstance().m_MenuState == LevelSelectionManager.MenuState.MS_EPISODE_SELECT) {
				PopupManager.GetInstance().CreateWindow(PopupManager.PopupWindow.ANDROID_BACKBUTTON_EXITAPP, PopupManager.PopupWindow.NO_WINDOW);
			}
			break;
			
		default:
			Debug.Log(" No definition for android back button if enviroment = " + m_Environment + "; at:" + Time.time);
			break;
		}
	}
	
	/// <summary>
	/// Called with the environment that was active before a popup. For play and end screens, it
	/// restores the time scale saved by the back key, and a confirmed choice then leaves for the
	/// menu. It does nothing for any other environment.
	/// </summary>
	public void GoBackToAppFromGeneralPopup(TouchManager.Environment _before, bool _confirm)
	{
		switch (_before) {
		
		case TouchManager.Environment.INGAME:
		case TouchManager.Environment.REWARD_SCREEN:
		case TouchManager.Environment.INGAME_ENDING:
			{
				if (m_TimeScaleBeforeAndoridBackKey > 0) {
					Time.timeScale = m_TimeScaleBeforeAndoridBackKey;
				} else {
					Debug.Log("- !- ! - !- Something is wrong, _before_Environment = " + _before + "; at:" + Time.time);
				}
				
				if (_confirm) {
					GoToMenuButton();
				}
			}
			break;
		}
	}
}
