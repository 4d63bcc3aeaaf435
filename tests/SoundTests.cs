/*
 * Tests the sound rules through the InfoManager and SfxManager singletons: the music and sound
 * options silencing playback, delayed sounds timed in game time, clip length scaled by pitch, and
 * which sound ids are picked by number and by language. Playing reads the AudioSource components
 * on the "#SfxManager" object directly. Wait moves the engine on in 60 Hz frames.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	// Whether the manager plays the clip of that name, a theme or a sound
	private static bool Playing(string clipName)
	{
		foreach (AudioSource source in GameObject.Find("#SfxManager").GetComponents<AudioSource>())
		{
			if (source.clip != null && source.clip.name == clipName && source.isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	private static void Wait(float seconds)
	{
		// Steps in whole 1/60 s frames until the sum reaches seconds, so 0.3 s runs about 18
		// frames.
		for (float t = 0f; t < seconds; t += 1f / 60f)
		{
			Engine.Frame(1f / 60f);
		}
	}

	[Fact]
	public void MusicAndSoundOptionsSilenceThemesAndSounds()
	{
		InfoManager info = InfoManager.GetInstance();
		info.Init();
		SfxManager sfx = SfxManager.GetInstance();
		sfx.PlayTheme(16);
		Assert.True(Playing("Episode2"));

		// Turning music off stops the theme already playing, and the themes started below stay
		// silent while it is off.
		info.SetOption(InfoManager.OptionsMenu.MUSIC, 0);
		Assert.False(Playing("Episode2"));
		sfx.FinalTheme(3);
		sfx.PlayTheme(16);
		Assert.False(Playing("LevelCleared") || Playing("Episode2"));

		// Looping is set before Play, so only the sounds option can stop this sound.
		sfx.Loop(SfxManager.Sounds.TS_ScoreCounter_1a, true);
		sfx.Play(SfxManager.Sounds.TS_ScoreCounter_1a, 1f, 0.8f);
		info.SetOption(InfoManager.OptionsMenu.SOUNDS, 0);
		sfx.Play(SfxManager.Sounds.TS_Button1_1a, 1f, 0.8f);
		Assert.False(sfx.IsPlaying(SfxManager.Sounds.TS_Button1_1a));
		// The loop that was playing goes quiet too
		Wait(0.1f);
		Assert.False(sfx.IsPlaying(SfxManager.Sounds.TS_ScoreCounter_1a));

		info.SetOption(InfoManager.OptionsMenu.SOUNDS, 1);
		sfx.Play(SfxManager.Sounds.TS_Button1_1a, 1f, 0.8f);
		Assert.True(sfx.IsPlaying(SfxManager.Sounds.TS_Button1_1a));
		info.SetOption(InfoManager.OptionsMenu.MUSIC, 1);
		// Music back on starts the "Menu" theme, not the Episode2 theme that was stopped.
		Assert.True(Playing("Menu"));
	}

	[Fact]
	public void DelayedSoundPlaysWhenDueInGameTimeAndEndsAfterItsLengthAtItsPitch()
	{
		SfxManager sfx = SfxManager.GetInstance();
		Time.timeScale = 0.5f;
		// 0.2 s of game time: 0.4 s at half speed
		sfx.PlayDelayedSound(SfxManager.Sounds.TS_Tutorial_In_1a, 0.2f);
		// At 0.3 s the sound is not yet due at 0.4 s; after 0.45 s it is playing.
		Wait(0.3f);
		Assert.False(sfx.IsPlaying(SfxManager.Sounds.TS_Tutorial_In_1a));
		Wait(0.15f);
		Assert.True(sfx.IsPlaying(SfxManager.Sounds.TS_Tutorial_In_1a));

		// A 1 s clip at pitch 0.8 lasts 1.25 s, whatever the time scale
		sfx.Play(SfxManager.Sounds.TS_BallFly_1a, addPitch: 0.8f);
		// Still at time scale 0.5: 1.2 s is short of 1.25 s, and 1.3 s is past it.
		Wait(1.2f);
		Assert.True(sfx.IsPlaying(SfxManager.Sounds.TS_BallFly_1a));
		Wait(0.1f);
		Assert.False(sfx.IsPlaying(SfxManager.Sounds.TS_BallFly_1a));
	}

	[Fact]
	public void SoundsPickedByNumberAreTheWoodSoundsAndTheCommentInTheChosenLanguage()
	{
		// Block.cs: (69 + 0..3) wood on wood, (74 + 0..2) wood on metal or ground
		for (int id = 0; id < 4; id++)
		{
			Assert.StartsWith("TS_WoodOnWood_", ((SfxManager.Sounds)(69 + id)).ToString());
		}
		for (int id = 0; id < 3; id++)
		{
			Assert.StartsWith("TS_WoodOnHard_", ((SfxManager.Sounds)(74 + id)).ToString());
		}

		InfoManager info = InfoManager.GetInstance();
		info.Init();
		foreach (TextsFile.lang language in new[] { TextsFile.lang.EN, TextsFile.lang.DE, TextsFile.lang.IT, TextsFile.lang.RU })
		{
			info.SetOption(InfoManager.OptionsMenu.LANGUAGE, (int)language);
			// Italian has no comments of its own: it hears the English ones
			string suffix = "a_" + (language == TextsFile.lang.IT ? "en" : TextsFile.GetLangIdentifier(language));
			// Fifty random picks per language cover the range of comments.
			for (int i = 0; i < 50; i++)
			{
				SfxManager.Sounds comment = AlienManager.GetRandomAlienComment();
				Assert.Matches("^TS_AlienComment_[0-9]" + suffix + "$", comment.ToString());
			}
		}
		// Sets the language back to English so later tests start in English.
		info.SetOption(InfoManager.OptionsMenu.LANGUAGE, (int)TextsFile.lang.EN);
	}
}
