/*
 * Plays an episode title animation as a cutscene when a level starts, unless the level was
 * restarted. Update steps m_Progress from 0 to 3: take over from play, wait, show the title with
 * its sound, then call Dismiss when the clip ends. Dismiss, also reached through Skip, either
 * hands control to a Tutorial registered by DelayedStartCallback or restores the GUI, camera and
 * world dimming itself. The object registers with TouchManager in Start and clears that
 * registration in Dismiss.
 */
using UnityEngine;

public class EpisodeTitle : MonoBehaviour
{
	private	Tutorial	m_DelayedStartCaller;
	private GameObject	m_Camera;
	private int			m_Progress;
	private float		m_InitTime;
	private Transform	m_Background;
	private AnimationState	m_EPTitleState;
	private SfxManager.Sounds	m_Sound = SfxManager.Sounds.TS_Invalid;

	// Use this for initialization
	private void Start()
	{
		if (InfoManager.GetInstance().m_IsThisLevelRestarted)
		{
			Destroy(gameObject);
			return;
		}

		TouchManager.GetInstance().SetEpisodeTitleHandler(this);
		m_Camera = new GameObject();
		m_Camera.AddComponent<Camera>();
		m_Camera.name = "_secondaryCam";
		InfoManager.GetInstance().SetVisibility(transform, false);
		transform.gameObject.active = true;
		m_Camera.transform.parent = transform;
		m_Progress = 0;
		// The Animation is checked for these clip names in order, and the first one found is used.
		m_EPTitleState = transform.Find("EpisodeTitle").animation["Take 001"];
		if (m_EPTitleState == null) { m_EPTitleState = transform.Find("EpisodeTitle").animation["EpisodeTitle01"]; }
		if (m_EPTitleState == null) { m_EPTitleState = transform.Find("EpisodeTitle").animation["EpisodeTitle02"]; }
		if (m_EPTitleState == null) { m_EPTitleState = transform.Find("EpisodeTitle").animation["EpisodeTitle03"]; }
		if (m_EPTitleState == null) { m_EPTitleState = transform.Find("EpisodeTitle").animation["EpisodeTitle03a"]; }
		if (m_EPTitleState == null) { m_EPTitleState = transform.Find("EpisodeTitle").animation["EpisodeTitle04"]; }
		if (m_EPTitleState == null) { m_EPTitleState = transform.Find("EpisodeTitle").animation["EpisodeTitle04a"]; }
		if (m_EPTitleState == null) { m_EPTitleState = transform.Find("EpisodeTitle").animation["EpisodeTitle05"]; }
		if (m_EPTitleState == null) { m_EPTitleState = transform.Find("EpisodeTitle").animation["EpisodeTitle06"]; }
		// A speed of 1/timeScale plays the clip in real time. A timeScale of 0.5 gives speed 2.
		m_EPTitleState.speed = GetAnimationSpeed();
		string lang = TextsFile.GetLangIdentifier(TextsFile.GetCurrentLang());
		// The caption path uses the one-based episode number and the language identifier, so
		// episode index 1 loads episode2_caption_ plus that identifier.
		int episode = InfoManager.GetInstance().m_CurrentEpisode + 1;
		transform.FindChild("EpisodeTitle").transform.FindChild("multi_language")
			.transform.renderer.material.mainTexture = Resources.Load("Prefabs/Game_Logic/GUI/_LOCALIZED/episode" + episode + "_caption_" + lang,typeof(Texture2D)) as Texture2D;
	}

	private float GetAnimationSpeed()
	{
		return (1.0f / Time.timeScale);
	}

	private void Update()
	{
		if ((TouchManager.GetInstance().m_Environment == TouchManager.Environment.INGAME ||
			TouchManager.GetInstance().m_Environment == TouchManager.Environment.READY_FOR_CUTSCENE)
			&& m_Progress == 0)
		{
			m_InitTime = Time.time;
			TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.CUTSCENE);
			ActionGUIManager.GetInstance().ActivateGui(false, 0.0f);
			GameObject focus = new GameObject();
			focus.transform.position = BuzzManager.GetInstance().m_WorldCenter.transform.position + Vector3.up * 2.0f;
			CameraManager.GetInstance().SetAutomaticCamera(null);
			// The secondary camera copies the main camera's pose before taking over. The release
			// time below works out to (length + 0.5) · timeScale of game time. A 4 s clip at
			// timeScale 0.5 gives 2.25, which is 4.5 real seconds.
			m_Camera.camera.transform.rotation = Camera.main.transform.rotation;
			m_Camera.transform.position = Camera.main.transform.position;
			CameraManager.GetInstance().SetManualCamera(m_Camera.camera, 0.0f);
			ActionGUIManager.GetInstance().camera.enabled = false;
			ActionGUIManager.GetInstance().camera.enabled = true;
			CameraManager.GetInstance().SetManualCamera(null, (m_EPTitleState.length + 0.5f) / GetAnimationSpeed());
			// Holds back the return to play until Dismiss clears it.
			CameraManager.GetInstance().DontGetInGameAfterManualCameraEnd(true);
			CameraManager.GetInstance().DimmWorld(true);
			m_Progress = 1;
		}
		else if (m_Progress == 1 && ((Time.time - m_InitTime) / Time.timeScale) > 1.0f)
		{
			m_Progress = 2;
		}
		else if (m_Progress == 2 && ((Time.time - m_InitTime) / Time.timeScale) > 1.0f)
		{
			PlayEpisodeTitleSfx();
			InfoManager.GetInstance().SetVisibility(transform, true);
			// The speed is set again in case timeScale changed since Start.
			m_EPTitleState.speed = GetAnimationSpeed();
			m_Progress = 3;
		}
		else if (m_Progress == 3)
		{
			// The title ends when the clip time reaches its length or the Animation stops playing.
			if ((m_EPTitleState.time >= m_EPTitleState.length
				|| !transform.Find("EpisodeTitle").animation.isPlaying
				)
				)
			{
				Dismiss();
			}
		}
	}

	private void Dismiss()
	{
		// With a tutorial waiting, control goes to it and the usual GUI restore is left out.
		// Only the hold on the return to play is lifted, so the tutorial's end returns to play.
		if (m_DelayedStartCaller != null)
		{
			CameraManager.GetInstance().SetManualCamera(null, 0.0f);
			CameraManager.GetInstance().DontGetInGameAfterManualCameraEnd(false);
			m_DelayedStartCaller.DelayedStart();
			Destroy(this.gameObject);
			TouchManager.GetInstance().SetEpisodeTitleHandler(null);
		}
		else
		{
			// Without a tutorial, the title undoes its own setup: it unfreezes the GUI and fades
			// it in over 0.7, frees the camera and lifts the dimming.
			CameraManager.GetInstance().DontGetInGameAfterManualCameraEnd(false);
			ActionGUIManager.GetInstance().UnFreeze();
			Destroy(this.gameObject);
			CameraManager.GetInstance().SetManualCamera(null, 0.0f);
			CameraManager.GetInstance().DimmWorld(false);
			ActionGUIManager.GetInstance().ActivateGui(true, 0.7f);
			TouchManager.GetInstance().SetEpisodeTitleHandler(null);
		}
	}

	/// <summary>
	/// Frees the camera before Dismiss, then stops the title sound only if one was chosen.
	/// </summary>
	public void Skip()
	{
		CameraManager.GetInstance().SetManualCamera(null, 0.0f);
		Dismiss();
		if (m_Sound != SfxManager.Sounds.TS_Invalid)
		{
			SfxManager.GetInstance().Stop(m_Sound);
		}
	}

	public void DelayedStartCallback(Tutorial caller)
	{
		m_DelayedStartCaller = caller;
	}

	private void PlayEpisodeTitleSfx()
	{
		int levelIndex = InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName);
		// Only level indices 0, 15, 30 and 45 pick a sound. For any other index m_Sound stays
		// TS_Invalid, and Skip then stops nothing.
		switch (levelIndex)
		{
			case 0: m_Sound = SfxManager.Sounds.TS_Episode1_1a; break;
			case 15: m_Sound = SfxManager.Sounds.TS_Episode2_1a; break;
			case 30: m_Sound = SfxManager.Sounds.TS_Episode3_1a; break;
			case 45: m_Sound = SfxManager.Sounds.TS_Episode4_1a; break;
			case 60: break;
		}
		SfxManager.GetInstance().Play(m_Sound, 1f, 0.8f);
	}
}
