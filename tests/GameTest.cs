using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is one world shared by all: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh engine with its own PlayerPrefs file in a temporary folder.
public abstract class GameTest : IDisposable
{
	protected readonly string m_Folder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(m_Folder);
		Engine.Reset();
		PlayerPrefs.FilePath = PrefsFile;
	}

	protected string PrefsFile
	{
		get { return Path.Combine(m_Folder, "PlayerPrefs.txt"); }
	}

	// A new start of the program: every object goes, the saved prefs are read again.
	protected void Restart()
	{
		Engine.Reset();
		PlayerPrefs.FilePath = PrefsFile;
	}

	// A level's cut-scenes as a player gets past them: a tap skips the episode title, and the
	// tutorial's button, once it shows, dismisses the tutorial.
	public static void PastCutScenes()
	{
		if (GameObject.FindGameObjectWithTag("EpisodeTitleObject") != null)
		{
			Program.Drag(new Vector2(640f, 360f), new Vector2(640f, 360f));
		}
		if (GameObject.FindGameObjectWithTag("TutorialObject") != null)
		{
			Program.Wait(4f);
			Program.Tap("gui_OneButton/exit");
			Program.Wait(1f);
		}
	}

	public void Dispose()
	{
		string thrown = string.Join("\n", Engine.Exceptions);
		Engine.Reset();
		PlayerPrefs.FilePath = null;
		Directory.Delete(m_Folder, true);
		Assert.Equal("", thrown);
	}
}
