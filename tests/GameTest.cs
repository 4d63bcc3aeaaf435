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

	public void Dispose()
	{
		Engine.Reset();
		PlayerPrefs.FilePath = null;
		Directory.Delete(m_Folder, true);
	}
}
