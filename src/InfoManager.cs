/*
 * Runs the game-wide state component. It builds the fixed level list, loads and saves progress and
 * options in PlayerPrefs, and drives per-frame timers for banners, purchase consumption, fireworks
 * and GUI layout. It also handles store, banner and purchase callbacks. Init must run before most
 * members, because it creates the two level dictionaries, fills them through LoadScoreTable and
 * then overlays saved progress with Load. Options, unlocked episodes and purchases are bit fields
 * in plain ints, and Save writes the level records only when m_PlayerExp differs from the value
 * last saved.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class InfoManager : MonoBehaviour
{
	public static int m_GoToEpisodeSelect = -1;
	
	public	bool FISH_HEROES = true;
	int m_PreviousLevelIndex = -1; // level index played before.. for opening episode select..
	public int m_LastScoredLevel { get; private set; }
	public int m_CurrentEpisode { get; private set; }
	public bool m_IsThisLevelRestarted { get; private set; }  //to see if the current level was swiped out by new one - restarted
	public bool m_IsPreviousLevelRestarted { get; private set; }  //to see if the previous level was swiped out by new one - restarted
	public bool m_IsPreviousLevelLost { get; private set; }
	public float m_LevelInitTimeStamp { get; private set; }
	
	public int m_DevicePerformance = 0;
	public string m_DeviceType;
	public bool m_SplashScreenHasCome { get; private set; }
	public void SplashScreenHasCome() { m_SplashScreenHasCome = true; }
	public float GetScreenWidth () { return Screen.width; }
	public float GetScreenHeight () { return  Screen.height; }
	public float GetScreenAspectRatio () { return GetScreenWidth() / GetScreenHeight(); }

	public const string APP_VERSION = "1.2.2";
	/// <summary>
	/// Number of 100-nanosecond file-time ticks in one second, used by GetSystemTimeSec.
	/// </summary>
	const float SYSTEM_TIME_TO_SECCOND = 10000000.00f;

	/// <summary>
	/// Save-data layout version; Load discards all stored progress and restores defaults when the
	/// saved value differs.
	/// </summary>
	public const int RMS_VERSION = 650;

	const long SYSTEM_TIME_DEVELOP_TIME = 129828567780000000;
	const int BALL_ADD_TIME_DELAY = 120;
	
	public int BALLS_REFILL_MAX = 20;
	public int BALLS_TRADE_DEAFULT = 10;
	public int COINS_TO_BALL_DEAFULT = 100;
	public int COINS_TRADE_DEAFULT = 500;
	public int EPISODE2_UNLOCK_PRICE = 250;

	/// <summary>
	/// 51 captions, one per ButtonType value 0–50 in the same order; ButtonPressed indexes this
	/// array by the enum value.
	/// </summary>
	string[] m_ButtonTypeCaption = {
		"Menu Options", "Options SFX ON", "Options SFX OFF", "Options Music ON", "Options Music OFF", "Options Reset",
		"Options Unlock", "Options Language English", "Options Language German", "Options Language Spanish", "Options Language French",
		"Options Language Italian", "Options Language Nederlands", "Options Language Russian", "Options Return", "Menu Achievements", "Achievements Return",
		"Menu Episode", "Menu Splash Button", "Episode Level", "Episode Return", "Credits and Privacy", "Credits and Privacy Return",
		"Menu More Cytera", "In Game Retry", "Tutorial Dismiss", "In Game Menu", "After Game Menu", "After Game Retry", "After Game Next Stage",
		"After Game Skip Stage", "Terms of Use", "Privacy Policies", "Episode 1 Locked", "Episode 2 Locked", "Episode 3 Locked", "Episode 4 Locked",
		"Episode 5 Locked", "Episode 6 Locked",  "Episode 1 End Congratulation", "Episode 2 End Congratulation", "Episode 3 End Congratulation", 
		"Episode 4 End Congratulation", "Episode 5 End Congratulation", "Episode 6 End Congratulation", "Episode Locked Return",
		"Episode Comming Soon", "Cytera Mobile Button", "Cytera Visit Us link", "Cytera Customer Support link", "Restore Purchases"	};

	/// <summary>
	/// Per-level record. Being a struct, it is copied out of m_ScoreList, so every change must be
	/// written back with m_ScoreList[name] = record. Unlock flag, top stars and high score are
	/// packed into m_SavedValue by Save.
	/// </summary>
	public struct ScoreT {
		public int m_3StarsBalls;
		public int m_TopStarScore;
		public int m_Index;
		public bool m_IsUnlocked;
		public bool m_DeafultUnlocked;
		public int m_HighScoore;
		public int m_SavedValue;
		public List<BallType> m_Balls;
		/// <summary>
		/// triCubes becomes the three-star ball count, and oneCube creates that many Normal balls,
		/// which AddBalls may later replace. The level starts locked unless unlockDeafult is set,
		/// and that default is kept for Reset and Load.
		/// </summary>
		public ScoreT (int triCubes, int oneCube, bool unlockDeafult = false) {
			m_3StarsBalls = triCubes;
			m_TopStarScore = 0;
			m_Index = 0;
			m_IsUnlocked = unlockDeafult;
			m_DeafultUnlocked = unlockDeafult;
			m_HighScoore = 0;
			m_Balls = new List<InfoManager.BallType>();
			for (int i = 0; i < oneCube; i++) {
				m_Balls.Add( InfoManager.BallType.TYPE_Normal );
			}
			m_SavedValue = 0;
		}
	}

	/// <summary>
	/// TYPE_Invalid is what GetBallType returns for an index past a level's ball list.
	/// </summary>
	public enum BallType {
		TYPE_Invalid = 0,
		TYPE_Normal = 1,
		TYPE_BombBall = 2,
		TYPE_MultiBall = 3,
		TYPE_BombCluster = 4,
		TYPE_AutoBall = 5,
		TYPE_Laser = 6,
		TYPE_ImpactBall = 7,
		TYPE_PufferBall = 8,
		TYPE_IceBall = 9,
	};

	/// <summary>
	/// Values double as bit shifts into m_Options: music at bit 0, sounds at bit 1, language from
	/// bit 2.
	/// </summary>
	public enum OptionsMenu {
		MUSIC = 0,
		SOUNDS = 1,
		LANGUAGE = 2
	};

	public enum ButtonType {
		MenuOptions = 0,
		OptionsSFXON = 1,
		OptionsSFXOFF = 2,
		OptionsMusicON = 3,
		OptionsMusicOFF = 4,
		OptionsReset = 5,
		OptionsUnlock = 6,
		OptionsLanguageEnglish = 7,
		OptionsLanguageDeutsch = 8,
		OptionsLanguageEspanol = 9,
		OptionsLanguageFrancais = 10,
		OptionsLanguageItaliano = 11,
		OptionsLanguageDutch = 12,
		OptionsLanguageRusskij = 13,
		OptionsReturn = 14,

		MenuAchievements = 15,
		AchievementsReturn = 16,

		MenuEpisode = 17,
		MenuSplashButton = 18,
		EpisodeLevel = 19,
		EpisodeReturn = 20,

		CreditsAndPrivacy = 21,
		CreditsAndPrivacyReturn = 22,

		MenuMoreCytera = 23,
		InGameRetry = 24,
		TutorialDismiss = 25,

		InGameMenu = 26,
		AfterGameMenu = 27,
		AfterGameRetry = 28,
		AfterGameNextStage = 29,
		AfterGameSkipStage = 30,
	
		TermsOfUse = 31,
		PrivacyPolicies = 32,

		Episode1Locked = 33,
		Episode2Locked = 34,
		Episode3Locked = 35,
		Episode4Locked = 36,
		Episode5Locked = 37,
		Episode6Locked = 38,

		Episode1EndCongrat = 39,
		Episode2EndCongrat = 40,
		Episode3EndCongrat = 41,
		Episode4EndCongrat = 42,
		Episode5EndCongrat = 43,
		Episode6EndCongrat = 44,

		EpisodeLockedReturn = 45,
		EpisodeCommingSoon = 46,

		CyteraMobileButton = 47,
		CyteraVisitUs = 48,
		CyteraCustomerSupport = 49,
		RestorePurchases = 50
	};
	
	/// <summary>
	/// Also acts as a save marker: Save compares it with m_LastSavedExp to decide whether level
	/// records are written.
	/// </summary>
	float m_PlayerExp = 0;
	int m_Options = 0;
	/// <summary>
	/// Bit field of unlocked episodes, bit n for episode index n; the default 1 means only episode
	/// index 0.
	/// </summary>
	int m_UnlockedEpisode = 0;
	int m_ScoreIndex = 0;
	/// <summary>
	/// Bit field of the PURCHASE_ flags below; stored in PlayerPrefs multiplied by 7 and divided by
	/// 7 on load.
	/// </summary>
	public int m_Purchases = 0; // episode unlock by pyyment...

	public static int PURCHASE_UNLOCK_ALL = 1;
	public static int PURCHASE_UNLOCK_EP2 = 2;
	public static int PURCHASE_UNLOCK_EP3 = 4;
	public static int PURCHASE_UNLOCK_EP4 = 8;
	public static int PURCHASE_UNLOCK_EP5 = 16;
	public static int PURCHASE_UNLOCK_EP6 = 32;
	/// <summary>
	/// Sum of all six flags: 1 + 2 + 4 + 8 + 16 + 32 = 63.
	/// </summary>
	public static int PURCHASE_RESTORE_ALL = PURCHASE_UNLOCK_ALL + PURCHASE_UNLOCK_EP2 + PURCHASE_UNLOCK_EP3 + PURCHASE_UNLOCK_EP4 + PURCHASE_UNLOCK_EP5 + PURCHASE_UNLOCK_EP6;
	/// <summary>
	/// Static, so every launch starts with all flags set; TransactionCallback clears a flag the
	/// first time that product is applied.
	/// </summary>
	public static int m_AskedForUsePurchase = PURCHASE_RESTORE_ALL;

	string m_lastAddName = null;

	static InfoManager m_Singleton = null;
	static GameObject m_GameObject = null;

	public bool m_SpeedRun1_Achievment = false;
	public List<StringConst.STR_KEY> m_UsedHints; 
	public List<StringConst.STR_KEY> m_LastTenHints; 
	public List<bool> m_UsedAllFromCategorie;

	/// <summary>
	/// Records by scene name and an index-to-name map. Both stay null until Init, and several
	/// getters call Init when they find them null.
	/// </summary>
	Dictionary<string, ScoreT> m_ScoreList = null;
	Dictionary<int, string> m_HashList = null;
	Achievments m_Achievements = null;
	ScoreTable m_ScoreTable = null;

	/// <summary>
	/// Guards the part of Init that runs only once, after the level tables exist.
	/// </summary>
	bool m_Initialized = false;
	bool m_AdVisible = false;
	private float m_HideBannerTime = -1f;
	private float m_NextFireworkTimeStamp;
	private GameObject[] m_FireworksTemplate;

	public float m_InGameTimeScale { get; private set; }

	ScreenOrientation m_Orientation;

	float m_ScreenWidth;
	float m_ScreenHeight;
	float m_NextGuiRefreshTime = 0f;

	float FIREWORKS_DELTA_TIME = 0.06f;
	float FIREWORKS_DELTA_TIME_RANDOM = 0.2f;
	/// <summary>
	/// Index of the next product to consume (0–5) or -1 when idle. m_ConsumePossible lets Update
	/// send one request, then waits for ConsumeFinished.
	/// </summary>
	int m_ConsumePurchasesIndex = -1;
	bool m_ConsumePossible = false;

	Camera m_Camera = null;
	private float m_LastSavedExp = 0f;

	public bool m_RestorePurchase = false;
	private bool m_IsIconBannerShowed;
	private bool m_IsIconBurstlySuspend;
	private bool m_BannerFailed = false;
	private float m_BannerFailedTimeStamp;
	/// <summary>
	/// Product picked by the last ProductCallbackName; Purchases.Count means none, so price
	/// callbacks are ignored.
	/// </summary>
	BurstlyBinding.Purchases m_PurchaseSetter = BurstlyBinding.Purchases.Count;

	/// <summary>
	/// INVALID means no fireworks are running; any other value makes Update keep spawning them.
	/// </summary>
	FireworksType m_FireworkType = FireworksType.INVALID;
	public enum FireworksType
	{
		REWARD,
		EPISODE_FINISHED,
		INVALID,
	};

	/// <summary>
	/// Registers every level in play order, which fixes each level's index; inserting or reordering
	/// entries shifts the indices of the levels after it. Each AddBalls call belongs to the
	/// AddScore just above it, levels without one keep their Normal balls, and levels passed true
	/// start unlocked.
	/// </summary>
	void LoadScoreTable() {
		m_ScoreIndex = 0;
		AddScore("level_connectedbuildings", new ScoreT(3, 5, true));
		AddScore("level_dominonorun", new ScoreT(1, 3));
		AddScore("level_obstacled", new ScoreT(2, 4));
		AddScore("level_2_2", new ScoreT(1, 3));
		AddScore("level_metaltutor", new ScoreT(2, 4));
		AddScore("level_glasstutor", new ScoreT(1, 3));
		AddScore("level_MB_ballinstructure", new ScoreT(3, 5));
		AddScore("level_4_4", new ScoreT(1, 3));
		AddScore("level_threerotatingmills", new ScoreT(3, 5));
		AddScore("level_4_6", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_Normal, BallType.TYPE_ImpactBall);
		AddScore("level_4_7", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall);
		AddScore("level_12bombintroduction", new ScoreT(1, 3));
		AddScore("level_TB_star5", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_2_4_metal", new ScoreT(1, 3));
		AddScore("level_baserotatorEasy", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall);
		AddScore("level_barrelroll", new ScoreT(2, 4, true));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_ww_2", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_bombipact", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_0_ballshowcase_2_wooden", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_PufferBall, BallType.TYPE_PufferBall, BallType.TYPE_PufferBall, BallType.TYPE_PufferBall);
		AddScore("level_0_ballshowcase_1", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_PufferBall, BallType.TYPE_PufferBall);
		AddScore("level_glasspuff", new ScoreT(4, 8));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall);
		AddScore("level_nb_13_glassbridge", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_nb_8_circling", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_nb_26_wood", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall);
		AddScore("level_4_2", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall);
		AddScore("level_3_7", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_1_1", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_PufferBall, BallType.TYPE_PufferBall);
		AddScore("level_4_10", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_5_2", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_Normal);
		AddScore("level_safeclock", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_ft_1", new ScoreT(2, 4, true));
		AddScore("level_ft_2", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall);
		AddScore("level_reflectivecastle", new ScoreT(1, 3));
		AddScore("level_easyafterpeak", new ScoreT(2, 4));
		AddScore("level_ft_3", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_PufferBall, BallType.TYPE_PufferBall, BallType.TYPE_PufferBall);
		AddScore("level_ft_5", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_mill", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_ft_4", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_BombBall, BallType.TYPE_BombBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_bombbrotatingbuildings", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_BombBall, BallType.TYPE_BombBall, BallType.TYPE_BombBall);
		AddScore("level_ft_6", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_BombBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_villageimpactcage", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall);
		AddScore("level_ft_7", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_BombBall, BallType.TYPE_BombBall, BallType.TYPE_BombBall);
		AddScore("level_buttonintro", new ScoreT(1, 3));
		AddScore("level_canonbomb", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_BombBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_car_button", new ScoreT(2, 4));
		AddScore("level_j_1", new ScoreT(1, 3, true));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall);
		AddScore("level_glass_puzzle", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall);
		AddScore("level_j_2", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_BombBall, BallType.TYPE_PufferBall, BallType.TYPE_BombBall, BallType.TYPE_PufferBall, BallType.TYPE_BombBall);
		AddScore("level_j_3", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_ImpactBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_j_4", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_PufferBall, BallType.TYPE_PufferBall);
		AddScore("level_cannon", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_ImpactBall, BallType.TYPE_Normal, BallType.TYPE_ImpactBall);
		AddScore("level_button_machine_rocket", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_Normal);
		AddScore("level_piperain", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_nb_27_starpipe", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_3_1", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_button_bombcircling", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_rocket_metal_TB", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_BombBall, BallType.TYPE_Normal, BallType.TYPE_BombBall);
		AddScore("level_pipetripod", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_BombBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_nb_17_pipes", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall);
		AddScore("level_deadlypipes", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall);
		AddScore("level_plane", new ScoreT(2, 4, true));
		AddBalls(BallType.TYPE_BombBall, BallType.TYPE_PufferBall, BallType.TYPE_BombBall, BallType.TYPE_PufferBall);
		AddScore("level_mines", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall, BallType.TYPE_ImpactBall);
		AddScore("level_pipereflect", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_submarines", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_BombBall, BallType.TYPE_BombBall, BallType.TYPE_BombBall, BallType.TYPE_BombBall, BallType.TYPE_BombBall);
		AddScore("level_fishcover", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_clam", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_octopusbutton", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_BombBall, BallType.TYPE_BombBall);
		AddScore("level_piperotatoreasy", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_cannonvehicle", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_Normal);
		AddScore("level_switchpipe", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_BombBall, BallType.TYPE_BombBall, BallType.TYPE_Normal);
		AddScore("level_canonblock", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_ImpactBall, BallType.TYPE_Normal, BallType.TYPE_ImpactBall, BallType.TYPE_Normal);
		AddScore("level_tripandpuff", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_BombBall, BallType.TYPE_BombBall);
		AddScore("level_cage", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_BombBall, BallType.TYPE_BombBall);
		AddScore("level_balloonwonder", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall);
		AddScore("level_bigsubmarine", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_BombBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_PufferBall);
		AddScore("level_dogs", new ScoreT(1, 3, true));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_freezetutor", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_Normal, BallType.TYPE_IceBall, BallType.TYPE_Normal);
		AddScore("level_simplethumble", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_Normal, BallType.TYPE_IceBall, BallType.TYPE_Normal);
		AddScore("level_catapult", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_BombBall);
		AddScore("level_demolition", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_IceBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_ImpactBall);
		AddScore("level_movingcannon", new ScoreT(1, 3));
		AddBalls(BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_freezemill", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_IceBall, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_freezepuffmiddle", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_PufferBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_bombpush", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_ImpactBall, BallType.TYPE_BombBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_freezecannon", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_IceBall, BallType.TYPE_Normal);
		AddScore("level_freezependulum", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_ImpactBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_ram", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_BombBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_puffchoice", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_PufferBall, BallType.TYPE_IceBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_ImpactBall);
		AddScore("level_witchbomb", new ScoreT(2, 4));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_Normal, BallType.TYPE_Normal, BallType.TYPE_Normal);
		AddScore("level_freezeangle", new ScoreT(3, 5));
		AddBalls(BallType.TYPE_IceBall, BallType.TYPE_IceBall, BallType.TYPE_ImpactBall, BallType.TYPE_Normal, BallType.TYPE_Normal);
	}

	/// <summary>
	/// Can be called repeatedly. Screen, camera, time-scale and restart-flag setup runs every time.
	/// Table creation and save loading run only while m_ScoreList is null, and the banner
	/// preparation runs only on the first completed call.
	/// </summary>
	public void Init() {

		m_Orientation = Screen.orientation;
		StatisticsManager.GetInstance().Init();

		// time scale for in game logic...
		if (Time.timeScale > 0.1f) {
			m_InGameTimeScale = Time.timeScale;
		} else {
			Debug.Log (" time scale setting error at: " + Time.time);
			// A time scale at or below 0.1 is treated as invalid and replaced by 0.65.
			m_InGameTimeScale = 0.65f;
		}
		
		m_ScreenWidth = GetScreenWidth();
		m_ScreenHeight = GetScreenHeight();

		CrittercismAndroid.Init();

		m_IsThisLevelRestarted = false; // this is used to swipe counter many times pressed restart button..
		m_IsPreviousLevelRestarted = false;
		if (GameObject.FindGameObjectWithTag("GUI_Camera")) {
			NewOrthoCam(GameObject.FindGameObjectWithTag("GUI_Camera").camera);
		}

		if (m_ScoreList == null) {
			m_LastScoredLevel = -1;
			m_HashList = new Dictionary<int, string>();
			m_ScoreList = new Dictionary<string, ScoreT>();
			// LoadScoreTable must fill both dictionaries before Load, because Load walks
			// m_HashList and overwrites the registered records.
			LoadScoreTable();
			Load();
			m_Achievements = new GameObject("#AchievementManager").AddComponent<Achievments>();
			m_Achievements.transform.parent = this.gameObject.transform;
			m_Achievements.Init();
			InitRandomHints();
			m_CurrentEpisode = 0;

			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60;

			// Keeps the holder object across scene loads; Update is then called once directly in
			// the same frame.
			DontDestroyOnLoad(this.gameObject);
			Update();
		}
		if (m_Initialized) return;

		m_Initialized = true;
		m_DevicePerformance = 10;
		ShowIconBanner(true);
	}

	public void SetAdVisible() {
		m_AdVisible = true;
		
	}
	public bool IsAdVisible() {
		return m_AdVisible;
	}

	public void HideBannerInTime(float delay = 0f) {
		m_HideBannerTime = Time.time + delay;
	}

	/// <summary>
	/// Resets the episode bits and experience to defaults. With _resetOpt, options become 3 (music
	/// and sounds on), the language follows the system language (English when unmapped), and the
	/// result is saved. Without it the stored language is kept and nothing is saved.
	/// </summary>
	void InitDefaultValues( bool _resetOpt ) {
		m_UnlockedEpisode = 1;
		m_PlayerExp = 0;
		m_LastSavedExp = 0;
		TextsFile.lang lang = TextsFile.lang.EN;
		if (_resetOpt) {
			m_Options = 3;
			SfxManager.GetInstance().m_MusicOnOff = 1;
			SfxManager.GetInstance().m_SoundOnOff = 1;

			string sysLang = Application.systemLanguage.ToString();
			switch (sysLang) {
				case "English": lang = TextsFile.lang.EN; break;
				case "German":  lang = TextsFile.lang.DE; break;
				case "Spanish": lang = TextsFile.lang.ES; break;
				case "French":  lang = TextsFile.lang.FR; break;
				case "Italian": lang = TextsFile.lang.IT; break;
				case "Dutch":   lang = TextsFile.lang.NL; break;
				case "Russian": lang = TextsFile.lang.RU; break;
			}
		} else {
			lang = (TextsFile.lang)GetOptionValue(InfoManager.OptionsMenu.LANGUAGE);
		}

		SetOption(InfoManager.OptionsMenu.LANGUAGE, (int)lang);
		if (_resetOpt) {
			Save();
		}
	}
	/// <summary>
	/// Clears the option's field, ORs in the value shifted by the enum value, then pushes the
	/// change to the sound or text system. Theme music stops or starts only on a real 0/1 change,
	/// and texts reload only when the language changed. Values must fit the field: 0 or 1 for music
	/// and sounds, 0–15 for language. E.g. m_Options 3 with LANGUAGE 3 becomes 3 | (3 &lt;&lt; 2) =
	/// 15.
	/// </summary>
	public void SetOption( InfoManager.OptionsMenu _type, int _value) {
		int oldValue = GetOptionValue(_type);
		m_Options &=(~GetOptionMask(_type));
		m_Options |= ((_value) << ((int)_type));
		switch (_type) {
			case InfoManager.OptionsMenu.MUSIC: {
				SfxManager.GetInstance().m_MusicOnOff = _value;
				if (_value == 0 && oldValue == 1) {
					SfxManager.GetInstance().StopTheme();
				} else if (_value == 1 && oldValue == 0) {
					SfxManager.GetInstance().PlayTheme(-1);
				}
			} break;
			case InfoManager.OptionsMenu.SOUNDS: SfxManager.GetInstance().m_SoundOnOff = _value; break;
			case InfoManager.OptionsMenu.LANGUAGE: {
				if (_value != oldValue) {
					TextsFile.GetInstance().Init(true);
				}
			} break;
		}
	}
	public int GetOptionValue( InfoManager.OptionsMenu _type) {
		return ((m_Options & GetOptionMask(_type) ) >> ((int)_type) );
	}
	/// <summary>
	/// Masks: music 1, sounds 2, language 15 &lt;&lt; 2 = 60; an unknown option gets 0 and so reads
	/// as 0.
	/// </summary>
	int GetOptionMask( InfoManager.OptionsMenu _type ) {
		switch (_type) {
			case InfoManager.OptionsMenu.MUSIC: return  1;
			case InfoManager.OptionsMenu.SOUNDS: return  1 << 1;
			case InfoManager.OptionsMenu.LANGUAGE: return  15 << 2;
		}
		return 0;
	}
	/// <summary>
	/// Spawns one random firework from the four templates on the GUI layer. x spans the full view
	/// width, or only the left half for REWARD, since Random.value * 1 - 1 lies in [-1, 0). y runs
	/// from 0 up to the orthographic size. It needs the templates loaded by FireworksEffect and a
	/// camera set by NewOrthoCam.
	/// </summary>
	void FireworksDeploy() {
		GameObject go = (GameObject)Instantiate( m_FireworksTemplate[Random.Range(0,4)] );
		go.layer = LayerMask.NameToLayer("GUI"); 
		go.transform.position = new Vector3( (Random.value * (m_FireworkType != FireworksType.REWARD ? 2f : 1f) - 1f) * GetOrthoCam().orthographicSize * GetOrthoCam().aspect, 
      		                                  Random.value * GetOrthoCam().orthographicSize, 5.89f);
	}
	/// <summary>
	/// Starts consuming products from index 0; Update then issues them one at a time.
	/// </summary>
	public void ConsumePurchases() {
		m_ConsumePurchasesIndex = 0;
		m_ConsumePossible = true;
	}

	void Update() {

		// A failed banner is retried after 0.5 s only in level selection or a popup; elsewhere the
		// retry is dropped.
		if (m_BannerFailed && Time.time - m_BannerFailedTimeStamp > 0.5f) {
			if (TouchManager.GetInstance().m_Environment == TouchManager.Environment.LEVEL_SELECTION || TouchManager.GetInstance().m_Environment == TouchManager.Environment.POPUP) {
				Debug.Log ("Burstly_: Infomanager.Update(); Showing previously failed banner SHOW ICON BANNER Infomanager.Update() at:" + Time.time);
				m_BannerFailed = false;
				ShowIconBanner();
			} else {
				Debug.Log ("Burstly_: Infomanager.Update(); NOT Showing previously failed banner at " + Time.time);
				m_BannerFailed = false;
			}
		}

		if (m_ConsumePossible) {
			m_ConsumePossible = false;
			// Six products are consumed, indices 0–5, and then the sequence ends. Each request
			// waits for ConsumeFinished to set m_ConsumePossible again.
			if (m_ConsumePurchasesIndex > 5) {
				m_ConsumePurchasesIndex = -1;
			} else {
				AnalyticsInterface.ConsumePurchases(BurstlyBinding.m_Purchases[m_ConsumePurchasesIndex]);
				m_ConsumePurchasesIndex++;
			}
		}
		if (m_FireworkType != FireworksType.INVALID && Time.time > m_NextFireworkTimeStamp) {
			FireworksDeploy();
			// Non-REWARD fireworks come at half the interval, e.g. 0.06–0.26 s becomes 0.03–0.13
			// s.
			m_NextFireworkTimeStamp = Time.time + (FIREWORKS_DELTA_TIME + Random.Range(0f, FIREWORKS_DELTA_TIME_RANDOM)) * (m_FireworkType != FireworksType.REWARD ? 0.5f : 1f);
		}

		if (m_ScreenWidth != GetScreenWidth() || m_ScreenHeight != GetScreenHeight()) {
			m_ScreenWidth = GetScreenWidth();
			m_ScreenHeight = GetScreenHeight();
			UpdateGuiPos();
		}

		// A refresh time of 0 means none is scheduled.
		if (m_NextGuiRefreshTime > 0 && m_NextGuiRefreshTime < Time.time) {
			m_NextGuiRefreshTime = 0f;
			UpdateGuiPos();			
		}
	}

	/// <summary>
	/// Forwards the layout refresh to the managers of the current environment. While loading it
	/// only schedules another attempt 0.25 s later, so Update keeps retrying until loading ends.
	/// </summary>
	public void UpdateGuiPos() {
		switch (TouchManager.GetInstance().m_Environment) {
			case TouchManager.Environment.LOADING: m_NextGuiRefreshTime = Time.time + 0.25f; break;
			case TouchManager.Environment.INGAME:
			case TouchManager.Environment.CUTSCENE:
			case TouchManager.Environment.READY_FOR_CUTSCENE:
			case TouchManager.Environment.TUTORIAL: {
				ActionGUIManager.GetInstance().UpdateGuiPos(); 
				ScoreManager.GetInstance().UpdateGuiPos(); 
				GUI_BallCounter.GetInstance().UpdateGuiPos();
				GUI_AlienManager.GetInstance().UpdateGuiPos();
				TextManager.GetInstance().UpdateGuiPos();
			} break;
			case TouchManager.Environment.LEVEL_SELECTION : LevelSelectionManager.GetInstance().UpdateGuiPos();  break;
			case TouchManager.Environment.ACHIEVMENTS: m_Achievements.UpdateGuiPos();  break;
			case TouchManager.Environment.POPUP : PopupManager.GetInstance().UpdateGuiPos(); break;
			case TouchManager.Environment.REWARD_SCREEN: ScoreManager.GetInstance().UpdateRewardGuiPos(); break;
		}
	}
	
	public Camera GetOrthoCam() {
		return m_Camera;
	}
	/// <summary>
	/// Also tells an existing loading screen about the new camera.
	/// </summary>
	public void NewOrthoCam( Camera cam ){
		m_Camera = cam;
		if (LoadingScreenManager.HasInstance() && cam != null) {
			LoadingScreenManager.GetInstance().OrthoCamChanged( cam.gameObject );
		}
	}

	/// <summary>
	/// stars 1 gives the size of the level's ball list, 3 gives its three-star ball count, and
	/// anything else gives 0. An unknown id resolves through GetLevelName's fallback to level 0.
	/// </summary>
	public int GetBallCount(int id, int stars) {
		switch(stars) {
			case 1: {
				InfoManager.ScoreT scoreT = m_ScoreList[GetLevelName(id)];
				return scoreT.m_Balls.Count;
			}
			case 3: return m_ScoreList[GetLevelName(id)].m_3StarsBalls;
		}
		return 0;
	}
	/// <summary>
	/// An unknown name falls back to the first level; otherwise same rules as the id overload.
	/// </summary>
	public int GetBallCount(string levelName, int stars) {
		if (!m_ScoreList.ContainsKey(levelName)) {
			levelName = GetLevelName(0);
		}
		switch(stars) {
			case 1: {
				InfoManager.ScoreT scoreT = m_ScoreList[levelName];
				return scoreT.m_Balls.Count;
			}
			case 3: return m_ScoreList[levelName].m_3StarsBalls;
		}
		return 0;
	}


	/// <summary>
	/// Returns TYPE_Invalid once index runs past the ball list; an unknown level name falls back to
	/// the first level.
	/// </summary>
	public InfoManager.BallType GetBallType(string levelName, int index) {
		if (!m_ScoreList.ContainsKey(levelName)) {
			levelName = m_HashList[0];
		}
		InfoManager.ScoreT scoreT = m_ScoreList[levelName];
		if (scoreT.m_Balls.Count <= index) {
			return BallType.TYPE_Invalid;
		}
		return m_ScoreList[levelName].m_Balls[index];
	}
	public float GetPlayerExp() {
		return m_PlayerExp;
	}


	public int ShotOneBall() {
		return 1;
	}
	/// <summary>
	/// Seconds since a fixed reference tick count: file-time ticks are 100 ns, so the difference is
	/// divided by 10,000,000.
	/// </summary>
	public float GetSystemTimeSec () {
		return (System.DateTime.Now.ToFileTime() - SYSTEM_TIME_DEVELOP_TIME) / SYSTEM_TIME_TO_SECCOND;
	}

	public void UnlockEpisodeWithPopup(int id, float delay) {
		UnlockEpisode(id);
	}
	
	/// <summary>
	/// Checks star thresholds from episode 2 upward and unlocks only the first one that is reached
	/// but still locked. It returns that episode's bit index (1 for episode 2 up to 5 for episode
	/// 6), or -1 if none. A delay of -1 unlocks directly, otherwise UnlockEpisodeWithPopup is used.
	/// Gaining enough stars for several episodes at once needs several calls.
	/// </summary>
	public int CheckIfUnlockEpisode(int allstars, float delay) {
		if (allstars >= LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_2 && !GetInstance().IsEpisodeUnlocked(1)) {
			if (delay == -1) {
				UnlockEpisode( 1 );
			} else {
				UnlockEpisodeWithPopup( 1, delay );
			}
			return 1;
		}
		if (allstars >= LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_3 && !GetInstance().IsEpisodeUnlocked(2)) {
			if (delay == -1) {
				UnlockEpisode( 2 );
			} else {
				UnlockEpisodeWithPopup( 2, delay );
			}
			return 2;
		}
		if (allstars >= LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_4 && !GetInstance().IsEpisodeUnlocked(3)) {
			if (delay == -1) {
				UnlockEpisode( 3 );
			} else {
				UnlockEpisodeWithPopup( 3, delay );
			}
			return 3;
		}
		if (allstars >= LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_5 && !GetInstance().IsEpisodeUnlocked(4)) {
			if (delay == -1) {
				UnlockEpisode( 4 );
			} else {
				UnlockEpisodeWithPopup( 4, delay );
			}
			return 4;
		}
		if (allstars >= LevelSelectionManager.STARS_TO_UNLOCK_EPISODE_6 && !GetInstance().IsEpisodeUnlocked(5)) {
			if (delay == -1) {
				UnlockEpisode( 5 );
			} else {
				UnlockEpisodeWithPopup( 5, delay );
			}
			return 5;
		}
		return -1;
	}
	
	/// <summary>
	/// Sets bit id, with id &amp; 31 keeping the shift inside an int. Index 0 is the first episode,
	/// so UnlockEpisode(1) opens episode 2.
	/// </summary>
	public void UnlockEpisode(int id) {
		m_UnlockedEpisode |= (1 << (id & 31));
	}
	public bool IsEpisodeUnlocked(int id) {
		return ( ( m_UnlockedEpisode & (1 << id) ) != 0) ? true : false;
	}
	
	
	/// <summary>
	/// Always writes version, episodes, purchases and options, and stops there when m_PlayerExp
	/// equals the last saved value. Otherwise each level is packed as bit 0 unlocked, bits 1–3 top
	/// stars and bits 4 up high score, and written only when it differs from m_SavedValue. E.g.
	/// unlocked, 3 stars and 12000 gives 1 | 6 | 192000 = 192007.
	/// </summary>
	public void Save() {
		
		PlayerPrefs.SetInt("rms_version", RMS_VERSION);
		PlayerPrefs.SetInt("episode", m_UnlockedEpisode);
		// Stored times 7 and divided by 7 in Load, so both sides must change together.
		PlayerPrefs.SetInt("tsp_data",m_Purchases * 7);
		PlayerPrefs.SetInt("opts", m_Options);
		if (m_Achievements != null) {
			m_Achievements.Save();
		}

		// no levels changed..
		if (m_LastSavedExp == m_PlayerExp) {
			PlayerPrefs.Save();
			Debug.Log ("SHORT SAVE; exp =  " + m_PlayerExp + "; at:" + Time.time);
			return;
		} 
		
		int one, old;
		string name;
		ScoreT scoreT;
		for (int i = 0; i < m_HashList.Count; i++) {
			name = m_HashList[i];
			scoreT = m_ScoreList[name];
			old = scoreT.m_SavedValue;
			one = scoreT.m_IsUnlocked ? 1 : 0;
			one |= ((scoreT.m_TopStarScore & 0x7) << 1);
			one |= (scoreT.m_HighScoore << 4);
			scoreT.m_SavedValue = one;
			m_ScoreList[name] = scoreT;
			if (one != old) {
				PlayerPrefs.SetInt(name, one);
			}
		}
		PlayerPrefs.SetInt("exp", Mathf.RoundToInt(m_PlayerExp));
		PlayerPrefs.Save();

		m_LastSavedExp = m_PlayerExp;
	}

	/// <summary>
	/// Starts fireworks of the given type and loads the four templates on first use; asking for the
	/// type already running changes nothing. The first burst comes 0.06–0.26 s later.
	/// </summary>
	public void FireworksEffect(FireworksType type) {
		if (m_FireworkType == type) {
			return;
		}
		if (m_FireworksTemplate == null) {
			m_FireworksTemplate = new GameObject[4];
			m_FireworksTemplate[0] = (GameObject)Resources.Load ("Prefabs/Game_Logic/Effects/FX_FireworksBlue", typeof(GameObject));
			m_FireworksTemplate[1] = (GameObject)Resources.Load ("Prefabs/Game_Logic/Effects/FX_FireworksRed", typeof(GameObject));
			m_FireworksTemplate[2] = (GameObject)Resources.Load ("Prefabs/Game_Logic/Effects/FX_FireworksOrange", typeof(GameObject));
			m_FireworksTemplate[3] = (GameObject)Resources.Load ("Prefabs/Game_Logic/Effects/FX_FireworksGreen", typeof(GameObject));
		}
		m_FireworkType = type;
		m_NextFireworkTimeStamp = Time.time + FIREWORKS_DELTA_TIME + Random.Range(0f, FIREWORKS_DELTA_TIME_RANDOM);

	}

	/// <summary>
	/// Returns all level progress to the default unlocks while keeping options and language.
	/// InitDefaultValues sets experience and its saved copy to 0, so the increment to 1 makes Save
	/// write every level record.
	/// </summary>
	public void Reset() {
		int ltemp = GetOptionValue(InfoManager.OptionsMenu.LANGUAGE);
		InitDefaultValues(false);
		for (int i = 0; i < m_HashList.Count; i++) {
			ScoreT scoreT = m_ScoreList[m_HashList[i]];
			scoreT.m_IsUnlocked = scoreT.m_DeafultUnlocked;
			scoreT.m_TopStarScore = 0;
			scoreT.m_HighScoore = 0;
			m_ScoreList[m_HashList[i]] = scoreT;
		}
		m_PlayerExp ++;
		Save();
		if (ltemp != GetOptionValue(InfoManager.OptionsMenu.LANGUAGE)) {
			TextsFile.GetInstance().Init(true);
		}
	}
	/// <summary>
	/// Unlocks every level and episode bits 1–5, then bumps m_PlayerExp so Save writes the level
	/// records.
	/// </summary>
	public void UnlockAll() {
		for (int i = 0; i < m_HashList.Count; i++) {
			ScoreT scoreT = m_ScoreList[m_HashList[i]];
			scoreT.m_IsUnlocked = true;
			m_ScoreList[m_HashList[i]] = scoreT;
		}
		UnlockEpisode(1);
		UnlockEpisode(2);
		UnlockEpisode(3);
		UnlockEpisode(4);
		UnlockEpisode(5);
		m_PlayerExp ++;
		Save();
	}
	/// <summary>
	/// A missing or different rms_version resets to defaults. Otherwise options are reapplied
	/// through SetOption so the sound manager matches the stored bits, and level records are
	/// decoded only when saved experience is above 0. E.g. 192007 has bit 0 set (unlocked), 192007
	/// &gt;&gt; 1 = 96003 holds 3 stars in its low three bits, and 96003 &gt;&gt; 3 = 12000 is the
	/// high score.
	/// </summary>
	void Load() {
		
		// some changes on level system
		int rmsVer = PlayerPrefs.GetInt("rms_version");
		if (rmsVer != RMS_VERSION) {
			InitDefaultValues(true);
			Debug.Log (" DELETE RMS TO VER: " + RMS_VERSION );
			return;
		}


		m_UnlockedEpisode = PlayerPrefs.GetInt("episode");
		m_Purchases = PlayerPrefs.GetInt("tsp_data") / 7;
		m_Options = PlayerPrefs.GetInt("opts");
		SetOption(InfoManager.OptionsMenu.MUSIC, GetOptionValue(InfoManager.OptionsMenu.MUSIC));
		SetOption(InfoManager.OptionsMenu.SOUNDS, GetOptionValue(InfoManager.OptionsMenu.SOUNDS));
		int zstars = 0;
		
		m_PlayerExp = PlayerPrefs.GetInt("exp");
		Debug.Log (" purchases = " + m_Purchases + " at:" + Time.time);
		if (m_PlayerExp > 0) {
			int one = 0;
			ScoreT scoreT;
			string name;
			for (int i = 0; i < m_HashList.Count; i++) {
				name = m_HashList[i];
				one = PlayerPrefs.GetInt(name);
				// A stored 0 or missing key keeps the registered defaults. Keeping the raw value
				// in m_SavedValue lets Save skip unchanged records, and a default-unlocked level
				// stays unlocked whatever was saved.
				if (one > 0) {
					scoreT = m_ScoreList[name];
					scoreT.m_SavedValue = one;
					scoreT.m_IsUnlocked = ((one & 0x1) == 1) || scoreT.m_DeafultUnlocked; // if someoneonce unloked .. we need stop unlock next time..
					one >>= 1;
					scoreT.m_TopStarScore = one & 0x7;
					zstars += scoreT.m_TopStarScore;
					one >>= 3;
					scoreT.m_HighScoore = one;
					m_ScoreList[name] = scoreT;
				}
			}
			// Marks the loaded state as saved, so the next Save takes the short path until
			// experience changes.
			m_LastSavedExp = m_PlayerExp;
		}
	}

	/// <summary>
	/// On resume (state false) asks the banner binding to show its banner again.
	/// </summary>
	void OnApplicationPause (bool state) {
		if (state == false) {
			BurstlyBinding.getShowDMOBanner();
		}
	}

	void OnApplicationFocus( bool state) { 
		if (state) {
			AnalyticsInterface.LogSystemEvent(AnalyticsInterface.SystemEvent.APP_FOREGROUND);
		} else {
			AnalyticsInterface.LogSystemEvent(AnalyticsInterface.SystemEvent.APP_BACKGROUND);
		}
		if (state) {  // refreshing GUI after the application comes back..
			m_NextGuiRefreshTime = Time.time + 0.5f;
		}
	}

	/// <summary>
	/// Quitting logs the event and saves everything.
	/// </summary>
	void OnApplicationQuit() {
		
		AnalyticsInterface.LogSystemEvent(AnalyticsInterface.SystemEvent.APP_QUIT);
		Save();
	}

	/// <summary>
	/// Logs the closing data and restarts the theme music.
	/// </summary>
	public void ReferralStoreClose(string data) {
		Debug.Log (" ReferralStore: " + data + "; at:" + Time.time);
		SfxManager.GetInstance().PlayTheme(-1);
	}
	/// <summary>
	/// Selects the product that following value and price callbacks apply to; an unknown name
	/// leaves the previous selection in place.
	/// </summary>
	public void ProductCallbackName(string data) {
		BurstlyBinding.InitPurchases(true);
		int index = BurstlyBinding.GetIndex(data);
		Debug.Log ("index of " + data + " is " + index);
		if (index != -1) {
			m_PurchaseSetter = (BurstlyBinding.Purchases)index; 
		}
	}
	public void ProductCallbackValue(string data) {
		if (m_PurchaseSetter != BurstlyBinding.Purchases.Count) {
			BurstlyBinding.SetPrice( m_PurchaseSetter, data );
		}
	}
	public void ProductCallbackPrice(string data) {
		if (m_PurchaseSetter != BurstlyBinding.Purchases.Count) {
			BurstlyBinding.SetPriceNat( m_PurchaseSetter, data);
		}
	}

	public void ProductCallbackCountry(string data) {
		SetLocaleCountry(data);
	}
	public void ProductCallbackCurrency(string data) {
		SetLocaleCurrency(data);
	}

	/// <summary>
	/// Hashes the UTF-8 bytes of data with MD5 and sends the result as lowercase hex. Each byte is
	/// padded to two digits (0x0a becomes "0a"), so the 16 bytes give 32 characters.
	/// </summary>
	public void GetAndroidPayload(string data) {
		System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();
		byte[] encodedBytes = enc.GetBytes(data); 
		System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(encodedBytes);
		string  strHash = string.Empty;
		for(int count = 0; count < hash.Length; count++)
		{
			strHash += System.Convert.ToString(hash[count], 16).PadLeft(2,'0');
		}
		BurstlyBinding.SendAndroidPayload(strHash.PadLeft(32,'0')); 
	}

	/// <summary>
	/// Records an already-owned product in m_Purchases without unlocking anything or saving.
	/// </summary>
	public void NextTransactionAlreadyPurchased(string data) {
		if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode02 ]) {
			m_Purchases |= PURCHASE_UNLOCK_EP2;
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode03 ]) {
			m_Purchases |= PURCHASE_UNLOCK_EP3;
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode04 ]) {
			m_Purchases |= PURCHASE_UNLOCK_EP4;
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode05 ]) {
			m_Purchases |= PURCHASE_UNLOCK_EP5;
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode06 ]) {
			m_Purchases |= PURCHASE_UNLOCK_EP6;
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockAllEpisodes ]) {
			m_Purchases |= PURCHASE_UNLOCK_ALL;
		}
		Debug.Log ("TUI next transaction (" + data + ") is already purchased. m_Purchases =  <" + m_Purchases + "> At:" + Time.time);
	}

	/// <summary>
	/// For each product, the first callback since launch whose flag is still set in
	/// m_AskedForUsePurchase clears that flag, unlocks and redraws the episode, records the
	/// purchase and saves. Later callbacks only record and save when the purchase was not yet
	/// recorded. Episode numbers here are one-based, because UnlockAndRepaintEpisode subtracts 1.
	/// </summary>
	public void TransactionCallback(string data) {
		Debug.Log ("TUI We have a transaction callback with <" + data + "> purchasesave = " + m_Purchases + " / ask data for " + m_AskedForUsePurchase + " at:" + Time.time);
		if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode02 ]) {
			if ((m_AskedForUsePurchase & PURCHASE_UNLOCK_EP2) != 0) {
				m_AskedForUsePurchase -= PURCHASE_UNLOCK_EP2;
				UnlockAndRepaintEpisode(2);
				m_Purchases |= PURCHASE_UNLOCK_EP2;
				Save();
			} else if ((m_Purchases & PURCHASE_UNLOCK_EP2) == 0) {
				m_Purchases |= PURCHASE_UNLOCK_EP2;
				Save();
			}
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode03 ]) {
			if ((m_AskedForUsePurchase & PURCHASE_UNLOCK_EP3) != 0) {
				m_AskedForUsePurchase -= PURCHASE_UNLOCK_EP3;
				UnlockAndRepaintEpisode(3);
				m_Purchases |= PURCHASE_UNLOCK_EP3;
				Save();
			} else if ((m_Purchases & PURCHASE_UNLOCK_EP3) == 0) {
				m_Purchases |= PURCHASE_UNLOCK_EP3;
				Save();
			}
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode04 ]) {
			if ((m_AskedForUsePurchase & PURCHASE_UNLOCK_EP4) != 0) {
				m_AskedForUsePurchase -= PURCHASE_UNLOCK_EP4;
				UnlockAndRepaintEpisode(4);
				m_Purchases |= PURCHASE_UNLOCK_EP4;
				Save();
			} else if ((m_Purchases & PURCHASE_UNLOCK_EP4) == 0) {
				m_Purchases |= PURCHASE_UNLOCK_EP4;
				Save();
			}
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode05 ]) {
			if ((m_AskedForUsePurchase & PURCHASE_UNLOCK_EP5) != 0) {
				m_AskedForUsePurchase -= PURCHASE_UNLOCK_EP5;
				UnlockAndRepaintEpisode(5);
				m_Purchases |= PURCHASE_UNLOCK_EP5;
				Save();
			} else if ((m_Purchases & PURCHASE_UNLOCK_EP5) == 0) {
				m_Purchases |= PURCHASE_UNLOCK_EP5;
				Save();
			}
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockEpisode06 ]) {
			if ((m_AskedForUsePurchase & PURCHASE_UNLOCK_EP6) != 0) {
				m_AskedForUsePurchase -= PURCHASE_UNLOCK_EP6;
				UnlockAndRepaintEpisode(6);
				m_Purchases |= PURCHASE_UNLOCK_EP6;
				Save();
			} else if ((m_Purchases & PURCHASE_UNLOCK_EP6) == 0) {
				m_Purchases |= PURCHASE_UNLOCK_EP6;
				Save();
			}
		} else if (data == BurstlyBinding.m_Purchases[ (int)BurstlyBinding.Purchases.UnlockAllEpisodes ]) {
			if ((m_AskedForUsePurchase & PURCHASE_UNLOCK_ALL) != 0) {
				m_AskedForUsePurchase -= PURCHASE_UNLOCK_ALL;
 				Debug.Log ("Unlocking all episodes");
				bool refresh = false;
				// Unlocks every episode from 2 up to below COMING_SOON_EPISODE_ID without
				// per-episode redraws, then refreshes the pictures once if any changed.
				for (int i = 2; i < LevelSelectionManager.COMING_SOON_EPISODE_ID; i++) {
					refresh |= UnlockAndRepaintEpisode( i, false );
				}
				if (refresh) {
					LevelSelectionManager.GetInstance().RefreshEpisodePictures();
				}
				m_Purchases |= PURCHASE_UNLOCK_ALL;
				Save();
			} else if ((m_Purchases & PURCHASE_UNLOCK_ALL) == 0) {
				m_Purchases |= PURCHASE_UNLOCK_ALL;
				Save();
			}
		}

	}
	
	/// <summary>
	/// Takes a one-based episode number and sets bit _id-1. In level selection with _doRefresh it
	/// redraws the episode locks at once; otherwise it flags the pictures for a later refresh.
	/// Bumps m_PlayerExp so the next Save writes full data, and returns true only when the episode
	/// was newly unlocked.
	/// </summary>
	public bool UnlockAndRepaintEpisode(int _id, bool _doRefresh = true) {
		bool ret = false; // episode is yet unlocked...
		if (!GetInstance().IsEpisodeUnlocked(_id-1)) {
			Debug.Log ("Unlocking episode:" + (_id) + "; at:" + Time.time);
			GetInstance().UnlockEpisode(_id-1);
			if (_doRefresh && TouchManager.GetInstance().m_Environment == TouchManager.Environment.LEVEL_SELECTION) {
				LevelSelectionManager.GetInstance().LockUnlockEpisodes();
				LevelSelectionManager.GetInstance().ShowStarsCountInBars(_id, 0, 45);
			} else {
				LevelSelectionManager.GetInstance().m_EpisodePicturesNeedRefresh = true;
			}
			m_PlayerExp ++;
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Resumes the icon banner after BannerIsShown suspended it, only if it is still marked shown;
	/// the suspension is cleared either way.
	/// </summary>
	public void ShouldShowBanner() {
		if (m_IsIconBurstlySuspend) {
			if (m_IsIconBannerShowed) {
				BurstlyBinding.ResumeBanner();
			} else {
				Debug.Log ("Burstly_ Infomanager.ShouldShowBanner(); Icon banner is off. At:" + Time.time);
			}
			m_IsIconBurstlySuspend = false;
		}
	}

	/// <summary>
	/// Marks the icon banner as suspended when it is up, for ShouldShowBanner to resume later.
	/// </summary>
	public void BannerIsShown() {
		if (m_IsIconBannerShowed) {
			m_IsIconBurstlySuspend = true;
		}
	}
	
	/// <summary>
	/// Requests the icon banner only when it is not already marked shown. With prepareOnly the
	/// request is made but not marked shown, so a later call without it can still show the banner.
	/// </summary>
	public void ShowIconBanner(bool prepareOnly = false) {
		if (!m_IsIconBannerShowed) {
			m_IsIconBannerShowed = !prepareOnly;
			BurstlyBinding.getShowBanner( BurstlyBinding.LaunchScene.IconBanner, prepareOnly );
		}
	}
	public void HideIconBanner() {
		if (m_IsIconBannerShowed) {
			m_IsIconBannerShowed = false;
			BurstlyBinding.getHideBanner( BurstlyBinding.LaunchScene.IconBanner );
		}
		m_IsIconBurstlySuspend = false;
	}

	/// <summary>
	/// Marks a shown icon banner as failed and stamps the time; Update retries it after 0.5 s.
	/// </summary>
	public void BannerFailed() {
		if (m_IsIconBannerShowed) {
			Debug.Log ("Burstly_  Infomanager.BannerFailed(); at:" + Time.time);
			m_BannerFailed = true;
			m_BannerFailedTimeStamp = Time.time;
			m_IsIconBannerShowed = false;
		}
	}

	/// <summary>
	/// Lets Update send the next consumption request. Any result other than "0" clears all recorded
	/// purchases and saves.
	/// </summary>
	public void ConsumeFinished(string success) {
		m_ConsumePossible = true;
		if (success != "0") {
			m_Purchases = 0;
			Save();
		}
	}

	/// <summary>
	/// Maps the SKU to a product, with unknown SKUs counted as the all-episodes product. The
	/// product's local price string is then split: commas become dots and spaces are dropped,
	/// digits and dots go into the amount after a leading "-", and other characters into the
	/// currency. E.g. "1,99 €" gives amount "-1.99" and currency "€". A short "$" currency in
	/// country US is logged as USD.
	/// </summary>
	public void LogSuccessfullPurchase(string purchaseSku) {
		Debug.Log ("log sucessfull purchase (" + purchaseSku + ") at:" + Time.time);
		BurstlyBinding.Purchases purchase = BurstlyBinding.Purchases.UnlockAllEpisodes;
		bool unlockall = true;

		switch(purchaseSku) {
			case "com.cytera.toystorysmashittest.goo.episode2": 
			case "com.cytera.ToyStorySmashIt.goo.2207490e2": 
			case "com.cytera.ToyStorySmashIt.Episode02": {
				purchase = BurstlyBinding.Purchases.UnlockEpisode02;
				unlockall = false;
			} break;
			case "com.cytera.toystorysmashittest.goo.episode3": 
			case "com.cytera.ToyStorySmashIt.goo.2207643e3": 
			case "com.cytera.ToyStorySmashIt.Episode03": {
				purchase = BurstlyBinding.Purchases.UnlockEpisode03;
				unlockall = false;
			} break;
			case "com.cytera.toystorysmashittest.goo.episode4": 
			case "com.cytera.ToyStorySmashIt.goo.2207644e4": 
			case "com.cytera.ToyStorySmashIt.Episode04": {
				unlockall = false;
				purchase = BurstlyBinding.Purchases.UnlockEpisode04;
			} break;
			case "com.cytera.toystorysmashittest.goo.episode5": 
			case "com.cytera.ToyStorySmashIt.goo.2207645e5":
			case "com.cytera.ToyStorySmashIt.Episode05": {
				unlockall = false;
				purchase = BurstlyBinding.Purchases.UnlockEpisode05;
			} break;
			case "com.cytera.toystorysmashittest.goo.episode6": 
			case "com.cytera.toystorysmashit.goo.2208196e6": 
			case "com.cytera.ToyStorySmashIt.Episode06": {
				unlockall = false;
				purchase = BurstlyBinding.Purchases.UnlockEpisode06;
			} break;
			case "com.cytera.toystorysmashittest.goo.episode0": 
			case "com.cytera.ToyStorySmashIt.goo.2207646full": 
			case "com.cytera.ToyStorySmashIt.FullSeries": {
				purchase = BurstlyBinding.Purchases.UnlockAllEpisodes;
				unlockall = false;
			} break;
		}

		string userId = "null";
		string currency = (m_Curency.Equals(string.Empty)) ? string.Empty : m_Curency;
		string locale =   (m_Country.Equals(string.Empty)) ? string.Empty : m_Country;
		
		string price = BurstlyBinding.GetPrice(purchase);
		price = price.Replace(",", ".");
		price = price.Replace("\u00A0", " ");	// NON-BREAKING SPACE unicode..
		string rPrice = "-";
		currency = string.Empty;
		for (int i = 0; i < price.Length; i++) {
			Debug.Log(" char[" + i + "] = " + price[i] + " / " + (int)price[i] + "; at:" + Time.time);
			if (price[i] == ' ') { // donr t include space in price
				continue;
			}
			if ((price[i] >= '0' && price[i] <= '9') || price[i] == '.') {
				rPrice += price[i];
			} else {
				currency += price[i];
			}
		}

		if ((currency.Length < 3) && (m_Country.Equals("US") && currency.Equals("$"))) {
			currency = "USD";
		}

		AnalyticsInterface.LogAnalyticsEventWithContext2("payment_action", ("player_id,"+userId+",currency,"+currency+",locale,"+locale+",amount_paid,"+rPrice+",type,"+purchaseSku), 
		                                     "item", ("item_id,"+purchaseSku+",item_count,1"));

	}

	public void SetLocaleCountry(string country) {
		m_Country = country;
		Debug.Log ("Country set as: " + m_Country + "; at:" + Time.time);
	}


	public void SetLocaleCurrency(string curency) {
		m_Curency = curency;
		Debug.Log ("Currency set as: " + m_Curency + "; at:" + Time.time);
	}

	/// <summary>
	/// Country and currency from the store callbacks; both stay empty until set.
	/// </summary>
	string m_Country = string.Empty;
	string m_Curency = string.Empty;
}
