/*
 * Runs one persistent loading screen that plays a fade-star and envelope intro, loads a scene
 * asynchronously, then plays the outro and destroys itself. GetInstance creates the prefab on
 * first use. LoadLevel picks the target scene from a level number and enters LP_FadeIn. Update
 * then moves m_LoadingProgress forward, each step waiting on a timer measured from m_InitTime, an
 * animation ending or the AsyncOperation finishing. PostLoading runs once the scene is loaded, and
 * DropInstance ends the cycle by destroying the object and clearing the singleton, so the next
 * GetInstance builds a fresh one.
 */
using UnityEngine;

public class LoadingScreenManager : MonoBehaviour {

	/// <summary>
	/// Stages in the order Update walks them; LP_FadeOut is set only in the same frame the object
	/// is destroyed.
	/// </summary>
	public enum LoadingProgress {
		LP_Init					= 0,	// base.transform.parent == null
		LP_FadeIn				= 1,	// fade star is animating
		LP_FadeFinished			= 2,	// fade star animation is finished, enable envelope
		LP_AnimationInStarted	= 3,	// envelope animation in is playing
		LP_LoadingStarted	    = 4,	// Loading operation has started
		LP_LoadingFinished		= 5,	// operation is finished, start envelope out animation
		LP_AnimaitonOutStarted	= 6,	// envelope out aimation is in progress
		LP_FadeOut				= 7,	// fadestar animation out in progress
		LP_Finished				= 8,	// finished, destroy loading screen
	};

	/// <summary>
	/// Starts as LP_Init because that is the enum's zero value, so LoadLevel's stage check passes
	/// even before Init has run.
	/// </summary>
	public LoadingProgress		m_LoadingProgress { get; private set; }
	private AsyncOperation		m_LoadingOperation = null;
	private bool				m_Initialized = false;
	private Transform			m_FadeStar = null;
	private Transform			m_AnimationTransform = null;
	private GameObject			m_OrthoCam = null;
	private static LoadingScreenManager		m_Singleton = null;
	private static string			m_LevelName = null;
	/// <summary>
	/// Start time of the current stage; it is reset at each timed transition so fade and envelope
	/// timings count from that stage's start.
	/// </summary>
	private float					m_InitTime = 0f;

	/// <summary>
	/// 0 means level selection, -1 restarts the current scene, and a positive number is a 1-based
	/// level (GetLevelName receives number - 1).
	/// </summary>
	public int					m_LevelNumber { get; private set; }
	/// <summary>
	/// Set by each LoadLevel and cleared in the first LP_LoadingFinished frame, so the banner
	/// change happens once per load.
	/// </summary>
	private bool m_DoIconBannerWhenFinish;

	public static bool HasInstance()
	{
		if ( m_Singleton == null)
			return false;

		return true;
	}

	// creates instance, if doesn't exist
	public static LoadingScreenManager GetInstance()
	{
		if ( m_Singleton == null)
		{
			GameObject gameObject = GameObject.Instantiate( Resources.Load( "Prefabs/Game_Logic/_LoadingScreen", typeof( GameObject))) as GameObject;

			// Deactivate start animation on it
			Transform buzzzNew = gameObject.transform.Find("Buzz").Find("Buzznew");
			
			// The Buzz marker stays hidden until LoadLevel turns its renderer on when the fade
			// begins.
			buzzzNew.renderer.enabled = false;
			
			m_Singleton = gameObject.GetComponent<LoadingScreenManager>();
			
			// Hide all animations
			InfoManager.GetInstance().SetVisibility( gameObject.transform.Find("animEnvelope").Find("gui_loading"), false);
			
			// Keeps the loading screen alive through the scene change started by LoadLevelAsync,
			// which it must outlast to play the outro.
			DontDestroyOnLoad( gameObject);
		}
		
		return m_Singleton;
	}

	public void Init( Camera camera_)
	{
		// Repeated calls are ignored, so the camera, touch environment and stage set here apply
		// once per instance; OrthoCamChanged handles a later camera switch.
		if ( m_Initialized)
		{
			return;
		}

		OrthoCamChanged( camera_.gameObject);

		m_AnimationTransform = transform.Find("animEnvelope").Find("gui_loading");

		// Hide all animations
		InfoManager.GetInstance().SetVisibility( m_AnimationTransform, false);

		TouchManager.GetInstance().SetEnvironment( TouchManager.Environment.LOADING);

		// --- done ---
		m_Initialized = true;
		m_LoadingProgress = LoadingProgress.LP_Init;
		m_FadeStar = transform.Find("gui_fadestar");

		SfxManager.GetInstance().StopAllSfxInHandlingList();
	}

	public void OrthoCamChanged( GameObject newCamObject)
	{
		// Parenting to the orthographic camera makes the screen follow it; Update keeps reapplying
		// this same local offset while parented.
		transform.parent = newCamObject.transform;
		
		m_OrthoCam = newCamObject;

		transform.localPosition = Vector3.back * 20f;

		// Buzz's new position depending on screen resolution
		Vector3 buzzNewPosition = m_OrthoCam.camera.ScreenToWorldPoint( Vector3.right *  ( InfoManager.GetInstance().GetScreenWidth() - 15f) + Vector3.up * 15f) - Vector3.right *  gameObject.transform.Find( "Buzz"). Find( "Buzznew"). renderer.bounds.extents.x * 1.5f;
		
			buzzNewPosition.z = -35f;

		gameObject.transform.Find( "Buzz").transform.position = buzzNewPosition; 
	}

	public void DropInstance()
	{
		// Brings the fade star back under this object so Destroy removes it together with the rest
		// of the screen.
		m_FadeStar.parent = transform;
		Destroy( gameObject);

		// Clearing the singleton lets the next GetInstance instantiate a new prefab instead of
		// returning the destroyed one.
		m_Singleton = null;
	}

	public void LoadLevel( int number, string name = null)
	{
		// Only one load at a time: once a load has moved past LP_Init, further calls do nothing
		// until the instance is dropped and recreated.
		if (m_LoadingProgress != LoadingProgress.LP_Init)
		{
			return;
		}
		
		// Level 0 clears the speed-run flag and level 1 sets it; other numbers leave it unchanged.
		if(number == 0){
			//Store isSpeedRun flag
			InfoManager.GetInstance().m_SpeedRun1_Achievment = false;
		}
		else if(number == 1){
			//Store isSpeedRun flag
			InfoManager.GetInstance().m_SpeedRun1_Achievment = true;
		}

		//do the burstly thing when the environment becomes ingame
		m_DoIconBannerWhenFinish = true;

		InfoManager.GetInstance().FireworksEffect(InfoManager.FireworksType.INVALID);
		InfoManager.GetInstance().SetCurrentLevelRestarted( number == -1);
		
		// Restarts log the current scene's level index, positive numbers log number - 1, and level
		// selection logs nothing.
		if(number == -1)
			AnalyticsInterface.LogAnalyticsEventWithContext( "game_action", "context," + "stage," + "action,game_start," + "type,restart," + "message,," + "level,"+InfoManager.GetInstance().GetLevelIndex( Application.loadedLevelName) );
		else if(number > 0)
			AnalyticsInterface.LogAnalyticsEventWithContext( "game_action", "context," + "stage," + "action,game_start," + "type,," + "message,," + "level,"+(number-1) );

		m_LevelNumber = number;

		// Lazy init uses the action GUI camera when no caller has run Init with a camera.
		if ( m_Initialized == false)
			Init( ActionGUIManager.GetInstance().camera);

		// For example, LoadLevel(3) with no name loads GetLevelName(2); a name argument is used
		// only for numbers other than 0 and -1.
		if ( number == 0)
			m_LevelName = "LevelSelection";
		else if ( number == -1)
			m_LevelName = Application.loadedLevelName;
		else if ( name != null)
			m_LevelName = name;
		else
			m_LevelName = InfoManager.GetInstance().GetLevelName( number - 1);

		m_LoadingProgress = LoadingProgress.LP_FadeIn;
		transform.Find("Buzz").Find("Buzznew").renderer.enabled = true;
		m_InitTime = Time.time;

		SfxManager.GetInstance().Play( SfxManager.Sounds.TS_Button2_1a, 1f, 0.8f);
		if( m_LevelNumber != 0)
		{
			// play music when loading screen is launched
			SfxManager.GetInstance().PlayTheme(InfoManager.GetInstance().GetLevelIndex(m_LevelName));
		}

		WrieLevelName( number, m_LevelName);
	}

	void PostLoading()
	{
		if ( m_LevelNumber == 0)
		{
			if( InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) != -1)
			{
				if(InfoManager.GetInstance().m_IsPreviousLevelRestarted == true)
					AnalyticsInterface.LogAnalyticsEventWithContext( "step_timing", "context," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) + ",location,replay,result,replay,elapsed_time," + (Time.time - InfoManager.GetInstance().m_LevelInitTimeStamp) );
				else
					AnalyticsInterface.LogAnalyticsEventWithContext( "step_timing", "context," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) + ",location,start,result,quit,elapsed_time," + (Time.time - InfoManager.GetInstance().m_LevelInitTimeStamp) );
			}
			
			TouchManager.GetInstance().SetEnvironment( TouchManager.Environment.LEVEL_SELECTION);
			InfoManager.GetInstance().NewOrthoCam( LevelSelectionManager.GetInstance().transform.Find("_camera").camera);
		}
		else if ( m_LevelNumber == -1)
		{
			UndeadObjects.GetInstance().SetFloorMaterial( false);

			// if in aim of resetting the scene/level
			if( InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) != -1)
			{
				if(InfoManager.GetInstance().m_IsPreviousLevelRestarted == true)
					AnalyticsInterface.LogAnalyticsEventWithContext( "step_timing", "context," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) + ",location,replay,result,replay,elapsed_time," + (Time.time - InfoManager.GetInstance().m_LevelInitTimeStamp) );
				else
					AnalyticsInterface.LogAnalyticsEventWithContext( "step_timing", "context," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) + ",location,start,result,replay,elapsed_time," + (Time.time - InfoManager.GetInstance().m_LevelInitTimeStamp) );
			}
		}
		else
		{
			UndeadObjects.GetInstance().SetFloorMaterial( false);
		}

		InfoManager.GetInstance().SetLevelInitTimeStamp();

		// Reload lighmaps
		UndeadObjects.GetInstance().ReloadLightmaps();
	}

	public void NewTimeScale()
	{
		// buzz animation depends on timeScale
		if ( transform.Find("Buzz") == null || m_AnimationTransform == null)
			return;

		// Dividing by timeScale keeps the on-screen pace fixed: at timeScale 0.5 the running speed
		// becomes 1.3 and the levelend speed 2.
		transform.Find("Buzz").animation[ "running"].speed = 1f/Time.timeScale * 0.65f;
		m_AnimationTransform.animation[ "gui_loading_levelend"].speed = 1f/Time.timeScale;
	}

	void Update()
	{
		// While parented, the screen stays pinned at the offset OrthoCamChanged sets; after it is
		// unparented at load start, it keeps its last world position.
		if ( transform.parent)
		{
			transform.localPosition = Vector3.back * 20f;
		}

		// Exit check. At timeScale 1, elapsed * 0.65 > 0.5 means about 0.77 s after the outro
		// ended, the moment the star scale below reaches 0 (40 - 80 * 0.5). It sits before the
		// else-if chain, and switching to LP_FadeOut makes the block below skip this frame.
		if ( m_LoadingProgress == LoadingProgress.LP_LoadingFinished && (Time.time - m_InitTime) / Time.timeScale * 0.65f > 0.5f)
		{
			m_LoadingProgress = LoadingProgress.LP_FadeOut;

			if (transform.Find("Buzz") != null)
				Destroy( transform.Find("Buzz").gameObject);

			// Touch goes to INGAME only if the outro step set READY_FOR_CUTSCENE and nothing has
			// changed it since.
			if ( m_LevelNumber != 0 && TouchManager.GetInstance().m_Environment == TouchManager.Environment.READY_FOR_CUTSCENE)
				TouchManager.GetInstance().SetEnvironment( TouchManager.Environment.INGAME);

			DropInstance();
		}

		// From here an else-if chain moves at most one stage per frame, with branches listed from
		// the latest stage back to LP_FadeIn.
		if ( m_LoadingProgress == LoadingProgress.LP_LoadingFinished)
		{
				// at the end of loading operation
				m_FadeStar.rotation = Quaternion.AngleAxis( 360f * Time.time / Time.timeScale * 0.65f, Vector3.forward) * Quaternion.AngleAxis( 180f, Vector3.up);
				// The star shrinks from 40 to 0 over the exit window checked above, spinning as it
				// goes.
				m_FadeStar.localScale = new Vector3( 1f, 1f, 0f) * ( 40f - 80f*(Time.time-m_InitTime) / Time.timeScale * 0.65f);

				Color newColor = transform.Find("Buzz").Find("Buzznew").renderer.material.color;
				// Buzznew's alpha falls from 0.4 to 0 after 0.16 s; unlike the star, this is not
				// divided by timeScale.
				newColor.a = 0.4f - (Time.time - m_InitTime) * 2.5f;
				transform.Find("Buzz").Find("Buzznew").renderer.materials[0].SetColor("_Color", newColor);
				transform.Find("Buzz").Find("Buzznew").renderer.materials[1].SetColor("_Color", newColor);

			// Non-zero levels hide the reward banner, while level selection hides the icon banner
			// instead.
			if(m_DoIconBannerWhenFinish){
				m_DoIconBannerWhenFinish = false;
				if(m_LevelNumber != 0)
				{
					BurstlyBinding.getHideBanner(BurstlyBinding.LaunchScene.RewardBanner);
				}
				else
				{
					InfoManager.GetInstance().ShowIconBanner(false);
				}
			}
		}
		else if ( m_LoadingProgress == LoadingProgress.LP_AnimaitonOutStarted && m_AnimationTransform.animation.isPlaying == false)
		{
			InfoManager.GetInstance().SetVisibility( m_AnimationTransform, false);

			// The m_InitTime reset below starts the exit window checked at the top of Update.
			m_LoadingProgress = LoadingProgress.LP_LoadingFinished;

			if ( m_LevelNumber != 0)
			{
				ActionGUIManager.GetInstance().ActivateGui( true, 0.5f); // Activate with animation
				TouchManager.GetInstance().SetEnvironment( TouchManager.Environment.READY_FOR_CUTSCENE);
			}

			m_InitTime = Time.time;
		}
		else if ( m_LoadingProgress == LoadingProgress.LP_LoadingStarted && m_LoadingOperation.isDone)
		{
			// Play out animation
			m_AnimationTransform.animation[ "gui_loading_levelend"].speed = 1f / Time.timeScale;
			// The outro starts as soon as loading completes, and PostLoading runs in the same
			// frame.
			m_AnimationTransform.animation.Play( "gui_loading_levelend");

			m_LoadingProgress = LoadingProgress.LP_AnimaitonOutStarted;

			// Execute code after loading of the level is finished.
			PostLoading();

			// Destroy any remaining popup. No window was chosen, this is used when loading level -1 to reset the player
			PopupManager.GetInstance().DestroyPopup( PopupManager.PopupWindow.NO_WINDOW);

			m_InitTime = Time.time;
		}
		else if ( m_LoadingProgress != LoadingProgress.LP_LoadingStarted && m_LoadingProgress == LoadingProgress.LP_AnimationInStarted && m_AnimationTransform.animation.isPlaying == false)
		{
			// The scene load begins only after the envelope intro stops playing, and the previous
			// level index is taken from the scene still loaded.
			m_LoadingProgress = LoadingProgress.LP_LoadingStarted;
			
			InfoManager.GetInstance().SetPreviousLevelIndex( InfoManager.GetInstance().GetLevelIndex( Application.loadedLevelName));
			m_LoadingOperation = Application.LoadLevelAsync( m_LevelName);

			// Detaches the screen from the camera of the scene about to be replaced.
			transform.parent = null; // Remove link with camera

			// Once we do our actual loading, set background thread loading priority to low
			Application.backgroundLoadingPriority = ThreadPriority.Low;
		}
		else if ( m_LoadingProgress == LoadingProgress.LP_FadeFinished && m_AnimationTransform.gameObject.active == false)
		{
			// Begin envelope IN animation because fadeStar animation is finished
			InfoManager.GetInstance().SetVisibility( m_AnimationTransform, true);

			// Level selection keeps the blueB and blueframeB pieces; every other target hides
			// them.
			if ( m_LevelName != "LevelSelection")
			{
				InfoManager.GetInstance().SetVisibility( m_AnimationTransform.Find("gui_loading_blueB"), false);
				InfoManager.GetInstance().SetVisibility( m_AnimationTransform.Find("gui_loading_blueframeB"), false);
			}
			
			// Animator has to be here in order to take into account current timeScale
			m_AnimationTransform.animation[ "gui_loading_levelstart"].speed = 1f / Time.timeScale;

			// The next branch leaves this stage once the envelope animation is no longer playing.
			m_LoadingProgress = LoadingProgress.LP_AnimationInStarted;
		}
		else if ( m_LoadingProgress == LoadingProgress.LP_FadeIn && Time.time - m_InitTime > 0.5f)
		{
			// At timeScale 1 the growing star reaches 100 * 0.5 = 50 exactly at the 0.5 s
			// threshold, so the snap to 50 matches; the threshold itself is not divided by
			// timeScale.
			m_FadeStar.localScale = new Vector3( 1f, 1f, 0f) * 50f;
			m_LoadingProgress = LoadingProgress.LP_FadeFinished;

			m_InitTime = Time.time;
		}
		else if ( m_LoadingProgress == LoadingProgress.LP_FadeIn)
		{
				m_FadeStar.rotation = Quaternion.AngleAxis( 360f * Time.time / Time.timeScale, Vector3.forward) * Quaternion.AngleAxis( 180f, Vector3.up);
				m_FadeStar.localScale = new Vector3( 1f, 1f, 0f) * 100f * (Time.time - m_InitTime) / Time.timeScale;

				Color newColor = transform.Find("Buzz").Find("Buzznew").renderer.material.color;
				// Alpha reaches 1 after about 0.29 s and 1.75 by the 0.5 s cut-off.
				newColor.a = (Time.time - m_InitTime) * 3.5f;
				transform.Find("Buzz").Find("Buzznew").renderer.materials[0].SetColor("_Color", newColor);
				transform.Find("Buzz").Find("Buzznew").renderer.materials[1].SetColor("_Color", newColor);

				transform.Find("Buzz").animation[ "running"].speed = 1f/Time.timeScale * 0.65f;
		}
	}

	void WrieLevelName( int num /* level index */, string name /* level name */)
	{
		if ( num == 0) // LevelSelection
		{
			return;
		}
		else
		{
			// name 1. levelname
			num = InfoManager.GetInstance().GetLevelIndex( name);
			// num is recomputed from the scene name, so the label matches the scene actually
			// loaded; for example, index 4 gives "5. " plus the upper-cased caption.
			name = InfoManager.GetInstance().GetLevelCaption( num);
			GameObject someWord = TextManager.GetInstance().GetWord( "" + (num+1) + ". " + name.ToUpper(), TextManager.TextSkin.F_Blue, TextManager.Align.ACenter);
			someWord.transform.parent = m_AnimationTransform.Find("gui_loading_blueframe");

			// tweak loading screen position depending on string length
			someWord.transform.localPosition = Vector3.forward * 1f + Vector3.up * 0.115f;
			// Scale depends on the word's child count: above 33 gives 0.26 by 0.55, 31 to 33 gives
			// 0.29 by 0.6, and otherwise 0.3 by 0.6.
			if ( someWord.transform.childCount > 33)
				someWord.transform.localScale = new Vector3( 0.26f, 0.55f, 0.3f);
			else if ( someWord.transform.childCount > 30)
				someWord.transform.localScale = new Vector3( 0.29f, 0.6f, 0.3f);
			else
				someWord.transform.localScale = new Vector3( 0.3f, 0.6f, 0.3f);

			// Hidden again so the new caption stays invisible with the envelope until the
			// LP_FadeFinished step shows it.
			InfoManager.GetInstance().SetVisibility( m_AnimationTransform, false);
		}

	}
}
