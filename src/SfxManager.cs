using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, voices and music themes. Each sound has its own AudioSource
/// on this object, made on first use with the clip Resources/Sounds/(the sound's name); the
/// themes share one more source, with the clips of Resources/Music. m_SoundOnOff silences the
/// sounds and m_MusicOnOff the themes; InfoManager sets both from the options.
/// </summary>
public class SfxManager : MonoBehaviour
{
	/// <summary>
	/// The values matter, because some callers compute sounds by arithmetic:
	/// Block.cs plays (Sounds)(69 + 0..3) for wood hitting wood and (Sounds)(74 + 0..2) for wood
	/// hitting metal or ground. AlienManager.GetRandomAlienComment picks an English comment,
	/// subtracts 127 and adds (TS_AlienComment_1_1a_xx - TS_AlienComment_1a_en); each
	/// TS_AlienComment_1_1a_xx therefore sits 127 past the first comment of its language, so the
	/// result is the same comment in the chosen language. Every language block keeps the order of
	/// the English one (there is no 6th comment).
	/// </summary>
	public enum Sounds
	{
		TS_Invalid,

		// Menus and results
		TS_Button1_1a,
		TS_Button2_1a,
		TS_OptionOn_1a,
		TS_OptionOff_1a,
		TS_Revert_1a,
		TS_CheckLevel_1a,
		TS_LevelUnlocking_1a,
		TS_LevelUnlocked_1a,
		TS_Episode1_1a,
		TS_Episode2_1a,
		TS_Episode3_1a,
		TS_Episode4_1a,
		TS_Tutorial_In_1a,
		TS_Tutorial_Out_1a,
		TS_ScoreCounter_1a,
		TS_Stage_Cleared_1a,

		// Balls and weapons
		TS_BallStart_1a,
		TS_BallFly_1a,
		TS_BallBounce_1a,
		TS_BallEnd_1a,
		TS_HugeBallRoll_2a,
		TS_BombThrow_1a,
		TS_BombExplosion_1a,
		TS_ChopperThrow_1a,
		TS_ChopperAccel_1a,
		TS_ChopperBounce_1a,
		TS_PufferThrow_1a,
		TS_PufferFloat_1a,
		TS_PufferBounce_1a,
		TS_PufferPop_1a,

		// Impacts
		TS_FreezeImpact_1a,
		TS_HitPipe_1a,
		TS_PaperImpact_1a,
		TS_MetalImpact_1a,
		TS_GlassImpact_1a,
		TS_GlassFall_1a,

		// Wood: 69..72 wood on wood, 73 a ball on wood, 74..76 wood on metal or ground
		TS_WoodOnWood_1a = 69,
		TS_WoodOnWood_2a,
		TS_WoodOnWood_3a,
		TS_WoodOnWood_4a,
		TS_WoodImpact_1a,
		TS_WoodOnHard_1a = 74,
		TS_WoodOnHard_2a,
		TS_WoodOnHard_3a,

		// Voices
		TS_AlienHint_1a,
		TS_Buzz_Anyone_1a_en,
		TS_Buzz_BombsAway_1a_en,
		TS_Buzz_Cough_1a_en,
		TS_Buzz_Excellant_1a_en,
		TS_Buzz_HahaYeah_1a_en,
		TS_Buzz_LetsSee_1a_en,
		TS_Buzz_Nice_1a_en,
		TS_Buzz_TakeThat_1a_en,
		TS_Buzz_WellDone_1a_en,
		TS_Buzz_Where_1a_en,
		TS_Buzz_WooHoo_1a_en,

		// Alien comments, one block per language in the same order
		TS_AlienComment_1a_en,
		TS_AlienComment_2a_en,
		TS_AlienComment_3a_en,
		TS_AlienComment_4a_en,
		TS_AlienComment_5a_en,
		TS_AlienComment_7a_en,
		TS_AlienComment_8a_en,
		TS_AlienComment_9a_en,

		TS_AlienComment_1a_de,
		TS_AlienComment_2a_de,
		TS_AlienComment_3a_de,
		TS_AlienComment_4a_de,
		TS_AlienComment_5a_de,
		TS_AlienComment_7a_de,
		TS_AlienComment_8a_de,
		TS_AlienComment_9a_de,

		TS_AlienComment_1a_es,
		TS_AlienComment_2a_es,
		TS_AlienComment_3a_es,
		TS_AlienComment_4a_es,
		TS_AlienComment_5a_es,
		TS_AlienComment_7a_es,
		TS_AlienComment_8a_es,
		TS_AlienComment_9a_es,

		TS_AlienComment_1a_fr,
		TS_AlienComment_2a_fr,
		TS_AlienComment_3a_fr,
		TS_AlienComment_4a_fr,
		TS_AlienComment_5a_fr,
		TS_AlienComment_7a_fr,
		TS_AlienComment_8a_fr,
		TS_AlienComment_9a_fr,

		TS_AlienComment_1a_nl,
		TS_AlienComment_2a_nl,
		TS_AlienComment_3a_nl,
		TS_AlienComment_4a_nl,
		TS_AlienComment_5a_nl,
		TS_AlienComment_7a_nl,
		TS_AlienComment_8a_nl,
		TS_AlienComment_9a_nl,

		TS_AlienComment_1a_ru,
		TS_AlienComment_2a_ru,
		TS_AlienComment_3a_ru,
		TS_AlienComment_4a_ru,
		TS_AlienComment_5a_ru,
		TS_AlienComment_7a_ru,
		TS_AlienComment_8a_ru,
		TS_AlienComment_9a_ru,

		// Language offsets for AlienManager.GetRandomAlienComment (see above)
		TS_AlienComment_1_1a_en = TS_AlienComment_1a_en + 127,
		TS_AlienComment_1_1a_de = TS_AlienComment_1a_de + 127,
		TS_AlienComment_1_1a_es = TS_AlienComment_1a_es + 127,
		TS_AlienComment_1_1a_fr = TS_AlienComment_1a_fr + 127,
		TS_AlienComment_1_1a_nl = TS_AlienComment_1a_nl + 127,
		TS_AlienComment_1_1a_ru = TS_AlienComment_1a_ru + 127,
	}

	// Levels per episode: a level plays its episode's theme
	private const int LEVELS_PER_EPISODE = 15;

	private static SfxManager m_Singleton;

	// On, as the options are at the first start
	public int m_MusicOnOff = 1;
	public int m_SoundOnOff = 1;

	private Dictionary<Sounds, AudioSource> m_Sources = new Dictionary<Sounds, AudioSource>();
	// Sounds waiting to be played, with the Time.time when they are due
	private List<KeyValuePair<Sounds, float>> m_DelayedSounds = new List<KeyValuePair<Sounds, float>>();
	// The looping sounds of the level's objects, stopped together when the level ends
	private List<Sounds> m_HandlingList = new List<Sounds>();
	private AudioSource m_Theme;

	public static SfxManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#SfxManager");
			m_Singleton = obj.AddComponent<SfxManager>();
			m_Singleton.Init();
		}
		return m_Singleton;
	}

	/// <summary>
	/// Makes the themes' source once. The manager lives through scene loads, so the theme that
	/// the loading screen starts goes on in the level.
	/// </summary>
	public void Init()
	{
		if (m_Theme != null)
		{
			return;
		}
		DontDestroyOnLoad(gameObject);
		m_Theme = gameObject.AddComponent<AudioSource>();
	}

	private void Update()
	{
		// The delayed sounds that are due, in the order they came
		int i = 0;
		while (i < m_DelayedSounds.Count)
		{
			if (m_DelayedSounds[i].Value <= Time.time)
			{
				Sounds sound = m_DelayedSounds[i].Key;
				m_DelayedSounds.RemoveAt(i);
				Play(sound);
			}
			else
			{
				i++;
			}
		}

		// A switch turned off silences what still plays, the loops too
		if (m_MusicOnOff == 0)
		{
			StopTheme();
		}
		if (m_SoundOnOff == 0)
		{
			foreach (AudioSource source in m_Sources.Values)
			{
				source.Stop();
			}
		}
	}

	// The sound's own source, with its clip, made on first use
	private AudioSource GetSource(Sounds sound)
	{
		AudioSource source;
		if (!m_Sources.TryGetValue(sound, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = (AudioClip)Resources.Load("Sounds/" + sound, typeof(AudioClip));
			m_Sources[sound] = source;
		}
		return source;
	}

	/// <summary>
	/// Plays the sound from its start, at that volume and pitch.
	/// </summary>
	public void Play(Sounds sound, float volume = 1f, float addPitch = 0.8f)
	{
		if (m_SoundOnOff == 0 || sound == Sounds.TS_Invalid)
		{
			return;
		}
		AudioSource source = GetSource(sound);
		source.volume = volume;
		source.pitch = addPitch;
		source.Play();
	}

	/// <summary>
	/// Plays the sound once delay seconds of game time have passed.
	/// </summary>
	public void PlayDelayedSound(Sounds sound, float delay)
	{
		m_DelayedSounds.Add(new KeyValuePair<Sounds, float>(sound, Time.time + delay));
	}

	public void Stop(Sounds sound)
	{
		AudioSource source;
		if (m_Sources.TryGetValue(sound, out source))
		{
			source.Stop();
		}
	}

	public void Loop(Sounds sound, bool loop)
	{
		GetSource(sound).loop = loop;
	}

	public void SetVolume(Sounds sound, float volume)
	{
		GetSource(sound).volume = volume;
	}

	public bool IsPlaying(Sounds sound)
	{
		AudioSource source;
		return m_Sources.TryGetValue(sound, out source) && source.isPlaying;
	}

	public void AddSfxToHandlingList(Sounds sound)
	{
		if (!m_HandlingList.Contains(sound))
		{
			m_HandlingList.Add(sound);
		}
	}

	public void StopAllSfxInHandlingList()
	{
		foreach (Sounds sound in m_HandlingList)
		{
			Stop(sound);
		}
		m_HandlingList.Clear();
	}

	/// <summary>
	/// Stops what the reward screen plays (ScoreManager): the score counter, the alien's hint,
	/// Buzz's waiting voices and the final theme.
	/// </summary>
	public void StopRewardsScreenSounds()
	{
		Stop(Sounds.TS_ScoreCounter_1a);
		Stop(Sounds.TS_AlienHint_1a);
		Stop(GetLocalizedBuzzVoice(Sounds.TS_Buzz_LetsSee_1a_en));
		Stop(GetLocalizedBuzzVoice(Sounds.TS_Buzz_Where_1a_en));
		Stop(GetLocalizedBuzzVoice(Sounds.TS_Buzz_Cough_1a_en));
		Stop(GetLocalizedBuzzVoice(Sounds.TS_Buzz_Anyone_1a_en));
		// The final theme is the one theme that does not loop
		if (!m_Theme.loop)
		{
			StopTheme();
		}
	}

	/// <summary>
	/// Buzz speaks only English: there is no voice of his in another language, so every language
	/// hears the English one.
	/// </summary>
	public Sounds GetLocalizedBuzzVoice(Sounds sound)
	{
		return sound;
	}

	/// <summary>
	/// levelIndex is -1 for the menu theme; a level plays the theme of its episode.
	/// </summary>
	public void PlayTheme(int levelIndex)
	{
		PlayMusic(levelIndex < 0 ? "Menu" : "Episode" + (levelIndex / LEVELS_PER_EPISODE + 1), true);
	}

	public void StopTheme()
	{
		m_Theme.Stop();
	}

	/// <summary>
	/// stars is -1 when the level was lost.
	/// </summary>
	public void FinalTheme(int stars)
	{
		PlayMusic(stars < 0 ? "LevelFailed" : "LevelCleared", false);
	}

	// Plays a theme of Resources/Music; the same theme, still playing, goes on
	private void PlayMusic(string name, bool loop)
	{
		if (m_MusicOnOff == 0)
		{
			return;
		}
		AudioClip clip = (AudioClip)Resources.Load("Music/" + name, typeof(AudioClip));
		if (m_Theme.clip == clip && m_Theme.isPlaying)
		{
			return;
		}
		m_Theme.clip = clip;
		m_Theme.loop = loop;
		m_Theme.Play();
	}
}
