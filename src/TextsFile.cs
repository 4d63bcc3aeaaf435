using UnityEngine;

/// <summary>
/// The localized texts and the current language. Only the members the scripts call are
/// declared; their behaviour is still to be written.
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

	public static TextsFile GetInstance()
	{
		if (m_Singleton == null)
		{
			m_Singleton = new TextsFile();
		}
		return m_Singleton;
	}

	public void Init(bool reload)
	{
	}

	public static string GetText(StringConst.STR_KEY key)
	{
		return null;
	}

	public static lang GetCurrentLang()
	{
		return lang.EN;
	}

	/// <summary>
	/// The suffix of the localized resource paths.
	/// </summary>
	public static string GetLangIdentifier(lang language)
	{
		return null;
	}
}
