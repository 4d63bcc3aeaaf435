/*
 * Tracks a level's score during play and then runs the end-of-level result sequence. AddScore
 * turns counted events into points with the cost constants. It sets the target that
 * UpdateIngameScore counts the on-screen number up to, and feeds a pulse value that makes that
 * text swell and shrink. AddPopup adds floating numbers, which Update drifts upward, fades and
 * removes. FinishLevel starts a state machine that Update advances one step per frame through
 * UpdateReward: it builds the fail or result screen, stores results through CountRewards, clears
 * the scene, tallies aliens, balls, stars and blocks, then shows hints, popups and idle voice
 * lines until EndRewardGoToNextScreen ends it. Init must run before the first Update, because it
 * creates the popup list that Update walks.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour
{
    /// <summary>
    /// One floating score number: the text object, the time it was created and the value shown.
    /// Update uses the timestamp to fade the text and to remove it after one second.
    /// </summary>
    struct PopupScore
    {
        public GameObject m_Text;
        public float m_StartTimeStamp;
        public int m_Amount;

        /// <summary>
        /// Stamps the creation time with Time.time, so the fade in Update counts from this moment.
        /// </summary>
        public PopupScore(GameObject score, int amount)
        {
            m_StartTimeStamp = Time.time;
            m_Text = score;
            m_Amount = amount;
        }
    }


    /// <summary>
    /// Points per counted event. AddScore multiplies counts by these during play, and the result
    /// tally multiplies the final counts by them again for each bar. Example: 4 blocks give 4 × 25
    /// = 100 points.
    /// </summary>
    public const int BLOCK_COST = 25;
    public const int ALIEN_COST = 500;
    public const int STARS_COST = 5000;
    public const int BALLS_COST = 2500;

    /// <summary>
    /// Selects which tally AddScore updates. NONE adds the value as raw points with no tally.
    /// </summary>
    public enum counter
    {
        NONE = 0,
        ALIEN,
        BALLS,
        STARS,
        BLOCK
    }

    /// <summary>
    /// Seconds that the CLEAR_GUI step waits, measured from FinishLevel, before building the result
    /// screen. FinishLevel sets it.
    /// </summary>
    private float   m_BeginDelay;
    /// <summary>
    /// Created lazily by GetInstance on its own GameObject.
    /// </summary>
    static private ScoreManager m_Singleton = null;
    static private GameObject m_GameObject = null;

    //====

    private int m_Score;
    /// <summary>
    /// Value returned by SetTopStarScore in CountRewards. It is used for the earned stars and is
    /// passed to UpdateRewardScore during the tally.
    /// </summary>
    private int m_MaxScore;
    private int m_Blocks;
    private int m_Aliens;
    /// <summary>
    /// Incremented by BallWasShooted. GetNotUsedBalls subtracts it from the level's ball count.
    /// </summary>
    private int m_ShootedBalls;

    /// <summary>
    /// Stars collected. AddScore caps this at 3 because the result screen has three star slots.
    /// </summary>
    public int m_ShootedStars;
    /// <summary>
    /// Filled by CountRewards from GetNotUsedBalls, and zero until then. The balls bar of the tally
    /// multiplies it by BALLS_COST.
    /// </summary>
    public int m_NotUsedBalls;
    public int m_EarnedRewardStars;
    public int m_LevelHiscore;
    public int m_HiScoreDelta;
    /// <summary>
    /// Blocks destroyed since the last ball was fired. BallWasShooted reports it as an achievement
    /// value and resets it, and InitRes reports the final ball's count.
    /// </summary>
    public int m_DestroyedBlocksByOneBall;
    /// <summary>
    /// Created by Init. Update iterates it every frame.
    /// </summary>
    private List<PopupScore> m_PopupScore = null;
    /// <summary>
    /// Set by FinishLevel. It selects the fail path or the result path in the reward steps,
    /// InitRes, StartAnimation and CountRewards.
    /// </summary>
    private bool m_LevelFailed;

    //====

    enum RewardState
    {
        /// <summary>
        /// While NOT_STARTED, Update does not call UpdateReward, and FinishLevel moves the state to
        /// CLEAR_GUI. UpdateReward visits SHOW_POPUP before SHOW_ACHIEVEMENTS, unlike the
        /// declaration order. Once the state is CLICK_GOTONEXTSCREEN, UpdateReward leaves it
        /// unchanged.
        /// </summary>
        NOT_STARTED = 0,
        CLEAR_GUI,
        INIT_RES,
        CALLCULATE_AND_SAVE_DATA,
        CLEAR_SCENE,
        BEGIN_SHIELD,
        BEGIN_BUZZ_CUBES,
        UPDATE,
        CAST_ALIEN,
        SHOW_ACHIEVEMENTS,
        SHOW_POPUP,
        END_UPDATE,
        CLICK_GOTONEXTSCREEN,

    };

    /// <summary>
    /// Current step of the result sequence. It stays NOT_STARTED while the level is being played.
    /// </summary>
    private RewardState m_RewardState;

    enum ScoreUpdate
    {
        /// <summary>
        /// Bar currently being counted during the UPDATE step. The bars are visited as ALIENS,
        /// BALLS, STARS, BLOCKS, not in the declared order.
        /// </summary>
        BLOCKS = 0,
        ALIENS,
        STARS,
        BALLS,
    }

    //====

    private ScoreUpdate m_ScoreUpdateState;
    /// <summary>
    /// Set by CountRewards, so AddScore ignores any points arriving after the results are stored.
    /// Init clears it.
    /// </summary>
    private bool m_LevelEndStopScoreCount = false;
    /// <summary>
    /// Result screen, created by InitRes only for a cleared level.
    /// </summary>
    public GameObject m_ResultScreen = null;
    /// <summary>
    /// Back table of the result screen, which holds the tally bars and star slots. It is assigned
    /// only on the cleared-level path of InitRes.
    /// </summary>
    private Transform m_BackTable = null;
    private GameObject m_RewardAnimation = null;
    private RewardAnimation m_RewardAnimaClass = null;
    private GameObject m_FailScreen = null;
    private GameObject m_NotificationCaption = null;
    /// <summary>
    /// Lets CAST_ALIEN enable the result buttons only once. Init sets it.
    /// </summary>
    private bool m_show_buttons = false;
    private GameObject m_HintAlien = null;
    /// <summary>
    /// Time.time when the current reward step began. CLEAR_GUI and SHOW_ACHIEVEMENTS measure their
    /// delays from it.
    /// </summary>
    private float m_RewardNextAnimTime;
    /// <summary>
    /// Cleared by FinishLevel and restored by Init.
    /// </summary>
    public bool m_DoIngameSfx = true;
    /// <summary>
    /// When false, StartAnimation and UpdateReward jump straight to CLICK_GOTONEXTSCREEN and skip
    /// the animated tally.
    /// </summary>
    public bool m_DoRewardSfx = true;
    /// <summary>
    /// Set by ShowNewEpisodePopupAfterAnimationDone. SHOW_POPUP opens the popup once and clears the
    /// flag, and TouchBegin reads the flag to skip animations.
    /// </summary>
    private bool m_ShowNewEpisodePopup = false;
    /// <summary>
    /// Set by CountRewards when an achievement popup is pending. SHOW_ACHIEVEMENTS waits on it
    /// before moving on.
    /// </summary>
    private bool m_UnlockedAchievementPopup = false;


    

    // Use this for initialization
    void Start()
    {
       
    }

    /// <summary>
    /// Returns the shared instance. On the first call, or after the previous instance was
    /// destroyed, it creates a GameObject named "#ScoreManager" with this component; Unity's
    /// overloaded bool test treats a destroyed object as false.
    /// </summary>
    static public ScoreManager GetInstance()
    {
        if (!m_Singleton)
        {
            m_GameObject = new GameObject("#ScoreManager");
            m_Singleton = m_GameObject.AddComponent<ScoreManager>();
        }
        return (m_Singleton);
    }

    /// <summary>
    /// Resets all per-level counters and the reward state and creates the popup list. It builds the
    /// score title and, when the stored high score is above 10, the high-score caption and number,
    /// then positions them.
    /// </summary>
    public void Init()
    {
        m_Score = 0;
        m_Blocks = 0;
        m_Aliens = 0;
        m_ShootedStars = 0;
        m_ShootedBalls = 0;
        m_NotUsedBalls = 0;
        m_RewardState = RewardState.NOT_STARTED;
        m_RewardNextAnimTime = -1f;
        m_DestroyedBlocksByOneBall = 0;
        m_LevelEndStopScoreCount = false;
        m_LevelHiscore = 0;
        m_HiScoreDelta = 0;

        m_show_buttons = true;

        m_ShowNewEpisodePopup = false;

        m_UnlockedAchievementPopup = false;

        m_PopupScore = new List<PopupScore>();
        m_ScoreScale = 1;

        // Screens with fewer than 288000 pixels get a larger score scale. For example, 640 × 400 =
        // 256000 qualifies, while 800 × 480 = 384000 keeps scale 1. UpdateGuiPos recomputes
        // m_ScoreScale the same way.
        if (InfoManager.GetInstance().GetScreenWidth() *
            InfoManager.GetInstance().GetScreenHeight() < 288000f)
        {
            m_ScoreScale = 1.75f;
        }
     
        m_ScoreTitle = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.SCORE),
                            TextManager.TextSkin.F_White, TextManager.Align.ACenter);

        int hiscore = InfoManager.GetInstance().GetHighScore(Application.loadedLevelName);
        // With a stored high score of 10 or less, the high-score objects stay null and
        // UpdateGuiPos skips them.
        if (hiscore > 10)
        {
            m_HiScoreTitle = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.HI_SCORE),
                TextManager.TextSkin.F_White, TextManager.Align.ACenter);
            m_HiscoreText = TextManager.GetInstance().GetNumber(InfoManager.GetInstance().GetHighScore
                (Application.loadedLevelName), TextManager.TextSkin.F_White, 5);
        }
        UpdateGuiPos();

        m_DoIngameSfx = true;
        m_DoRewardSfx = true;
    }


    /// <summary>
    /// Adds points unless the results were already stored. For a typed counter, it raises that
    /// tally by _addition, converts it to points with the matching cost and adds to
    /// m_TargetScaleCounter, which drives the text pulse. Example: BLOCK with 3 adds 3 blocks, 75
    /// points and 75 to the pulse.
    /// </summary>
    public void AddScore(int _addition, counter _special = counter.NONE)
    {
        if (m_LevelEndStopScoreCount) return;

        switch (_special)
        {
            case (counter.BLOCK):
                m_Blocks += _addition;
                _addition *= BLOCK_COST;
                m_TargetScaleCounter += _addition;
                break;
            case (counter.ALIEN):
                m_Aliens += _addition;
                _addition *= ALIEN_COST;
                m_TargetScaleCounter += _addition;
                break;
            // The star tally is clamped to 3, while the points come from the full _addition, and
            // the pulse gets a fifth of them. Example: 1 star gives 5000 points and a pulse of
            // 1000.
            case (counter.STARS):
                m_ShootedStars += _addition;
                if (m_ShootedStars > 3)
                {
                    m_ShootedStars = 3;
                    Debug.Log("EXCEPTION!!! There is only 3 spaces for stars/cubes in result screen! ") ;
                }
                _addition *= STARS_COST;
                m_TargetScaleCounter += _addition/5;
                break;
            // Adds points, and half of them to the pulse, without changing any ball tally.
            // Example: 2 gives 5000 points and a pulse of 2500.
            case (counter.BALLS):
                _addition *= BALLS_COST;
                m_TargetScaleCounter += _addition/2;
                break;
            default:
                m_TargetScaleCounter += _addition;
                break;
        }

        // Whatever the counter, the running total and the display target both end at the new sum.
        ChangeScore(m_Score + _addition);
    }

    private void ChangeScore(int newScore)
    {
        // Setting m_TargetScore makes UpdateIngameScore count the displayed number up to it.
        m_TargetScore = m_Score = newScore;
    }

    public bool IsAllStarsDone()
    {
        return m_ShootedStars >= 3;
    }

    /// <summary>
    /// Counts a fired ball and reports how many blocks the previous ball destroyed as a demolition
    /// achievement value. It then resets that count for the new ball.
    /// </summary>
    public void BallWasShooted()
    {
        m_ShootedBalls++;
        InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.MO_DEMOLITION, m_DestroyedBlocksByOneBall, true);
        m_DestroyedBlocksByOneBall = 0;
    }

    /// <summary>
    /// Each frame it moves the popups, advances the result sequence once FinishLevel has started
    /// it, and then updates the in-game score display.
    /// </summary>
    void Update()
    {
        for (int i = 0; i < m_PopupScore.Count; i++)
        {
            PopupScore ps = m_PopupScore[i];
            // ps is a copy of the struct, but m_Text is a reference, so the move changes the real
            // object.
            ps.m_Text.transform.position += Vector3.up * 0.02f;

            float delay = Time.time - m_PopupScore[i].m_StartTimeStamp;

            for (int j = 0; j < m_PopupScore[i].m_Text.transform.childCount; j++)
            {
                PopupScore psr = m_PopupScore[i];
                // Alpha starts at 1.5 and falls by 2 per second. It reaches 1 at 0.25 s and 0 at
                // 0.75 s, and the popup is removed after 1 s.
                psr.m_Text.transform.GetChild(j).renderer.material.color = new Color(1f, 1f, 1f, 1.5f - delay * 2);
            }
            if (delay > 1.0f)
            {
                Destroy(m_PopupScore[i].m_Text);
                // Decrementing i after RemoveAt makes the loop visit the element that shifted into
                // this index.
                m_PopupScore.RemoveAt(i--);
            }
        }

        if (m_RewardState != RewardState.NOT_STARTED)
        {
            UpdateReward();
        }

        UpdateIngameScore();
    }

    /// <summary>
    /// Runs one step of the result state machine per frame. It computes next_state from the current
    /// step and commits it at the end, and nothing advances while a popup owns the touch
    /// environment.
    /// </summary>
    void UpdateReward()
    {      
        if (TouchManager.GetInstance().m_Environment == TouchManager.Environment.POPUP)
        {
            return;
        }

        RewardState next_state = m_RewardState;

        switch (m_RewardState)
        {
            case RewardState.CLEAR_GUI:
                // Waits m_BeginDelay seconds after FinishLevel. For a cleared level this is the
                // time GUI_BallCounter returns for its remaining-ball popups; for a failed level
                // it is 0.15 s.
                if (m_RewardNextAnimTime + m_BeginDelay < Time.time)
                {
                    next_state = RewardState.INIT_RES;
                    m_RewardNextAnimTime = Time.time;
                }
                break;

            case RewardState.INIT_RES:
                // InitRes builds the screens hidden and obtains m_RewardAnimaClass, which the next
                // step's CountRewards call relies on.
                InitRes();
                next_state = RewardState.CALLCULATE_AND_SAVE_DATA;
                m_RewardNextAnimTime = Time.time;
                break;

            case RewardState.CALLCULATE_AND_SAVE_DATA:  
                if (m_RewardAnimaClass != null)
                {
                    // CountRewards stores the results. It returns 0 for a failed level and at
                    // least 1 for a cleared one.
                    m_RewardAnimaClass.SetStarsCount(CountRewards());
                }
                next_state = RewardState.CLEAR_SCENE;
                m_RewardNextAnimTime = Time.time;
                break;

            case RewardState.CLEAR_SCENE:
                // ClearGui removes the in-game HUD before the level objects are destroyed.
                ClearGui();
                TouchManager.GetInstance().LevelEndClear();
                next_state = RewardState.BEGIN_SHIELD;
                m_RewardNextAnimTime = Time.time;
                break;

          case RewardState.BEGIN_SHIELD:
                BuzzManager.GetInstance().SwitchBuzz(BuzzManager.BuzzType.BT_None);
                UndeadObjects.GetInstance().SetAndysScale(new Vector3(0.3f, 0.25f, 0.3f));
                CameraManager.GetInstance().Freeze(true);
                BallManager.GetInstance().DeleteAllBalls();
                CameraManager.GetInstance().camera.enabled = false;
                // StartAnimation may already set CLICK_GOTONEXTSCREEN when reward sounds are off.
                // The check at the end of this method keeps that state.
                ClearScene();
                StartAnimation();
                // Failed levels skip the score tally and go straight to the alien hint.
                if (!m_LevelFailed)
                {
                    next_state = RewardState.BEGIN_BUZZ_CUBES;
                }
                else
                {
                    next_state = RewardState.CAST_ALIEN;
                }
                m_RewardNextAnimTime = Time.time;
                break;

            case RewardState.BEGIN_BUZZ_CUBES:
                if (m_DoRewardSfx)
                {
                    SfxManager.GetInstance().Loop(SfxManager.Sounds.TS_ScoreCounter_1a, true);
                    SfxManager.GetInstance().Play(SfxManager.Sounds.TS_ScoreCounter_1a, 1f, 0.8f);
                }
                else
                {
                    // Without reward sounds the tally is skipped, and the break leaves the rest of
                    // this case unrun.
                    EndRewardGoToNextScreen();
                    break;
                }
                // The tally starts with aliens, adding count × cost as the animation's target.
                // Example: 3 aliens add 1500.
                m_RewardAnimaClass.StartBuzz();
                m_RewardAnimaClass.AddTargetScore(m_Aliens * ALIEN_COST);
                m_ScoreUpdateState = ScoreUpdate.ALIENS;
                ShowScorreDetailAlien();
                next_state = RewardState.UPDATE;
                m_RewardNextAnimTime = Time.time;
                break;

            case RewardState.UPDATE:
                // UpdateRewardScore returns true once the current bar has finished counting. Each
                // true adds the next bar's points as a new target and shows its detail row, in the
                // order aliens, unused balls, stars, blocks. After blocks, the counter sound
                // stops, the high-score label appears and CAST_ALIEN follows.
                if (m_RewardAnimaClass.UpdateRewardScore(m_BackTable, m_MaxScore))
                {
                    switch (m_ScoreUpdateState)
                    {
                        case ScoreUpdate.ALIENS:
                            m_RewardAnimaClass.AddTargetScore(m_NotUsedBalls * BALLS_COST);
                            m_ScoreUpdateState = ScoreUpdate.BALLS;
                            ShowScorreDetailBall();
                            break;

                        case ScoreUpdate.BALLS:
                            m_RewardAnimaClass.AddTargetScore(m_ShootedStars * STARS_COST);
                            m_ScoreUpdateState = ScoreUpdate.STARS;
                            ShowScoreDetailStars();
                            break;

                        case ScoreUpdate.STARS:
                            m_RewardAnimaClass.AddTargetScore(m_Blocks * BLOCK_COST);
                            m_ScoreUpdateState = ScoreUpdate.BLOCKS;
                            ShowScorreDetailBlocks();
                            break;

 
                        case ScoreUpdate.BLOCKS:
                            SfxManager.GetInstance().Stop(SfxManager.Sounds.TS_ScoreCounter_1a);
                            ShowNewHiScore();
                            next_state = RewardState.CAST_ALIEN;
                            m_RewardNextAnimTime = Time.time;
                            break;
                    }
                }
                break;


            case RewardState.CAST_ALIEN:
                // The menu, next and retry buttons are enabled once, and only for a cleared level.
                // The next button's caption animation is set to loop at three times normal speed.
                if (m_show_buttons && !m_LevelFailed)
                {
                    Active(m_ResultScreen.transform.FindChild("buttonMenu_envelope").gameObject, true);
                    Active(m_ResultScreen.transform.FindChild("buttonNext_envelope").gameObject, true);
                    m_ResultScreen.transform.FindChild("buttonNext_envelope").animation["gui_captionsshow"].wrapMode = WrapMode.Loop;
                    m_ResultScreen.transform.FindChild("buttonNext_envelope").animation["gui_captionsshow"].speed = 3f;
                    Active(m_ResultScreen.transform.FindChild("buttonPrev_envelope").gameObject, true);
                    m_show_buttons = false;
                }

                // InitRes froze this caption animation at speed 0; setting speed 1 lets it play.
                m_HintAlien.transform.GetChild(0).animation["gui_captionsshow"].speed = 1f;
                m_RewardAnimaClass.setHintDeltaTime(0.65f);

                if (m_DoRewardSfx)
                {
                    SfxManager.GetInstance().Play(SfxManager.Sounds.TS_AlienHint_1a, 1f, 0.8f);
                }
                next_state = RewardState.SHOW_POPUP;
                m_RewardNextAnimTime = Time.time;
                m_RewardAnimaClass.UpdateAlienHintAndAchievementShow();
                break;

            case RewardState.SHOW_POPUP:
                // The new-episode popup is opened only once. The step then advances only while
                // touch is in REWARD_SCREEN, and the check at the top of UpdateReward holds the
                // sequence while the popup environment is active.
                if (m_ShowNewEpisodePopup)
                {
                    m_ShowNewEpisodePopup = false;
                    PopupManager.GetInstance().CreateOkPopup(StringConst.STR_KEY.NEW_EPISODE_UNLOCKED);
                }
                if (TouchManager.GetInstance().m_Environment == TouchManager.Environment.REWARD_SCREEN)
                {
                    next_state = RewardState.SHOW_ACHIEVEMENTS;
                    m_RewardNextAnimTime = Time.time;
                }
                break;

            case RewardState.SHOW_ACHIEVEMENTS:
                m_RewardAnimaClass.UpdateAlienHintAndAchievementShow();
                // With an achievement popup pending, this step waits 1.1 s from its start, calls
                // CheckForNextAchPopup once and clears the flag. The following frame moves on to
                // END_UPDATE.
                if (m_UnlockedAchievementPopup)
                {
                    if (m_RewardNextAnimTime + 1.1f < Time.time)
                    {
                        m_RewardAnimaClass.CheckForNextAchPopup();
                        m_UnlockedAchievementPopup = false;
                    }
                }
                else
                {
                    next_state = RewardState.END_UPDATE;
                    m_RewardNextAnimTime = Time.time;
                }
                break;
            // Final idle step. No case moves the sequence out of it, so it repeats until
            // EndRewardGoToNextScreen is called.
            case RewardState.END_UPDATE:                
                if (m_RewardAnimaClass != null)
                {
                    m_RewardAnimaClass.UpdateAlienHintAndAchievementShow();
                }

                // While touch is in any environment other than REWARD_SCREEN, the next idle voice
                // is pushed 5.5 s ahead. Once back on the reward screen, a voice plays after that
                // time passes.
                if (TouchManager.GetInstance().m_Environment != TouchManager.Environment.REWARD_SCREEN)
                {
                    m_NextBuzzWaitVoiceTime = Time.time + 5f + 0.5f; // add tap delay
                }
                else if (m_NextBuzzWaitVoiceTime < Time.time)
                {
                    SfxManager.Sounds buzz_voice = SfxManager.Sounds.TS_Invalid;
                    // Random.value lies in [0, 1], so rand is normally 0–3. If it is exactly 1,
                    // rand becomes 4, no case matches, buzz_voice stays TS_Invalid and nothing
                    // plays.
                    int rand = (int)(Random.value * 4);
                    switch (rand)
                    {
                        case 0:
                            buzz_voice = SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_LetsSee_1a_en);
                            break;
                        case 1:
                            buzz_voice = SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_Where_1a_en);
                            break;
                        case 2:
                            buzz_voice = SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_Cough_1a_en);
                            break;
                        case 3:
                            buzz_voice = SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_Anyone_1a_en);
                            break;
                    }
                    if (buzz_voice != SfxManager.Sounds.TS_Invalid && m_DoRewardSfx)
                    {
                        SfxManager.GetInstance().Play(buzz_voice, 1f, 0.8f); 
                    }
                    // The next idle voice comes 10 s later: a 7 s wait plus 3 s for the line
                    // itself.
                    m_NextBuzzWaitVoiceTime = Time.time + 7f + 3f; // 3f - time to play voice line
                }

              break;
        }
        // With reward sounds off, every frame forces the final state. Otherwise next_state is
        // committed, unless this step already set CLICK_GOTONEXTSCREEN, which must not be
        // overwritten.
        if (!m_DoRewardSfx)
        {
            EndRewardGoToNextScreen();
        }
        else if(!IsRewardGoToNextScreen())
        {
            m_RewardState = next_state;
        }
    }

    /// <summary>
    /// Starts the result sequence only when it has not started; later calls are ignored until Init
    /// resets the state. A failure reported while AlienManager has no lives left (GetLeftLive at or
    /// below 0) is treated as a cleared level.
    /// </summary>
    public void FinishLevel(bool fail)
    {
        if (fail && AlienManager.GetInstance().GetLeftLive() <= 0)
        {
            fail = false;
        }

        if (m_RewardState == RewardState.NOT_STARTED)
        {
            m_DoIngameSfx = false;
            m_LevelFailed = fail;
            ActionGUIManager.GetInstance().EnableRunWithBuz(false);
            TouchManager.GetInstance().m_IngameTouch.CancelBuzzBall();
            TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.INGAME_ENDING);
            
           //create fail or result screen 
            if (m_LevelFailed)
            {
                m_RewardAnimation = Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/_GUI_REWARD/_RewardAnimation",
                 typeof(GameObject))) as GameObject;
            }
            else
            {
                m_RewardAnimation = Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/_GUI_REWARD/_RewardAnimation",
                    typeof(GameObject))) as GameObject;
            }
            // CLEAR_GUI measures m_BeginDelay from this moment.
            m_RewardNextAnimTime = Time.time;

            m_RewardState = RewardState.CLEAR_GUI;

           
            BuzzManager.GetInstance().SetState(BuzzManager.State.GAME_END_IDLE);
            
            // Hides the sling manager and the aiming, action-button and finger-dot objects
            // together with their children. Active ignores any object that Find does not return.
            Active(GameObject.Find("#SlingManagerObject"), false);
            Active(GameObject.Find("gui_aiming_radar(Clone)"), false);
            Active(GameObject.Find("GUI_actionbutton(Clone)"), false);
            Active(GameObject.Find("gui_fingerdot(Clone)"), false);

            // On failure the sounds are stopped and FinalTheme receives -1. On success the start
            // delay is the time returned for the remaining-ball popups.
            if (fail) //play sentence
            {
                m_BeginDelay = 0.15f;
                SfxManager.GetInstance().StopAllSfxInHandlingList();
                SfxManager.GetInstance().FinalTheme(-1);
            }
            else
            {
                m_BeginDelay = GUI_BallCounter.GetInstance().PopupScoreForRestBalls();
            }
        }
    }

    /// <summary>
    /// Removes the in-game HUD. Setting m_CurrentScore to 999999 keeps it at or above any target up
    /// to that value, so UpdateIngameScore stops recreating the destroyed score text. The pulse
    /// value of 1 drops to 0 on the next frame, since each frame subtracts at least 50.
    /// </summary>
    private void ClearGui()
    {
        ActionGUIManager.GetInstance().EndGUI();
        BuzzManager.GetInstance().gameObject.active = false;
        Destroy(m_ScoreText);
        Destroy(m_ScoreTitle);
        Destroy(m_HiScoreTitle);
        Destroy(m_HiscoreText);
        m_CurrentScore = 999999;
        m_TargetScaleCounter = 1f;
    }

    /// <summary>
    /// Destroys blocks, aliens, objects tagged VisualStatic and Block_DynWood, collectibles and
    /// bombs. For a collectible named IngameStar whose parent has the same name, the parent is
    /// destroyed so that the whole star goes.
    /// </summary>
    private void ClearScene()
    {
        BlockManager.GetInstance().DestroyAllBlocks();
        AlienManager.GetInstance().DestroyAllAliens();
        DestroyTag("VisualStatic");
        DestroyTag("Block_DynWood");


        foreach (GameObject star in GameObject.FindGameObjectsWithTag("Collectible"))
        {
            if ((star.name == "IngameStar") && 
                (star.transform.parent != null && star.transform.parent.name == "IngameStar"))
            {
                GameObject go = star.transform.parent.gameObject;
                Destroy(go);
            }
            else
            {
                Destroy(star);
            }
        }

        foreach (GameObject bomb in GameObject.FindGameObjectsWithTag("BombTag"))
        {
            // Bombs are ended through Bomb.Terminate rather than Destroy. Objects tagged BombTag
            // without a Bomb component are left in place.
            if (bomb.GetComponent<Bomb>())
            {
                bomb.GetComponent<Bomb>().Terminate();
            }
        }
    }

    /// <summary>
    /// Destroys the object that GameObject.Find returns for the name; it does nothing if none is
    /// found.
    /// </summary>
    void DestroyObj(string _name)
    {
        GameObject go = GameObject.Find(_name);
        if (go)
        {
            Destroy(go);
        }
    }

    /// <summary>
    /// Calls Destroy on every object carrying the tag; it does nothing when there are none.
    /// </summary>
    void DestroyTag(string _name)
    {
        foreach (GameObject g in GameObject.FindGameObjectsWithTag(_name))
        {
            Destroy(g);
        }
    }

    /// <summary>
    /// Builds the fail or result screen hidden and takes the RewardAnimation component from the
    /// object FinishLevel instantiated. It creates the alien hint with its caption animation
    /// frozen, switches touch to REWARD_SCREEN and stops the counter loop sound.
    /// </summary>
    void InitRes()
    {
        // Reports the last ball's destroyed-block count here, since BallWasShooted reports only
        // when another ball is fired.
        InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.MO_DEMOLITION, m_DestroyedBlocksByOneBall, true);

        if (m_LevelFailed)
        {
            m_FailScreen = Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/_GUI_REWARD/_FailScreen",
               typeof(GameObject))) as GameObject;

            // Both labels of the fail screen get the same localized texture.
            m_FailScreen.transform.Find("labelStage_envelope").GetChild(0).renderer.material.mainTexture =
                GetLocalizedTexture("gui_captions_stagefail");
            m_FailScreen.transform.Find("labelClear_envelope").GetChild(0).renderer.material.mainTexture =
                GetLocalizedTexture("gui_captions_stagefail");

            // When the current episode equals 5, the background material is replaced with
            // gui_menuback_g.
            if (InfoManager.GetInstance().m_CurrentEpisode == 5)
            {
                m_FailScreen.transform.Find("_background").renderer.material =
                      Resources.Load("Prefabs/Dynamic_Assets/Materials/gui_menuback_g", typeof(Material)) as Material;
            }

            Active(m_FailScreen, false);

            m_RewardAnimaClass = m_RewardAnimation.GetComponent<RewardAnimation>();
            m_HintAlien = m_RewardAnimaClass.InitAlienHint(false);
            m_HintAlien.transform.GetChild(0).animation["gui_captionsshow"].speed = 0f;
        }
        else
        {
            m_ResultScreen = Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/_GUI_REWARD/_RewardScreen_Nov12",
                typeof(GameObject))) as GameObject;

            if (InfoManager.GetInstance().m_CurrentEpisode == 5)
            {
                m_ResultScreen.transform.Find("_background").renderer.material =
                      Resources.Load("Prefabs/Dynamic_Assets/Materials/gui_menuback_g", typeof(Material)) as Material;
            }

            Active(m_ResultScreen, false);
            m_RewardAnimaClass = m_RewardAnimation.GetComponent<RewardAnimation>();

            m_ResultScreen.transform.Find("labelStage_envelope").GetChild(0).renderer.material.mainTexture =
                GetLocalizedTexture("gui_captions_stageclear");
            m_ResultScreen.transform.Find("labelClear_envelope").GetChild(0).renderer.material.mainTexture =
                GetLocalizedTexture("gui_captions_stageclear");

            // Only the cleared-level path calls Init on the animation class.
            m_RewardAnimaClass.Init();
            m_HintAlien = m_RewardAnimaClass.InitAlienHint(false);
            m_HintAlien.transform.GetChild(0).animation["gui_captionsshow"].speed = 0f;
            // m_BackTable is assigned only here. The tally steps and the high-score label
            // therefore need the cleared-level path to have run.
            m_BackTable = m_ResultScreen.transform.FindChild("back_envelope").transform.FindChild("caption_reward_backtable").transform;
        }
        TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.REWARD_SCREEN);

        SfxManager.GetInstance().Stop(SfxManager.Sounds.TS_ScoreCounter_1a);
    }

    /// <summary>
    /// Shows the screen InitRes built and places the button captions. When reward sounds are off,
    /// it ends the sequence instead.
    /// </summary>
    void StartAnimation()
    {
        if (!m_DoRewardSfx)
        {
            EndRewardGoToNextScreen();
            return;
        }

        if (m_LevelFailed)
        {
            m_RewardAnimaClass.StartBuzz();
            Active(m_FailScreen, true);
            GameObject btn = m_FailScreen.transform.FindChild("buttonPrev_envelope").gameObject;
            GameObject caption = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.BUTTON_RETRY),
                TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
            caption.transform.parent = btn.transform.FindChild("caption_reward_buttonretry").transform;
            caption.transform.localPosition = new Vector3(-0.007f, 0f, 0.01f);
            // The caption scale depends on the caption object's child count: 6 or fewer gives 0.2,
            // 10 or more gives 0.15, and 7–9 gives 0.17.
            if (caption.transform.GetChildCount() <= 6)
            {
                caption.transform.localScale = Vector3.one * 0.2f;
            }
            else if (caption.transform.GetChildCount() >= 10)
            {
                caption.transform.localScale = Vector3.one * 0.15f;
            }
            else
            {
                caption.transform.localScale = Vector3.one * 0.17f;
            }

            // On screens with an aspect ratio below 1.4, such as 4:3 ≈ 1.33, the back panel and
            // both labels move 0.1 units to the right.
            if (InfoManager.GetInstance().GetScreenAspectRatio() < 1.4f)
            {
                float s = 0.1f;
                Transform tr = m_FailScreen.transform.FindChild("back_envelope").transform;
                Vector3 v3 = tr.transform.localPosition;
                v3.x += s;             
                tr.transform.localPosition = v3;
                
                tr = m_FailScreen.transform.FindChild("labelClear_envelope").transform;
                v3 = tr.transform.localPosition;
                v3.x += s;
                tr.transform.localPosition = v3;

                tr = m_FailScreen.transform.FindChild("labelStage_envelope").transform;
                v3 = tr.transform.localPosition;
                v3.x += s;
                tr.transform.localPosition = v3;

                Debug.Log(" shift sield by: " + s + "; at:" + Time.time);
            }


            // Each child animation's speed is divided by m_InGameTimeScale. Example: a time scale
            // of 0.5 doubles the speed.
            for (int childI = 0; childI < m_FailScreen.transform.childCount; childI++)
            {
                if (m_FailScreen.transform.GetChild(childI).animation != null)
                {
                    m_FailScreen.transform.GetChild(childI).animation[m_FailScreen.transform.GetChild(childI).animation.clip.name].speed /= InfoManager.GetInstance().m_InGameTimeScale;
                }
            }

            m_NotificationCaption = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.RESULT_FAIL_R1),
                TextManager.TextSkin.F_Normal, TextManager.Align.ALeft);
            m_NotificationCaption.transform.localScale = new Vector3(1.8f, 1.9f, 1.9f);
            m_NotificationCaption.transform.parent = m_FailScreen.transform.FindChild("back_envelope").GetChild(0).transform;
            m_NotificationCaption.transform.localPosition = new Vector3(0.00366f, 0.283f, 0.01f);

            // Wraps the fail message to 73% of the back panel's half-width, centred.
            TextManager.GetInstance().Wrapper(m_NotificationCaption, m_FailScreen.transform.FindChild("back_envelope").GetChild(0).
                renderer.bounds.extents.x * 0.73f, TextManager.Align.ACenter, 0.8f);
        }
        else
        {
            Active(m_ResultScreen, true);
            GameObject btnm = m_ResultScreen.transform.FindChild("buttonPrev_envelope").gameObject;
            GameObject captionm = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.BUTTON_RETRY), 
                    TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
            captionm.transform.parent = btnm.transform.FindChild("caption_reward_buttonretry").transform;
            captionm.transform.localPosition = new Vector3(-0.008f, 0f, 0.01f);
            if (captionm.transform.GetChildCount() <= 6)
            {
                captionm.transform.localScale = Vector3.one * 0.2f;
            }
            else if (captionm.transform.GetChildCount() >= 10)
            {
                captionm.transform.localScale = new Vector3(0.15f, 0.185f, 0.17f);
            }
            else
            {
                captionm.transform.localScale = new Vector3(0.17f, 0.2f, 0.17f);
            }

            GameObject btnn = m_ResultScreen.transform.FindChild("buttonNext_envelope").gameObject;
            GameObject captionn = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.BUTTON_NEXT_STAGE), 
                    TextManager.TextSkin.F_Blue, TextManager.Align.ALeft);
            captionn.transform.parent = btnn.transform.FindChild("caption_reward_buttonnext").transform;
            captionn.transform.localPosition = new Vector3(0f, 0.016f, 0.01f);
            captionn.transform.localScale = new Vector3(0.165f, 0.185f, 1.7f);

            TextManager.GetInstance().Wrapper(captionn, btnn.transform.FindChild("caption_reward_buttonnext").renderer.bounds.extents.x * 0.7f, TextManager.Align.ACenter, 0.75f);


            // The buttons, star slots and four bars start hidden. The tally steps and CAST_ALIEN
            // reveal them later.
            Active(m_ResultScreen.transform.FindChild("buttonMenu_envelope").gameObject, false);
            Active(btnm, false);
            Active(btnn, false);                        
            Active(m_BackTable.FindChild("Star_A").gameObject, false);
            Active(m_BackTable.FindChild("Star_B").gameObject, false);
            Active(m_BackTable.FindChild("Star_C").gameObject, false);

            m_BackTable.FindChild("caption_reward_backtable_barbonus").gameObject.active = false;
            m_BackTable.FindChild("caption_reward_backtable_baraliens").gameObject.active = false;
            m_BackTable.FindChild("caption_reward_backtable_barballs").gameObject.active = false;
            m_BackTable.FindChild("caption_reward_backtable_barcubes").gameObject.active = false;

            for (int childI = 0; childI < m_ResultScreen.transform.childCount; childI++)
            {
                if (m_ResultScreen.transform.GetChild(childI).animation != null)
                {
                    m_ResultScreen.transform.GetChild(childI).animation[m_ResultScreen.transform.GetChild(childI).animation.clip.name].speed /= InfoManager.GetInstance().m_InGameTimeScale;
                }
            }

      
           
        }
    }
    /// <summary>
    /// The level's ball count from InfoManager minus the balls fired. Example: 5 − 3 = 2.
    /// </summary>
    public int GetNotUsedBalls()
    {
        return InfoManager.GetInstance().GetBallCount(Application.loadedLevelName, 1) - m_ShootedBalls;
    }

    /// <summary>
    /// Loads "Prefabs/Game_Logic/GUI/_LOCALIZED/&lt;name&gt;_&lt;lang&gt;" as a Texture2D, where
    /// &lt;lang&gt; is the identifier of the current language.
    /// </summary>
    Texture2D GetLocalizedTexture(string _name)
    {
        string L = TextsFile.GetLangIdentifier(TextsFile.GetCurrentLang());
        return (Texture2D)Resources.Load("Prefabs/Game_Logic/GUI/_LOCALIZED/" + _name + "_" + L, typeof(Texture2D));
    }

    /// <summary>
    /// On failure it marks the level failed, logs an analytics event with the unused-ball count and
    /// returns 0. On success it stores the unused balls, stops AddScore and saves the top score to
    /// get the earned stars. It then reports achievements and analytics, flags any achievement
    /// popup, starts the final theme and returns the stars.
    /// </summary>
    int CountRewards()
    {
        if (m_LevelFailed)
        {
            InfoManager.GetInstance().SetCurrentLevelFailed(true);

            AnalyticsInterface.LogAnalyticsEventWithContext("game_action",
                "context,stage,action,fail,type,fail,message," + GetNotUsedBalls() + ",level," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName));

            return 0;
        }

        InfoManager.GetInstance().SetCurrentLevelFailed(false);
        m_NotUsedBalls = GetNotUsedBalls();
        m_LevelEndStopScoreCount = true;


        // SetTopStarScore's return value is kept as m_MaxScore. It serves both for the earned
        // stars here and as the limit passed to the tally animation.
        m_MaxScore = InfoManager.GetInstance().SetTopStarScore(Application.loadedLevelName, m_Score, m_Aliens);
        m_EarnedRewardStars = InfoManager.GetInstance().GetEarnedStars(m_Score, m_MaxScore, m_Aliens);

        InfoManager.GetInstance().AddAchievementValue(Achievments.bigEvent.GOLDEN_BUG, m_Score);


        AnalyticsInterface.LogAnalyticsEventWithContext("game_action",
            "context,stage,action,collect,type,collectible_name,message," + m_ShootedStars + ",level," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName));

        AnalyticsInterface.LogAnalyticsEventWithContext("game_action",
            "context,stage,action,success,type,stars,message," + m_EarnedRewardStars + ",level," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName));

        if (InfoManager.GetInstance().GetAchievmentsManager().IsNeedToShowPopup())
        {
            TouchManager.GetInstance().SkipTouchEndToShowPopup(true);
            m_UnlockedAchievementPopup = true;
        }
        else
        {
            m_UnlockedAchievementPopup = false;
        }
        

        SfxManager.GetInstance().StopAllSfxInHandlingList();
        SfxManager.GetInstance().FinalTheme(m_EarnedRewardStars);

        // At least one star is shown on success. Example: 0 earned stars gives 1.
        return Mathf.Max(1, m_EarnedRewardStars);
    }

    /// <summary>
    /// Sets the active flag on the object and all its descendants, children before the parent. A
    /// null object does nothing.
    /// </summary>
    void Active(GameObject _obj, bool _show)
    {
        if (_obj == null) return;

        for (int i = 0; i < _obj.transform.childCount; i++)
        {
            Active(_obj.transform.GetChild(i).gameObject, _show);
        }
        _obj.active = _show;
    }

    /// <summary>
    /// Same recursion as Active, starting from a Transform.
    /// </summary>
    void ActiveTransform(Transform _tra, bool _show)
    {
        if (_tra == null) return;
        for (int i = 0; i < _tra.childCount; i++)
        {
            ActiveTransform(_tra.GetChild(i), _show);
        }
        _tra.gameObject.active = _show;
    }

    /// <summary>
    /// Stores the previous high score and its delta. ShowNewHiScore reads m_LevelHiscore to pick
    /// its caption.
    /// </summary>
    public void OldHiScore(int _score, int _delta)
    {
        m_LevelHiscore = _score;
        m_HiScoreDelta = _delta;
    }

    /// <summary>
    /// Adds the label only once, checking for an existing child named LabelNewHiScore. A
    /// m_LevelHiscore of 0 shows the new-high-score text; any other value shows the HISCORE text
    /// followed by that value. Captions with more than 14 children are scaled to 0.13 instead of
    /// 0.15.
    /// </summary>
    void ShowNewHiScore()
    {
        if (m_ResultScreen == null) return;

        if (m_BackTable.FindChild("LabelNewHiScore") == null)
        {
            GameObject newHiScore;
            if (m_LevelHiscore == 0)
            {
                newHiScore = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.NEW_HI_SCORE),
                    TextManager.TextSkin.F_White, TextManager.Align.ACenter);
            }
            else
            {
                newHiScore = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.HISCORE) + 
                    " " + m_LevelHiscore, TextManager.TextSkin.F_White, TextManager.Align.ACenter);
            }

            newHiScore.transform.parent = m_BackTable;
            newHiScore.name = "LabelNewHiScore";
            if (newHiScore.transform.childCount > 14)
            {
                newHiScore.transform.localScale = Vector3.one * 0.13f;
            }
            else
            {
                newHiScore.transform.localScale = Vector3.one * 0.15f;
            }
            newHiScore.transform.localPosition = new Vector3(0f, 0.19f, 0.01f);
        }
    }

    /// <summary>
    /// Shows the bonus bar with the star count and "X" at x 0.03, and STARS_COST at x -0.055.
    /// </summary>
    void ShowScoreDetailStars()
    {
        m_BackTable.FindChild("caption_reward_backtable_barbonus").gameObject.active = true;

        GameObject scoreS = TextManager.GetInstance().GetWord("" + m_ShootedStars
            + "X", TextManager.TextSkin.F_White, TextManager.Align.ALeft);
        scoreS.transform.parent = m_BackTable.FindChild("caption_reward_backtable_barbonus").transform;
        scoreS.name = "ScoreDetail_Stars_score";
        scoreS.transform.localScale = Vector3.one * 0.1f;
        scoreS.transform.localPosition = new Vector3(0.03f, 0f, 0.01f);

        GameObject costS = TextManager.GetInstance().GetWord(""
             + STARS_COST, TextManager.TextSkin.F_Normal, TextManager.Align.ARight);
        costS.transform.parent = m_BackTable.FindChild("caption_reward_backtable_barbonus").transform;
        costS.name = "ScoreDetail_Stars_cost";
        costS.transform.localScale = Vector3.one * 0.1f;
        costS.transform.localPosition = new Vector3(-0.055f, 0f, 0.01f);
    }

    /// <summary>
    /// Shows the aliens bar with the alien count and "X", and ALIEN_COST on the other side.
    /// </summary>
    void ShowScorreDetailAlien()
    {
        m_BackTable.FindChild("caption_reward_backtable_baraliens").gameObject.active = true;

        GameObject scoreA = TextManager.GetInstance().GetWord(m_Aliens + "X",
            TextManager.TextSkin.F_White, TextManager.Align.ALeft);
        scoreA.transform.parent = m_BackTable.FindChild("caption_reward_backtable_baraliens").transform;
        scoreA.name = "ScoreDetail_Alien_score";
        scoreA.transform.localScale = Vector3.one * 0.1f;
        scoreA.transform.localPosition = new Vector3(0.03f, 0f, 0.01f);

        GameObject costA = TextManager.GetInstance().GetWord(""
         + ALIEN_COST, TextManager.TextSkin.F_Normal, TextManager.Align.ARight);
        costA.transform.parent = m_BackTable.FindChild("caption_reward_backtable_baraliens").transform;
        costA.name = "ScoreDetail_Alien_cost";
        costA.transform.localScale = Vector3.one * 0.1f;
        costA.transform.localPosition = new Vector3(-0.055f, 0f, 0.01f);
    }

    /// <summary>
    /// Shows the balls bar with the unused-ball count and "X", and BALLS_COST on the other side.
    /// </summary>
    void ShowScorreDetailBall()
    {       
        m_BackTable.FindChild("caption_reward_backtable_barballs").gameObject.active = true;

        GameObject scoreB = TextManager.GetInstance().GetWord("" + m_NotUsedBalls + "X",
            TextManager.TextSkin.F_White, TextManager.Align.ALeft);
        scoreB.transform.parent = m_BackTable.FindChild("caption_reward_backtable_barballs").transform;
        scoreB.name = "ScoreDetail_Balls_score";
        scoreB.transform.localScale = Vector3.one * 0.1f;
        scoreB.transform.localPosition = new Vector3(0.03f, 0f, 0.01f);

        GameObject costB = TextManager.GetInstance().GetWord(""
         + BALLS_COST, TextManager.TextSkin.F_Normal, TextManager.Align.ARight);
        costB.transform.parent = m_BackTable.FindChild("caption_reward_backtable_barballs").transform;
        costB.name = "ScoreDetail_Balls_cost";
        costB.transform.localScale = Vector3.one * 0.1f;
        costB.transform.localPosition = new Vector3(-0.055f, 0f, 0.01f);
    }

    /// <summary>
    /// Shows the cubes bar with the block count and "X", and BLOCK_COST on the other side.
    /// </summary>
    void ShowScorreDetailBlocks()
    {             
        m_BackTable.FindChild("caption_reward_backtable_barcubes").gameObject.active = true;

        GameObject scoreC = TextManager.GetInstance().GetWord(m_Blocks + "X",
            TextManager.TextSkin.F_White, TextManager.Align.ALeft);
        scoreC.transform.parent = m_BackTable.FindChild("caption_reward_backtable_barcubes").transform;
        scoreC.name = "ScoreDetail_Blocks_score";
        scoreC.transform.localScale = Vector3.one * 0.1f;
        scoreC.transform.localPosition = new Vector3(0.03f, 0f, 0.01f);

        GameObject costC = TextManager.GetInstance().GetWord(""
         + BLOCK_COST, TextManager.TextSkin.F_Normal, TextManager.Align.ARight);
        costC.transform.parent = m_BackTable.FindChild("caption_reward_backtable_barcubes").transform;
        costC.name = "ScoreDetail_Blocks_cost";
        costC.transform.localScale = Vector3.one * 0.1f;
        costC.transform.localPosition = new Vector3(-0.055f, 0f, 0.01f);
    }

    /// <summary>
    /// Queues the new-episode popup for the SHOW_POPUP step and asks TouchManager to skip the touch
    /// end so the popup can show.
    /// </summary>
    public void ShowNewEpisodePopupAfterAnimationDone()
    {
        m_ShowNewEpisodePopup = true;
        TouchManager.GetInstance().SkipTouchEndToShowPopup(true);
    }

    /// <summary>
    /// Forwards the touch to the animation class. While the new-episode popup is pending, it resets
    /// m_RewardNextAnimTime to 0, skips the animations and returns true; otherwise it returns
    /// false.
    /// </summary>
    public bool TouchBegin(Vector3 position)
    {
        
        m_RewardAnimaClass.TouchBegin(position);
        if (m_ShowNewEpisodePopup)
        {
             m_RewardNextAnimTime = 0f;
             m_RewardAnimaClass.SkipAnimations();

             Debug.Log(" SKIP REWARD ANIM. At: " + Time.time);

             return true;
        }
        return false;

    }

    /// <summary>
    /// Creates a floating number at the point where pos appears on the main camera, mapped into the
    /// GUI camera's world space. Its scale grows with the value; for example, 1000 gives 1.01. Any
    /// exception is logged and no popup is added.
    /// </summary>
    public void AddPopup(int val, Vector3 pos)
    {
        try
        {
            GameObject score = TextManager.GetInstance().GetWord("" + val, TextManager.TextSkin.F_White, TextManager.Align.ACenter, 
                Resources.Load("Prefabs/Game_Logic/Materials/gui_alphabetAlphaBig", typeof(Material)) as Material);
            score.transform.localScale = Vector3.one * (1f + 0.00001f * val);
            score.transform.position = ActionGUIManager.GetInstance().camera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(pos));
            m_PopupScore.Add(new PopupScore(score, val));
        }
        catch
        {
            Debug.Log("E! ScoreManager.AddPopup(" + val + "); exception ex; at:" + Time.time);
        }
    }

    /// <summary>
    /// Empties the list, so Update stops moving, fading and destroying the popups that were in it.
    /// </summary>
    private void DeleteAllPopups()
    {
        m_PopupScore.Clear();
    }

    /// <summary>
    /// Display state for the score counter. Starting m_CurrentScore at -1 makes the first frame
    /// with a target redraw the text.
    /// </summary>
    int m_CurrentScore = -1;
    int m_TargetScore = 0;
    float m_ScoreScale = 1f;
    GameObject m_ScoreText = null;
    GameObject m_ScoreTitle = null;
    GameObject m_HiScoreTitle = null;
    GameObject m_HiscoreText = null;
    /// <summary>
    /// Pulse value added by AddScore and drained each frame by UpdateIngameScore.
    /// </summary>
    float m_TargetScaleCounter = 0f;
    float m_CurentScaleCounter = 0f;
    /// <summary>
    /// m_AproxScale multiplies the score text size. m_AproxMaxScale caps it, creeps up while the
    /// cap is reached and resets once the scale falls below 1.4.
    /// </summary>
    float m_AproxScale = 1f;
    float m_AproxMaxScale = 1.75f;

    /// <summary>
    /// Does nothing once the displayed number has reached the target and no pulse remains.
    /// Otherwise it steps the number up by 380 per frame, clamped to the target, and redraws it
    /// zero-padded to five digits. Example: 1240 becomes "01240".
    /// </summary>
    void UpdateIngameScore()
    {
        if ((m_CurrentScore >= m_TargetScore) && (m_TargetScaleCounter == 0f)) return;

        if (m_CurrentScore < m_TargetScore)
        {
            m_CurrentScore += 380;

            if (m_CurrentScore >= m_TargetScore)
            {
                m_CurrentScore = m_TargetScore;
            }

            Destroy(m_ScoreText);
            string str = m_CurrentScore.ToString();
            for (int i = str.Length; i < 5; i++)
            {
                str = "0" + str;
            }
            m_ScoreText = TextManager.GetInstance().GetWord(str, TextManager.TextSkin.F_White, TextManager.Align.ACenter);
            Vector3 posS = GetGuiIngameScorePos();
            m_ScoreText.transform.localPosition = posS;
        }

        if (m_TargetScaleCounter > 0f)
        {
            if (m_CurentScaleCounter < m_TargetScaleCounter)
            {
                // The current pulse grows by half the target, while the target drains by the
                // larger of a fifth or 50. Example: a target of 500 gives current 250 and target
                // 400, then current 450 clamped to the new target 320.
                m_CurentScaleCounter += m_TargetScaleCounter / 2;
            }
            float sScounter = m_TargetScaleCounter / 5;
            m_TargetScaleCounter -= sScounter > 50 ? sScounter : 50;
            if (m_TargetScaleCounter < 0) m_TargetScaleCounter = 0;
            if (m_CurentScaleCounter > m_TargetScaleCounter) m_CurentScaleCounter = 
                m_TargetScaleCounter;

            m_AproxScale = 1f + m_CurentScaleCounter*0.00035f;
            // Above the cap, the scale is held at the cap and the cap rises 0.01 per frame. Once
            // the scale drops below 1.4, the cap returns to 1.75.
            if (m_AproxScale > m_AproxMaxScale)
            {
                m_AproxScale = m_AproxMaxScale;            
                m_AproxMaxScale += 0.01f;
            }
            else if (m_AproxScale < 1.4)
            {
                m_AproxMaxScale = 1.75f;
            }
        }

        if (m_ScoreText != null)
        {
            // Final text size is 2.8 × m_AproxScale; for example, a pulse of 1000 gives 2.8 × 1.35
            // = 3.78.
            m_ScoreText.transform.localScale = Vector3.one * 2.8f * m_AproxScale;
        }
    }

    /// <summary>
    /// The position is relative to the score title. On small screens (scale 1.75) it moves a
    /// further 0.075 down and 0.0525 right.
    /// </summary>
    public Vector3 GetGuiIngameScorePos()
    {
        return (m_ScoreTitle.transform.position + Vector3.down * 0.33f + Vector3.down * (m_ScoreScale - 1f) * 0.1f + 
            Vector3.back * 0.01f + Vector3.right * (m_ScoreScale - 1f) * 0.07f);
    }

    /// <summary>
    /// Anchors the score title at the screen's left edge, 98% of the height up as mapped by the
    /// orthographic camera, then 2.5 units right. The high-score caption goes 4.4 units right,
    /// shifted further with the screen scale, and its number sits below and to the left of the
    /// caption.
    /// </summary>
    public void UpdateGuiPos()
    {
        m_ScoreScale = 1f;
        Vector3 pos = Vector3.zero;

        if (m_ScoreTitle)
        {
            if (InfoManager.GetInstance().GetScreenWidth() * InfoManager.GetInstance().GetScreenHeight() < 288000f)
            {
                m_ScoreScale = 1.75f;
            }

            pos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(0f,
            InfoManager.GetInstance().GetScreenHeight() * 0.98f, 0f));

            m_ScoreTitle.transform.position = pos + Vector3.right * 2.5f;
        }

        if (m_HiScoreTitle && m_HiscoreText)
        {
            pos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(0f,
            InfoManager.GetInstance().GetScreenHeight() * 0.98f, 0f));

            m_HiScoreTitle.transform.position = pos + Vector3.right * 4.4f + Vector3.right *
                (m_ScoreScale - 1f) * 0.7f;

            m_HiScoreTitle.transform.localScale = Vector3.one * m_ScoreScale;


            pos = m_HiScoreTitle.transform.position + Vector3.down * 0.3f + Vector3.down * (m_ScoreScale - 1f) * 0.1f +
                Vector3.left * 0.6f + Vector3.left * (m_ScoreScale - 1f) * 0.15f;

            m_HiscoreText.transform.localPosition = pos;
            m_HiscoreText.transform.localScale = Vector3.one * 2.1f;
        }

        if (m_ScoreText)
        {
            m_ScoreText.transform.localPosition = GetGuiIngameScorePos();
        } 
    }

    /// <summary>
    /// Places the alien bubble and hint at fixed offsets from the world point of the screen's
    /// bottom-right corner, when those objects exist.
    /// </summary>
    public void UpdateRewardGuiPos()
    {
        Vector3 pos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(
            new Vector3(InfoManager.GetInstance().GetScreenWidth(), 0f, 0f));

        GameObject hintBoble = GameObject.Find("alien_bubble(Clone)");
        if (hintBoble)
        {
            Vector3 tmp = pos;
            tmp.x += 7.3f;
            tmp.y -= 4.3f;
            hintBoble.transform.position = tmp;
        }

        GameObject hint = GameObject.Find("alien_hint(Clone)");
        if (hint)
        {
            Vector3 tmp = pos;
            tmp.x += 6.2f;
            tmp.y -= 2.75f;
            hint.transform.position = tmp;
        }
    }

    /// <summary>
    /// Hides the result screen, fail screen, animation elements and hint, but leaves the result
    /// background visible.
    /// </summary>
    public void HideRewardScreen()
    {
        if (m_ResultScreen)
        {
            GUI_Effects.ActiveTransform(m_ResultScreen.transform, false);
            m_ResultScreen.transform.FindChild("_background").gameObject.active = true;
        }

        if (m_FailScreen)
        {
            GUI_Effects.ActiveTransform(m_FailScreen.transform, false);
        }

        if (m_RewardAnimaClass)
        {
            m_RewardAnimaClass.HideElements();
        }

        if (m_HintAlien)
        {
            GUI_Effects.ActiveTransform(m_HintAlien.transform, false);
        }

        BuzzManager.GetInstance().HideRewardScreenBuzz();
    }

    /// <summary>
    /// Sets the terminal state that UpdateReward no longer changes.
    /// </summary>
    public void EndRewardGoToNextScreen()
    {
        m_RewardState = RewardState.CLICK_GOTONEXTSCREEN;
    }

    public bool IsRewardGoToNextScreen()
    {
        return (m_RewardState == RewardState.CLICK_GOTONEXTSCREEN);
    }

    /// <summary>
    /// Starts at float.MaxValue, so no idle voice plays until StartCricketSounds, or END_UPDATE
    /// away from the reward screen, sets a real time.
    /// </summary>
    private float m_NextBuzzWaitVoiceTime = float.MaxValue;
    /// <summary>
    /// The first idle voice plays 15 s after this call, provided END_UPDATE is running with touch
    /// in REWARD_SCREEN.
    /// </summary>
    public void StartCricketSounds()
    {
        m_NextBuzzWaitVoiceTime = Time.time + 15f;
    }
}
