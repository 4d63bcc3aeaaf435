/*
 * Tracks achievement progress, saves it between sessions and builds a scrollable achievements
 * screen. Init fills a dictionary from bigEvent to an achievement record with default targets,
 * then Load overwrites each progress value from PlayerPrefs. Gameplay code raises progress through
 * AddPoints and the Check methods; completing one queues a popup that callers drain through
 * IsNeedToShowPopup and GetNextPopup. ShowThem builds the screen once per opening, one row per
 * visible entry. TouchBegin, TouchMove, TouchEnd and Update then scroll it with inertia and a
 * spring-back to the scroll limits. Close saves and destroys the screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



public class Achievments : MonoBehaviour {

    //screen shift
    private float[] m_ScreenShiftArray = new float[4];

    /// <summary>
    /// Reward kind stored in each achievement record alongside the coin and ball amounts.
    /// </summary>
    private enum reward
    { 
        PIXAR_BALL,
        CHOPPER_BALL,
        BIRTHDAY_BALL,
        MULTI_BALLS,
        ALL_BALLS,
        OPEN_EXTRAS,
        BALLOON_BALL
    }

    /// <summary>
    /// The numeric value of each member is part of the saved data: Load and Save use the key "ach"
    /// plus this value, and every loop walks from 0 up to LAST_EVENT. Inserting a member in the
    /// middle would shift the keys of every later entry onto another achievement's saved progress.
    /// LAST_EVENT is a sentinel, not an achievement.
    /// </summary>
    public enum bigEvent
    {
        FIRST_EVENT,
        HOW_TO_PLAY,
        GLASS_BREAK,
        ENDURANCE_BALL,
        COLLECTOR,

        WRECKING_BALL,
        RUNNER,
        MO_DEMOLITION,
        STAR_COMMAND,
        PERFECT_ONE,

        RICH_MAN,
        TRIER,
        ORACLE,
        FOUL_BALL,
        FIRST_ROUND,

        SECOND_CUT,
        THIRD_DAY,
        FOURTH_DIMENSION,
        FIFTH_ELEMENT,
        SIXSTH_SENSE,

        BALLOON_TIME,
        FLY_FAST,
        CELEBRATION,
        BAALLLLSS,
        UNLOCKER,

        FROSTY_FROST,
        SLIPPERY_FLOOR,
        FREEZE_BREEZE,
        EXTERMINATOR,
        GOLDEN_BUG,

        GLASS_REPAIRER,
        DODGE_BALL,
        SPEEDRUN,

        LAST_EVENT
    }

    /// <summary>
    /// A struct, so each dictionary read gives a copy. Every method that changes a field writes the
    /// copy back into m_Dictionary, or the change is lost. A target of zero or below marks an entry
    /// that AddPoints can never advance and that InitItem leaves off the screen.
    /// </summary>
    private struct achievement
    { 
        public StringConst.STR_KEY m_Caption;
        public int m_CoinReward;
        public int m_BallReward;
        public reward m_Reward;
        public float m_Progres;
        public float m_SavedValue;
        public int m_WinTarget;
        public bool m_NeedToTell;

        /// <summary>
        /// m_SavedValue starts equal to m_Progres, so Save does not treat a freshly built entry as
        /// changed.
        /// </summary>
        public achievement(StringConst.STR_KEY _caption, int _coinReward, int _ballReward, reward _reward, int _target, int _progress = 0)
        {
            m_Caption = _caption;
            m_CoinReward = _coinReward;
            m_BallReward = _ballReward;
            m_Reward = _reward;

            m_Progres = _progress;
            m_SavedValue = _progress; 
            m_WinTarget = _target;
            m_NeedToTell = false;
        }
    }

    /// <summary>
    /// Shared static empty string.
    /// </summary>
    public static string EMPTY_STRING = string.Empty;

    /// <summary>
    /// Keyed by bigEvent and rebuilt by InitList. Most methods index it directly, so they need Init
    /// to have run first.
    /// </summary>
    private Dictionary<bigEvent, achievement> m_Dictionary;
    /// <summary>
    /// Set when an achievement is newly completed. GetNextPopup clears it once the queue of flagged
    /// entries is empty.
    /// </summary>
    public bool m_ShowPopup;
    

    //==============================================================================
    // SCREEN
    //==============================================================================
    private Camera m_OrhtoCam;
    /// <summary>
    /// Root of the achievements screen, instantiated by ShowThem and destroyed by Close. Update and
    /// ShowThem use its null state to tell whether the screen is open.
    /// </summary>
    private GameObject m_Foreground;
    /// <summary>
    /// Layer holding all rows; scrolling moves only this object's y position.
    /// </summary>
    private GameObject m_MainButtonLayer;
    /// <summary>
    /// Coin count for the screen.
    /// </summary>
    private int       m_ShowedCoins;

    //screen shift
    private float m_MoveBeginPosInScreen_y;
    /// <summary>
    /// World y of the finger at the previous touch event. TouchMove turns the difference into the
    /// scroll step.
    /// </summary>
    private float m_MoveBeginPosInWorld_y;
    /// <summary>
    /// Scroll limits on the layer's y. The top limit is the starting position, and the bottom limit
    /// is the larger value, reached by pushing the layer up to reveal lower rows.
    /// </summary>
    private float m_ButtonLayerTopY;
    private float m_ButtonLayerBottomY;
    /// <summary>
    /// Set to one row height; TouchMove lets the layer be dragged this far past either limit before
    /// clamping.
    /// </summary>
    private float m_ButtonLayerMaxOversize;
    /// <summary>
    /// Time of the last touch event; Update waits 0.1 s after it before gliding or springing back.
    /// </summary>
    private float m_TouchOverTime;
    /// <summary>
    /// Averaged drag step, applied and decayed by Update after the finger lifts.
    /// </summary>
    private float m_MoveInertia;
    /// <summary>
    /// True while the layer is gliding on inertia after a drag.
    /// </summary>
    private bool  m_ScreenShiftIsEnd;


	//==============================================================================
	// ACHIEVMENTS
	//==============================================================================
    void Start()
    {
    }


    //============================================================
    //                  I N I T I A L I Z E
    //============================================================
    public void Init()
    {
        // InitList must run first: Load only replaces progress values of entries that already
        // exist.
        InitList();
        Load();
    }

    /// <summary>
    /// Constructor arguments are caption key, coin reward, ball reward, reward kind, target and
    /// start progress. Entries with target -1 (FIRST_EVENT, RICH_MAN, CELEBRATION, BAALLLLSS)
    /// cannot be completed by AddPoints and get no row on the screen.
    /// </summary>
    private void InitList()
    {
        // Creates the dictionary only once, so a repeated Init clears and refills the same
        // instance.
        if (m_Dictionary == null)
        { 
            m_Dictionary = new Dictionary<bigEvent, achievement>();
        }
        // Clears any queued popup as well as all progress.
        m_ShowPopup = false;
        m_Dictionary.Clear();

        // Placeholder at index 0 with target -1; it is skipped by the screen and cannot gain
        // points.
        m_Dictionary[bigEvent.FIRST_EVENT]      = new achievement(StringConst.STR_KEY.EMPTY, 0, 0, reward.PIXAR_BALL, -1, 0);

        // Target 3: CheckLevelsProgress sets it to the number of episode-0 levels with a star
        // score, so three such levels complete it.
        m_Dictionary[bigEvent.HOW_TO_PLAY]      = new achievement(StringConst.STR_KEY.HOW_TO_PLAY, 99, 10, reward.OPEN_EXTRAS, 3, 0);
        m_Dictionary[bigEvent.GLASS_BREAK]      = new achievement(StringConst.STR_KEY.GLASS_BREAK, 50, 1, reward.PIXAR_BALL, 50, 0);
        m_Dictionary[bigEvent.ENDURANCE_BALL]   = new achievement(StringConst.STR_KEY.ENDURANCE_BALL, 50, 2, reward.PIXAR_BALL, 100, 0);
        m_Dictionary[bigEvent.COLLECTOR]        = new achievement(StringConst.STR_KEY.COLLECTOR, 1, 20, reward.PIXAR_BALL, 200, 0);

        // Large targets such as 5000 are drawn as "K" values on the screen, for example 5000
        // becomes "5K".
        m_Dictionary[bigEvent.WRECKING_BALL]    = new achievement(StringConst.STR_KEY.WRECKING_BALL, 500, 1, reward.PIXAR_BALL, 5000, 0);
        m_Dictionary[bigEvent.RUNNER]           = new achievement(StringConst.STR_KEY.RUNNER, 50, 2, reward.PIXAR_BALL, 500, 0);
        m_Dictionary[bigEvent.MO_DEMOLITION]    = new achievement(StringConst.STR_KEY.MO_DEMOLITION, 1, 10, reward.PIXAR_BALL, 40, 0);
        m_Dictionary[bigEvent.STAR_COMMAND]     = new achievement(StringConst.STR_KEY.STAR_COMMAND, 100, 5, reward.BALLOON_BALL, 300, 0);
        m_Dictionary[bigEvent.PERFECT_ONE]      = new achievement(StringConst.STR_KEY.PERFECT_ONE, 200, 10, reward.BALLOON_BALL, 15, 0);

        // Target -1: only ShowAchievement can mark this one as done.
        m_Dictionary[bigEvent.RICH_MAN]         = new achievement(StringConst.STR_KEY.RICH_MAN, 1, 1, reward.PIXAR_BALL, -1, 0);
        m_Dictionary[bigEvent.TRIER]            = new achievement(StringConst.STR_KEY.TRIER, 1, 30, reward.PIXAR_BALL, 200, 0);
        m_Dictionary[bigEvent.ORACLE]           = new achievement(StringConst.STR_KEY.ORACLE, 300, 1, reward.PIXAR_BALL, 5, 0);
        m_Dictionary[bigEvent.FOUL_BALL]        = new achievement(StringConst.STR_KEY.FOUL_BALL, 500, 1, reward.PIXAR_BALL, 50, 0);
        m_Dictionary[bigEvent.FIRST_ROUND]      = new achievement(StringConst.STR_KEY.FIRST_ROUND, 500, 10, reward.CHOPPER_BALL, 15, 0);

        m_Dictionary[bigEvent.SECOND_CUT]       = new achievement(StringConst.STR_KEY.SECOND_CUT, 500, 10, reward.BIRTHDAY_BALL, 15, 0);
        m_Dictionary[bigEvent.THIRD_DAY]        = new achievement(StringConst.STR_KEY.THIRD_DAY, 500, 10, reward.MULTI_BALLS, 15, 0);
        m_Dictionary[bigEvent.FOURTH_DIMENSION] = new achievement(StringConst.STR_KEY.FOURTH_DIMENSION, 500, 10, reward.ALL_BALLS, 15, 0);
        m_Dictionary[bigEvent.FIFTH_ELEMENT]    = new achievement(StringConst.STR_KEY.FIFTH_ELEMENT, 500, 10, reward.ALL_BALLS, 15, 0);
        m_Dictionary[bigEvent.SIXSTH_SENSE]     = new achievement(StringConst.STR_KEY.SIXTH_SENSE, 500, 10, reward.ALL_BALLS, 15, 0);

        m_Dictionary[bigEvent.BALLOON_TIME]     = new achievement(StringConst.STR_KEY.BALLOON_TIME, 200, 5, reward.BALLOON_BALL, 1, 0);
        m_Dictionary[bigEvent.FLY_FAST]         = new achievement(StringConst.STR_KEY.FLY_FAST, 200, 5, reward.CHOPPER_BALL, 1, 0);
        m_Dictionary[bigEvent.CELEBRATION]      = new achievement(StringConst.STR_KEY.CELEBRATION, 200, 5, reward.BIRTHDAY_BALL, -1, 0);
        m_Dictionary[bigEvent.BAALLLLSS]        = new achievement(StringConst.STR_KEY.BAALLLLSS, 200, 5, reward.MULTI_BALLS, -1, 0);
        // Progress is the count of completed entries, recomputed by AddPoints after every
        // completion; ten completed entries unlock it.
        m_Dictionary[bigEvent.UNLOCKER]         = new achievement(StringConst.STR_KEY.UNLOCKER, 300, 1, reward.PIXAR_BALL, 10, 0);

        m_Dictionary[bigEvent.FROSTY_FROST]     = new achievement(StringConst.STR_KEY.FROSTY_FROST, 200, 5, reward.BALLOON_BALL, 1, 0);
        m_Dictionary[bigEvent.SLIPPERY_FLOOR]   = new achievement(StringConst.STR_KEY.SLIPPERY_FLOOR, 200, 5, reward.BALLOON_BALL, 1, 0);
        m_Dictionary[bigEvent.FREEZE_BREEZE]    = new achievement(StringConst.STR_KEY.FREEZE_BREEZE, 200, 5, reward.BALLOON_BALL, 1, 0);
        m_Dictionary[bigEvent.EXTERMINATOR]     = new achievement(StringConst.STR_KEY.EXTERMINATOR, 200, 5, reward.BALLOON_BALL, 5000, 0);
        // Target 5,000,000 is drawn as "5M". Saved as progress times 100, it becomes 500,000,000,
        // which still fits in an int.
        m_Dictionary[bigEvent.GOLDEN_BUG]       = new achievement(StringConst.STR_KEY.GOLDEN_BUG, 200, 5, reward.BALLOON_BALL, 5000000, 0);
        m_Dictionary[bigEvent.GLASS_REPAIRER]   = new achievement(StringConst.STR_KEY.GLASS_REPAIRER, 200, 5, reward.BALLOON_BALL, 50, 0);
        m_Dictionary[bigEvent.DODGE_BALL]       = new achievement(StringConst.STR_KEY.DODGE_BALL, 200, 5, reward.BALLOON_BALL, 10, 0);
        m_Dictionary[bigEvent.SPEEDRUN]         = new achievement(StringConst.STR_KEY.SPEEDRUN, 200, 5, reward.BALLOON_BALL, 15, 0);

    }
    
    /// <summary>
    /// Clears all progress and popup flags in memory only. Setting m_SavedValue to -1 makes it
    /// differ from any later positive progress, so the next Save writes that progress again.
    /// </summary>
    public void Reset()
    {
        for (bigEvent i = 0; i < bigEvent.LAST_EVENT; ++i)
        {
            achievement a = m_Dictionary[i];
            a.m_Progres = 0;
            a.m_SavedValue = -1f;
            a.m_NeedToTell = false;
            m_Dictionary[i] = a;
        }
    }

    //============================================================
    //                  S A V E    L O A D
    //============================================================
    private void Load()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so entries never saved load with zero
        // progress.
        for (bigEvent i = 0; i < bigEvent.LAST_EVENT; ++i)
        {
            achievement _ach = m_Dictionary[i];
            // Progress is stored as an integer in hundredths. For example, a stored 250 loads as
            // 2.5.
            _ach.m_Progres      = (float)PlayerPrefs.GetInt("ach" + (int)i) * 0.01f;
            _ach.m_SavedValue   = _ach.m_Progres;
            m_Dictionary[i]     = _ach;
        }
    }

    public void Save()
    {
        for (bigEvent i = 0; i < bigEvent.LAST_EVENT; ++i)
        {
            achievement _ach    = m_Dictionary[i];
            // Writes only entries whose progress changed since the last load or save and is
            // positive. A zero or negative value, such as the -1 that ShowAchievement can set, is
            // never written.
            if (_ach.m_SavedValue != _ach.m_Progres && _ach.m_Progres > 0)
            { 
                _ach.m_SavedValue   = _ach.m_Progres;
                m_Dictionary[i]     = _ach;
                // Truncates to hundredths: 2.345 is saved as 234 and reloads as 2.34.
                PlayerPrefs.SetInt("ach" + (int)i, (int)(_ach.m_Progres * 100));
            }
        }
    }

    //============================================================
    //                  G A M E P L A Y
    //============================================================
    public bool AddPoints(bigEvent _event, float _value, bool _overideOnlyIfMore = false)
    {
        if (m_Dictionary.ContainsKey(_event) == false)
        {
            return false;
        }

        achievement _item = m_Dictionary[_event];
        // Already-completed entries and entries with target -1 (progress 0 is already at least -1)
        // stop here. This check also ends the recursion through UNLOCKER below.
        if (_item.m_Progres >= _item.m_WinTarget)
        {
            return false;
        }

        if (_overideOnlyIfMore == true)
        {
            // An equal or smaller value is ignored; progress never goes down in this mode.
            if (_value > _item.m_Progres)
            {
                _item.m_Progres = _value;
            }
            else
            {
                return false;
            }
        }
        else
        { 
            _item.m_Progres += _value;
        }

        // Completion path. The analytics message contains the caption key's enum name.
        if (_item.m_Progres >= _item.m_WinTarget)
        {
            AnalyticsInterface.LogAnalyticsEventWithContext("game_action", "context,achievement,action,unlock,type," + _item.m_Caption + ",message,,level,");
            // Clamps the overshoot, for example GLASS_BREAK at 48 plus 5 is stored as 50. The
            // unlocker count below tests for exact equality with the target.
            _item.m_Progres = _item.m_WinTarget;
            _item.m_NeedToTell = true;
            // Written back before counting, so this entry is included in the count.
            m_Dictionary[_event] = _item;
            m_ShowPopup = true;

            //--------------------------
            // CHECK: _UNLOCKER
            //--------------------------
            int _p = 0;
            // Counts every entry whose progress equals its target, including UNLOCKER itself once
            // done and any -1 entry forced by ShowAchievement.
            for (bigEvent _i = 0; _i < bigEvent.LAST_EVENT; ++_i)
            {
                _p += (m_Dictionary[_i].m_Progres == m_Dictionary[_i].m_WinTarget) ? 1 : 0;
            }
            // Recursive call. When it completes UNLOCKER, that inner call repeats the count and
            // calls itself once more. That last call returns at the first target check.
            AddPoints(bigEvent.UNLOCKER, _p, true);

            return true;
        }

        m_Dictionary[_event] = _item;
        return false;
    }

    /// <summary>
    /// Forces the entry to completion and queues its popup. Unlike AddPoints, it logs no analytics,
    /// does not recount UNLOCKER, and works for entries whose target is -1.
    /// </summary>
    public void ShowAchievement(bigEvent _event)
    {
        achievement _item   = m_Dictionary[_event];
        _item.m_Progres     = _item.m_WinTarget;
        _item.m_NeedToTell  = true;
        m_Dictionary[_event]= _item;
        m_ShowPopup         = true;
    }

    /// <summary>
    /// Requires Init to have run, as does GetTarget.
    /// </summary>
    public float GetProgres(bigEvent _event)
    {
        return m_Dictionary[_event].m_Progres;
    }

    public int GetTarget(bigEvent _event)
    {
        return m_Dictionary[_event].m_WinTarget;
    }

	//============================================================
	// POPUP
	//============================================================
    public bool  IsNeedToShowPopup() { return m_ShowPopup; }
    /// <summary>
    /// Returns the lowest-numbered flagged achievement and clears only its flag, or LAST_EVENT when
    /// none is flagged. m_ShowPopup stays true while another flagged entry remains. For example,
    /// with RUNNER and ORACLE flagged, the first call returns RUNNER and leaves the flag set, and
    /// the second returns ORACLE and clears it.
    /// </summary>
    public bigEvent GetNextPopup()
    { 
        bigEvent result = bigEvent.LAST_EVENT;
        if (!m_ShowPopup)
        {
            return result;
        }

        // Set when a second flagged entry is seen after the result is chosen.
        bool ano = false;
        bigEvent _p;
        for (_p = 0; _p < bigEvent.LAST_EVENT; ++_p)
        {
            achievement _a = m_Dictionary[_p];
            if (_a.m_NeedToTell)
            {
                if (result == bigEvent.LAST_EVENT)
                {
                    result = _p;
                    _a.m_NeedToTell = false;
                    m_Dictionary[_p] = _a;
                }
                else{ ano = true; }
            }
        }

        if (!ano)
        {
            m_ShowPopup = false;
        }

        return result;
    }

    /// <summary>
    /// Looks up the localized caption text for the entry's string key.
    /// </summary>
    public string GetCaption(bigEvent _event)
    {
        return TextsFile.GetText(m_Dictionary[_event].m_Caption);
    }


    //=============================
    // G U I
    //=============================
    public void ShowThem()
    {
        LevelSelectionManager.GetInstance().HideMenu(true, false);
        TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.ACHIEVMENTS);

        // After Close destroys the foreground, Unity's overloaded null check makes it compare
        // equal to null, so the next call rebuilds it with current progress.
        if (m_Foreground == null)
        {
            InitForeground();
            InitItems();
        }
    }

    /// <summary>
    /// Instantiates the screen prefab under "#InfoManager" and pins its parts to screen edges
    /// through the orthographic camera.
    /// </summary>
    private void InitForeground()
    {
        m_Foreground = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_GUI_SHOP/AchForeground", typeof(GameObject)));
        m_Foreground.transform.parent = GameObject.Find("#InfoManager").transform;
        m_Foreground.name = "AchMenu";

        m_OrhtoCam = InfoManager.GetInstance().GetOrthoCam();
        GameObject _obj = m_Foreground.transform.FindChild("top").gameObject;

        // Anchors the "top" group at the top centre of the screen.
        Vector3 _orthoPos = m_OrhtoCam.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * 0.5f, InfoManager.GetInstance().GetScreenHeight(), 0));
        _obj.transform.position = _orthoPos;

        _obj = m_Foreground.transform.FindChild("top").transform.FindChild("gui_bar_coins").gameObject;
        Vector3 _sizes = _obj.renderer.bounds.extents * 2f;
        // Places the coin bar just inside the top-left corner, offset by 55% of its size on each
        // axis, then hides it.
        _orthoPos = m_OrhtoCam.ScreenToWorldPoint(new Vector3(0, InfoManager.GetInstance().GetScreenHeight(), 0));
        _orthoPos.x += _sizes.x * 0.55f;
        _orthoPos.y -= _sizes.y * 0.55f;
        _obj.transform.position = _orthoPos;
        _obj.active = false;


        _obj = m_Foreground.transform.FindChild("down").gameObject;
        // Anchors the "down" group at the bottom centre and lowers it by a quarter of the bottom
        // panel's height.
        _orthoPos = m_OrhtoCam.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * 0.5f, 0, 0));
        _sizes = m_Foreground.transform.FindChild("down").transform.FindChild("gui_panel_bottom").renderer.bounds.extents * 2f;
        _orthoPos.y -= _sizes.y * 0.25f;
        _obj.transform.position = _orthoPos;

        _obj = m_Foreground.transform.FindChild("down").transform.FindChild("close_ach").gameObject;
        _obj.transform.localScale = Vector3.one * 1.45f;
        // Puts the close button's top-left corner on the screen's top-left corner: extents are
        // half sizes, so the centre moves right and down by half its width and height. It is
        // enlarged first so the extents reflect the final size.
        _obj.transform.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.up * Screen.height) + Vector3.right * _obj.renderer.bounds.extents.x + Vector3.down * _obj.renderer.bounds.extents.y;

        Transform _topBar = m_Foreground.transform.FindChild("top").transform.FindChild("gui_bar_episodename").transform;
        // Copies the level-selection title bar's position so the bar does not jump between
        // screens, but keeps y at 4.23 or higher.
        _orthoPos = GameObject.Find("#LevelSelection").transform.FindChild("gui_bar_episodename(Clone)").transform.position;
        _orthoPos.z = -1.5f;
        _orthoPos.y = (_orthoPos.y > 4.23f)?_orthoPos.y : 4.23f;
        _topBar.position = _orthoPos;
        _topBar.localScale = Vector3.one * 1.548f;
        // Title text is parented to the bar so it follows the bar's position and scale.
        GameObject _menuTitle = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.ACHIEVEMENTS), TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
        _menuTitle.transform.parent = m_Foreground.transform.FindChild("top").transform.FindChild("gui_bar_episodename").transform;
        _menuTitle.transform.localPosition = new Vector3(-0.01f, 0.017f, 0.01f);
        _menuTitle.transform.localScale = Vector3.one * 0.19f;
    }

    /// <summary>
    /// Re-applies the close button's top-left placement from InitForeground. It needs an open
    /// screen, because it dereferences m_Foreground.
    /// </summary>
    public void UpdateGuiPos()
    {
        Transform _bt = m_Foreground.transform.FindChild("down").transform.Find("close_ach");
        if (_bt)
        {
            _bt.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(Vector3.up * Screen.height) + Vector3.right * _bt.renderer.bounds.extents.x + Vector3.down * _bt.renderer.bounds.extents.y;
        }
    }

    private void InitItems()
    {
        // The "_DimmScreen" child serves as the scrolling layer that every row is parented to.
        m_MainButtonLayer = m_Foreground.transform.FindChild("_DimmScreen").gameObject;
        m_MainButtonLayer.active = false;

        // The layer's centre sits half its height below the top centre of the screen, so its top
        // edge meets the screen top. Both scroll limits start at this y, and InitItem lowers the
        // bottom limit as rows are added.
        Vector3 _listPos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * 0.5f, InfoManager.GetInstance().GetScreenHeight(), 0));
        Vector3 _listSizes = m_MainButtonLayer.renderer.bounds.extents * 2f;
        _listPos.y -= _listSizes.y * 0.5f;
        _listPos.z = -1f;
        m_MainButtonLayer.transform.position = _listPos;
        m_ButtonLayerTopY = _listPos.y;
        m_ButtonLayerBottomY = _listPos.y;
        m_TouchOverTime = 0f;

        Vector3 _lastPos = _listPos;
        _lastPos.z -= 0.1f;
        // First row reference: the layer's top edge minus 0.5, slightly in front of the layer in
        // z.
        _lastPos.y += _listSizes.y * 0.5f - 0.5f;

        // Rows are built in enum order, each placed below the one returned before it.
        for (bigEvent _i = 0; _i < bigEvent.LAST_EVENT; ++_i)
        {
            _lastPos = InitItem(m_Dictionary[_i], (int)_i, _lastPos);
        }
        // Extra scroll room at the bottom.
        m_ButtonLayerBottomY += 1.1f;
    }

    /// <summary>
    /// Builds one row below _lastTop and returns the row's own position for the next call. Rows are
    /// spaced 1.2 panel heights apart.
    /// </summary>
    private Vector3 InitItem(achievement _item, int _i, Vector3 _lastTop)
    { 
        // Entries with target -1 get no row. Returning _lastTop unchanged leaves no gap, and these
        // entries also do not extend the scroll range.
        if (_item.m_WinTarget <= 0)
        { 
            return _lastTop;
        }


        //-------------------------
        // Common
        //-------------------------
        GameObject _obj = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_GUI_SHOP/AchOneRow", typeof(GameObject)));
        _obj.name = "AchOneRow_" + _i;
        _obj.transform.parent = m_MainButtonLayer.transform;

        Vector3 _sizes = _obj.transform.FindChild("gui_panel_achievement").renderer.bounds.extents * 2f;
        Vector3 _itemPos = _lastTop;
        _itemPos.y -= _sizes.y * 1.2f;
        _itemPos.z = 2f;

        // Rows from index 5 onward each extend the bottom scroll limit by one row step. Together
        // with the rows at indices up to 4, this sets how far the list can scroll.
        if (_i > 4)
        {
            m_ButtonLayerBottomY += _sizes.y * 1.2f;
        }
        m_ButtonLayerMaxOversize = _sizes.y;


        Vector3 _v1, _v2;
        // Converts the panel's world size to pixels by projecting it and subtracting the projected
        // origin. If it is wider than the screen, only the x scale shrinks by the ratio; for
        // example, 1200 px on a 960 px screen gives a factor of 0.8.
        _v1 = m_OrhtoCam.WorldToScreenPoint(Vector3.zero);
        _v2 = m_OrhtoCam.WorldToScreenPoint(_sizes) - _v1;
        if (_v2.x > InfoManager.GetInstance().GetScreenWidth())
        {
            _v1 = _obj.transform.FindChild("gui_panel_achievement").transform.localScale;
            float _scaleX = InfoManager.GetInstance().GetScreenWidth() / _v2.x;
            _v1.x *= _scaleX;
            _obj.transform.FindChild("gui_panel_achievement").transform.localScale = _v1;
            _sizes = _obj.transform.FindChild("gui_panel_achievement").renderer.bounds.extents * 2f;
        }

        _obj.transform.position = _itemPos;

        Vector3 _itemSizes = _obj.transform.FindChild("gui_frame_item").renderer.bounds.extents * 2f;
        Vector3 _itemXY = _itemPos;
        // Moves the item frame left so its left edge lines up with the panel's left edge.
        _itemXY.x -= _sizes.x * 0.5f - _itemSizes.x * 0.5f;

        // Each element placed after this gets a slightly smaller z than the one before, keeping a
        // fixed depth order.
        float _zStep = 0.04f;


        //-------------------------
        // Data
        //-------------------------
        float _requaredValue = (float)_item.m_WinTarget;
        float _nowValue = _item.m_Progres;
        _itemXY.z -= _zStep;
        GameObject _title = TextManager.GetInstance().GetWord(TextsFile.GetText(_item.m_Caption), TextManager.TextSkin.F_Normal, TextManager.Align.ALeft);
        _title.transform.parent = _obj.transform;
        _title.transform.localScale = Vector3.one * 0.3f;

        Vector3 _title_pos = _itemXY;
        _title_pos.x += _itemSizes.x * 0.65f;
        _title_pos.y += _sizes.y * 0.28f;
        _title.transform.position = _title_pos;

        // The description text uses the string key that follows the caption key.
        GameObject _caption = TextManager.GetInstance().GetWord(TextsFile.GetText(_item.m_Caption + 1), TextManager.TextSkin.F_White, TextManager.Align.ALeft);
        _caption.transform.parent = _obj.transform;
        float _captionMaxWidth = 0.38f;
        // Long descriptions, with more than 70 child objects, get smaller text and a wider wrap
        // limit: 45% of the panel width instead of 38%.
        if (_caption.transform.GetChildCount() > 70)
        {
          _caption.transform.localScale = Vector3.one * 0.18f;
          _captionMaxWidth = 0.45f;
        }
        else
        {
          _caption.transform.localScale = Vector3.one * 0.21f;
        }

        _title_pos.y -= _sizes.y * 0.28f;
        _caption.transform.position = _title_pos;
        TextManager.GetInstance().Wrapper(_caption, _sizes.x * _captionMaxWidth, TextManager.Align.ALeft);
        

        // Incomplete entry: show the locked frame, the lock and a progress bar. Otherwise the
        // entry's icon is shown instead.
        if (_nowValue < _requaredValue)
        {
            _obj.transform.FindChild("gui_frame_item").gameObject.active = false;
            _obj.transform.FindChild("gui_frameover_amount").transform.position = _itemXY;
            _itemXY.z -= _zStep;
            _obj.transform.FindChild("gui_frame_itemlocked").transform.position = _itemXY;
            _itemXY.z -= 2f * _zStep;

            _obj.transform.FindChild("gui_lock").transform.position = _itemXY + new Vector3(0, _sizes.y * 0.25f, 0);
            _obj.transform.FindChild("gui_lock").transform.localScale = Vector3.one * 0.8f;
            _itemXY.z -= _zStep;

            GameObject _count = _obj.transform.FindChild("gui_yellowcaption").gameObject;
            Vector3 _hexagonSizes = _count.renderer.bounds.extents;
            // Starts half the bar's original width left of centre, which is its left edge. After
            // scaling, adding the new half width keeps that left edge fixed. For example, with a
            // half width of 1.0 and progress 25/100, the new half width is 0.25 and the centre
            // lands at -0.75.
            Vector3 _hexagonPos = _itemXY + new Vector3(-_hexagonSizes.x, -_sizes.y * 0.35f, 0);
            Vector3 _hexagonScale = _count.transform.localScale;
            _hexagonScale.x *= (_nowValue / _requaredValue);
            _count.transform.localScale = _hexagonScale;
            _hexagonPos.x += _count.renderer.bounds.extents.x;
            _count.transform.position = _hexagonPos;
            _itemXY.z -= _zStep * 2f;

            _obj.transform.FindChild("gui_frameover_completebar").transform.position = _itemXY;
            _itemXY.z -= _zStep * 2f;

            // Values of 1000 or more show as thousands, and values above 1,000,000 as millions,
            // truncated. For example, 1234 gives "1K" and 5,000,000 gives "5M", while exactly
            // 1,000,000 gives "1000K".
            string _nowStr = (_nowValue < 1000f) ? string.Empty + (int)_nowValue : 
                             ((_nowValue > 1000000f) ? _nowStr = (int)(_nowValue / 1000000f) + "M" : string.Empty + (int)(_nowValue / 1000f) + "K");
            string _reqStr = (_requaredValue < 1000f) ? string.Empty + (int)_requaredValue : 
                             ((_requaredValue > 1000000f) ? (int)(_requaredValue / 1000000f) + "M" : string.Empty + (int)(_requaredValue / 1000f) + "K");
            GameObject _prog = TextManager.GetInstance().GetWord(_nowStr + "/" + _reqStr, TextManager.TextSkin.F_Normal, TextManager.Align.ACenter);
            _prog.transform.parent = _obj.transform;
            _prog.transform.position = _itemXY + new Vector3(0, -_sizes.y * 0.15f, 0);
            _prog.transform.localScale = Vector3.one * 0.175f;

            _obj.transform.FindChild("gui_checked").gameObject.active = false;
            _itemSizes = _obj.transform.FindChild("gui_checked").renderer.bounds.extents * 2f;
            _itemXY = _itemPos;
            // Right-aligns the check mark: panel half width minus 0.9 of the mark's width from the
            // row centre.
            _itemXY.x += _sizes.x * 0.5f - _itemSizes.x * 0.9f;
            _itemXY.z -= _zStep;
            _obj.transform.FindChild("gui_unchecked").transform.position = _itemXY;
        }
        else
        {
            _obj.transform.FindChild("gui_frameover_amount").gameObject.active = false;
            _obj.transform.FindChild("gui_frame_itemlocked").gameObject.active = false;
            _obj.transform.FindChild("gui_yellowcaption").gameObject.active = false;
            _obj.transform.FindChild("gui_frameover_completebar").gameObject.active = false;

            // Completed entry: the icon's background cell goes behind the item frame, and the icon
            // cell goes in front of it.
            GameObject _icon = GetIcon((bigEvent)_i);
            _icon.transform.parent = _obj.transform;
            _icon.transform.position = _itemXY;
            _icon.transform.localScale = Vector3.one * 1.35f;
            _icon.transform.rotation = new Quaternion(0, 0, 0, 0);

            _itemXY.z -= _zStep;
            _obj.transform.FindChild("gui_frame_item").transform.position = _itemXY;
            _itemXY.z -= _zStep;

            _icon = GetIcon((bigEvent)_i, false);
            _icon.transform.parent = _obj.transform;
            _icon.transform.position = _itemXY;
            _icon.transform.localScale = Vector3.one * 1.35f;
            _icon.transform.rotation = new Quaternion(0, 0, 0, 0);

            _obj.transform.FindChild("gui_unchecked").gameObject.active = false;
            _itemSizes = _obj.transform.FindChild("gui_checked").renderer.bounds.extents * 2f;
            _itemXY = _itemPos;
            _itemXY.x += _sizes.x * 0.5f - _itemSizes.x * 0.9f;
            _itemXY.z -= _zStep;
            _obj.transform.FindChild("gui_checked").transform.position = _itemXY;
        }

        // Reward frames are hidden on every row.
        _obj.transform.FindChild("gui_frame_coin").gameObject.active = false;
        _obj.transform.FindChild("gui_frame_ball").gameObject.active = false;

        return _itemPos;
    }


    /// <summary>
    /// Instantiates a ball-background prefab and points its texture offset at one cell of a sprite
    /// sheet. Each "column" value selects a pair of texture rows, the upper one for the background
    /// and the lower one for the icon. ORACLE and BAALLLLSS share a cell, and any unlisted event
    /// uses the same cell as RUNNER.
    /// </summary>
    public GameObject GetIcon(bigEvent _event, bool back = true)
    { 
        GameObject _obj = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/GUI/_GUI_SHOP/gui_shop_ball_bg", typeof(GameObject)));

        int _column = 0, _row = 0;
        switch(_event)
        {
            case bigEvent.GLASS_BREAK:      _column = 0; _row = 1; break;
            case bigEvent.WRECKING_BALL:    _column = 0; _row = 2; break;
            case bigEvent.FOUL_BALL:        _column = 0; _row = 3; break;
            case bigEvent.RICH_MAN:         _column = 0; _row = 4; break;
            case bigEvent.ORACLE:           _column = 0; _row = 5; break;
            case bigEvent.BAALLLLSS:        _column = 0; _row = 5; break;
            case bigEvent.MO_DEMOLITION:    _column = 0; _row = 6; break;
            case bigEvent.TRIER:            _column = 0; _row = 7; break;

            case bigEvent.RUNNER:           _column = 1; _row = 1; break;
            case bigEvent.COLLECTOR:        _column = 1; _row = 2; break;
            case bigEvent.PERFECT_ONE:      _column = 1; _row = 3; break;
            case bigEvent.ENDURANCE_BALL:   _column = 1; _row = 4; break;
            case bigEvent.SECOND_CUT:       _column = 1; _row = 5; break;
            case bigEvent.FIRST_ROUND:      _column = 1; _row = 6; break;
            case bigEvent.THIRD_DAY:        _column = 1; _row = 7; break;

            case bigEvent.BALLOON_TIME:     _column = 2; _row = 0; break;
            case bigEvent.HOW_TO_PLAY:      _column = 2; _row = 1; break;
            case bigEvent.CELEBRATION:      _column = 2; _row = 2; break;
            case bigEvent.UNLOCKER:         _column = 2; _row = 3; break;
            case bigEvent.FLY_FAST:         _column = 2; _row = 4; break;
            case bigEvent.FOURTH_DIMENSION: _column = 2; _row = 5; break;
            case bigEvent.STAR_COMMAND:     _column = 2; _row = 6; break;
            case bigEvent.FIFTH_ELEMENT:    _column = 1; _row = 0; break;
            case bigEvent.SIXSTH_SENSE:     _column = 2; _row = 7; break;

            case bigEvent.FROSTY_FROST:     _column = 3; _row = 0; break;
            case bigEvent.SLIPPERY_FLOOR:   _column = 3; _row = 1; break;
            case bigEvent.FREEZE_BREEZE:    _column = 3; _row = 2; break;
            case bigEvent.EXTERMINATOR:     _column = 3; _row = 3; break;
            case bigEvent.GOLDEN_BUG:       _column = 3; _row = 4; break;
            case bigEvent.GLASS_REPAIRER:   _column = 3; _row = 7; break;
            case bigEvent.DODGE_BALL:       _column = 3; _row = 5; break;
            case bigEvent.SPEEDRUN:         _column = 3; _row = 6; break;

            default:                        _column = 1; _row = 1; break;
        }

        // Each cell is 0.125 wide. For example, FLY_FAST (column 2, row 4) gives an x of 0.5, with
        // y 0.375 for the background and 0.25 for the icon.
        float _uvX = _row * 0.125f;
        float _uvY = 0.875f - _column * 0.25f - ((!back)? 0.125f : 0f);

        _obj.transform.renderer.material.mainTextureOffset = new Vector2(_uvX, _uvY);

        if (back)
        {
            _obj.name = "bg";
        }
        else
        { 
            _obj.name = "icon";
        }

        return _obj;
    }
    
	//==============================
	// TOUCH
	//==============================
    public void TouchBegin(string _rayName, Vector2 _pos)
    {
        if (_rayName == null)
        {
            m_MoveBeginPosInScreen_y = _pos.y;
            m_MoveBeginPosInWorld_y = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(_pos.x, _pos.y, 0)).y;
            m_TouchOverTime = Time.time;
            m_ScreenShiftIsEnd = false;
            for (int i = 0; i < m_ScreenShiftArray.Length; ++i) { m_ScreenShiftArray[i] = 0; }
        }
        else
        {
            m_MoveBeginPosInScreen_y = -1f;
        }
    }

    /// <summary>
    /// Only a positive begin position counts as an active drag.
    /// </summary>
    public void TouchMove(string _rayName, Vector2 _pos)
    {
        if (m_MoveBeginPosInScreen_y > 0)
        {
            m_TouchOverTime = Time.time;

            Vector3 _screenPos = m_MainButtonLayer.transform.position;
            Vector3 _newScreenPos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(_pos.x, _pos.y, 0));
            // Positive when the finger moves down in world space; the layer then moves down with
            // it.
            float _move = m_MoveBeginPosInWorld_y - _newScreenPos.y;
            m_MoveBeginPosInWorld_y = _newScreenPos.y;
            m_MoveBeginPosInScreen_y = _pos.y;


            //move screen
            float _koeff = 1f;
            // Past either scroll limit, the layer follows at 30% of the finger's speed.
            if (_screenPos.y > m_ButtonLayerBottomY || _screenPos.y < m_ButtonLayerTopY)
            {
                _koeff *= 0.3f;
            }


            _screenPos.y -= _move * _koeff;
            float _resultMove = 0f;
            // Sums the three newest earlier steps while shifting them back, dropping the oldest.
            // Adding the new step and dividing by 4 gives the inertia. For example, steps of 0.2,
            // 0.2, 0.1 and 0.1 give 0.15.
            for (int i = m_ScreenShiftArray.Length - 1; i > 0; --i)
            {
                _resultMove += m_ScreenShiftArray[i - 1];
                m_ScreenShiftArray[i] = m_ScreenShiftArray[i - 1];
            }
            m_ScreenShiftArray[0] = _move * _koeff;
            _resultMove += m_ScreenShiftArray[0];
            m_MoveInertia = _resultMove / (float)m_ScreenShiftArray.Length;


            // Hard stop at one row height past either limit.
            if (_screenPos.y > (m_ButtonLayerBottomY + m_ButtonLayerMaxOversize))
            {
                _screenPos.y = m_ButtonLayerBottomY + m_ButtonLayerMaxOversize;
            }
            else if (_screenPos.y < (m_ButtonLayerTopY - m_ButtonLayerMaxOversize))
            {
                _screenPos.y = m_ButtonLayerTopY - m_ButtonLayerMaxOversize;
            }


            m_MainButtonLayer.transform.position = _screenPos;             
        }
    }

   //------------------------
   public void TouchEnd(string _rayName, Vector2 _pos)
    {   
        // The close button returns early and so skips resetting m_TouchOverTime below.
        if (_rayName != null)
        {
            switch (_rayName)
            {

                case "close_ach":
               
                    InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.AchievementsReturn);
                    // Makes the level-selection menu visible again before Close switches touch
                    // handling back to it.
                    InfoManager.GetInstance().SetVisibility(LevelSelectionManager.GetInstance().m_GUIMenu.transform, true);
                    Close();
                    PopupManager.playCancelSound();
                    return;

            }
        }
        else
        {
            // Ending an active drag starts the inertia glide in Update.
            if (m_MoveBeginPosInScreen_y > 0)
            {
                m_ScreenShiftIsEnd = true;
            }
        }

        // Zeroing this lets Update's 0.1 s wait pass at once.
        m_TouchOverTime = 0f;
    }

    /// <summary>
    /// Saves progress, restores the level-selection menu and touch mode, then detaches and destroys
    /// the screen.
    /// </summary>
    private void Close()
    {
        Save();

        LevelSelectionManager.GetInstance().HideMenu(false, false);
        TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.LEVEL_SELECTION);

        m_Foreground.transform.parent = null;
        DestroyObject(m_Foreground); 
    }

	/// <summary>
	/// Runs only while the screen is open and after a drag has begun. The begin position stays
	/// positive after the finger lifts, so the glide and spring-back keep running. The 0.1 s wait
	/// means a held finger that stops moving also triggers the spring-back.
	/// </summary>
	public void Update()
    {
        if (m_Foreground == null)
        {
            return;
        }

        if (m_MoveBeginPosInScreen_y > 0f && Time.time > m_TouchOverTime + 0.1f)
        {
            Vector3 _screenPos = m_MainButtonLayer.transform.position;
            if (m_ScreenShiftIsEnd == true)
            {
                // Inertia shrinks by 20% per frame. For example, starting at 0.15 it falls below
                // 0.001 after 23 frames, which ends the glide.
                m_MoveInertia *= 0.8f;
                _screenPos.y -= m_MoveInertia;
                m_MainButtonLayer.transform.position = _screenPos;
                if (Mathf.Abs(m_MoveInertia) < 0.001f)
                {
                    m_ScreenShiftIsEnd = false;
                }
            }


            // Outside the limits, the layer springs back 0.5 units per frame without overshooting
            // the limit.
            if (_screenPos.y > m_ButtonLayerBottomY)
            {
                _screenPos.y -= 0.5f;
                if (_screenPos.y < m_ButtonLayerBottomY)
                {
                    _screenPos.y = m_ButtonLayerBottomY;
                }
                m_MainButtonLayer.transform.position = _screenPos;   
            }
            else if (_screenPos.y < m_ButtonLayerTopY)
            {
                _screenPos.y += 0.5f;
                if (_screenPos.y > m_ButtonLayerTopY)
                {
                    _screenPos.y = m_ButtonLayerTopY;
                }
                m_MainButtonLayer.transform.position = _screenPos;
            }
        }

    }


    /// <summary>
    /// Counts this episode's 15 levels with a perfect score, using integer division of the top
    /// score by 3. Only the difference above current progress is added, so progress becomes the
    /// larger of the two. For example, progress 4 and 6 perfect levels add 2.
    /// </summary>
    public void CheckForPerfectOneAch(int _episode)
    {
        achievement _item = m_Dictionary[Achievments.bigEvent.PERFECT_ONE];
        if (_item.m_Progres < _item.m_WinTarget)
        {
            int _perfectCount = 0;
            for (int i = _episode * 15; i < (_episode + 1) * 15; ++i)
            { 
                _perfectCount += (InfoManager.GetInstance().GetTopStarScore(i) / 3);    
            }

            if (_perfectCount > _item.m_Progres)
            {
                int _addValue = _perfectCount - (int)_item.m_Progres;
                AddPoints(bigEvent.PERFECT_ONE, _addValue, false);
            }
        }
    }

    /// <summary>
    /// Counts levels with any star score in the episode's 15 levels and raises that episode's
    /// achievement to the count, never lowering it. Episode 0 also feeds HOW_TO_PLAY and, when
    /// InfoManager's flag is set, SPEEDRUN. Episodes above 5 feed nothing here.
    /// </summary>
    public void CheckLevelsProgress(int _episode)
    {
        int _achCounter = 0;
        for (int i = _episode * 15; i < (_episode + 1) * 15; ++i)
        { 
            _achCounter += (InfoManager.GetInstance().GetTopStarScore(i) > 0) ? 1 : 0;
        }
        switch (_episode)
        { 
            case 0: 
                AddPoints(bigEvent.FIRST_ROUND, _achCounter, true);
                AddPoints(bigEvent.HOW_TO_PLAY, _achCounter, true);
                if (InfoManager.GetInstance().m_SpeedRun1_Achievment)
                {
                    AddPoints(bigEvent.SPEEDRUN, _achCounter, true);
                }
                break;
            case 1: AddPoints(bigEvent.SECOND_CUT, _achCounter, true); break;
            case 2: AddPoints(bigEvent.THIRD_DAY, _achCounter, true); break;
            case 3:
                AddPoints(bigEvent.FOURTH_DIMENSION, _achCounter, true);
                break;
            case 4:
                AddPoints(bigEvent.FIFTH_ELEMENT, _achCounter, true);
                break;
            case 5:
                AddPoints(bigEvent.SIXSTH_SENSE, _achCounter, true);
                break;
            
        }

        // Ball types in the currently loaded level: any impact ball completes FLY_FAST and any
        // puffer ball completes BALLOON_TIME, since both targets are 1.
        int _num = InfoManager.GetInstance().GetBallCount(Application.loadedLevelName, 1);
        for (int _x = 0; _x < _num; ++_x)
        {
            InfoManager.BallType _type = InfoManager.GetInstance().GetBallType(Application.loadedLevelName, _x);
            if (_type == InfoManager.BallType.TYPE_ImpactBall)
            {
                AddPoints(bigEvent.FLY_FAST, 1f, true);
            }
            else if (_type == InfoManager.BallType.TYPE_PufferBall)
            {
                AddPoints(bigEvent.BALLOON_TIME, 1f, true);
            }
        }

    }
}
