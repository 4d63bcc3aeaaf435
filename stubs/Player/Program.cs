// Stand-in for the Unity player: the console host that starts the game. It loads the first scene,
// runs frames of 1/60 s and turns the typed commands into touches and keys:
//   tap NAME              a touch begins and ends where the active object NAME (or path
//                         a/b/NAME) is seen
//   drag X1 Y1 X2 Y2      a touch moves from one screen point to the other over several frames
//   back                  the Escape (Android back) key
//   wait SECONDS          frames for that long
//   quit                  OnApplicationQuit, then exit (also at the end of input)
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 1f / 60f;
	private const int DragFrames = 10;

	public static int Main(string[] args)
	{
		string prefs = args.Length > 1 && args[0] == "--prefs" ? args[1]
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game", "PlayerPrefs.txt");
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));
		Start(prefs);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (!Run(line))
			{
				Console.WriteLine("? " + line);
			}
		}
		Quit();
		return 0;
	}

	// The phone starts the game: the scene list, the prefs file, the first scene and its first frame;
	// then its store sends the products' data.
	public static void Start(string prefsFile)
	{
		PlayerPrefs.FilePath = prefsFile;
		Scenes.Register();
		Engine.LoadScene(Engine.Scenes[0]);
		Engine.Frame(FrameTime);
		Store.SendProducts();
	}

	public static void Quit()
	{
		Engine.SendToAll("OnApplicationQuit");
		PlayerPrefs.Save();
	}

	// Runs one typed command; false when it is not understood.
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		switch (words[0])
		{
			case "tap":
				if (words.Length < 2)
				{
					return false;
				}
				return Tap(line.Trim().Substring(4).Trim());
			case "drag":
				if (words.Length != 5)
				{
					return false;
				}
				Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
				return true;
			case "back":
				Input.PressKey(KeyCode.Escape);
				Engine.Frame(FrameTime);
				return true;
			case "wait":
				if (words.Length != 2)
				{
					return false;
				}
				Wait(Number(words[1]));
				return true;
			case "quit":
				Engine.QuitRequested = true;
				return true;
		}
		return false;
	}

	private static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	public static void Wait(float seconds)
	{
		for (float t = 0f; t < seconds && !Engine.QuitRequested; t += FrameTime)
		{
			Engine.Frame(FrameTime);
		}
	}

	// The touch lands where the camera that shows the object's layer sees it. An object without a
	// collider gets the BoxCollider that its missing prefab would hold, so the game's raycast finds it.
	public static bool Tap(string name)
	{
		GameObject target = GameObject.Find(name);
		Camera camera = target == null ? null : CameraShowing(target.layer, target.transform.position);
		if (camera == null)
		{
			Console.WriteLine("tap: no " + name + " in view");
			return true;
		}
		if (target.collider == null)
		{
			target.AddComponent<BoxCollider>();
		}
		Vector2 point = camera.WorldToScreenPoint(target.transform.position);
		Touch(point, Vector2.zero, TouchPhase.Began);
		Touch(point, Vector2.zero, TouchPhase.Ended);
		return true;
	}

	// The deepest camera that renders the layer and has the point on the screen (and, for a
	// perspective camera, in front of it).
	private static Camera CameraShowing(int layer, Vector3 point)
	{
		Camera found = null;
		foreach (Camera camera in Camera.allCameras)
		{
			Vector3 view = camera.WorldToViewportPoint(point);
			if ((camera.cullingMask & (1 << layer)) != 0 && (view.z > 0f || camera.orthographic) && view.x >= 0f && view.x <= 1f && view.y >= 0f && view.y <= 1f)
			{
				found = camera;
			}
		}
		return found;
	}

	public static void Drag(Vector2 from, Vector2 to)
	{
		Touch(from, Vector2.zero, TouchPhase.Began);
		Vector2 step = (to - from) * (1f / DragFrames);
		for (int i = 1; i <= DragFrames; i++)
		{
			Touch(from + step * i, step, TouchPhase.Moved);
		}
		Touch(to, Vector2.zero, TouchPhase.Ended);
	}

	private static void Touch(Vector2 position, Vector2 delta, TouchPhase phase)
	{
		Touch touch = new Touch();
		touch.position = position;
		touch.deltaPosition = delta;
		touch.deltaTime = FrameTime;
		touch.phase = phase;
		touch.tapCount = 1;
		Input.SetTouch(touch);
		Engine.Frame(FrameTime);
	}
}
