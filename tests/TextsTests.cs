using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TextsTests : GameTest
{
	// The text of a key, as its line in the English file gives it
	private static string FileText(string folder, string key)
	{
		foreach (string line in File.ReadAllLines(Path.Combine(folder, "Texts", "en.txt")))
		{
			if (line.StartsWith(key + "\t"))
			{
				return line.Substring(key.Length + 1).Replace("\\n", "\n");
			}
		}
		return null;
	}

	[Fact]
	public void ScreenTextsComeFromTheFileInLettersTheyCanDraw()
	{
		InfoManager.GetInstance().Init();

		Assert.Equal(FileText(Engine.ResourcesFolder, "LEVELN_NAME_0"), InfoManager.GetInstance().GetLevelCaption(0));
		Assert.Equal(FileText(Engine.ResourcesFolder, "LEVELN_NAME_89"), InfoManager.GetInstance().GetLevelCaption(89));
		Assert.Equal(FileText(Engine.ResourcesFolder, "EPISODE_NAME_1"), LevelSelectionManager.GetInstance().GetEpisodeHeadText(0));

		// Every key has its line, in letters that TextManager.GetWord draws (lower case draws nothing)
		foreach (StringConst.STR_KEY key in Enum.GetValues(typeof(StringConst.STR_KEY)))
		{
			string text = TextsFile.GetText(key);
			Assert.Equal(FileText(Engine.ResourcesFolder, key.ToString()), text);
			foreach (char c in text)
			{
				Assert.True(c == ' ' || c == '\n' || (!char.IsLower(c) && Enum.IsDefined(typeof(TextManager.Letters), (int)c)), key + ": " + c);
			}
		}
	}

	[Fact]
	public void LanguageOptionSwitchesTheLanguageAndReloadsItsTexts()
	{
		// A Polish file of one text, beside the English one
		string resources = Engine.ResourcesFolder;
		string folder = Path.Combine(m_Folder, "Resources");
		Directory.CreateDirectory(Path.Combine(folder, "Texts"));
		File.Copy(Path.Combine(resources, "Texts", "en.txt"), Path.Combine(folder, "Texts", "en.txt"));
		File.WriteAllText(Path.Combine(folder, "Texts", "pl.txt"), "OPTIONS\tOPCJE\n");
		Engine.ResourcesFolder = folder;
		InfoManager info = InfoManager.GetInstance();
		try
		{
			info.Init();
			Assert.Equal(TextsFile.lang.EN, TextsFile.GetCurrentLang());
			Assert.Equal(FileText(folder, "OPTIONS"), TextsFile.GetText(StringConst.STR_KEY.OPTIONS));

			info.SetOption(InfoManager.OptionsMenu.LANGUAGE, (int)TextsFile.lang.PL);
			Assert.Equal(TextsFile.lang.PL, TextsFile.GetCurrentLang());
			Assert.Equal("OPCJE", TextsFile.GetText(StringConst.STR_KEY.OPTIONS));
			// What the Polish file lacks is English
			Assert.Equal(FileText(folder, "LABEL_TOTAL"), TextsFile.GetText(StringConst.STR_KEY.LABEL_TOTAL));

			info.SetOption(InfoManager.OptionsMenu.LANGUAGE, (int)TextsFile.lang.EN);
			Assert.Equal(FileText(folder, "OPTIONS"), TextsFile.GetText(StringConst.STR_KEY.OPTIONS));
		}
		finally
		{
			info.SetOption(InfoManager.OptionsMenu.LANGUAGE, (int)TextsFile.lang.EN);
			Engine.ResourcesFolder = resources;
		}
	}
}
