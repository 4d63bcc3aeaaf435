using System;
using UnityEngine;

/// <summary>
/// The localized texts and the current language. The texts come from Resources/Texts/xx.txt
/// (xx: GetLangIdentifier), one line per StringConst.STR_KEY: its name, a tab, its text, where
/// "\n" stands for a line break. The English file is read first, so a language without a file,
/// or a key missing from its file, shows the English text.
/// </summary>
public class TextsFile
{
	/// <summary>
	/// EN..RU must stay 0..6 in this order: the options menu cycles a language id 0..6 and
	/// InfoManager reads it back as (TextsFile.lang).
	/// </summary>
	public enum lang
	{
		EN,
		DE,
		ES,
		FR,
		IT,
		NL,
		RU,
		CS,
		JA,
		KO,
		PL,
		PT,
		TR,
		NO,
		DA,
		ZH_CN,
		ZH_TW,
		SV,
		AR,
		ID,
		HE,
	}

	private static TextsFile m_Singleton;

	// The texts by key number, and the language they were read for
	private string[] m_Texts;
	private lang m_Lang;

	public static TextsFile GetInstance()
	{
		if (m_Singleton == null)
		{
			m_Singleton = new TextsFile();
		}
		return m_Singleton;
	}

	/// <summary>
	/// Reads the texts of the current language: always when reload is set (the language has
	/// changed), else only when they are not read yet for it.
	/// </summary>
	public void Init(bool reload)
	{
		lang current = GetCurrentLang();
		if (!reload && m_Texts != null && m_Lang == current)
		{
			return;
		}
		m_Texts = new string[Enum.GetValues(typeof(StringConst.STR_KEY)).Length];
		m_Lang = current;
		Read(lang.EN);
		if (current != lang.EN)
		{
			Read(current);
		}
	}

	private void Read(lang language)
	{
		TextAsset file = Resources.Load("Texts/" + GetLangIdentifier(language), typeof(TextAsset)) as TextAsset;
		// A missing file is a blank placeholder
		if (file == null || file.text == null)
		{
			return;
		}
		foreach (string line in file.text.Split('\n'))
		{
			int tab = line.IndexOf('\t');
			StringConst.STR_KEY key;
			if (tab > 0 && Enum.TryParse(line.Substring(0, tab), out key))
			{
				m_Texts[(int)key] = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
			}
		}
	}

	public static string GetText(StringConst.STR_KEY key)
	{
		TextsFile texts = GetInstance();
		texts.Init(false);
		// A key without a text shows its name
		if ((int)key < 0 || (int)key >= texts.m_Texts.Length || texts.m_Texts[(int)key] == null)
		{
			return key.ToString();
		}
		return texts.m_Texts[(int)key];
	}

	/// <summary>
	/// The language chosen in the options (InfoManager sets it from the system language at the
	/// first start).
	/// </summary>
	public static lang GetCurrentLang()
	{
		return (lang)InfoManager.GetInstance().GetOptionValue(InfoManager.OptionsMenu.LANGUAGE);
	}

	/// <summary>
	/// The suffix of the localized resource paths: "en", "de", ..., "zh_cn".
	/// </summary>
	public static string GetLangIdentifier(lang language)
	{
		return language.ToString().ToLowerInvariant();
	}
}
