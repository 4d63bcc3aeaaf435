using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TextsTests : GameTest
{
	// The text of a key, as its line in the language's file gives it
	private static string FileText(TextsFile.lang language, string key)
	{
		foreach (string line in File.ReadAllLines(Path.Combine(Engine.ResourcesFolder, "Texts", TextsFile.GetLangIdentifier(language) + ".txt")))
		{
			if (line.StartsWith(key + "\t"))
			{
				return line.Substring(key.Length + 1).Replace("\\n", "\n");
			}
		}
		return null;
	}

	[Fact]
	public void ScreenTextsComeFromTheFilesInLettersTheyCanDraw()
	{
		InfoManager info = InfoManager.GetInstance();
		info.Init();

		Assert.Equal(FileText(TextsFile.lang.EN, "LEVELN_NAME_0"), info.GetLevelCaption(0));
		Assert.Equal(FileText(TextsFile.lang.EN, "LEVELN_NAME_89"), info.GetLevelCaption(89));
		Assert.Equal(FileText(TextsFile.lang.EN, "EPISODE_NAME_1"), LevelSelectionManager.GetInstance().GetEpisodeHeadText(0));

		// In each of the seven languages that the options cycle, every key has its line, in letters
		// that TextManager.GetWord draws (a to z draw nothing)
		try
		{
			for (TextsFile.lang language = TextsFile.lang.EN; language <= TextsFile.lang.RU; language++)
			{
				info.SetOption(InfoManager.OptionsMenu.LANGUAGE, (int)language);
				foreach (StringConst.STR_KEY key in Enum.GetValues(typeof(StringConst.STR_KEY)))
				{
					string text = TextsFile.GetText(key);
					Assert.Equal(FileText(language, key.ToString()), text);
					foreach (char c in text)
					{
						Assert.True(c == ' ' || c == '\n' || ((c < 'a' || c > 'z') && Enum.IsDefined(typeof(TextManager.Letters), (int)c)), language + " " + key + ": " + c);
					}
				}
			}
		}
		finally
		{
			info.SetOption(InfoManager.OptionsMenu.LANGUAGE, (int)TextsFile.lang.EN);
		}
	}

	[Fact]
	public void TheLanguageButtonShowsTheNextLanguageAndTheMenuAndALevelSpeakIt()
	{
		AtMenu.Start(PrefsFile);
		AtMenu.Tap("menuOptions");
		for (TextsFile.lang language = TextsFile.lang.DE; language <= TextsFile.lang.RU; language++)
		{
			AtMenu.Tap("language");
			Assert.NotNull(GameObject.Find("language/W_" + FileText(language, "LANGUAGE")));
		}
		AtMenu.Tap("language");
		Assert.NotNull(GameObject.Find("language/W_ENGLISH"));
		AtMenu.Tap("language");
		AtMenu.Tap("gui_popup_options/confirm");
		Assert.NotNull(GameObject.Find("W_" + FileText(TextsFile.lang.DE, "EPISODE_NAME_1")));

		// Kept: a new start speaks German, and so does the first level's tutorial.
		Program.Quit();
		Restart();
		AtMenu.Start(PrefsFile);
		Assert.Equal(TextsFile.lang.DE, TextsFile.GetCurrentLang());
		Assert.NotNull(GameObject.Find("W_" + FileText(TextsFile.lang.DE, "EPISODE_NAME_1")));
		LoadingScreenManager.GetInstance().LoadLevel(1);
		Program.Wait(10f);
		Assert.NotNull(GameObject.Find("W_" + FileText(TextsFile.lang.DE, "TUTORIAL_1_1")));
	}
}
