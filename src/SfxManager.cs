using UnityEngine;

/// <summary>
/// Plays the game's sound effects, voices and music themes. Only the members the scripts call
/// are declared; their behaviour is still to be written.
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

	private static SfxManager m_Singleton;

	public int m_MusicOnOff;
	public int m_SoundOnOff;

	public static SfxManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#SfxManager");
			m_Singleton = obj.AddComponent<SfxManager>();
		}
		return m_Singleton;
	}

	public void Init()
	{
	}

	public void Play(Sounds sound, float volume = 1f, float addPitch = 0.8f)
	{
	}

	public void PlayDelayedSound(Sounds sound, float delay)
	{
	}

	public void Stop(Sounds sound)
	{
	}

	public void Loop(Sounds sound, bool loop)
	{
	}

	public void SetVolume(Sounds sound, float volume)
	{
	}

	public bool IsPlaying(Sounds sound)
	{
		return false;
	}

	public void AddSfxToHandlingList(Sounds sound)
	{
	}

	public void StopAllSfxInHandlingList()
	{
	}

	public void StopRewardsScreenSounds()
	{
	}

	public Sounds GetLocalizedBuzzVoice(Sounds sound)
	{
		return Sounds.TS_Invalid;
	}

	/// <summary>
	/// levelIndex is -1 for the menu theme.
	/// </summary>
	public void PlayTheme(int levelIndex)
	{
	}

	public void StopTheme()
	{
	}

	/// <summary>
	/// stars is -1 when the level was lost.
	/// </summary>
	public void FinalTheme(int stars)
	{
	}
}
