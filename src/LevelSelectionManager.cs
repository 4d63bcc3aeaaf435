/*
 * Runs the level-selection menu, which has three parts: an optional intro splash, a swipeable row
 * of episode pictures with a slider indicator and a title bar, and a per-episode grid of level
 * castles showing star counts. Update calls Init on every frame. Init does the one-time setup,
 * moves the state from MS_Invalid through the intro states, and then picks episode or level
 * selection; from then on it only returns. Touch callbacks are routed by m_MenuState. Episode
 * drags set the target m_ActualEpisodesPosition, and UpdateEpisodesPosition eases
 * m_RealEpisodesPosition toward it and places the GUI camera, the parallax layers and the bars
 * from that value. Level touches record a 1-based m_SelectedLevel, which is loaded when the touch
 * ends. Star counts come from InfoManager top scores, counted at no more than 3 per level, and are
 * drawn as "count" text objects under star-bar objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class LevelSelectionManager : MonoBehaviour
{
    public static int FIRST_LEVEL_INDEX = 0;

    /// <summary>
    /// Episode indices at or above COMING_SOON_EPISODE_ID - 1 (6) are treated as "coming soon" by
    /// LoadSelectedEpisode and LockUnlockEpisodes. SetAllStars counts COMING_SOON_EPISODE_ID - 1 =
    /// 6 playable episodes of 15 levels at 3 stars each, for a total of 270.
    /// </summary>
    public static int COMING_SOON_EPISODE_ID = 7;
    /// <summary>
    /// The STARS_TO_UNLOCK values are only shown as text on a locked episode's star bar by
    /// CountEpisodeStars. Whether an episode unlocks is decided by
    /// InfoManager.CheckIfUnlockEpisode.
    /// </summary>
    public static int STARS_TO_UNLOCK_EPISODE_2 = 30;  // EP2bounds = (31;60)
    public static int STARS_TO_UNLOCK_EPISODE_3 = 75;  // EP3bounds = (76;105)
    public static int STARS_TO_UNLOCK_EPISODE_4 = 120; // EP4bounds = (121;150)
    public static int STARS_TO_UNLOCK_EPISODE_5 = 165; // EP5bounds = (166;195)
    public static int STARS_TO_UNLOCK_EPISODE_6 = 210; // EP6bounds = (211;240)

    /// <summary>
    /// The declaration order matters: Init tests m_MenuState &lt;= MS_Intro, so MS_Invalid,
    /// MS_PreInit and MS_Intro must stay ahead of MS_Init.
    /// </summary>
    public enum MenuState
    {
        MS_Invalid = 0,
        MS_PreInit,
        MS_Intro,
        MS_Init,
        MS_EPISODE_SELECT,
        MS_LEVEL_SELECT
    };

    private struct SplineNode
    {
        public Transform m_Transform;
        public int m_Index;

        public SplineNode(Transform trans, int id)
        {
            m_Transform = trans;
            m_Index = id;
        }
    }

    /// <summary>
    /// m_ActualCameraPos and m_TargetCameraPos are both set to the scene camera's position in Init,
    /// and TouchEnded pushes the target further along their difference.
    /// </summary>
    private Vector3 m_ActualCameraPos;
    private Vector3 m_TargetCameraPos = Vector3.zero;
    private bool m_Iniatilazed;
    private Camera m_Camera;
    private Camera m_GUICamera;
    private Vector3 m_LLCorner;
    private Vector3 m_URCorner;
    private GameObject m_Buzz;
    private Vector3 m_TargetBuzzPos;
    private Vector3 m_ActualBuzzPos;
    private Vector3 m_InterpolatedBuzzPos;
    private float m_TargetBuzzAlpha;
    private float m_ActualBuzzAlpha;
    private int m_ActualBuzzIndex;
    private int m_TargetBuzzIndex;
    private int m_BuzzMoving;
    /// <summary>
    /// Holds the 1-based level number chosen in the grid (slot + episode * 15 + 1), or 0 when
    /// nothing is selected; LoadSelectedLevel loads this value.
    /// </summary>
    private int m_SelectedLevel;
    /// <summary>
    /// Set once a touch lands on a grid castle. While it is set, any later hit on a different
    /// castle clears the selection, so sliding the finger across castles cancels the choice until
    /// the touch ends.
    /// </summary>
    private Transform m_SelectedTransform;
    private int m_CurentWorldOffset;
    /// <summary>
    /// True while a press that began on the current episode picture can still open it; a horizontal
    /// drag of more than 50 pixels clears it.
    /// </summary>
    private bool m_SelectMode;
    /// <summary>
    /// Screen position where the current episode-select touch began; the drag distance is measured
    /// from here.
    /// </summary>
    private Vector3 m_CameraMagnetBegin;
    /// <summary>
    /// Target position at the start of the touch; UpdateEpisodesPosition also measures title-marker
    /// progress against it.
    /// </summary>
    private Vector3 m_EpisodesMagnetBegin;
    /// <summary>
    /// The gap between the displayed position and the target at touch start, so that a drag
    /// continues from what is on screen rather than from the target.
    /// </summary>
    private Vector3 m_EpisodesMagnetBeginOffset;
    /// <summary>
    /// Horizontal finger travel in pixels since the touch began; positive means the finger moved
    /// right.
    /// </summary>
    private float m_EpisodesMagnetUpdate;
    /// <summary>
    /// Multiplies the per-frame easing in UpdateEpisodesPosition. At 60 fps, 1 closes the whole gap
    /// in one frame and 0.15 closes 15% of it.
    /// </summary>
    private float m_EpisodesMagnetAttenuationSpeed = 1f;
    /// <summary>
    /// The target that the displayed episode position eases toward; the touch handlers and the page
    /// snapping write to it.
    /// </summary>
    private Vector3 m_ActualEpisodesPosition;
    /// <summary>
    /// The position actually shown: the GUI camera is placed here every frame, and it moves toward
    /// m_ActualEpisodesPosition.
    /// </summary>
    private Vector3 m_RealEpisodesPosition;
    private GameObject m_Slider;
    private GameObject m_SliderNavigator;
    private GameObject m_EpisodeName;
    private GameObject m_EpisodeStars;
    private Transform m_IntroButton;
    private float m_UpperLimit;
    private float m_LowerLimit;
    private bool m_TouchActive;
    private int m_CullingMaskBackup;
    /// <summary>
    /// The spacing between two neighbouring episode pictures divided by pi, so that a displacement
    /// divided by this value gives pi radians per episode step.
    /// </summary>
    private float m_EpisodesDeltaWidth;
    private float m_LevelsScreenDeltaX;
    /// <summary>
    /// An index into the children of GUI_EpisodesSelect. InfoManager episode e maps to child e + 1,
    /// and the code keeps this field equal to InfoManager.m_CurrentEpisode + 1 when paging.
    /// </summary>
    private int m_CurrentEpisode;
    /// <summary>
    /// Two slots per star bar picture p: stars at 2p and max at 2p + 1. The 14 entries cover
    /// pictures 0 to 6.
    /// </summary>
    private int[] m_EpisodeStarsCount = new int[14];
    /// <summary>
    /// The episode index passed to GetEpisodeHeadText for the title bar. UpdateEpisodesPosition
    /// moves it by at most one step per frame toward the episode nearest the view.
    /// </summary>
    private int m_EpisodeMarker = 1;
    /// <summary>
    /// A value of 0 means the front-page impression event has already been sent for the current
    /// visit; any other value arms it again.
    /// </summary>
    private int m_EpisodeMarkerInLastUpdate = 1;
    /// <summary>
    /// While true, Update skips UpdateEpisodesPosition, so the camera and the bars stop following
    /// the episode position.
    /// </summary>
    public bool m_HideMenu;
    public MenuState m_MenuState;
    private List<Vector3> m_CardboardPositions;
    private List<Vector3> m_CardboardAdditions;
    private List<SplineNode> m_SplinePositions;
    /// <summary>
    /// Set by UpdateGuiPos so that the next UpdateEpisodesPosition places the corner buttons again,
    /// after the camera has moved to its new position.
    /// </summary>
    private bool m_ResetGuiFixButtons;
    /// <summary>
    /// Language last applied by SetLocalizedTexts; calls made from options skip the rebuild while
    /// the language is unchanged.
    /// </summary>
    private TextsFile.lang m_LastSettedLang;
    /// <summary>
    /// Set when RefreshEpisodePictures is called outside the level-selection touch environment, so
    /// that an outside caller can try again later.
    /// </summary>
    public bool m_EpisodePicturesNeedRefresh;
    /// <summary>
    /// Together with m_LastLevelLockSoundTime, this limits the locked-stage sound to once per 1.7
    /// seconds per castle.
    /// </summary>
    private string m_lastLevelLockSoundName = string.Empty;
    private float m_LastLevelLockSoundTime;
    /// <summary>
    /// The episode whose grid labels were built last. A value of -1 forces UpdateLevelSelection to
    /// rebuild the level number labels.
    /// </summary>
    private int m_LastShowedLevelpack = -1;
    public int m_TotalStars;
    private GameObject m_AppVersion;

    /// <summary>
    /// Created in Init; SetGuiFixButtonsPos and UpdateEpisodesPosition use it, so neither may run
    /// before Init has set it up.
    /// </summary>
    public GameObject m_GUIMenu
    {
        get;
        private set;
    }


    protected void Awake()
    {
    }

    /// <summary>
    /// Only GetInstance assigns this field, so only an instance created from the prefab becomes the
    /// registered one.
    /// </summary>
    static LevelSelectionManager m_Singleton = null;

    /// <summary>
    /// Returns the registered instance without creating it; the result is null before GetInstance
    /// has first run.
    /// </summary>
    public static LevelSelectionManager HasInstance()
    {
        return m_Singleton;
    }


    public MenuState GetState()
    {
        return m_MenuState;
    }

    /// <summary>
    /// Unity's overloaded bool test treats a destroyed instance as missing, so a destroyed menu is
    /// replaced by a newly instantiated prefab renamed "#LevelSelection".
    /// </summary>
    public static LevelSelectionManager GetInstance()
    {
        if (!m_Singleton)
        {
			GameObject prefab = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game_Logic/_LevelSelection4", typeof(GameObject)));
			prefab.name = "#LevelSelection";
            m_Singleton = prefab.GetComponent<LevelSelectionManager>();
        }
        return m_Singleton;
    }

    void Start()
    {
        // A scene copy that is not the registered singleton removes itself, without an Update
        // of its own, and the shared instance is created if there is none.
        if (HasInstance() != this) //clone begone!
        {
            Destroy(gameObject);
            enabled = false;
        }

        GetInstance(); // ensure instance is initialized
    }

    /// <summary>
    /// Recurses depth-first, setting the legacy active flag on every descendant and then on the
    /// transform itself.
    /// </summary>
    void SetVisibility(Transform trans, bool state)
    {
        for (int i = 0; i < trans.childCount; ++i)
            SetVisibility(trans.GetChild(i).transform, state);
        trans.gameObject.active = state;
    }


    public MenuState GetMenuState()
    {
        return m_MenuState;
    }

    /// <summary>
    /// Requires `which` to have at least two children, because GetChild(1) is read. Child i goes at
    /// screen x = W * (0.5 + (i - 1) * 0.6); with W = 1000 that puts child 0 at -100, child 1 at
    /// 500 and child 2 at 1100. One navigator dot is created per child.
    /// </summary>
    void InitEpisodesPosition(Transform which)
    {
        m_Slider = new GameObject();
        m_Slider.name = "gui_episodes_slider";
        m_Slider.transform.parent = transform;

        m_EpisodeName = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/gui_bar_episodename", typeof(GameObject)));
        m_EpisodeStars = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/gui_bar_stars", typeof(GameObject)));
        m_EpisodeStars.name = "gui_bar_stars";
        m_EpisodeStars.transform.localScale = Vector3.one * 15f;

        m_EpisodeStars.transform.parent = transform;
        m_EpisodeName.transform.parent = transform;

        // The marker starts at the child index of the current episode and is capped at 5.
        // UpdateEpisodesPosition then walks it to its resting value one step per frame.
        m_EpisodeMarker = m_CurrentEpisode = InfoManager.GetInstance().m_CurrentEpisode + 1;
        if (m_EpisodeMarker > COMING_SOON_EPISODE_ID - 2)
        {
            m_EpisodeMarker = COMING_SOON_EPISODE_ID - 2;
        }
        SetEpisodeTitle(true);

        GameObject prefab = null;
        for (int i = 0; i < which.childCount; i++)
        {
            which.GetChild(i).transform.position = m_GUICamera.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * (.5f + (i - 1) * .6f),
                                                                                               InfoManager.GetInstance().GetScreenHeight() * .5f, 1f));
            prefab = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/gui_navigatorpoint", typeof(GameObject)));
            prefab.name = "gui_slider_dot";
            prefab.transform.parent = m_Slider.transform;

            // Dots are spaced three half-widths (1.5 dot widths) apart along the slider.
            prefab.transform.localPosition = Vector3.right * prefab.renderer.bounds.extents.x * 3f * i;
        }

        m_EpisodesDeltaWidth = Mathf.Abs((which.GetChild(0).transform.position.x - which.GetChild(1).transform.position.x) / Mathf.PI);
        m_LevelsScreenDeltaX = Mathf.Abs(which.GetChild(0).transform.position.x - which.GetChild(1).transform.position.x);
        m_RealEpisodesPosition = m_ActualEpisodesPosition = which.position;

        m_SliderNavigator = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/gui_navigatorpointselected", typeof(GameObject)));
        // The highlighted dot starts on dot 1; Init moves it to the current episode's dot later.
        m_SliderNavigator.transform.parent = m_Slider.transform.GetChild(1);
        m_SliderNavigator.transform.localPosition = Vector3.forward * .001f;

    }

    /// <summary>
    /// Maps -1..5 to EPISODE_NAME_0..EPISODE_NAME_6, so id i reads key EPISODE_NAME_(i + 1). Any
    /// other id, including 6 and above, gets the "coming soon" text.
    /// </summary>
    public string GetEpisodeHeadText(int id)
    {
        switch (id)
        {
            case -1:
                return TextsFile.GetText(StringConst.STR_KEY.EPISODE_NAME_0);
            case 0:
                return TextsFile.GetText(StringConst.STR_KEY.EPISODE_NAME_1);
            case 1:
                return TextsFile.GetText(StringConst.STR_KEY.EPISODE_NAME_2);
            case 2:
                return TextsFile.GetText(StringConst.STR_KEY.EPISODE_NAME_3);
            case 3:
                return TextsFile.GetText(StringConst.STR_KEY.EPISODE_NAME_4);
            case 4:
                return TextsFile.GetText(StringConst.STR_KEY.EPISODE_NAME_5);
            case 5:
                return TextsFile.GetText(StringConst.STR_KEY.EPISODE_NAME_6);
            default:
                return TextsFile.GetText(StringConst.STR_KEY.COMMING_SOON);
        }
    }

    Ray m_DebugWorldRay;

    /// <summary>
    /// Draws the last ray cast by ClickedIntro in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawRay(m_DebugWorldRay);
    }

    public void ClickedIntro(Vector3 screenPosition)
    {
        // Adding 2 on z gives the world point 2 units in front of the camera under the finger; the
        // ray runs from the camera through that point.
        Vector3 worldPos = m_Camera.ScreenToWorldPoint(screenPosition + Vector3.forward * 2f);

        Vector3 direction = worldPos - m_Camera.transform.position;

        m_DebugWorldRay = new Ray(m_Camera.transform.position, direction.normalized * 1000);
        RaycastHit hit;
        // Only the Trigger layer is tested, which is the layer InitIntro puts the play button's
        // collider on. When nothing is hit, hit.collider stays null and the method returns.
        Physics.Raycast(m_DebugWorldRay, out hit,
                                  1000f,
								  1 << LayerMask.NameToLayer("Trigger"));
        if (hit.collider == null || hit.collider.name != "intro_logo_button")
        {
            return;
        }
        // 'Play' button is  pressed

        InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.MenuSplashButton);

        PopupManager.playConfirmSound();

        InfoManager.GetInstance().ShowIconBanner(false);
        BurstlyBinding.getShowBanner(BurstlyBinding.LaunchScene.BootUp, false);

        // DismissIntro sets MS_Init, so the next Init call picks the episode or level screen.
        // UpdateGuiPos then lays out the episode row again with the GUI camera enabled.
        DismissIntro();
        UpdateGuiPos();
    }

    void DismissIntro()
    {
        // Restores the mask saved in InitIntro and takes the camera back from the animated logo
        // node it was attached to.
        m_Camera.cullingMask = m_CullingMaskBackup;
        m_Camera.transform.parent = transform;
        InfoManager.GetInstance().SplashScreenHasCome();

        DestroyIntro();

        m_GUICamera.enabled = true;

        m_MenuState = MenuState.MS_Init;
    }

    private void DestroyIntro()
    {
        // Undoes the fog that InitIntro turned on for the splash.
        RenderSettings.fog = false;
        Destroy(InfoManager.GetInstance().GetRootTransform("Intro").gameObject);
    }

    void InitIntro()
    {
        // Runs only once, from MS_PreInit; later Init calls during the splash find MS_Intro and
        // return here.
        if (m_MenuState != MenuState.MS_PreInit)
        {
            return;
        }
        Transform trans = InfoManager.GetInstance().GetRootTransform("Intro");
        if (trans == null)
        {
            // Without an Intro root the splash is skipped, and Init continues straight to choosing
            // a screen.
            m_MenuState = MenuState.MS_EPISODE_SELECT;
            return;
        }

        RenderSettings.fog = true;

        m_GUICamera.enabled = false;

        Transform logo = trans.Find("intro_logo_eng");
        m_IntroButton = trans.Find("intro_logo_button");
        // Dividing by the time scale makes the logo animation play at real-time speed; with
        // timeScale 0.5 the speed becomes 2.
        logo.animation["IntroLogoEng"].speed = 1f / Time.timeScale;
        var playButton = logo.Find("logo_button_playdummy");
        // Parenting the button to the play-button dummy inside the animated logo makes the
        // clickable area follow the animation.
        m_IntroButton.parent = playButton;
        m_IntroButton.transform.localPosition = Vector3.zero;

        // Russian shows the RU logo set; every other language, including ones not listed, falls to
        // the default branch and hides the RU set.
        switch ((TextsFile.lang)InfoManager.GetInstance().GetOptionValue(InfoManager.OptionsMenu.LANGUAGE))
        {
            case TextsFile.lang.RU:
                InfoManager.GetInstance().SetVisibility(logo.Find("logo_red_en"), false);
                InfoManager.GetInstance().SetVisibility(logo.Find("logo_smashit_en"), false);
                break;
            case TextsFile.lang.EN:
            case TextsFile.lang.CS:
            case TextsFile.lang.DE:
            case TextsFile.lang.ES:
            case TextsFile.lang.FR:
            case TextsFile.lang.IT:
            case TextsFile.lang.JA:
            case TextsFile.lang.KO:
            case TextsFile.lang.NL:
            case TextsFile.lang.PL:
            case TextsFile.lang.PT:
            case TextsFile.lang.TR:
            case TextsFile.lang.NO:
            case TextsFile.lang.DA:
            case TextsFile.lang.ZH_CN:
            case TextsFile.lang.ZH_TW:
			case TextsFile.lang.SV:
			case TextsFile.lang.AR:
			case TextsFile.lang.ID:
			case TextsFile.lang.HE:
            default:
                InfoManager.GetInstance().SetVisibility(logo.Find("logo_smashit_ru"), false);
                InfoManager.GetInstance().SetVisibility(logo.Find("logo_red_ru"), false);
                break;
        }

        // The scene camera rides the animated Camera001 node, turned -90 degrees about the up
        // axis, with a 35 degree field of view, until DismissIntro detaches it.
        m_Camera.transform.parent = logo.Find("Camera001");

        m_Camera.transform.localPosition = Vector3.zero;
        m_Camera.transform.localRotation = Quaternion.AngleAxis(-90, Vector3.up);
        m_Camera.fov = 35;
        m_CullingMaskBackup = m_Camera.cullingMask;

		// The saved mask is taken before it is overwritten here, so that DismissIntro can restore
		// the full mask.
		m_Camera.cullingMask = 1 << LayerMask.NameToLayer("GUI_CutScene") | 1 << LayerMask.NameToLayer("Trigger");

		BoxCollider coll = m_IntroButton.gameObject.AddComponent<BoxCollider>();
        // Put button collider to 'Trigger' layer to avoid user clicks on touch panel when icon banner is shown
		coll.gameObject.layer = LayerMask.NameToLayer("Trigger");
        // We must tweak collider and gui button size to fit the Admob icon banner (because the last one has a small text under it)
        const float scale = 1.5f;
        coll.size *= scale;  
		
		m_MenuState = MenuState.MS_Intro;
    }

    private void Init()
    {
        // Set only at the end of a full pass. While the splash is waiting, Init returns early and
        // runs again on the next frame.
        if (m_Iniatilazed)
        {
            return;
        }

        // The setup block below runs once. It leaves the state at MS_PreInit, which the intro
        // checks further down depend on.
        if (m_MenuState == MenuState.MS_Invalid)
        {
            m_HideMenu = false;
            m_CurentWorldOffset = 0;
            m_Camera = transform.Find("_camera").camera;
            // The corner names are built from the world offset, which is 0 here, giving
            // "_0_LLCorner" and "_0_URCorner".
            m_LLCorner = transform.Find("_" + m_CurentWorldOffset + "_LLCorner").position;
            m_URCorner = transform.Find("_" + m_CurentWorldOffset + "_URCorner").position;
            m_TargetCameraPos = m_ActualCameraPos = m_Camera.transform.position;

            // The GUI camera must be found before InitEpisodesPosition, which converts screen
            // points through it.
            m_GUICamera = FloatingWindowManager.GetInstance().transform.Find("_gui_camera").camera;
            m_GUICamera.clearFlags = CameraClearFlags.Depth;

            // Hide things that come from the levels
            UndeadObjects.GetInstance().Active(UndeadObjects.expendables.ANDYS_ROOM, false);
            InfoManager.GetInstance().Init();
            TextsFile.GetInstance().Init(false);

            TouchManager.GetInstance().Init(true);

            m_MenuState = MenuState.MS_PreInit;

            // Sets m_CurrentEpisode, m_EpisodeMarker, the slider and the title, all of which the
            // following steps use.
            InitEpisodesPosition(transform.Find("GUI_EpisodesSelect"));

            //======================= initialize GUI Menu =========================================    
            m_GUIMenu = new GameObject("#Gui_menu");
            m_GUIMenu.transform.position = m_GUICamera.transform.position + Vector3.forward;

            GameObject prefab = (GameObject)UnityEngine.Object.Instantiate( Resources.Load("Prefabs/Game_Logic/GUI/_GUI_MENU/gui_menuOptions", typeof(GameObject)) );
            prefab.name = "menuOptions";
            prefab.transform.parent = m_GUIMenu.transform;

            GameObject prefab2 = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/_GUI_MENU/gui_menuAchievemts", typeof(GameObject)));
            prefab2.name = "achievemts";
            prefab2.transform.parent = m_GUIMenu.transform;

            m_GUIMenu.transform.parent = gameObject.transform;
            //========================================================================================================================


            Vector3 worldSize = m_URCorner - m_LLCorner;
            worldSize.y = 0f;

            TextManager.GetInstance().Init();       
            
            InfoManager.GetInstance().NewOrthoCam(m_GUICamera);

            // SetAllStars draws every star bar and passes the star total to InfoManager, so
            // LockUnlockEpisodes below sees the resulting unlock state.
            SetAllStars();

            // The target, the displayed position and the drag anchor all start on the current
            // episode's picture, so nothing scrolls on the first frame.
            m_EpisodesMagnetBegin = m_ActualEpisodesPosition = m_RealEpisodesPosition = transform.Find("GUI_EpisodesSelect").GetChild(m_CurrentEpisode).position;

            m_GUICamera.transform.position = m_ActualEpisodesPosition;

            Transform castle = transform.FindChild("GUI_LevelSelect").Find("_gui_episodes_back");
            Transform starBar = transform.FindChild("GUI_LevelSelect").Find("_gui_bar_stars");

            castle.localScale = Vector3.one * 12f;


            transform.FindChild("GUI_LevelSelect").transform.position = m_GUICamera.transform.position + Vector3.forward;
            // Screen (0,0) is the bottom-left corner. Shifting right by the half-width and down by
            // the half-height places the back bar with its top edge on the bottom of the screen,
            // inside the level screen one screen height below.
            castle.position = m_GUICamera.ScreenToWorldPoint(new Vector3(0, 0, 0)) +
                                           Vector3.right * castle.renderer.bounds.extents.x +
                                           Vector3.down * castle.renderer.bounds.extents.y;

            // Screen point (W, -H) is one screen height below the bottom-right corner. Moving left
            // and up by the half-extents puts the bar in the bottom-right corner of the level
            // screen.
            starBar.position = m_GUICamera.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth(), -InfoManager.GetInstance().GetScreenHeight(), 0f)) +
                                           Vector3.left * starBar.renderer.bounds.extents.x +
                                           Vector3.up * starBar.renderer.bounds.extents.y;

            LockUnlockEpisodes();

            // Moves the highlighted dot to dot InfoManager.m_CurrentEpisode + 1, matching the
            // child index of the episode on screen.
            m_SliderNavigator.transform.parent = m_Slider.transform.GetChild(InfoManager.GetInstance().m_CurrentEpisode + 1);
			m_SliderNavigator.transform.localPosition = Vector3.forward * .001f;

            transform.FindChild("GUI_LevelSelect").transform.position = m_GUICamera.transform.position + Vector3.forward;

            UpdateGuiPos();

            SetLocalizedTexts(false);

            SfxManager.GetInstance().PlayTheme(-1);
        }

        // In the pre-intro states the splash either starts (Init returns and runs again next
        // frame) or, if it was already shown once, its objects are destroyed.
        if (m_MenuState <= MenuState.MS_Intro)
        {
            if (!InfoManager.GetInstance().m_SplashScreenHasCome)
            {
                InitIntro();
                return;
            }
            else
            {
                DestroyIntro();
            }
        }
        else if (m_MenuState == MenuState.MS_LEVEL_SELECT)
        {
            DestroyIntro();
        }

        // A pending m_GoToEpisodeSelect takes priority. Otherwise, returning from a level reopens
        // that episode's grid; the withCheck false argument skips the lock test, and setting the
        // displayed position to the target skips the scroll animation.
        int previousLevelIndex = InfoManager.GetInstance().GetPreviousLevelIndex();
        if (InfoManager.m_GoToEpisodeSelect > 0)
        {
            m_MenuState = MenuState.MS_EPISODE_SELECT;
        }
        else if (previousLevelIndex != -1)
        {
            LoadSelectedEpisode(false);
            m_RealEpisodesPosition = m_ActualEpisodesPosition;
            UpdateLevelSelection(InfoManager.GetInstance().m_CurrentEpisode);
        }
        else
        {
            m_MenuState = MenuState.MS_EPISODE_SELECT;
        }

        // The episode-select request is used once and then cleared.
        InfoManager.m_GoToEpisodeSelect = -1;

        m_Iniatilazed = true;

        ShowVersion();
    }
	
    /// <summary>
    /// Lays out the episode row again after a screen change. dx is the world width of 0.6 screens,
    /// and x starts so that child m_CurrentEpisode lands at the centre; with m_CurrentEpisode = 2,
    /// child 0 sits 1.2 screens to the left of the centre.
    /// </summary>
    public void UpdateGuiPos()
    {
        m_ResetGuiFixButtons = true;
        Transform episodes = transform.Find("GUI_EpisodesSelect");

        Vector3 point = m_GUICamera.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * 1.1f, 0f, 1f));
        float dx = point.x - m_GUICamera.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * .5f, 0f, 1f)).x; 
        
        point = m_GUICamera.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * .5f, 0f, 1f));
        float x = point.x - dx * m_CurrentEpisode;
        
        for (int i = 0; i < episodes.childCount; i++)
        {
            Vector3 pos = episodes.GetChild(i).transform.position;
            pos.x = x;

            episodes.GetChild(i).transform.position = pos;
			
            x += dx;		
        }

        // Recomputed from the new spacing so that the title-marker and fade math in
        // UpdateEpisodesPosition stay in step with the layout.
        m_EpisodesDeltaWidth = Mathf.Abs((episodes.GetChild(0).transform.position.x - episodes.GetChild(1).transform.position.x) / Mathf.PI);
        m_LevelsScreenDeltaX = Mathf.Abs(episodes.GetChild(0).transform.position.x - episodes.GetChild(1).transform.position.x);

        // as 'x' in m_RealEpisodesPosition and m_ActualEpisodesPosition doesn't change after screen aspect change - update 'X'.
        m_ActualEpisodesPosition.x = m_RealEpisodesPosition.x = transform.Find("GUI_EpisodesSelect").GetChild(m_CurrentEpisode).position.x;

        // Move 'bars' on levels screen to it's default positions
        Transform castle = transform.FindChild("GUI_LevelSelect").Find("_gui_episodes_back");
        Transform starBar = transform.FindChild("GUI_LevelSelect").Find("_gui_bar_stars");
        // Only the x of the bars is moved here; their heights keep the values Init gave them.
        if (castle && starBar)
        {
            Vector3 pos = castle.transform.position;
            Vector3 winbase = m_GUICamera.ScreenToWorldPoint(new Vector3(0, 0, 0)) + Vector3.right * castle.renderer.bounds.extents.x;
            pos.x = winbase.x;
            castle.transform.position = pos;


            pos = starBar.position;
            winbase = m_GUICamera.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth(), -InfoManager.GetInstance().GetScreenHeight(), 0f))
                + Vector3.left * starBar.renderer.bounds.extents.x;
            pos.x = winbase.x;

            starBar.position = pos;
        }


        SetGuiFixButtonsPos();
    }

    /// <summary>
    /// Anchors the options button so that its top-right corner meets the screen's top-right corner.
    /// The achievements button goes one full achievements width further left, with the same options
    /// offset. Only the options button's existence is checked.
    /// </summary>
    private void SetGuiFixButtonsPos()
    {
        // Fix getting options button out of screen space
        if (m_GUIMenu.transform.FindChild("menuOptions"))
        {
            GameObject options = m_GUIMenu.transform.FindChild("menuOptions").gameObject;
            options.transform.position =
                m_GUICamera.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth(), InfoManager.GetInstance().GetScreenHeight(), 0f))
                - options.renderer.bounds.extents
                - Vector3.forward * 1.5f;

            GameObject achievemts = m_GUIMenu.transform.FindChild("achievemts").gameObject;
            achievemts.transform.position =
                m_GUICamera.ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth(), InfoManager.GetInstance().GetScreenHeight(), 0f))
                + Vector3.left * achievemts.renderer.bounds.extents.x * 2f
                - options.renderer.bounds.extents
                - Vector3.forward * 1.5f;
        }
    }

    // Update all texts if button dismiss was pressed on localization options.
    // Set _FromOptions == false for full data refreshing
    public void SetLocalizedTexts(bool _FromOptions)
    {
        // An options call with an unchanged language does nothing. A call with false always
        // rebuilds.
        if (_FromOptions && m_LastSettedLang == TextsFile.GetCurrentLang())
        {
            return;
        }
        m_LastSettedLang = TextsFile.GetCurrentLang(); // Show that episode names are setted 

        Transform frstep = transform.Find("GUI_EpisodesSelect").transform.FindChild("gui_menucastle_0").transform;

        Transform red_smashit = frstep.transform.Find("4_logo").Find("gui_menu_logo").Find("gui_menu_logo");
        InfoManager.GetInstance().SetVisibility(red_smashit.Find("logo_red_ru"), TextsFile.GetCurrentLang() == TextsFile.lang.RU);
        InfoManager.GetInstance().SetVisibility(red_smashit.Find("logo_red_en"), TextsFile.GetCurrentLang() != TextsFile.lang.RU);
        InfoManager.GetInstance().SetVisibility(red_smashit.Find("logo_smashit_ru"), TextsFile.GetCurrentLang() == TextsFile.lang.RU);
        InfoManager.GetInstance().SetVisibility(red_smashit.Find("logo_smashit_en"), TextsFile.GetCurrentLang() != TextsFile.lang.RU);

        GameObject old_para_txt;
        // Object.Destroy is deferred to the end of the frame, so the old label and its
        // replacement, which has the same name, are both children until then.
        if (frstep.Find("7_moreCytera").transform.GetChild(0).transform.FindChild("button_more_cytera"))
        {
            old_para_txt = frstep.Find("7_moreCytera").transform.GetChild(0).transform.FindChild("button_more_cytera").gameObject;
            UnityEngine.Object.Destroy(old_para_txt);
        }

        GameObject para_txt = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.MORE_CYTERA),
                                                                TextManager.TextSkin.F_Normal, TextManager.Align.ACenter, (Material)null,
                                                                1f);
        para_txt.name = "button_more_cytera";

        para_txt.transform.parent = frstep.Find("7_moreCytera").transform.GetChild(0).transform;
        para_txt.transform.localScale = Vector3.one * 0.175f;
        para_txt.transform.localPosition = new Vector3(-0.07f, 0.004f, 0.01f);

        // On a full refresh from Init these two texts are not rebuilt here: InitEpisodesPosition
        // created the title, and SetAllStars created the "total" label.
        if (_FromOptions)
        {
            SetEpisodeTitle(false);

            // Set "TOTAL:" text on episodes screen
            GameObject old_txt = transform.FindChild("gui_bar_stars").transform.FindChild("total").gameObject;
            UnityEngine.Object.Destroy(old_txt);
            GameObject total_txt = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.LABEL_TOTAL),
                                                                TextManager.TextSkin.F_Normal, TextManager.Align.ACenter, (Material)null,
                                                                1f);
            total_txt.name = "total";

            total_txt.transform.parent = transform.FindChild("gui_bar_stars").transform;
            total_txt.transform.localPosition = new Vector3(-0.027f, 0.02f, .005f);
            total_txt.transform.localScale = Vector3.one * .11f;
        }
    }
    /// <summary>
    /// Set episode text and update on-screen position!
    /// </summary>
    /// <param name="_IsNew">true - for text created at this life cycle</param>
    private void SetEpisodeTitle(bool _IsNew)
    {
        // The title text is expected to be the bar's first child; when _IsNew is false, that child
        // is destroyed before the new text is added.
        if (!_IsNew)
        {
            UnityEngine.Object.Destroy(m_EpisodeName.transform.GetChild(0).gameObject);
        }

        GameObject para_txt = TextManager.GetInstance().GetWord(
            GetEpisodeHeadText(m_EpisodeMarker),
            TextManager.TextSkin.F_Yellow, TextManager.Align.ALeft
        );
        // The wrap width is derived from 0.85 of the bar's half-width.
        TextManager.GetInstance().Wrapper(para_txt, m_EpisodeName.renderer.bounds.extents.x * 0.85f, TextManager.Align.ACenter, 1.1f);

        para_txt.transform.parent = m_EpisodeName.transform;

        // Text that wraps onto two or more rows is drawn smaller and higher so that it fits the
        // bar.
        if (para_txt.GetComponent<Boundary>().GetTextData().m_Rows > 1)
        {
            para_txt.transform.localScale = Vector3.one * 0.16f;
            para_txt.transform.localPosition = new Vector3(0, 0.035f, 0.01f);
        }
        else
        {
            para_txt.transform.localScale = Vector3.one * 0.19f;
            para_txt.transform.localPosition = new Vector3(0, 0.018f, 0.01f);
        }
    }

    /// <summary>
    /// Sets the InfoManager episode and moves both the target and the displayed position by 0.6
    /// screen widths per episode index from the GUI_EpisodesSelect root. The offset is computed in
    /// screen space and converted back to world space, so there is no scroll animation.
    /// </summary>
    private void setToEpisode(int id)
    {
        InfoManager.GetInstance().SetCurrentEpisode(id);
        m_RealEpisodesPosition = m_ActualEpisodesPosition = m_GUICamera.ScreenToWorldPoint(Vector3.left * InfoManager.GetInstance().GetScreenWidth() * .6f * InfoManager.GetInstance().m_CurrentEpisode +
                                                                                                 m_GUICamera.WorldToScreenPoint(transform.Find("GUI_EpisodesSelect").transform.position));
        m_EpisodesMagnetBegin = m_ActualEpisodesPosition;

        m_SliderNavigator.transform.parent = m_Slider.transform.GetChild(InfoManager.GetInstance().m_CurrentEpisode + 1);
        m_SliderNavigator.transform.localPosition = Vector3.forward * .001f;
    }


    public void RefreshEpisodePictures()
    {
        // Works only while the touch environment is LEVEL_SELECTION; otherwise it only sets the
        // refresh flag.
        if (TouchManager.GetInstance().m_Environment == TouchManager.Environment.LEVEL_SELECTION)
        {
            Debug.Log(" Refresh and repaint");
            LockUnlockEpisodes();

            // Pictures 2..6 are checked, which are InfoManager episodes 1..5. Picture i sums
            // levels (i - 1) * 15 through (i - 1) * 15 + 14, counting at most 3 stars each,
            // against a max of 45; for example, i = 2 covers levels 15 to 29. Picture 1 is not
            // refreshed here.
            for (int i = 2; i < COMING_SOON_EPISODE_ID; i++)
            {
                if (InfoManager.GetInstance().IsEpisodeUnlocked(i - 1))
                {
                    int total = 0;
                    int score;
                    int j_max = (i - 1) * 15 + 15;
                    for (int j = ((i - 1) * 15); j < j_max; j++)
                    {
                        score = InfoManager.GetInstance().GetTopStarScore(j);
                        total += score <= 3 ? score : 3;
                    }
                    GetInstance().ShowStarsCountInBars(i, total, 45);
                }
            }

            m_EpisodePicturesNeedRefresh = false;
        }
        else
        {
            Debug.Log("Episode refresh not possible. Environment = " + TouchManager.GetInstance().m_Environment);
            m_EpisodePicturesNeedRefresh = true;
        }
    }

    public void LockUnlockEpisodes()
    {        
        Transform episodes = transform.Find("GUI_EpisodesSelect").transform;
        // Child 0 is skipped: loop index i handles child i + 1, which is InfoManager episode i.
        for (int i = 0; i < episodes.childCount - 1; i++)
        {
            // Deleting old texts
            for (int j = episodes.GetChild(i + 1).transform.GetChildCount() - 1; j >= 0; j--)
            {
                if (j < episodes.GetChild(i + 1).transform.GetChildCount() && episodes.GetChild(i + 1).transform.GetChild(j).name.Equals("txt"))
                {
                    GameObject txt = episodes.GetChild(i + 1).transform.GetChild(j).gameObject;
                    txt.active = true;
                    UnityEngine.Object.Destroy(txt);
                }
            }

            //Set visibility
            if (i >= COMING_SOON_EPISODE_ID - 1)
            {
                // 'Coming soon' episode
                InfoManager.GetInstance().SetVisibility(episodes.GetChild(i + 1).transform.FindChild("gui_episode_unlocked"), true);
                InfoManager.GetInstance().SetVisibility(episodes.GetChild(i + 1).transform.FindChild("#Lock"), true);
                InfoManager.GetInstance().SetVisibility(episodes.GetChild(i + 1).transform.FindChild("StarBar"), false);


                GameObject para_txt = TextManager.GetInstance().GetWord(
                    TextsFile.GetText(StringConst.STR_KEY.COMMING_SOON),
                    TextManager.TextSkin.F_Yellow, TextManager.Align.ACenter);
                para_txt.transform.parent = episodes.GetChild(i + 1).transform;
                para_txt.name = "txt";

                para_txt.transform.localScale = Vector3.one * 0.2f;
                para_txt.transform.localPosition = Vector3.zero + Vector3.down * 0.12f + Vector3.forward * 0.01f;

                // The text is wrapped to 0.65 of the Picture child's half-width.
                TextManager.GetInstance().Wrapper(para_txt, para_txt.transform.parent.FindChild("Picture").transform.renderer.bounds.extents.x * 0.65f, TextManager.Align.ACenter, 0.5f);

                Boundary.textData bounds = para_txt.transform.GetComponent<Boundary>().GetTextData();
                int bounds_rows = 1;
                if (bounds != null)
                {
                    bounds_rows = bounds.m_Rows;
                }
                // Text that stays on one row but has 11 or more child objects is scaled down from
                // 0.2 to 0.18.
                if ((bounds_rows == 1) && (para_txt.transform.GetChildCount() >= 11))
                {
                    para_txt.transform.localScale = Vector3.one * 0.18f;
                }
            }
            else if (InfoManager.GetInstance().IsEpisodeUnlocked(i))
            {
                InfoManager.GetInstance().SetVisibility(episodes.GetChild(i + 1).transform.FindChild("gui_episode_unlocked"), true);
                InfoManager.GetInstance().SetVisibility(episodes.GetChild(i + 1).transform.FindChild("#Lock"), false);
                InfoManager.GetInstance().SetVisibility(episodes.GetChild(i + 1).transform.FindChild("StarBar"), true);
            }
            else
            {
                InfoManager.GetInstance().SetVisibility(episodes.GetChild(i + 1).transform.FindChild("gui_episode_unlocked"), false);
                InfoManager.GetInstance().SetVisibility(episodes.GetChild(i + 1).transform.FindChild("#Lock"), true);
                InfoManager.GetInstance().SetVisibility(episodes.GetChild(i + 1).transform.FindChild("StarBar"), true);
                if (episodes.GetChild(i + 1).transform.FindChild("txt"))
                {
                    GameObject old_txt = episodes.GetChild(i + 1).transform.FindChild("txt").gameObject;
                    UnityEngine.Object.Destroy(old_txt);
                }
                // Locked episode i takes its label from the key EPISODE_NAME_0 + 1 + i, the same name
                // GetEpisodeHeadText returns for i.
                string title_1 = TextsFile.GetText(StringConst.STR_KEY.EPISODE_NAME_0 + 1 + i);
                GameObject para_txt = TextManager.GetInstance().GetWord(title_1, TextManager.TextSkin.F_Yellow, TextManager.Align.ACenter);
                para_txt.transform.parent = episodes.GetChild(i + 1).transform;
                para_txt.name = "txt";

                para_txt.transform.localScale = Vector3.one * 0.2f;
                para_txt.transform.localPosition = Vector3.down * 0.12f + Vector3.forward * 0.01f;

                TextManager.GetInstance().Wrapper(para_txt, para_txt.transform.parent.FindChild("Picture").transform.renderer.bounds.extents.x * 0.65f, TextManager.Align.ACenter, 0.5f);
            }
        }
    }

    /// <summary>
    /// Runs every frame unless the menu is hidden. It eases the displayed position toward the
    /// target, then places, from that value, the parallax layers, the GUI camera, the corner menu,
    /// the stars bar, the slider, the title and the background.
    /// </summary>
    private void UpdateEpisodesPosition()
    {
        if (m_RealEpisodesPosition != m_ActualEpisodesPosition)
        {
            // The gap is scaled by deltaTime * 60, so at 60 fps each frame closes
            // m_EpisodesMagnetAttenuationSpeed of it; at speed 0.3 a gap of 10 shrinks to 7.
            Vector3 delta = (m_ActualEpisodesPosition - m_RealEpisodesPosition) * Time.deltaTime *
                m_EpisodesMagnetAttenuationSpeed * 60f;
            m_RealEpisodesPosition += delta;


            // If this step passed the target, snap to it so the position cannot oscillate
            // around the target.
            if (Vector3.Dot(m_RealEpisodesPosition - m_ActualEpisodesPosition, 
                (m_RealEpisodesPosition - delta) - m_ActualEpisodesPosition) < 0)
            {
                m_RealEpisodesPosition = m_ActualEpisodesPosition;
            }
        }
        // The clamp is applied after easing, so the camera and everything placed below use the
        // clamped x.
        if (m_RealEpisodesPosition.x < -13.17f) {
            m_RealEpisodesPosition.x = -13.17f;
        }

        Transform episodesGO = transform.Find("GUI_EpisodesSelect").transform;
        Transform episodesPictures = episodesGO.GetChild(0);

        // Each layer under child 0 moves by x * 0.1 * its local z; with x = -5 and z = 2, a layer
        // shifts -1, so deeper layers move further.
        for (int i = 0; i < episodesPictures.childCount; i++)
        {
            Vector3 layerPos = Vector3.zero;
            layerPos.x = m_RealEpisodesPosition.x * (.1f * episodesPictures.GetChild(i).localPosition.z);
            episodesPictures.GetChild(i).GetChild(0).localPosition = layerPos;
        }


        m_GUICamera.transform.position = m_RealEpisodesPosition;     

        m_GUIMenu.transform.position = m_GUICamera.transform.position + Vector3.forward;

        Vector3 star_pos =m_GUICamera.ScreenToWorldPoint(
                    new Vector3(InfoManager.GetInstance().GetScreenWidth(),
                    0, 0))
                    + Vector3.left * m_EpisodeStars.renderer.bounds.extents.x;
        star_pos.y = transform.Find("GUI_LevelSelect").position.y +
            m_EpisodeStars.renderer.bounds.extents.y -
            m_GUICamera.orthographicSize;
        star_pos.z = -2f;

        m_EpisodeStars.transform.position = star_pos;

        Vector3 slider_pos = m_GUICamera.ScreenToWorldPoint( Vector3.right * InfoManager.GetInstance().GetScreenWidth() * .5f) +
                             Vector3.left * (m_Slider.transform.GetChild(m_Slider.transform.childCount - 1).position -
                             m_Slider.transform.GetChild(0).position).x * .5f;
        // The slider is centred by shifting left half the span from the first dot to the last, and
        // it sits 0.7 orthographic sizes below the GUI_LevelSelect root.
        slider_pos.y = transform.Find("GUI_LevelSelect").position.y -
            m_GUICamera.orthographicSize * .7f;
        slider_pos.z = -2f;

        m_Slider.transform.position = slider_pos;

        // Because the width is spacing / pi, the sine argument is pi times the displacement in
        // episode steps. So dot = 1 at rest and at every whole step, and 0 at half a step, which
        // lifts the title up and out of view mid-swipe.
        float dot = 1 - Mathf.Abs(Mathf.Sin(Mathf.Abs((m_EpisodesMagnetBegin.x - m_RealEpisodesPosition.x) / m_EpisodesDeltaWidth)));
        // The displacement in whole episode spacings, positive when the view has moved left of
        // where the touch began.
        float marker = ((m_EpisodesMagnetBegin - m_RealEpisodesPosition).x / m_EpisodesDeltaWidth / Mathf.PI);
        float markerDelta;
        // The expression -episode + marker + m_EpisodeMarker is kept within ±0.5 by moving
        // m_EpisodeMarker one step per frame. The marker therefore settles on the nearest
        // InfoManager episode under the view, never below 0. Past episode 0, toward the front
        // page, the title instead rises with the overshoot.
        if (-InfoManager.GetInstance().m_CurrentEpisode + marker + m_EpisodeMarker > .5f && m_EpisodeMarker == 0)
        {
            // The impression event is sent once on entering the front-page region; leaving it sets
            // m_EpisodeMarkerInLastUpdate above 0 again, which arms the event again.
            if (m_EpisodeMarkerInLastUpdate > 0)
            {
                m_EpisodeMarkerInLastUpdate = 0;
                AnalyticsInterface.LogAnalyticsEventWithContext("ad_action",
                    "player_id,,creative,Main_Button,placement,More_Cytera,type,Impression,locale,"+TextsFile.GetCurrentLang());
            }
            markerDelta = -InfoManager.GetInstance().m_CurrentEpisode + marker + m_EpisodeMarker - .5f;
            dot = -markerDelta;            
        }
        else
        {
            // When the marker is already at the highest named episode (child count - 3), it does
            // not advance, and dot = 0 keeps the title raised.
            if (-InfoManager.GetInstance().m_CurrentEpisode + marker + m_EpisodeMarker < -.5f && m_EpisodeMarker >= episodesGO.childCount - 3)
            {   // We don't want MarkerInTime on Coming_soon_episode
                m_EpisodeMarkerInLastUpdate = m_EpisodeMarker;
                dot = 0f;
            }
            else
            {
                if (-InfoManager.GetInstance().m_CurrentEpisode + marker + m_EpisodeMarker < -.5f)
                {
                    m_EpisodeMarker++;
                    m_EpisodeMarkerInLastUpdate = m_EpisodeMarker;
                    SetEpisodeTitle(false);
                }
                else
                {
                    if (-InfoManager.GetInstance().m_CurrentEpisode + marker + m_EpisodeMarker > .5f)
                    {
                        m_EpisodeMarkerInLastUpdate = m_EpisodeMarker;
                        m_EpisodeMarker--;
                        SetEpisodeTitle(false);
                    }
                    else
                    {
                        m_EpisodeMarkerInLastUpdate = 1;
                    }
                }               
            }
        }

        // Anchored at the top-centre of the screen: with dot = 1 the bar sits 0.85 half-heights
        // down, and with dot = 0 it sits 0.15 half-heights above the top.
        Vector3 episodeNamePos = m_GUICamera.ScreenToWorldPoint(Vector3.right * InfoManager.GetInstance().GetScreenWidth() * .5f + Vector3.up * InfoManager.GetInstance().GetScreenHeight()) +
            new Vector3(0, -m_EpisodeName.renderer.bounds.extents.y * (dot - .15f), -1.1f);
        m_EpisodeName.transform.position = episodeNamePos;

        // The level grid's root follows the current episode's picture. The grid itself is laid out
        // one screen height below, where LoadSelectedEpisode scrolls the camera.
        transform.Find("GUI_LevelSelect").transform.position = transform.Find("GUI_EpisodesSelect").GetChild(m_CurrentEpisode).position;

        // parallax with m_RealEpisodesPosition alone doesn't work due to episode offsets;
        // since moving episodes towards center, their relative offsets change, resulting in
        // background "waving" as user switches screens.
        // This is not a perfect solution - background will still wave, but not as much.
        Vector3 bgPosition = m_GUICamera.transform.position + Vector3.forward * 10f + Vector3.left * m_RealEpisodesPosition.x / transform.Find("GUI_EpisodesSelect").childCount * .2f;
        transform.Find("_background").transform.position = bgPosition;

        // Places the corner buttons a second time, after the GUI camera has moved to its new
        // position this frame.
        if (m_ResetGuiFixButtons)
        {
            SetGuiFixButtonsPos();
            m_ResetGuiFixButtons = false;
        }
    }

    public void HideMenu(bool hide, bool _reset = false)
    {
        // Hiding or showing is recursive through SetVisibility, so every descendant takes the new
        // state.
        SetVisibility(m_EpisodeName.transform, !hide);
        SetVisibility(m_EpisodeStars.transform, !hide);
        SetVisibility(m_Slider.transform, !hide);

        SetVisibility(transform.Find("GUI_EpisodesSelect").transform, !hide);
        SetVisibility(transform.Find("GUI_LevelSelect").transform, !hide);

        // On show, the lock states are refreshed and, in level selection, the grid is rebuilt.
        // With _reset, the view returns to episode select on the current picture without
        // animation, and the selection and touch are cleared.
        if (!hide)
        {
            LockUnlockEpisodes();
            if (m_MenuState == MenuState.MS_LEVEL_SELECT)
            {
                UpdateLevelSelection(InfoManager.GetInstance().m_CurrentEpisode);
                // Nullify Episode select position after level completion
                if (_reset)
                {
                    m_MenuState = MenuState.MS_EPISODE_SELECT;
                    m_RealEpisodesPosition = m_ActualEpisodesPosition = transform.Find("GUI_EpisodesSelect").GetChild(m_CurrentEpisode).position;
                    m_SelectedLevel = 0;
                    m_TouchActive = false;
                }
            }
            // Showing the menu recursively activated both language variants of the logo, so the
            // wrong one is switched off again here.
            Transform red_smashit = transform.Find("GUI_EpisodesSelect").transform.FindChild("gui_menucastle_0").transform.Find("4_logo")
                .transform.Find("gui_menu_logo").transform.Find("gui_menu_logo");
            switch (TextsFile.GetCurrentLang())
            {
                case TextsFile.lang.RU:
                    GUI_Effects.ActiveTransform(red_smashit.transform.Find("logo_red_en").transform, false);
                    GUI_Effects.ActiveTransform(red_smashit.transform.Find("logo_smashit_en").transform, false);
                    GUI_Effects.ActiveTransform(red_smashit.transform.Find("logo_red_ru").transform, true);
                    break;
                case TextsFile.lang.EN:
                case TextsFile.lang.CS:
                case TextsFile.lang.DE:
                case TextsFile.lang.ES:
                case TextsFile.lang.FR:
                case TextsFile.lang.IT:
                case TextsFile.lang.JA:
                case TextsFile.lang.KO:
                case TextsFile.lang.NL:
                case TextsFile.lang.PL:
                case TextsFile.lang.PT:
                case TextsFile.lang.TR:
                case TextsFile.lang.NO:
                case TextsFile.lang.DA:
                case TextsFile.lang.ZH_CN:
                case TextsFile.lang.ZH_TW:
                case TextsFile.lang.SV:
                case TextsFile.lang.AR:
                case TextsFile.lang.ID:
                case TextsFile.lang.HE:
                default:
                    GUI_Effects.ActiveTransform(red_smashit.transform.Find("logo_red_ru").transform, false);
                    GUI_Effects.ActiveTransform(red_smashit.transform.Find("logo_smashit_ru").transform, false);
                    GUI_Effects.ActiveTransform(red_smashit.transform.Find("logo_red_en").transform, true);
                    break;
            }
        }
        m_HideMenu = hide;
    }

    void Update()
    {
        // Cheap after the first complete pass, because Init returns as soon as m_Iniatilazed is
        // set.
        Init();

        if (m_MenuState == MenuState.MS_PreInit)
        {
            // In this state we are not touching anything under guicamera's view
        }
        else
        {
            if (!m_HideMenu)
            {
                UpdateEpisodesPosition();

                UpdateVersionPos();
            }
        }
    }

    public void TouchBegan(int fingerID, Vector2 position)
    {
        // TouchEnded acts only after this flag is set here, and HideMenu with reset clears it.
        m_TouchActive = true;
        switch (m_MenuState)
        {
            case MenuState.MS_LEVEL_SELECT:
                HandleLevelsUpdate(position);
                break;

            case MenuState.MS_EPISODE_SELECT:
                // Aligning the displayed height with the target ends any vertical scroll still
                // running, such as the return from the level screen, before a horizontal drag
                // starts.
                m_RealEpisodesPosition.y = m_ActualEpisodesPosition.y;
                HandleEpisodesBegin(position);
                break;
        }
    }

    public void TouchMoved(int fingerID, Vector3 position)
    {
        switch (m_MenuState)
        {
            // Level handling runs on both begin and move, so the selection follows the finger over
            // the castles.
            case MenuState.MS_LEVEL_SELECT:
                HandleLevelsUpdate(position);
                break;

            case MenuState.MS_EPISODE_SELECT:
                HandleEpisodesUpdate(position);
                break;
        }
    }

    /// <summary>
    /// With null, every picture returns to scale 13. Otherwise, a hit whose parent is the current
    /// episode's picture enters select mode and shrinks that picture to 12.5 as press feedback.
    /// </summary>
    void PopupEpisode(Transform which)
    {
        if (which == null)
        {
            for (int i = 0; i < transform.Find("GUI_EpisodesSelect").childCount; i++)
            {
                transform.Find("GUI_EpisodesSelect").GetChild(i).localScale = Vector3.one * 13f;
            }
            return;
        }
        else
        {
            if (transform.Find("GUI_EpisodesSelect").GetChild(InfoManager.GetInstance().m_CurrentEpisode + 1) == which.parent)
            {
                m_SelectMode = true;
                transform.Find("GUI_EpisodesSelect").GetChild(InfoManager.GetInstance().m_CurrentEpisode + 1).localScale = 
                    Vector3.one * 12.5f;

             }
        }        
    }

    void PopupCastle(int id, Transform which, bool force = false)
    {
        // Turns a grid slot into a 1-based level number: episode 2, slot 4 gives 4 + 30 + 1 = 35.
        int nlvl = id + InfoManager.GetInstance().m_CurrentEpisode * 15 + 1;
        if (m_SelectedLevel == nlvl && id != -1)
            return;
        // Clears the selection when there is no castle hit, when a castle was already latched
        // during this touch, or when the level is locked. IsUnlocked takes the 0-based index, nlvl
        // - 1.
        if (id == -1 || m_SelectedTransform != null || which == null || nlvl == -1 || !InfoManager.GetInstance().IsUnlocked(nlvl - 1)) {
            m_SelectedLevel = 0;
            return;
        }
        m_SelectedLevel = nlvl;
        Transform lvls = transform.Find("GUI_LevelSelect").Find("EP1").transform;
        // The transform is latched only when the hit is slot `id` under the first child of EP1.
        if (lvls.GetChild(0).GetChild(id) == which)
        {
            m_SelectedTransform = which;
        }
    }

    private void HandleEpisodesBegin(Vector3 position)
    {
        RaycastHit hit;

        // The ray starts 50 units behind the touch point, runs 100 units along the camera's
        // forward axis, and tests only the GUI layer.
        if (Physics.Raycast(InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(position) - InfoManager.GetInstance().GetOrthoCam().transform.forward * 50f,
            InfoManager.GetInstance().GetOrthoCam().transform.forward,
            out hit, 100f,
            1 << LayerMask.NameToLayer("GUI") ) )
        {
            if (hit.collider.gameObject.name == "gui_button_reset")
            {
                ResetProfile();
            }
            else if (hit.collider.gameObject.name == "gui_button_moredisney")
            {
                InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.MenuMoreCytera);

                AnalyticsInterface.MoreGamesButtonPressed();
                PopupManager.playConfirmSound();
                Debug.Log(" MORE GAMES! ");
            }
            else
            {
                PopupEpisode(hit.collider.gameObject.transform);
            }
        }

        // The drag anchors are recorded whether or not a button was hit.
        m_EpisodesMagnetBegin = m_ActualEpisodesPosition;
        m_EpisodesMagnetBeginOffset = m_RealEpisodesPosition - m_ActualEpisodesPosition;
        m_CameraMagnetBegin = position;
    }

    public void UnlockAll()
    {
        // Only forces the next UpdateLevelSelection to rebuild the level number labels.
        m_LastShowedLevelpack = -1;
    }

    public void ResetProfile()
    {
        m_LastShowedLevelpack = -1;
        InfoManager.GetInstance().Reset();
        // SetAllStars refills m_EpisodeStarsCount, and the loop below then sets the whole array to
        // zero; the bars on screen keep the recounted values.
        SetAllStars();
        // Clean useless values.
        for (int i = 0; i < m_EpisodeStarsCount.Length; i++)
        {
            m_EpisodeStarsCount[i] = 0;
        }
    }

    private void HandleEpisodesUpdate(Vector3 position)
    {
        ShiftEpisodesUpdate(position);
        // A horizontal drag of more than 50 pixels from the touch start cancels a pending episode
        // press.
        if (Mathf.Abs((m_CameraMagnetBegin - position).x) > 50f)
        {
            PopupEpisode(null);
            m_SelectMode = false;
        }
    }

    private void ShiftEpisodesUpdate(Vector3 position)
    {
        m_EpisodesMagnetUpdate =  (position - m_CameraMagnetBegin).x;

        if (m_GUICamera == null)
        {
            Debug.Log("CRASH: PROBLEM WITH CAMERA");
            return;
        }


        // The target is the drag-start point moved opposite to the finger in screen space, so
        // dragging right moves the camera left and the content follows the finger.
        Vector3 newpos = m_GUICamera.ScreenToWorldPoint(Vector3.left * m_EpisodesMagnetUpdate +
                                                                m_GUICamera.WorldToScreenPoint(m_EpisodesMagnetBegin + m_EpisodesMagnetBeginOffset));

        // The easing speed used after release is the gap length limited to the range 0.2 to 0.3; a
        // gap of 0.05 gives 0.2, and a gap of 5 gives 0.3.
        m_EpisodesMagnetAttenuationSpeed = Mathf.Min(.3f, Mathf.Max((m_RealEpisodesPosition - newpos).magnitude, .2f));
        m_ActualEpisodesPosition = newpos;

        Transform episodesGO = transform.Find("GUI_EpisodesSelect");
        Transform episodesGOEvents = transform.Find("GUI_EpisodesSelect");


        Transform last = episodesGOEvents.GetChild(episodesGOEvents.childCount - 1);
        Transform first = episodesGOEvents.GetChild(0);


        float left = first.position.x;
        float right = last.position.x;

        // Past the first or last picture, the overshoot d is damped by k = max(0.5, 1 - 0.2d); d =
        // 1 shows 0.8, and d = 3 shows 1.5. The displayed position takes the same x directly.
        if (m_ActualEpisodesPosition.x >= right)
        {
            float k = Mathf.Max(.5f, 1.0f - (m_ActualEpisodesPosition.x - right)*.2f);
            float npos = (m_ActualEpisodesPosition.x - right) * k + right;
            m_ActualEpisodesPosition.x = m_RealEpisodesPosition.x = npos;
        }
        else if (m_ActualEpisodesPosition.x <= left)
        {           
            float l = Mathf.Max(.5f, 1.0f - (left - m_ActualEpisodesPosition.x)*.2f);
            float npos = -(left - m_ActualEpisodesPosition.x) * l + left;
            m_ActualEpisodesPosition.x = m_RealEpisodesPosition.x = npos;
        }
        else
        {
            // Inside the row, the displayed position follows the finger with no easing; the easing
            // applies after release.
            m_RealEpisodesPosition = m_ActualEpisodesPosition;
        }
    }

    private void ShiftEpisodesEnd()
    {
        // A swipe of more than 17% of the screen width pages by one, but only outside select mode
        // and within the row; with W = 1000 the swipe must exceed 170 pixels. The child index and
        // the InfoManager episode change together, keeping their offset of 1.
        if (m_EpisodesMagnetUpdate > InfoManager.GetInstance().GetScreenWidth() * .17f && m_CurrentEpisode > 0 && !m_SelectMode)
        {
            m_CurrentEpisode--;
            InfoManager.GetInstance().SetCurrentEpisode(InfoManager.GetInstance().m_CurrentEpisode - 1);

            m_SliderNavigator.transform.parent = m_Slider.transform.GetChild(InfoManager.GetInstance().m_CurrentEpisode + 1);
            m_SliderNavigator.transform.localPosition = Vector3.forward * .001f;

            m_ActualEpisodesPosition = transform.Find("GUI_EpisodesSelect").GetChild(m_CurrentEpisode).position;
            // Moving the anchor with the episode shifts marker by one step while the episode
            // changes by one, so the title expression in UpdateEpisodesPosition does not jump.
            m_EpisodesMagnetBegin = m_ActualEpisodesPosition;      

        }
        else if (-m_EpisodesMagnetUpdate > InfoManager.GetInstance().GetScreenWidth() * .17f && m_CurrentEpisode < transform.Find("GUI_EpisodesSelect").childCount - 1 && !m_SelectMode)
        {
            m_CurrentEpisode++;
            InfoManager.GetInstance().SetCurrentEpisode(InfoManager.GetInstance().m_CurrentEpisode + 1);
            m_SliderNavigator.transform.parent = m_Slider.transform.GetChild(InfoManager.GetInstance().m_CurrentEpisode + 1);
            m_SliderNavigator.transform.localPosition = Vector3.forward * .001f;

            m_ActualEpisodesPosition = transform.Find("GUI_EpisodesSelect").GetChild(m_CurrentEpisode).position;
            m_EpisodesMagnetBegin = m_ActualEpisodesPosition;

        }
        else
        {
            // A short swipe eases back to the current picture.
            m_ActualEpisodesPosition = transform.Find("GUI_EpisodesSelect").GetChild(m_CurrentEpisode).position;
        }
    }


    #region Load level handling

    void LoadEpisodeList()
    {
        if (m_MenuState == MenuState.MS_EPISODE_SELECT)
        {
            return;
        }

        InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.EpisodeReturn);
        m_MenuState = MenuState.MS_EPISODE_SELECT;
    }

    /// <summary>
    /// Returns true only when the level grid was opened. Indices 6 and above show the coming-soon
    /// popup, and, with withCheck, a locked episode shows its unlock popup.
    /// </summary>
    private bool LoadSelectedEpisode(bool withCheck)
    {
        //we don't want popups
        PopupEpisode(null);

        //Episode 7 logic - coming soon
        if ( InfoManager.GetInstance().m_CurrentEpisode >= COMING_SOON_EPISODE_ID -1 )
        {
            PopupManager.GetInstance().CreateWindow(PopupManager.PopupWindow.UNLOCK_EP_COMING_SOON, PopupManager.PopupWindow.NO_WINDOW, null, 0f);
            PopupManager.playConfirmSound();
            return false;
        }

        if (withCheck && !InfoManager.GetInstance().IsEpisodeUnlocked(InfoManager.GetInstance().m_CurrentEpisode))
        {
            if( InfoManager.GetInstance().m_CurrentEpisode == 0 )
            {
                PopupManager.GetInstance().CreateOkPopup(StringConst.STR_KEY.NOT_AVAILABLE_IN_THIS_VERSION, "\n GO TO EP3", 0.0f);
            } else if (InfoManager.GetInstance().m_CurrentEpisode == 1)
            {
                PopupManager.GetInstance().CallNetDataPopup(PopupManager.PopupWindow.UNLOCK_EP_2);
            }
            else if (InfoManager.GetInstance().m_CurrentEpisode == 2)
            {
                PopupManager.GetInstance().CallNetDataPopup(PopupManager.PopupWindow.UNLOCK_EP_3);
            }
            else if (InfoManager.GetInstance().m_CurrentEpisode == 3)
            {
                PopupManager.GetInstance().CallNetDataPopup(PopupManager.PopupWindow.UNLOCK_EP_4);
            }
            else if (InfoManager.GetInstance().m_CurrentEpisode == 4)
            {
                PopupManager.GetInstance().CallNetDataPopup(PopupManager.PopupWindow.UNLOCK_EP_5);
            }
            else if (InfoManager.GetInstance().m_CurrentEpisode == 5)
            {
                PopupManager.GetInstance().CallNetDataPopup(PopupManager.PopupWindow.UNLOCK_EP_6);
            }
            return false;
        }
        //change menu states
        m_EpisodesMagnetAttenuationSpeed = .15f;
        m_RealEpisodesPosition.x = m_ActualEpisodesPosition.x;

        m_MenuState = MenuState.MS_LEVEL_SELECT;
        // Lowering the target by one screen height scrolls the eased camera down to the level
        // grid.
        m_ActualEpisodesPosition = m_GUICamera.ScreenToWorldPoint(m_GUICamera.WorldToScreenPoint(m_ActualEpisodesPosition) + Vector3.down * InfoManager.GetInstance().GetScreenHeight());

        //update level pack
        UpdateLevelSelection(InfoManager.GetInstance().m_CurrentEpisode);

        return true;
    }

    public void LoadSelectedLevel()
    {
        InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.EpisodeLevel);
        // InfoManager makes the final decision; a selection it refuses is cleared.
        if (m_SelectedLevel != 0 && InfoManager.GetInstance().IsPossibleToLoad(m_SelectedLevel))
        {
            LoadingScreenManager.GetInstance().Init(m_GUICamera);
            LoadingScreenManager.GetInstance().LoadLevel(m_SelectedLevel);

            InfoManager.GetInstance().HideIconBanner();
        }
        else
        {
            m_SelectedLevel = 0;
        }
    }

    #endregion
    
    private void HandleLevelsUpdate(Vector3 position)
    {
        RaycastHit hit;

        if (Physics.Raycast( m_GUICamera.ScreenToWorldPoint(position) - m_GUICamera.transform.forward * 50f,
            m_GUICamera.transform.forward,
            out hit, 100f,
            1 << LayerMask.NameToLayer("GUI") ) )
        {
            switch (hit.collider.gameObject.name)
            {
                case "gui_stage_locked":
                    // Plays the locked sound at once for a different castle, but only after 1.7
                    // seconds for the same one. A locked hit leaves the current selection
                    // untouched.
                    if( hit.collider.gameObject.transform.parent.name != m_lastLevelLockSoundName || m_LastLevelLockSoundTime + 1.7f < Time.time)
                    {
                        SfxManager.GetInstance().Play( SfxManager.Sounds.TS_LevelUnlocked_1a, 1.0f, 0.8f);
                        m_lastLevelLockSoundName = hit.collider.gameObject.transform.parent.name;
                        m_LastLevelLockSoundTime = Time.time;
                    }
                    break;
                // gui_menucastle_n selects slot n - 1 and gui_bonuscastle_n selects slot 14 + n.
                // Any other hit, or no hit at all, clears the selection.
                case "gui_menucastle_1": PopupCastle(0, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_2": PopupCastle(1, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_3": PopupCastle(2, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_4": PopupCastle(3, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_5": PopupCastle(4, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_6": PopupCastle(5, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_7": PopupCastle(6, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_8": PopupCastle(7, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_9": PopupCastle(8, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_10": PopupCastle(9, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_11": PopupCastle(10, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_12": PopupCastle(11, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_13": PopupCastle(12, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_14": PopupCastle(13, hit.collider.gameObject.transform, false); break;
                case "gui_menucastle_15": PopupCastle(14, hit.collider.gameObject.transform, false); break;
                case "gui_bonuscastle_1": PopupCastle(15, hit.collider.gameObject.transform, false); break;
                case "gui_bonuscastle_2": PopupCastle(16, hit.collider.gameObject.transform, false); break;
                case "gui_bonuscastle_3": PopupCastle(17, hit.collider.gameObject.transform, false); break;
                default: PopupCastle(-1, hit.collider.gameObject.transform, false); break;
            }
        }
        else
        {
            PopupCastle(-1, null, false);
        }
    }

    public void TouchEnded(int fingerID, Vector2 position)
    {
        if (!m_TouchActive)
        {
            return;
        }

        switch (m_MenuState)
        {
            case MenuState.MS_LEVEL_SELECT:
                HandleLevelsEnd(position);
                break;

            case MenuState.MS_EPISODE_SELECT:
                HandleEpisodesEnd(position);
                break;
        }

        m_TargetCameraPos += (m_TargetCameraPos - m_ActualCameraPos) * 10f;

        m_TouchActive = false;
    }

    private void HandleEpisodesEnd(Vector2 position)
    {
        // Paging happens first; in select mode it is skipped, so the episode that opens is the one
        // that was pressed.
        ShiftEpisodesEnd();
        if (m_SelectMode)
        {
            if (LoadSelectedEpisode(true))
            {
                SfxManager.GetInstance().Play(SfxManager.Sounds.TS_CheckLevel_1a, 1.0f, 0.8f);
                InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.MenuEpisode);
            }
        }
        m_SelectMode = false;
    }

    private void HandleLevelsEnd(Vector2 position)
    {
        // The latch and the lock-sound name are reset so that the next touch starts fresh. A back
        // hit returns to episodes, a "dismiss" hit destroys its parent, and any other hit tries to
        // load the selection.
        GameObject ray = TouchManager.GetInstance().GetGuRayObject(position);
        m_SelectedTransform = null;
        m_lastLevelLockSoundName = string.Empty;
        if (ray != null)
        {
            if (ray.name == "_gui_episodes_back")
            {
                BackToEpisodeSelectButton();                
                Debug.Log(" back to episode select t.pos = " + position + "; at:" + Time.time);
            }
            else
            if (ray.name == "dismiss")
            {
                Destroy(ray.transform.parent.gameObject);
            }
            else
            {
                LoadSelectedLevel();
            }
        }
    }

    public void BackToEpisodeSelectButton()
    {
        PopupManager.playCancelSound();
        LoadEpisodeList();
        // Putting the target back on the episode picture scrolls the camera up from the grid.
        m_ActualEpisodesPosition = transform.Find("GUI_EpisodesSelect").GetChild(m_CurrentEpisode).position;
    }
    /// <summary>
    /// Loads episode level structure
    /// </summary>
    /// <param name="episodeId"></param>
    private void UpdateLevelSelection(int episodeId)
    {
        Transform lvls = transform.FindChild("GUI_LevelSelect").FindChild("EP1").transform.Find("levels").transform;
        int stars = 0;
        int total = 0;
        // The grid's horizontal offset is reset to 0 each time it is shown.
        Vector3 levelsPos = transform.FindChild("GUI_LevelSelect").FindChild("EP1").transform.localPosition;
        levelsPos.x = 0;
        transform.FindChild("GUI_LevelSelect").FindChild("EP1").transform.localPosition = levelsPos;

        bool new_headlines = false;
        // Level number labels are rebuilt only when a different episode is shown; -1 forces a
        // rebuild.
        if (episodeId != m_LastShowedLevelpack)
        {
            m_LastShowedLevelpack = episodeId;
            new_headlines = true;
        }

        if (lvls != null)
        {
            for (int i = 0; i < lvls.childCount; i++)
            {
                // Child i shows 0-based level episodeId * 15 + i, and every child adds 3 to the
                // maximum, so 18 children give a maximum of 54.
                total += SetMenuCastle(lvls.GetChild(i).gameObject, episodeId * 15 + i, new_headlines);
                stars += 3; // Max stars.
            }
        }
        else
        {
            Debug.Log(" lvls = null at:" + Time.time);
        }

        GameObject starsBar = transform.FindChild("GUI_LevelSelect").FindChild("_gui_bar_stars").gameObject;
        // Uses picture number episodeId + 1, so it writes the same m_EpisodeStarsCount slots as
        // that episode's picture.
        SetEpisodeStarsCount(starsBar, episodeId + 1, total, stars, new Vector3(-0.03f, 0.01f, 0.005f));
    }

    /// <summary>
    /// Returns the level's stars with a score of 4 counted as 3, or 0 when the level is locked. A
    /// locked castle is hidden recursively, and then only its locked marker is switched back on.
    /// </summary>
    private int SetMenuCastle(GameObject castle, int index, bool newHeadlines)
    {
        bool unlocked = InfoManager.GetInstance().IsUnlocked(index);
        int totalStarsForEpisode = 0;

        SetVisibility(castle.transform, unlocked );
        if (unlocked)
        {
            castle.transform.FindChild("gui_stage_locked").gameObject.active = false;
            int score = InfoManager.GetInstance().GetTopStarScore(index);

            castle.transform.FindChild("gui_stagestarA").gameObject.active = false;
            castle.transform.FindChild("gui_stagestarB").gameObject.active = false;
            castle.transform.FindChild("gui_stagestarC").gameObject.active = false;

            castle.transform.FindChild("gui_eagle_reward").gameObject.active = false;

            totalStarsForEpisode = score;
            // A score of 4 shows the eagle reward and counts as 3 stars.
            if (score == 4)
            {
                totalStarsForEpisode = 3;
                castle.transform.FindChild("gui_eagle_reward").gameObject.active = true;

                castle.transform.FindChild("gui_eagle_reward").transform.localPosition = new Vector3(0f, 0.06616032f, 0.02002358f);
                castle.transform.FindChild("gui_eagle_reward").transform.localScale = Vector3.one;
            }

            // Stars fill from A upward: a score of 2 shows A and B, and 3 or more shows all three.
            if (score > 2)
            {
                castle.transform.FindChild("gui_stagestarC").gameObject.active = true;

                castle.transform.FindChild("gui_stagestarC").transform.localScale = Vector3.one * .9f;
                castle.transform.FindChild("gui_stagestarC").transform.localPosition = new Vector3(-0.03852f, -0.04212f, 0.01504f);

            }
            if (score > 1)
            {
                castle.transform.FindChild("gui_stagestarB").gameObject.active = true;
                castle.transform.FindChild("gui_stagestarB").transform.localScale = Vector3.one * .9f;
                castle.transform.FindChild("gui_stagestarB").transform.localPosition = new Vector3(0.001177f, -0.03951f, 0.01498f);

            }
            if (score > 0)
            {
                castle.transform.FindChild("gui_stagestarA").gameObject.active = true;
                castle.transform.FindChild("gui_stagestarA").transform.localScale = Vector3.one * .9f;
                castle.transform.FindChild("gui_stagestarA").transform.localPosition = new Vector3(0.0407f, -0.041198f, 0.014958f);
            }

            // True only for multiples of 15, such as 30 / 15.0 = 2.0 = 30 / 15, so the movie icon
            // is hidden on the first level of every episode.
            if (index / 15.0f == index / 15)
            {
                castle.transform.FindChild("gui_stage_movie").gameObject.active = false;
            }

            if (newHeadlines)
            {
                if ( castle.transform.FindChild("no") )
                {
                    Destroy(castle.transform.FindChild("no").gameObject);
                }
                // Labels show the 1-based level number.
                GameObject para_txt = TextManager.GetInstance().GetWord((index + 1).ToString(), TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
                para_txt.name = "no";
                para_txt.transform.parent = castle.transform;
                para_txt.transform.localPosition = new Vector3(-0.008f, 0.02435f, 0.005f);
                para_txt.transform.localScale = Vector3.one * .28f;
            }
        }
        else
        {
            castle.transform.FindChild("gui_stage_locked").gameObject.active = true;
        }
        return totalStarsForEpisode;
    }

    void SetLayer(Transform trans, string layer)
    {
       for (int i = 0; i < trans.childCount; ++i)
              SetLayer(trans.GetChild(i).transform, layer);

       trans.gameObject.layer = LayerMask.NameToLayer(layer);

    }

    /// <summary>
    /// Six ranges of 15 levels are summed, and the result is shown against 15 * 6 * 3 = 270 on bar
    /// 0. InfoManager then receives the total to decide which episodes unlock, and the total is
    /// stored in m_TotalStars.
    /// </summary>
    public void SetAllStars()
    {
        int stars = 0, total = 0;
        stars += CountEpisodeStars(0, 0, 14);
        stars += CountEpisodeStars(1, 15, 29);
        stars += CountEpisodeStars(2, 30, 44);
        stars += CountEpisodeStars(3, 45, 59);
        stars += CountEpisodeStars(4, 60, 74);
        stars += CountEpisodeStars(5, 75, 89);
        total = 15 * (COMING_SOON_EPISODE_ID -1) * 3;
        ShowStarsCountInBars(0, stars, total);

        InfoManager.GetInstance().CheckIfUnlockEpisode(stars, 1.5f);

        m_TotalStars = stars;
    }

    /// <summary>
    /// lastLevel is inclusive. An unlocked episode shows stars / (3 per level) on picture episode +
    /// 1 and returns its stars. A locked episode 1..5 shows its unlock threshold with no maximum
    /// and returns 0; a locked episode 0 shows nothing.
    /// </summary>
    private int CountEpisodeStars(int episode, int firstLevel, int lastLevel)
    {
        int stars = 0, total = 0;
        if (InfoManager.GetInstance().IsEpisodeUnlocked(episode))
        {
            int score;
            for (int i = firstLevel; i < lastLevel + 1; i++)
            {
                score = InfoManager.GetInstance().GetTopStarScore(i);
                stars += (score <= 3) ? score : 3;
                total += 3;
            }
            this.ShowStarsCountInBars(episode + 1, stars, total);
            return stars;
        }
        else if(episode == 1)
        {
            // A negative picture number with max -1 shows the threshold on picture 2 as plain
            // text, for example "30".
            this.ShowStarsCountInBars(-(episode + 1), STARS_TO_UNLOCK_EPISODE_2, -1);
            return 0;
        }else if(episode == 2)
        {
            this.ShowStarsCountInBars(-(episode + 1), STARS_TO_UNLOCK_EPISODE_3, -1);
            return 0;
        }else if(episode == 3)
        {
            this.ShowStarsCountInBars(-(episode + 1), STARS_TO_UNLOCK_EPISODE_4, -1);
            return 0;
        }else if(episode == 4)
        {
            this.ShowStarsCountInBars(-(episode + 1), STARS_TO_UNLOCK_EPISODE_5, -1);
            return 0;
        }else if(episode == 5)
        {
            this.ShowStarsCountInBars(-(episode + 1), STARS_TO_UNLOCK_EPISODE_6, -1);
            return 0;
        }
        return 0;
    }


    /// <summary>
    /// 0 is the total bar on the episode screen. A positive value is that picture's bar. A negative
    /// value uses the same picture's bar with a slightly different text offset.
    /// </summary>
    public void ShowStarsCountInBars(int episodePicture, int stars, int max)
    {
        GameObject starsBar;
        if ( episodePicture == 0 )
        {
            starsBar = transform.FindChild("gui_bar_stars").gameObject;
            SetEpisodeStarsCount(starsBar, episodePicture, stars, max, new Vector3(-0.027f, -0.005f, 0.005f), true);
        }
        else if ( episodePicture > 0)
        {
            starsBar = transform.FindChild("GUI_EpisodesSelect").FindChild("gui_menucastle_" + episodePicture).transform.FindChild("StarBar").gameObject;
            SetEpisodeStarsCount(starsBar, episodePicture, stars, max, new Vector3(-0.145f, 0.185f, 0.005f));
        }
        else
        {
            starsBar = transform.FindChild("GUI_EpisodesSelect").FindChild("gui_menucastle_" + (-episodePicture)).transform.FindChild("StarBar").gameObject;
            SetEpisodeStarsCount(starsBar, -episodePicture, stars, max, new Vector3(-0.14f, 0.185f, 0.005f));
        }
    }

    /// <summary>
    /// The picture number must be 0 to 6, or m_EpisodeStarsCount is indexed out of range. Every old
    /// "count" child is removed before the new text is added.
    /// </summary>
    private void SetEpisodeStarsCount(GameObject starsBar, int episodePicture, int stars, int max, Vector3 offset, bool total = false)
    {
        // Clean old value
        if (starsBar.transform.FindChild("count") )
        {
            GameObject old_val;
            for (int i = starsBar.transform.childCount - 1; i >= 0; i-- )
            {
                if (i < starsBar.transform.childCount && starsBar.transform.GetChild(i).name == "count")
                {
                    old_val = starsBar.transform.GetChild(i).gameObject;
                    UnityEngine.Object.Destroy(old_val);
                }
            }
        }

        // If we get negative max - we need to hide "/"
        string starsCountText;
        // A negative max means only the star number is shown, for example "30" instead of "12/45".
        if ( max < 0 )
        {
            starsCountText = "" + stars;
        }
        else
        {
            starsCountText = "" + stars + "/" + max;
        }
        GameObject count = TextManager.GetInstance().GetWord(starsCountText,
                                                                TextManager.TextSkin.F_White, TextManager.Align.ACenter, (Material)null,
                                                                1f);
        count.name = "count";
        SetLayer(count.transform, "GUI");

        count.transform.parent = starsBar.transform;
        count.transform.localPosition = offset;
        count.transform.localScale = Vector3.one * .18f;

        // The total bar also gets a "total" label 0.025 above the count, and its count is drawn
        // smaller, at 0.16 instead of 0.18.
        if (total)
        {
            if (starsBar.transform.FindChild("total"))
            {
                GameObject old_txt = starsBar.transform.FindChild("total").gameObject;
                UnityEngine.Object.Destroy(old_txt);
            }
            GameObject total_txt = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.LABEL_TOTAL),
                                                                  TextManager.TextSkin.F_Normal, TextManager.Align.ACenter, (Material)null,
                                                                  1f);
            total_txt.name = "total";

            total_txt.transform.parent = starsBar.transform;
            total_txt.transform.localPosition = offset + new Vector3(0f, 0.025f, 0f);
            total_txt.transform.localScale = Vector3.one * .11f;

            count.transform.localScale = Vector3.one * .16f;
        }

        m_EpisodeStarsCount[episodePicture * 2] = stars;
        m_EpisodeStarsCount[episodePicture * 2 + 1] = max;
    }

    private void ShowVersion()
    {
    }

    private void UpdateVersionPos()
    {
        // Places the version text at the bottom centre, 5% of the screen height up, through the
        // ortho camera.
        if (m_AppVersion != null)
        {
            Vector3 pos = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(InfoManager.GetInstance().GetScreenWidth() * .5f,
                                                                                               InfoManager.GetInstance().GetScreenHeight() * .05f, 0f));
            m_AppVersion.transform.localPosition = pos;
        }
    }
}
