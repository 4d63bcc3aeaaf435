/*
 * Tracks the aliens tagged "AlienTag" in a level. Init attaches an Alien component to each one,
 * gives it a running ID and an episode-dependent costume, and counts them. RemoveOne lowers the
 * live count, and Update ends the level through ScoreManager once no alien is left. One shared
 * instance is reached through GetInstance, which creates a host object when none is registered. It
 * also owns a reusable kinematic collider that CreateKinematicBarrier shows for about half a
 * second, and it spaces out spoken comments through a shared timestamp so alien and Buzz voices do
 * not overlap.
 */
using UnityEngine;

public class AlienManager : MonoBehaviour
{
	private enum am_states
	{
		STATE_UNDEF = 0,
		STATE_PLAY = 1,
		STATE_END = 2
	}
	

	/// <summary>
	/// Live count: set by Init and lowered by RemoveOne; at zero or below, with a nonzero total,
	/// Update ends the level.
	/// </summary>
	public int m_SumOfLiveAliens { get; private set; }
	/// <summary>
	/// Set by the first Start or by GetInstance; later instances never replace it.
	/// </summary>
	private static AlienManager m_Singleton;
	private static GameObject m_GameObject;
	
	/// <summary>
	/// Total captured at the end of Init; it stays fixed while the live count drops and is what
	/// GetSumOfAliens returns.
	/// </summary>
	private int m_SumOfAllAliens;
	
	private GameObject m_KinematicBarrier;
	/// <summary>
	/// -1 means the barrier is hidden; otherwise it holds the Time.time when the barrier was last
	/// shown.
	/// </summary>
	private float m_KinematicBarrierTimeStamp = -1.0f;
	
	private am_states m_State;
	
	/// <summary>
	/// Starts far in the past so IsStaticScene reports a static scene from the first frame
	/// (Time.time + 10 &gt; 3).
	/// </summary>
	private float m_LastAlienActivityTimeStamp = -10.0f;
	
	/// <summary>
	/// Shared by DoAlienComment and DoRandomVoiceSfx; it may hold a future time to reserve the slot
	/// of a delayed sound.
	/// </summary>
	private static float lastSoundTime;
	/// <summary>
	/// Start of the Buzz voice cooldown; -99 lets the first call pass the 8.3 s check.
	/// </summary>
	private float m_LastBuzzVoiceTime = -99.0f;
	public bool m_CancelAnyNextRandomIngameVoices = false;
    /// <summary>
    /// Rises by one per RemoveOne and resets to 0 when a Buzz line plays; DoRandomVoiceSfx scales
    /// it by 0.2 and 0.3 into probabilities.
    /// </summary>
    private int m_BuzzVoiceChance;
	
	
	void Start()
	{
		// Only the first started instance registers itself, so one already made by GetInstance
		// stays the singleton.
		if(m_Singleton == null)
		{
			m_Singleton = this;
		}
	}
	
	public void AttackFocusedAliens()
	{
		GameObject[] allAliens = GameObject.FindGameObjectsWithTag("AlienTag");
		
		foreach (GameObject alien in allAliens) 
		{
			// Only aliens flagged as focused receive the attack; the loop assumes every tagged
			// object carries an Alien component.
			if(alien.GetComponent<Alien>().m_IsFocused == true)
			{
				alien.GetComponent<Alien>().AttackFocusedAlien();
			}
		}
	}
	
	public void SetAliensVulneable()
	{
		GameObject[] allAliens = GameObject.FindGameObjectsWithTag("AlienTag");
		
		foreach (GameObject alien in allAliens)
		{
			alien.GetComponent<Alien>().SetVulneable();
		}
	}
	
	
	
	/// <summary>
	/// Lazily creates a "#AlienManager" object with this component when no instance exists; that
	/// component's Start then finds the singleton already set.
	/// </summary>
	public static AlienManager GetInstance()
	{
		if(m_Singleton == null)
		{
			m_GameObject = new GameObject("#AlienManager");
			m_Singleton = m_GameObject.AddComponent<AlienManager>();
		}
		return m_Singleton;
	}
	
	public void Init()
	{
		m_SumOfLiveAliens = 0;
		
		// Starting variation index is 0..2, since integer Random.Range excludes the upper bound;
		// it advances per alien so neighbours get different variations.
		int costume = Random.Range(0, 3);
		
		GameObject[] aliens = GameObject.FindGameObjectsWithTag("AlienTag");
		
		foreach(GameObject alien in aliens)
		{
			// Components are added here, so Init must run once per scene before the other methods,
			// which rely on each tagged object having an Alien.
			alien.AddComponent<Alien>(); //attach alien script
			Alien _alien = alien.GetComponent<Alien>();
			
			int aliensum;
			aliensum = m_SumOfLiveAliens;
			m_SumOfLiveAliens++;
			
			// IDs are 0, 1, 2... in the order FindGameObjectsWithTag returns the aliens.
			_alien.Init(aliensum); //init alien with his ID
			
			// The episode picks the costume theme; the current index becomes the variation and is
			// then advanced by the post-increment.
			switch(InfoManager.GetInstance().m_CurrentEpisode)
			{
				case 0: alien.GetComponent<Alien>().SetCostume(Alien.CostumeType.Zurg, (Alien.CostumeVariation)(costume ++));		// Zurg
				break;
				case 1:	alien.GetComponent<Alien>().SetCostume(Alien.CostumeType.Western, (Alien.CostumeVariation)(costume ++));		//Western
				break;
				case 2: alien.GetComponent<Alien>().SetCostume(Alien.CostumeType.Fairytale, (Alien.CostumeVariation)(costume ++));		// Fairytale
				break;
				case 3: alien.GetComponent<Alien>().SetCostume(Alien.CostumeType.Prehistoric, (Alien.CostumeVariation)(costume ++));	//Prehistoric
				break;
				case 4: alien.GetComponent<Alien>().SetCostume(Alien.CostumeType.Aqua, (Alien.CostumeVariation)(costume ++));			//Aqua
				break;
				case 5: alien.GetComponent<Alien>().SetCostume(Alien.CostumeType.Fairytale, (Alien.CostumeVariation)(costume ++));
				break;
				default:  alien.GetComponent<Alien>().SetCostume(Alien.CostumeType.Zurg, (Alien.CostumeVariation)(costume ++));		// Zurg
				break;
			}
			
			// Example: starting at 2, two aliens get variations 2 and 3; the index reaches 4 and
			// is reset to Random.Range(0, 1), which gives 0.
			if (costume >= 4) { costume = Random.Range( 0, 1); }
		}
		
		// One barrier object is built per Init and reused; it stays inactive until
		// CreateKinematicBarrier shows it.
		m_KinematicBarrier = new GameObject();
		m_KinematicBarrier.AddComponent<BoxCollider>();
		m_KinematicBarrier.AddComponent<Rigidbody>();
		m_KinematicBarrier.rigidbody.useGravity = false;
		m_KinematicBarrier.rigidbody.isKinematic = true;
		m_KinematicBarrier.transform.localScale = new Vector3(0.3f,0.3f,0.3f);
		// Its own layer lets the physics layer settings decide what it collides with.
		m_KinematicBarrier.layer = LayerMask.NameToLayer("KinematicBarrier");
		m_KinematicBarrier.active = false;
		m_KinematicBarrier.name = "_kinematicBarier";
		
		// Taken after the loop, so the total equals the number of aliens found.
		m_SumOfAllAliens = m_SumOfLiveAliens;
		
		// With no aliens, Update never ends the level, so sling, camera, GUI and Buzz are frozen
		// and the alien counter is hidden.
		if(m_SumOfLiveAliens == 0)
		{
			SlingManager.GetInstance().Freeze();
			CameraManager.GetInstance().Freeze(true);
			ActionGUIManager.GetInstance().Freeze(true);
			BuzzManager.GetInstance().Freeze();
			
			//Temp Reset for Sprite on Freeze (Fixing the Blur Effect)
			ActionGUIManager.GetInstance().camera.enabled = false;
			ActionGUIManager.GetInstance().camera.enabled = true;
			
			GUI_AlienManager.GetInstance().SetVisibility(false);
			
		}
		
		// Update skips the barrier timer and the end check until this state is set.
		m_State = am_states.STATE_PLAY;
		
	}
	
	
	/// <summary>
	/// Places the barrier 0.15 units above the given transform, aligned with it, and starts the
	/// half-second timer Update uses to hide it again.
	/// </summary>
	public void CreateKinematicBarrier(Transform trans)
	{
		m_KinematicBarrier.active = true;
		m_KinematicBarrier.transform.position = trans.position + Vector3.up*0.15f;
		m_KinematicBarrier.transform.rotation = trans.rotation;
	
		m_KinematicBarrierTimeStamp = Time.time;
	}
	
	public int GetSumOfAliens()
	{
		return m_SumOfAllAliens;
	}
	
	void Update()
	{
		if(m_State == am_states.STATE_PLAY)
		{
			//delete kinematic barrier after a timer if a bullet is to fast to be recognized
			if(m_KinematicBarrierTimeStamp != -1.0f)
			{
				// Example: shown at 10.0 s, it is hidden on the first frame after 10.5 s.
				if(Time.time - m_KinematicBarrierTimeStamp > 0.5f)
				{
					m_KinematicBarrier.active = false;
					m_KinematicBarrierTimeStamp = -1.0f;
				}
			}
			
			//check end of game condition
			if(m_SumOfLiveAliens <= 0 && m_SumOfAllAliens != 0)
			{
				// Leaving STATE_PLAY makes this end check fire only once.
				m_State = am_states.STATE_END;
				ScoreManager.GetInstance().FinishLevel(false);
			}
		}
	}

	/// <summary>
	/// Ends the level unless it has already ended, passing whether any alien is still alive; this
	/// and Update both switch to STATE_END, so only the first finish reaches ScoreManager.
	/// </summary>
	public void LevelFail()
	{
		if(m_State != am_states.STATE_END)
		{
			m_State = am_states.STATE_END;
			ScoreManager.GetInstance().FinishLevel((m_SumOfLiveAliens>0));
		}
	}
	
	/// <summary>
	/// True when no alien has been removed within the last 3 seconds.
	/// </summary>
	public bool IsStaticScene()
	{
		return (Time.time - m_LastAlienActivityTimeStamp) > 3.0f;
	}
	
	/// <summary>
	/// Called for each alien removed; it also refreshes the activity time and raises the Buzz voice
	/// chance.
	/// </summary>
	public void RemoveOne()
	{
		m_SumOfLiveAliens--;
		m_LastAlienActivityTimeStamp = Time.time;
        m_BuzzVoiceChance++; 
	}
	
	public int GetLeftLive()
	{
		return m_SumOfLiveAliens;
	}
	
	/// <summary>
	/// False when no alien is alive; otherwise true only if every tagged alien is idle or in the
	/// boring state.
	/// </summary>
	public bool isAllAlienIdle()
	{	
		if(m_SumOfLiveAliens <= 0)
		{
			return false;
		}
		
		
		
		bool result = true;
		Alien.LifeState state;
		
		GameObject[] allAliens = GameObject.FindGameObjectsWithTag("AlienTag");
		
		foreach (GameObject alien in allAliens)
		{
			state = alien.GetComponent<Alien>().GetState();
			result &= (state == Alien.LifeState.STATE_IDLE) || (state == Alien.LifeState.STATE_BORING);
		}
			
		return result;
	}
	
	/// <summary>
	/// Looks up by position in the FindGameObjectsWithTag result, counting from 0, and returns that
	/// alien's first child; null when id is out of range.
	/// </summary>
	public GameObject GetAlien(int id)
	{
		int counter = 0;
		GameObject[] allAliens = GameObject.FindGameObjectsWithTag("AlienTag");

		foreach (GameObject alien in allAliens)
		{
			if(counter++ == id)
			{
				return alien.gameObject.transform.GetChild(0).gameObject;
			}
		}
		
		return null;
	}
	
	public void DestroyAllAliens()
	{
		GameObject[] allAliens = GameObject.FindGameObjectsWithTag("AlienTag");

		foreach (GameObject alien in allAliens)
		{
			Destroy(alien);
		}
	}

    /// <summary>
    /// Plays unless a comment that was not overspoken started less than 1 s ago; overspeak skips
    /// that check and leaves the shared time alone. Returns whether anything played.
    /// </summary>
    public static bool DoAlienComment(int _id, SfxManager.Sounds name, bool overspeak, float delay = 0.0f)
	{
		if(overspeak || (lastSoundTime + 1.0f < Time.time))
		{
			if(delay > 0.0f)
			{
				SfxManager.GetInstance().PlayDelayedSound(name, delay);
			}
			else
			{
				SfxManager.GetInstance().Play(name, 1.0f, 0.8f);
			}
			
			if(overspeak == false)
			{
				// Adding the delay measures the 1 s gap from when a delayed sound actually starts.
				lastSoundTime = Time.time + delay;
			}
			
			return true;
		}
		
		return false;		
	}
	
	public static SfxManager.Sounds GetRandomAlienComment()
	{
			// Scaling gives 0..8, or 9 only when Random.value is exactly 1; 5 and 9 keep the first
			// comment assigned below.
			int index = (int) (Random.value * 9.0f);
			
		SfxManager.Sounds result = SfxManager.Sounds.TS_AlienComment_1a_en;
			
			switch(index)
			{
				case 0 : result = SfxManager.Sounds.TS_AlienComment_1a_en;
					break;
				case 1 : result = SfxManager.Sounds.TS_AlienComment_2a_en;
					break;
				case 2 : result = SfxManager.Sounds.TS_AlienComment_3a_en;
					break;
				case 3 : result = SfxManager.Sounds.TS_AlienComment_4a_en;
					break;
				case 4 : result = SfxManager.Sounds.TS_AlienComment_5a_en;
					break;
				// We don't have a 6th comment next for now
				case 6 : result = SfxManager.Sounds.TS_AlienComment_7a_en;
					break;
				case 7 : result = SfxManager.Sounds.TS_AlienComment_8a_en;
					break;	
				case 8 : result = SfxManager.Sounds.TS_AlienComment_9a_en;
					break;	
			}
		
		result -= 127;
		// Shifts the English entry by the enum distance between the first localized and first
		// English entries, so this depends on the order of SfxManager.Sounds; unlisted languages
		// keep the value unchanged.
		switch( TextsFile.GetCurrentLang() )
		{
		case TextsFile.lang.DE:
		    result += ( SfxManager.Sounds.TS_AlienComment_1_1a_de - SfxManager.Sounds.TS_AlienComment_1a_en );
		    break;
		case TextsFile.lang.EN:
		    result += ( SfxManager.Sounds.TS_AlienComment_1_1a_en - SfxManager.Sounds.TS_AlienComment_1a_en );
		    break;
		case TextsFile.lang.ES:
		    result += ( SfxManager.Sounds.TS_AlienComment_1_1a_es - SfxManager.Sounds.TS_AlienComment_1a_en );
		    break;
		case TextsFile.lang.FR:
		    result += ( SfxManager.Sounds.TS_AlienComment_1_1a_fr - SfxManager.Sounds.TS_AlienComment_1a_en );
		    break;
		case TextsFile.lang.IT:
		    result += ( SfxManager.Sounds.TS_AlienComment_1_1a_en - SfxManager.Sounds.TS_AlienComment_1a_en );
		    break;
		case TextsFile.lang.NL:
		    result += ( SfxManager.Sounds.TS_AlienComment_1_1a_nl - SfxManager.Sounds.TS_AlienComment_1a_en );
		    break;
		case TextsFile.lang.RU:
		    result += ( SfxManager.Sounds.TS_AlienComment_1_1a_ru - SfxManager.Sounds.TS_AlienComment_1a_en );
		    break;
		default:
		    break;
		}
			
		return result;		
	}
	
	public static SfxManager.Sounds GetRandomBuzzComment()
	{
			// Picks one of six Buzz lines; the default covers index 6 when Random.value is exactly
			// 1. GetLocalizedBuzzVoice maps the line to the current language.
			int index = (int) (Random.value * 6.0f);
			
			switch(index)
			{
				case 0 : return SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_Nice_1a_en);
				case 1 : return SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_WellDone_1a_en);
				case 2 : return SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_HahaYeah_1a_en);
				case 3 : return SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_WooHoo_1a_en);
				case 4 : return SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_TakeThat_1a_en);
				case 5 : return SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_Excellant_1a_en);
				default : return SfxManager.GetInstance().GetLocalizedBuzzVoice(SfxManager.Sounds.TS_Buzz_Nice_1a_en);
			}
	}
	
	public void DoRandomVoiceSfx(int id)
	{
        // Does nothing while voices are cancelled or ScoreManager has in-game sfx turned off.
        if (m_CancelAnyNextRandomIngameVoices || !ScoreManager.GetInstance().m_DoIngameSfx)
            return;
        
		// Within 8.3 s of the last Buzz line, only an alien comment is tried.
		if(((m_LastBuzzVoiceTime+8.3f) > Time.time))
        {
			DoAlienComment(id, GetRandomAlienComment(), false);
			return;
        }
       
        float chance = Random.value;
		
     	// Example: after 3 removals, a Buzz line plays when chance <= 0.6, the branch below runs
     	// for 0.6 < chance <= 0.9, and above that an alien comment is tried; from 5 removals on,
     	// this branch always wins.
     	if (chance <= m_BuzzVoiceChance*0.20f)
        {
			m_BuzzVoiceChance = 0;
			
			// make sure never to overlap sounds:
			if (lastSoundTime + 1.0f > Time.time)
			{
	            SfxManager.GetInstance().PlayDelayedSound(GetRandomBuzzComment(), 1.0f);
				lastSoundTime = Time.time + 1.0f+1.1f;				
				// override sound call delay:
				m_LastBuzzVoiceTime = Time.time+1.0f+0.1f;
			}
			else
			{
	            SfxManager.GetInstance().Play(GetRandomBuzzComment(), 1.0f, 0.8f);
				lastSoundTime = Time.time;
				
				m_LastBuzzVoiceTime = Time.time;
			}
        }
		else if (chance <= m_BuzzVoiceChance*0.3f)
		{
			m_BuzzVoiceChance = 0;
			
			// make sure never to overlap sounds:
			if (lastSoundTime + 1.0f > Time.time)
			{
	            SfxManager.GetInstance().PlayDelayedSound(GetRandomBuzzComment(), 1.0f);
				lastSoundTime = Time.time + 1.0f+1.1f;				
				// override sound call delay:
				m_LastBuzzVoiceTime = Time.time+1.0f+0.1f;
			}
			else
			{
	            SfxManager.GetInstance().Play(GetRandomBuzzComment(), 1.0f, 0.8f);
				
				m_LastBuzzVoiceTime = Time.time;
	            
				// The alien answers 1.5 s after the Buzz line, and the shared time blocks other
				// comments until 3.5 s from now.
				SfxManager.GetInstance().PlayDelayedSound(GetRandomAlienComment(), 1.5f);
	  			lastSoundTime = Time.time + 1.0f+1.5f+1.0f;					
			}
		}	
		else
		{
			// Otherwise only an alien comment is tried, still subject to the 1 s gap.
			DoAlienComment(id, GetRandomAlienComment(), false);
		}
	}
}
