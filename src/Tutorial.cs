/*
 * Runs a level's tutorial cutscene as a step machine in m_Progress. On its first Update it either
 * removes itself, hands itself to an episode title and waits for DelayedStart, or slows time to
 * 0.05 and starts the caption GUI. It then frames a secondary camera on the GUI table's back panel
 * and loops a clip at real-time pace. It shows up to three captions and a continue button, slides
 * the GUI off screen after an exit touch, and restores the cameras and time scale. Timings divide
 * elapsed scaled time by Time.timeScale to get real seconds. Each caption and the button get a
 * short bounce from BouncingEffectData.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour 
{
	Transform m_Tutorial;
	Transform m_GUITutorial;
	
	/// <summary>
	/// Steps: 0 waits for the touch environment, 1 is set up, 2 runs the clip and captions, 3 shows
	/// the continue button and waits for exit, 4 slides the GUI out, 5 dismisses.
	/// </summary>
	int m_Progress;
	/// <summary>
	/// Counts caption steps from 0 to 3; a step counts even when its key is EMPTY and nothing is
	/// drawn.
	/// </summary>
	int m_TextProgress;
	/// <summary>
	/// True only until the first Update, which decides whether the tutorial runs at all.
	/// </summary>
	bool m_Dirty = true;
	/// <summary>
	/// Set by an exit touch before the button appears; when the captions finish, step 2 then goes
	/// straight to PreDismiss instead of showing the button.
	/// </summary>
	bool m_DismissReady;
	
	/// <summary>
	/// Time scale saved before slowing to 0.05; -1 means nothing was saved, so Dismiss and
	/// OnDestroy leave Time.timeScale alone.
	/// </summary>
	float m_TimeScaleBak = -1f;
	/// <summary>
	/// Time when step 0 finished setup; clip and caption timings are measured from here in real
	/// seconds.
	/// </summary>
	float m_InitTimeStamp;
	float m_GUITutorialTimeStamp = -1f;
	/// <summary>
	/// Caption keys, where EMPTY skips a line. A set third key needs a set second key, since
	/// ShowText3 places and caps its line from m_TextSkin2.
	/// </summary>
	public StringConst.STR_KEY m_Text1;
	public StringConst.STR_KEY m_Text2;
	public StringConst.STR_KEY m_Text3;

	Transform m_SecondaryCam;
	Transform m_SecondaryCamRect;
	GameObject m_CamHolder;
	
	GameObject m_TextSkin1;
	GameObject m_TextSkin2;
	GameObject m_TextSkin3;
	
	/// <summary>
	/// Start of the continue button's bounce, then of the slide-out once PreDismiss runs.
	/// </summary>
	float m_ProgressTimeStamp;
	Transform m_EpisodeTitle;
	
	/// <summary>
	/// True while waiting for DelayedStart; Update returns early as long as it is set.
	/// </summary>
	bool m_DelayedStart;
	
	/// <summary>
	/// Spawn points for the ParticleShow methods, assigned only for the glass clip (all three) or
	/// the gift clip (first only).
	/// </summary>
	Transform m_Particle1Position;
	Transform m_Particle2Position;
	Transform m_Particle3Position;
	
	/// <summary>
	/// Name of the first of four known clips that the tutorial's Animation holds.
	/// </summary>
	string m_AnimationName;
	Transform m_ContinueButton;
	
	/// <summary>
	/// Keeps the end analytics event to one per tutorial even though the clip replays.
	/// </summary>
	bool m_TutorialEnded;
	
	/// <summary>
	/// Does nothing unless Update took the episode-title path. It then starts the caption GUI as
	/// the other path does, but leaves the time scale as it is, so m_TimeScaleBak stays -1 and
	/// nothing is restored later.
	/// </summary>
	public void DelayedStart()
	{
		if (!m_DelayedStart)
			return;
		
		m_GUITutorialTimeStamp = Time.time;
		m_GUITutorial.animation.Play();
		InfoManager.GetInstance().SetVisibility(m_GUITutorial, true);
		// The caption speed is 0.65 / Time.timeScale, for example 0.65 at a time scale of 1.
		m_GUITutorial.animation["gui_captionsshow"].speed = 1f / Time.timeScale * 0.65f;

		// Step 0 has not run yet while Update idles, so m_ContinueButton is usually still null and
		// the button's back panel is reached by path; it stays hidden until ShowContinueButton.
		if (m_ContinueButton == null)
			InfoManager.GetInstance().SetVisibility(m_GUITutorial.Find("gui_tutorial_tablefront").Find("gui_OneButton").GetChild(0), false);
		else
			InfoManager.GetInstance().SetVisibility(m_ContinueButton.GetChild(0), false);
		
		m_DelayedStart = false;
	}	
	
	void Start () 
	{							
		GameObject aTitle = GameObject.FindGameObjectWithTag("EpisodeTitleObject");
		// The title is kept only if the tagged object carries an EpisodeTitle component; otherwise
		// the tutorial starts without waiting.
		if (aTitle != null && aTitle.GetComponent<EpisodeTitle>() != null)
			m_EpisodeTitle = aTitle.transform;
		
		m_Tutorial = transform; 
		
		GameObject go = GameObject.FindGameObjectWithTag("GUITutorialObject");
		if (go != null)
			m_GUITutorial = go.transform; 
		
		m_BouncingEffectList = new System.Collections.Generic.List<BouncingEffectData>();
	}
	
	/// <summary>
	/// Starts the slide-out: logs the quit event, reports the dismiss button, enters step 4 with
	/// its start time and undims the world. Reached from TouchBegin at step 3, or from step 2 when
	/// exit was touched early.
	/// </summary>
	void PreDismiss()
	{
		AnalyticsInterface.LogAnalyticsEventWithContext("game_action", "context,tutorial,action,quit,type,part1,message,,level," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName));
		
		InfoManager.GetInstance().ButtonPressed(InfoManager.ButtonType.TutorialDismiss);
		m_Progress = 4;
		CameraManager.GetInstance().DimmWorld(false);
		m_ProgressTimeStamp = Time.time;
	}

	// A level left while the tutorial shows (its retry or menu button) gets its time scale back.
	void OnDestroy()
	{
		if (m_TimeScaleBak != -1f)
			Time.timeScale = m_TimeScaleBak;
	}

	/* this function gets called when a tutorial is over and doesn't rely on the presence of the GUITutorial object */
	void Dismiss()
	{
		InfoManager.GetInstance().SetVisibility(m_Tutorial, false);

		// The -1 reset makes the restore happen once, since step 5 calls Dismiss on every frame.
		if (m_TimeScaleBak != -1f)
		{
			Time.timeScale = m_TimeScaleBak;
			m_TimeScaleBak = -1f;
			CameraManager.GetInstance().NewTimeScale();
		}
		
		m_Tutorial.animation.Stop();
		
		CameraManager.GetInstance().SetManualCamera(null, 0f);
		InfoManager.GetInstance().SetVisibility(m_GUITutorial, false);
		ActionGUIManager.GetInstance().UnFreeze();
		CameraManager.GetInstance().LoadCullingMask();
		
		Camera.main.rect = new Rect(0f, 0f, 1f, 1f);
		
		m_Progress = 5;
	}

	public void TouchBegin(string buttonName)
	{
		// Handles only the first exit touch. Before step 3 the touch plays the sounds and marks the
		// tutorial to dismiss once its captions are shown.
		if (buttonName == "exit" && !m_ContinueButtonWasTouched)
		{
			if (m_Progress == 3)
				PreDismiss();
			else
				m_DismissReady = true;
			
			// The sounds play on the first exit touch at any step; the flag is never cleared.
			PopupManager.playConfirmSound();
			SfxManager.GetInstance().Play(SfxManager.Sounds.TS_Tutorial_Out_1a, 1f, 0.8f);
			m_ContinueButtonWasTouched = true;
		}
	}
	
	/// <summary>
	/// Puts the first caption, in white, on the table's front panel, 0.85 of the panel's half
	/// height above its centre and a little forward and right. Scale is (panel width - 2.35) / word
	/// Boundary extents.x / grandparent x scale, capped at 0.07 × panel half height. Example: panel
	/// half width 5, word extents 10 and grandparent scale 1 give 7.65/10 = 0.765; a panel half
	/// height of 3 caps this at 0.21.
	/// </summary>
	void ShowText1()
	{
		if (m_Text1 == StringConst.STR_KEY.EMPTY)
			return;
		
		m_TextSkin1 = TextManager.GetInstance().GetWord(TextsFile.GetText(m_Text1), TextManager.TextSkin.F_White, TextManager.Align.ACenter);
		InfoManager.GetInstance().SetLayer(m_TextSkin1.transform, LayerMask.NameToLayer("GUI_CutScene"));
		m_TextSkin1.transform.parent = m_GUITutorial.Find("gui_tutorial_tablefront");
		m_TextSkin1.transform.position = m_TextSkin1.transform.parent.position + Vector3.up * m_TextSkin1.transform.parent.renderer.bounds.extents.y * 0.85f + Vector3.back * 0.01f + Vector3.right * 0.08f;
		float scale = (m_TextSkin1.transform.parent.renderer.bounds.extents.x * 2f - 2.35f) / m_TextSkin1.GetComponent<Boundary>().extents.x / m_TextSkin1.transform.parent.parent.localScale.x;
		
		if (scale > m_TextSkin1.transform.parent.renderer.bounds.extents.y * 0.07f)
			scale = m_TextSkin1.transform.parent.renderer.bounds.extents.y * 0.07f;
		
		m_TextSkin1.transform.localScale = Vector3.one * scale;
		
		m_BouncingEffectList.Add(new BouncingEffectData(m_TextSkin1.transform));
	}
	
	void ShowText2()
	{
		if (m_Text2 == StringConst.STR_KEY.EMPTY)
			return;

		// Yellow when a third line follows, else the normal skin.
		m_TextSkin2 = TextManager.GetInstance().GetWord(TextsFile.GetText(m_Text2), (m_Text3 != StringConst.STR_KEY.EMPTY) ? TextManager.TextSkin.F_Yellow : TextManager.TextSkin.F_Normal, TextManager.Align.ACenter);
		m_TextSkin2.transform.parent = m_GUITutorial.Find("gui_tutorial_tablefront");
		InfoManager.GetInstance().SetLayer(m_TextSkin2.transform, LayerMask.NameToLayer("GUI_CutScene"));
		
		// Same fit as the first line but with a 2.5 margin.
		float scale = (m_TextSkin2.transform.parent.renderer.bounds.extents.x * 2f - 2.5f) / m_TextSkin2.GetComponent<Boundary>().extents.x / m_TextSkin2.transform.parent.parent.localScale.x;

		if (scale > m_TextSkin2.transform.parent.renderer.bounds.extents.y * 0.07f)
			scale = m_TextSkin2.transform.parent.renderer.bounds.extents.y * 0.07f;

		m_TextSkin2.transform.localScale = Vector3.one * scale;
		
		// Sits below line one by 1.6 × its Boundary half height × its y scale × 6.5, e.g. 1 × 1.6
		// × 0.2 × 6.5 = 2.08 units. m_TextSkin1 exists because Update always runs ShowText1 first.
		if (m_Text1 != StringConst.STR_KEY.EMPTY)
			m_TextSkin2.transform.position = m_TextSkin1.transform.position + Vector3.down * (m_TextSkin1.GetComponent<Boundary>().extents.y * 1.6f * m_TextSkin1.transform.localScale.y * 6.5f); 
		else
		{
			// With no first line, this one takes the first line's top slot, without the rightward
			// shift.
			m_TextSkin2.transform.position = m_TextSkin2.transform.parent.position + Vector3.up * m_TextSkin2.transform.parent.renderer.bounds.extents.y * 0.85f + Vector3.back * 0.01f;
		}		
		
		m_BouncingEffectList.Add(new BouncingEffectData(m_TextSkin2.transform));
	}
	
	void ShowText3()
	{
		if (m_Text3 == StringConst.STR_KEY.EMPTY)
			return;
		
		m_TextSkin3 = TextManager.GetInstance().GetWord(TextsFile.GetText(m_Text3), TextManager.TextSkin.F_Normal, TextManager.Align.ACenter);
		InfoManager.GetInstance().SetLayer(m_TextSkin3.transform, LayerMask.NameToLayer("GUI_CutScene"));
		m_TextSkin3.transform.parent = m_GUITutorial.Find("gui_tutorial_tablefront");
		
		// The cap reads m_TextSkin2's parent, which is the same front panel, so m_TextSkin2 must
		// exist.
		float scale = (m_TextSkin3.transform.parent.renderer.bounds.extents.x * 2f - 2.5f) / m_TextSkin3.GetComponent<Boundary>().extents.x / m_TextSkin3.transform.parent.parent.localScale.x;

		if (scale > m_TextSkin2.transform.parent.renderer.bounds.extents.y * 0.07f)
			scale = m_TextSkin2.transform.parent.renderer.bounds.extents.y * 0.07f;
		
		m_TextSkin3.transform.localScale = Vector3.one * scale;
		
		m_TextSkin3.transform.localScale = Vector3.one * scale;
		// Placed below line two by the same spacing rule used between lines one and two.
		m_TextSkin3.transform.position = m_TextSkin2.transform.position + Vector3.down * (m_TextSkin2.GetComponent<Boundary>().extents.y * 1.6f * m_TextSkin2.transform.localScale.y * 6.5f);

		m_BouncingEffectList.Add(new BouncingEffectData(m_TextSkin3.transform));
	}
	
	/// <summary>
	/// Wobbles a transform's scale for 0.2 real seconds from creation. Reading it back from the
	/// list as a copy is harmless, since Update changes only the transform and never the fields.
	/// </summary>
	struct BouncingEffectData
	{
		private Transform m_What;
		private float m_TimeStamp;
		private Vector3 m_DefaultScale;
		
		public BouncingEffectData(Transform what)
		{
			m_What = what;
			m_TimeStamp = Time.time;
			m_DefaultScale = what.localScale;
		}
		
		public bool Update()
		{
			// Dividing scaled elapsed time by Time.timeScale gives real seconds while the scale
			// holds, e.g. 0.01 at scale 0.05 is 0.2 s.
			if ((Time.time - m_TimeStamp) / Time.timeScale < 0.2f)
			{
				// Adds 0.135 × default x scale × cos(t·360/2π) × cos(t·360/16π) to every axis, t
				// in real seconds. At t = 0 a default scale of 1 becomes 1.135; at t = 0.2 the
				// cosines are about 0.447 and 0.138, giving about 1.008.
				m_What.localScale = Vector3.one * (Mathf.Cos((Time.time - m_TimeStamp) / Time.timeScale / Mathf.PI * 360 / 10 / 0.2f) * 0.135f * m_DefaultScale.x * Mathf.Cos((Time.time - m_TimeStamp) / Time.timeScale / Mathf.PI * 360 / 80f / 0.2f)) + m_DefaultScale;
				return true;
			}
			
			return false;
		}
	}

	/// <summary>
	/// Active bounces, added by the ShowText methods and ShowContinueButton and advanced at the end
	/// of Update.
	/// </summary>
	System.Collections.Generic.List<BouncingEffectData> m_BouncingEffectList;
	

	bool m_ContinueButtonWasTouched;
	
	void Update()
	{		
		if (m_Dirty)
		{
			// The tutorial is skipped on a restart after a non-lost attempt when the level already
			// has a nonzero top star score, and whenever the touch environment is too small.
			// Destroying this object also ends this component.
			if ((InfoManager.GetInstance().m_IsThisLevelRestarted && !InfoManager.GetInstance().m_IsPreviousLevelLost && InfoManager.GetInstance().GetTopStarScore(InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName)) != 0) || TouchManager.GetInstance().m_Environment == TouchManager.Environment.TOO_SMALL_FOR_TUTORIAL)
			{
				// don't show tutorial if the player restarts the level
				GameObject.Destroy(m_GUITutorial.gameObject);
				GameObject.Destroy(m_Tutorial.gameObject);
				return;
			}
			
			// On a fresh load with an episode title, this registers with the title and hides the
			// GUI; Update then idles until DelayedStart clears m_DelayedStart.
			if (m_EpisodeTitle != null && !InfoManager.GetInstance().m_IsThisLevelRestarted)
			{
				m_EpisodeTitle.GetComponent<EpisodeTitle>().DelayedStartCallback(this);
				m_DelayedStart = true;
				
				/* hide gui tutorial until EpisodeTitle gets out */
				InfoManager.GetInstance().SetVisibility(m_GUITutorial, false);
			}
			else
			{
				m_GUITutorialTimeStamp = Time.time;
				// Otherwise time slows to 0.05 at once, keeping the old scale for Dismiss and
				// OnDestroy.
				m_TimeScaleBak = Time.timeScale;
				Time.timeScale = 0.05f;
				LoadingScreenManager.GetInstance().NewTimeScale();
				
				// 1 / 0.05 × 0.65 = 13, so the caption animation runs at 0.65 of real-time speed
				// despite the slow time scale.
				m_GUITutorial.animation["gui_captionsshow"].speed = 1f / Time.timeScale * 0.65f;
			}
			
			m_Dirty = false;
		}
		
		if (m_DelayedStart)
			return;
		
		if (m_Progress == 0)
		{
			// Step 0 retries every frame until the environment is ready for, or already in, a
			// cutscene.
			if (TouchManager.GetInstance().m_Environment != TouchManager.Environment.READY_FOR_CUTSCENE && TouchManager.GetInstance().m_Environment != TouchManager.Environment.CUTSCENE)
				return;
			
			TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.CUTSCENE);
			
			m_InitTimeStamp = Time.time;
			
			CameraManager.GetInstance().SaveCullingMask();                        
			m_SecondaryCam = InfoManager.GetInstance().GetRootTransform("Camera001", transform);		
			
			m_CamHolder = new GameObject();			
			m_CamHolder.name = "_SecondaryCameraHolder";
			Transform target = InfoManager.GetInstance().GetRootTransform("Camera001_target", transform);
			Transform target2 = InfoManager.GetInstance().GetRootTransform("Camera001.Target", transform);
			
			// Targets Camera001_target when it is found, else Camera001.Target.
			CameraManager.GetInstance().SetManualCamera(m_SecondaryCam, (target == null) ? target2 : target, m_CamHolder.transform);
			
			// The secondary camera draws only the Tutorial layer, plus Default on every level
			// index but 2.
			m_CamHolder.camera.cullingMask = 1 << LayerMask.NameToLayer("Tutorial");	
			if (InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) != 2)
				m_CamHolder.camera.cullingMask |= 1 << (LayerMask.NameToLayer("Default") & 31);
			
			m_CamHolder.camera.clearFlags = CameraClearFlags.Color;
			m_CamHolder.camera.backgroundColor = new Vector4(1f / 255f, 90f / 255f, 160f / 255f, 1f);
			
			AnalyticsInterface.LogAnalyticsEventWithContext("game_action", "context,tutorial,action,start,type,part1,message,,level," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName));
			
			m_Progress = 1;
						
			m_SecondaryCamRect = m_GUITutorial.Find("gui_tutorial_tableback");
			// The back panel is hidden but its bounds still frame the secondary camera on every
			// frame.
			m_SecondaryCamRect.gameObject.active = false;
			
			m_ContinueButton = m_GUITutorial.Find("gui_tutorial_tablefront").Find("gui_OneButton");
			Transform buttonBack = m_ContinueButton.GetChild(0);		
									
			GameObject word = TextManager.GetInstance().GetWord(TextsFile.GetText(StringConst.STR_KEY.CONTINUE), TextManager.TextSkin.F_Yellow, TextManager.Align.ACenter);
			InfoManager.GetInstance().SetLayer(word.transform, LayerMask.NameToLayer("GUI_CutScene"));
			
			// A CONTINUE word with more than 9 child objects gets the smaller scale so it fits the
			// button.
			if (word.transform.childCount > 9)
				word.transform.localScale = Vector3.one * 2f; // only hard one fit
			else word.transform.localScale = Vector3.one * 2.2f; 
	
			
			word.transform.parent = buttonBack;
			word.transform.localPosition = Vector3.forward * 0.1f;
			
			InfoManager.GetInstance().SetVisibility(m_ContinueButton.GetChild(0), false);
			CameraManager.GetInstance().DimmWorld(true);		
						
			// The first clip found in this order sets m_AnimationName; the glass and gift clips
			// also record the spawn points that ParticleShow uses.
			if (m_Tutorial.animation["tutorial_iceball_transparency"] != null)
				m_AnimationName = "tutorial_iceball_transparency";
			else if (m_Tutorial.animation["tutorial_glass"] != null)
			{
				m_Particle1Position = InfoManager.GetInstance().GetRootTransform("block_box1x1x005", transform);
				m_Particle2Position = InfoManager.GetInstance().GetRootTransform("block_box1x1x009", transform);
				m_Particle3Position = InfoManager.GetInstance().GetRootTransform("block_box1x1x007", transform);
				m_AnimationName = "tutorial_glass";
			}
			else if (m_Tutorial.animation["tutorial_gift"] != null)
			{
				m_Particle1Position = InfoManager.GetInstance().GetRootTransform("Block_bomb", transform).parent;
				m_AnimationName = "tutorial_gift";
			}
			else if (m_Tutorial.animation["Take 001"] != null)
				m_AnimationName = "Take 001";
			
			m_Tutorial.animation.Play(); 
			// The clip starts frozen at speed 0 and is released after one real second.
			m_Tutorial.animation[m_AnimationName].speed = 0f;

			
			SfxManager.GetInstance().PlayDelayedSound(SfxManager.Sounds.TS_Tutorial_In_1a, Time.timeScale * 0.4f);
		}
				

		// update camera frame with current animation scene position
		Vector3 cameraSpaceMin = ActionGUIManager.GetInstance().camera.WorldToViewportPoint(m_SecondaryCamRect.position - m_SecondaryCamRect.renderer.bounds.extents + Vector3.down * 0.1f * 6.5f);
		Vector3 cameraSpaceMax = ActionGUIManager.GetInstance().camera.WorldToViewportPoint(m_SecondaryCamRect.position + m_SecondaryCamRect.renderer.bounds.extents);
		// Each frame the secondary view takes the back panel's bounds as seen by the ActionGUI
		// camera, with the bottom pushed down 0.65 units, so it follows the panel as the GUI
		// moves.
		m_CamHolder.camera.rect = new Rect(cameraSpaceMin.x, cameraSpaceMin.y, cameraSpaceMax.x - cameraSpaceMin.x, cameraSpaceMax.y - cameraSpaceMin.y);
		
		// After one real second from setup, a finished or stopped clip restarts, so the cutscene
		// loops until dismissal.
		if ((Time.time - m_InitTimeStamp) / Time.timeScale > 1f)
		{	
			if (m_Tutorial.animation[m_AnimationName].time >= m_Tutorial.animation[m_AnimationName].length || !m_Tutorial.animation.isPlaying)
			{
				Replay();
				// On loaded level 1 the end event also needs more than 0.2 scaled seconds since
				// setup.
				if ((Application.loadedLevel > 1 && !m_TutorialEnded) || (Application.loadedLevel == 1 && !m_TutorialEnded && Time.time - m_InitTimeStamp > 0.2f))
				{
					m_TutorialEnded = true;
					AnalyticsInterface.LogAnalyticsEventWithContext("game_action", "context,tutorial,action,end,type,part1,message,,level," + InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName));
				}	
			}
		}
		
		
		// Runs once, after one real second: the clip gets speed 1/Time.timeScale so it plays at
		// real-time pace, and progress rises to 2 unless it is already higher.
		if (m_Tutorial.animation[m_AnimationName].speed == 0f && (Time.time - m_InitTimeStamp) / Time.timeScale > 1f)
		{
			// cutscene being shown

			if (m_Progress < 2)
				m_Progress = 2;
			
			m_Tutorial.animation[m_AnimationName].speed = 1f / Time.timeScale;
		}
		else if (m_Progress == 2)
		{
			// cutscene has been shown, have to show the texts
			
			if (m_TextProgress == 0 && (Time.time - m_InitTimeStamp) / Time.timeScale > 1f)
			{
				ShowText1();
				m_TextProgress = 1;
			}
			else if (m_TextProgress < 2 && (Time.time - m_InitTimeStamp) / Time.timeScale > 1.5f)
			{
				ShowText2();
				m_TextProgress = 2;
			}
			else if (m_TextProgress < 3 && (Time.time - m_InitTimeStamp) / Time.timeScale > 2.0f)
			{
				ShowText3();
				m_TextProgress = 3;
			}
			
			// wait 0.5f seconds
			if (m_TextProgress == 3 && (Time.time - m_InitTimeStamp) / Time.timeScale > 2.5f)
			{
				// Both calls leave step 2, so this runs once.
				if (m_DismissReady)
					PreDismiss();
				else
					ShowContinueButton();
			}
		}
		else if (m_Progress == 4)
		{
			// pre-dismiss
						
			
			m_GUITutorial.transform.position += new Vector3(1f, 0f, 0f) * (Time.time - m_ProgressTimeStamp) / Time.timeScale * 2f;
			
			
			// Beyond the GUI root moving right each frame by twice the real seconds since
			// PreDismiss, which speeds it up over time, levels after 1 set the front panel's local
			// x to 6.85 per scaled second elapsed and keep the character just left of it.
			if (Application.loadedLevel > 1)
			{
				float elapsed = (Time.time - m_ProgressTimeStamp);
				Vector3 aFixedPos = m_GUITutorial.Find("gui_tutorial_tablefront").localPosition;
				float tableOffsetX = elapsed * 6.85f;
				aFixedPos.x = tableOffsetX;
				m_GUITutorial.Find("gui_tutorial_tablefront").transform.localPosition = aFixedPos;
				m_GUITutorial.Find("gui_tutorial_character").transform.localPosition = aFixedPos + new Vector3(-0.08269937f * 0.1f, 0f);
			}
		
			// Step 5 begins once the front panel's left edge passes the right edge of the
			// ActionGUI camera's viewport.
			if (ActionGUIManager.GetInstance().camera.WorldToViewportPoint(m_GUITutorial.transform.position - m_GUITutorial.Find("gui_tutorial_tablefront").renderer.bounds.extents).x > 1f)
				m_Progress = 5;
		}
		else if (m_Progress == 5)
		{
			// dismiss
			Dismiss();
		}
		
		// Entries whose 0.2 seconds are over are dropped.
		for (int i = 0; i < m_BouncingEffectList.Count; i++)
		{
			if	(!m_BouncingEffectList[i].Update())
				m_BouncingEffectList.RemoveAt(i);
		}
	}
	
	/// <summary>
	/// Reveals the button's back panel and enters step 3, where only an exit touch advances, then
	/// bounces the button.
	/// </summary>
	void ShowContinueButton()
	{
		InfoManager.GetInstance().SetVisibility(m_ContinueButton.GetChild(0), true);
		m_Progress = 3;
		
		m_BouncingEffectList.Add(new BouncingEffectData(m_ContinueButton)); 
		
		m_ProgressTimeStamp = Time.time;
	}
	
	/// <summary>
	/// Stop rewinds the clip, so Play starts it again from the beginning.
	/// </summary>
	void Replay()
	{
		m_Tutorial.animation.Stop();
		m_Tutorial.animation.Play(); 
	}
	
	/// <summary>
	/// Spawns the glass-break effect just above the first spawn point, on the Tutorial layer that
	/// the secondary camera draws, with particle sizes of 0.05 to 0.1.
	/// </summary>
	public void ParticleShow1()
	{
		GameObject particlePrefab = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_GlassBreakTutorial", typeof(GameObject)), m_Particle1Position.position + Vector3.up * 0.3f, Quaternion.identity);
		particlePrefab.layer = LayerMask.NameToLayer("Tutorial");
		particlePrefab.particleEmitter.minSize = 0.05f;
		particlePrefab.particleEmitter.maxSize = 0.1f;
	}
	
	/// <summary>
	/// Same effect at the second spawn point, without the lift.
	/// </summary>
	public void ParticleShow2()
	{
		GameObject particlePrefab = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_GlassBreakTutorial", typeof(GameObject)), m_Particle2Position.position, Quaternion.identity);
		particlePrefab.layer = LayerMask.NameToLayer("Tutorial");
		particlePrefab.particleEmitter.minSize = 0.05f;
		particlePrefab.particleEmitter.maxSize = 0.1f;
	}
	
	public void ParticleShow3()
	{
		GameObject particlePrefab = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_GlassBreakTutorial", typeof(GameObject)), m_Particle3Position.position, Quaternion.identity);
		particlePrefab.layer = LayerMask.NameToLayer("Tutorial");
		particlePrefab.particleEmitter.minSize = 0.05f;
		particlePrefab.particleEmitter.maxSize = 0.1f;
	}
	
	/// <summary>
	/// Streak explosion at the first spawn point, which the gift clip sets to Block_bomb's parent;
	/// ParticleShow5 spawns the same effect.
	/// </summary>
	public void ParticleShow4()
	{
		GameObject particlePrefab = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_ExplosionStreaksTutorial", typeof(GameObject)), m_Particle1Position.position, Quaternion.identity);
		particlePrefab.layer = LayerMask.NameToLayer("Tutorial");
	}
	
	public void ParticleShow5()
	{
		GameObject particlePrefab = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_ExplosionStreaksTutorial", typeof(GameObject)), m_Particle1Position.position, Quaternion.identity);
		particlePrefab.layer = LayerMask.NameToLayer("Tutorial");
	}
}
