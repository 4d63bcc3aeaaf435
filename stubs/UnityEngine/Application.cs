// Stand-in for the Unity engine: Application, AsyncOperation and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		// Loaded at the end of the frame; the operation is done from the next frame on.
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return Engine.LoadLevelAsync(levelName);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	// Kept in a file, as on a phone, so progress outlives a restart.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();
		private static string s_Path;

		// Not Unity API: the host or a test says where the file is, and its values are read.
		public static string FilePath
		{
			get { return s_Path; }
			set
			{
				s_Path = value;
				s_Ints.Clear();
				if (value != null && File.Exists(value))
				{
					foreach (string line in File.ReadAllLines(value))
					{
						int tab = line.LastIndexOf('\t');
						s_Ints[line.Substring(0, tab)] = int.Parse(line.Substring(tab + 1), CultureInfo.InvariantCulture);
					}
				}
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return s_Ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			s_Ints[key] = value;
		}

		public static void Save()
		{
			if (s_Path == null)
			{
				return;
			}
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in s_Ints)
			{
				lines.Add(pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(s_Path, lines);
		}
	}
}
