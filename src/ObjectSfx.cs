/*
 * Plays one configured sound effect through SfxManager for this object, triggered by the mode in
 * m_SoundEvent: at scene start, on collisions, when the rigidbody starts or stops moving, or as a
 * looping, fading swing sound. Triggers do not play directly; PlayDeafultSound sets m_StartTime
 * and m_IsEnabled, and Update calls Play once that time passes, so m_BeginDelaySec delays every
 * trigger. Play records m_SoundBeginTime, which the SWING_BOX fade and the WHEN_MOVE_BEGIN re-arm
 * both read. StopDeafultSound stops the sound and clears m_IsStarted so that movement can trigger
 * it again.
 */
using UnityEngine;

public class ObjectSfx : MonoBehaviour
{
	public	SfxManager.Sounds		m_SoundEffect;
	public	bool 					m_Loop;
	public	float					m_BeginDelaySec;
	public	soundEvent				m_SoundEvent;
	public	float					m_ObjectsSensitivity;
	/// <summary>
	/// Volume on a 0–100 scale; VolumeControl clamps it and Play divides by 100, so 80 plays at
	/// 0.8.
	/// </summary>
	public	float					m_Volume0100 = 80.0f;
	private	float					m_StartTime;
	private float					m_SoundBeginTime;
	private	bool 					m_IsEnabled;
	private bool					m_IsMovingEnded = true;
	private bool					m_IsFirstCollision;
	private float					m_ColisionSoundLastTime;
	private bool					m_IsStarted;
	/// <summary>
	/// A value above zero means a SWING_BOX fade is running; it starts at 0.8 and drops 0.02 per
	/// frame, so the sound stops after about 40 frames.
	/// </summary>
	private float					m_FadeOutVolume;

    public enum soundEvent
	{
		BALL_COLLISION,
		WHEN_SCENE_BEGIN,
		FIRST_COLLISION,
		ALL_COLLISIONS,
		IN_ANIMATION,
		WHILE_MOVE,
		EPISODE_TITLE,
		WHEN_MOVE_BEGIN,
		SWING_BOX,
		GAME_TITLE,
		NONE,
	}

    // Use this for initialization
	void Start()
	{
		if( m_SoundEvent == soundEvent.NONE ) {
			return;
		}
		// NONE returns before SfxManager is initialized or any timing state is set, and Update
		// returns early for NONE as well.
		SfxManager.GetInstance().Init();

		// Debug
		if( (int)m_SoundEffect > 49 ) {
			Debug.Log(" ------- LEVEL[" + Application.loadedLevelName + "] Object[" + gameObject.name + "]sfx(" + m_SoundEffect +")." +
				"loop = " + m_Loop + ";  HIGHER, THAN FIXED INDEX !!! " + "at:" + Time.time + " ------");
		}
		// setting playing volume
		VolumeControl();

		if( m_SoundEvent == soundEvent.IN_ANIMATION ) {									// cutscene alatti beallitasok
			return;
		}
		if( m_SoundEvent == soundEvent.GAME_TITLE) {
			// The title sound is armed only while InfoManager's splash flag is false; otherwise
			// m_IsEnabled stays false and Start never plays it.
			if( InfoManager.GetInstance().m_SplashScreenHasCome == false )
			{
				InfoManager.GetInstance().Init();
				m_IsEnabled = true;
				m_StartTime = Time.time + m_BeginDelaySec;
			}
		}
		else if( m_SoundEvent == soundEvent.WHEN_SCENE_BEGIN ) {								// pályák elején szóló eltűnök
			m_IsEnabled = true;
			m_StartTime = Time.time + 0.5f + m_BeginDelaySec;
		}
		else {
			// These events start disarmed, and m_StartTime also serves as a startup window:
			// OnCollisionEnter ignores hits until it passes, so with a 0.5 s delay, collisions in
			// the first 2.0 s are dropped.
			m_IsEnabled = false;
			m_StartTime = Time.time + 1.5f + m_BeginDelaySec;
		}
		m_IsFirstCollision = true;
		m_IsStarted = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		VolumeControl();

		if( m_SoundEvent == soundEvent.IN_ANIMATION || m_SoundEvent == soundEvent.NONE ) {
			return;
		}
		if( m_IsEnabled == true && m_StartTime <= Time.time ) {
			Play();
			// Clearing the flag makes each arming play exactly once.
			m_IsEnabled = false;
			m_IsStarted = true;
		}

		// ladák csikorgása
		if( m_SoundEvent == soundEvent.SWING_BOX ) {
			bool isJustStarted = false;
			if( m_IsStarted == false && m_IsMovingEnded == true ) {
				if( gameObject.rigidbody.velocity.magnitude > 1.35f + m_ObjectsSensitivity ) {
					m_Loop = true;
					SfxManager.GetInstance().SetVolume(m_SoundEffect, 0.8f );
					PlayDeafultSound();
					m_IsStarted = true;
					m_IsMovingEnded = false;
					isJustStarted = true;
				}
			}

			// Fade out hang
			if( isJustStarted == false ) {
				if( m_FadeOutVolume > 0.0f ) {
					m_FadeOutVolume -= 0.02f;
					if ( m_FadeOutVolume <= 0.0f ) {
						StopDeafultSound();
						m_FadeOutVolume = 0.0f;
					}
					else {
						SfxManager.GetInstance().SetVolume(m_SoundEffect, m_FadeOutVolume );
					}
				}
				else if( m_IsStarted && m_SoundBeginTime > 0.0f && m_SoundBeginTime + 2.1f < Time.time ) {
					m_FadeOutVolume = 0.8f;
				}
			}

			// Mozgas vege
			if( m_IsStarted  && m_IsMovingEnded == false ) {
				if( gameObject.rigidbody.velocity.magnitude < 0.1f ) {
					m_IsMovingEnded = true;
				}
			}
		}
		if( m_SoundEvent == soundEvent.WHILE_MOVE ) {								// targoncáknál
			if( m_IsStarted == false ) {
				// The start threshold (0.15 plus sensitivity) sits above the stop threshold
				// (0.05), so a speed between the two keeps the current state.
				if( gameObject.rigidbody.velocity.magnitude > 0.15f + m_ObjectsSensitivity ) {
					m_Loop = true;
					PlayDeafultSound();
					m_IsStarted = true;
					// Extra start and end sounds apply only when the effect is TS_HugeBallRoll_2a.
					if( m_SoundEffect == SfxManager.Sounds.TS_HugeBallRoll_2a ) {  // egyedi szabályok az S02E_Crasher10_Stage01 szintre targoncajatek
						SfxManager.GetInstance().Play(SfxManager.Sounds.TS_BallStart_1a, 1.0f, 0.8f);
					}
				}
			}
			else if( m_IsStarted == true ) {
				if( gameObject.rigidbody.velocity.magnitude < 0.05f ) {
					StopDeafultSound();
					if( m_SoundEffect == SfxManager.Sounds.TS_HugeBallRoll_2a ) {			// egyedi szabályok az S02E_Crasher10_Stage01 szintre targoncajatek
						SfxManager.GetInstance().Play(SfxManager.Sounds.TS_BallEnd_1a, 1.0f, 0.8f);
					}
				}
			}
		}
		if( m_SoundEvent == soundEvent.WHEN_MOVE_BEGIN ) {
			if( m_IsStarted == false ) {
				if( gameObject.rigidbody.velocity.magnitude > 0.15f + m_ObjectsSensitivity ) {
					PlayDeafultSound();
					m_IsStarted = true;
				}
			}
			else if( m_IsStarted == true ) {
				// 1 s after the sound has played the flag clears, so a new move can trigger it again.
				if( m_IsEnabled == false && m_SoundBeginTime + 1.0f < Time.time ) {
					m_IsStarted = false;
				}
			}
		}
	}

	private void Play()
	{
		// ha inaktivak az ingame soundoK
		if( m_SoundEvent != soundEvent.GAME_TITLE && m_SoundEvent != soundEvent.NONE && m_SoundEvent != soundEvent.IN_ANIMATION ) {
			if( ScoreManager.GetInstance().m_DoIngameSfx == false ) {
				return;
			}
		}
		if(m_Loop == true)  {
			SfxManager.GetInstance().Loop(m_SoundEffect, true );
			SfxManager.GetInstance().AddSfxToHandlingList( m_SoundEffect );
		}
		SfxManager.GetInstance().Play(m_SoundEffect, 1.0f, m_Volume0100 * 0.01f );
		m_SoundBeginTime = Time.time;
	}

	private void VolumeControl()		// [ 0.0f, 100.0f ] értéktartomány vissza
	{
		if( m_Volume0100 < 0.0f ) 		m_Volume0100 = 0.0f;
		else if( m_Volume0100 > 100.0f )m_Volume0100 = 100.0f;
	}

	void OnCollisionEnter(Collision col) 
	{
		// Collisions are ignored while the object is disarmed and its start time has not yet come.
		if( m_IsEnabled == false && m_StartTime > Time.time ) return;


		// Impact sounds play at least 0.25 s apart.
		if( m_ColisionSoundLastTime + 0.25f > Time.time ) return;				// nincs gyorsabb koccano hang, min 0.25 sec
		bool verdict = false;

		switch( m_SoundEvent ) {
		case soundEvent.BALL_COLLISION:
			if( col.collider.tag == "BallTag" && !SfxManager.GetInstance().IsPlaying(m_SoundEffect) ) {
				verdict = true;
			}
			break;
		case soundEvent.FIRST_COLLISION:
			if( m_IsFirstCollision == true ) {
				// m_IsFirstCollision is cleared only when a sound plays, so slow first hits do not
				// use up the single trigger.
				if( rigidbody.velocity.magnitude > 1.1f + m_ObjectsSensitivity ) {
					verdict = true;
				}
			}
			break;
		case soundEvent.ALL_COLLISIONS:
			if( rigidbody.velocity.magnitude > 0.9f + m_ObjectsSensitivity ) {
				verdict = true;
			}
			break;
		case soundEvent.SWING_BOX:
			// SWING_BOX starts here with a lower threshold than Update uses (0.4 against 1.35). It
			// never sets verdict, so the 0.25 s throttle timestamp is not updated.
			if( m_IsStarted == false ) {
			if( gameObject.rigidbody.velocity.magnitude > 0.4f + m_ObjectsSensitivity ) {
					m_Loop = true;
					SfxManager.GetInstance().SetVolume(m_SoundEffect, 0.8f );
					PlayDeafultSound();
					m_IsStarted = true;
					m_IsMovingEnded = false;
			        m_FadeOutVolume = 0.0f;
			    }
			}
			else if( m_IsStarted == true )	{
			    // A strong hit during playback moves m_SoundBeginTime forward, which delays the
			    // fade.
			    if( gameObject.rigidbody.velocity.magnitude > 0.4f + m_ObjectsSensitivity ) {
					m_SoundBeginTime = Time.time;
			    }
			}
			break;
		}
		if( verdict == true ) {
			PlayDeafultSound();
			m_IsFirstCollision = false;
			m_ColisionSoundLastTime = Time.time;
		}
	}

	//**********************************************************************************************
	//		     Public functions

	public	void	PlayDeafultSound()			// user által szimulált object kollíziók
	{
		m_StartTime = Time.time + m_BeginDelaySec;
		m_IsEnabled = true;
	}
	public	void	StopDeafultSound()
	{
		SfxManager.GetInstance().Stop(m_SoundEffect);
		m_IsStarted = false;
		m_SoundBeginTime = 0.0f;
	}
	
	/// <summary>
	/// Plays at once, bypassing the arming delay and the in-game gate, and replaces m_SoundEffect
	/// for all later plays.
	/// </summary>
	public	void	AnimationSound(SfxManager.Sounds _sound)			// animation sound
	{
		m_Loop = false;
		m_SoundEffect = _sound;
		SfxManager.GetInstance().Play(m_SoundEffect, 1.0f, m_Volume0100 * 0.01f );
	}
	
	public bool IsBallImpactSfx()
	{
		if( m_SoundEvent == soundEvent.BALL_COLLISION ) {
			return true;
		}
		return false;
	}
	
	public void Dissolve() 
	{
		// Only looping or WHILE_MOVE sounds need an explicit stop; other sounds are left to
		// finish.
		if( m_SoundEvent == soundEvent.WHILE_MOVE ||  m_Loop == true ) {
			StopDeafultSound();
		}
	}
}
