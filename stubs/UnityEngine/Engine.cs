// Stand-in for the Unity engine: the player loop. Not Unity API: the host (stubs/Player) and the
// tests drive the engine through this class, as the Unity player would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		private static readonly List<GameObject> s_Objects = new List<GameObject>();
		private static readonly List<Object> s_ToDestroy = new List<Object>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
		private static string s_PendingScene;
		private static AsyncOperation s_PendingOperation;

		// The scenes of the build, by index; the host fills it, at the latest when it builds one.
		public static IList<string> Scenes = new List<string>();
		// Builds the objects of a scene being loaded; the host sets it.
		public static Action<string> BuildScene;
		// What each prefab holds of the game's scripts, where no code of the game asks for them.
		public static readonly Dictionary<string, Type[]> PrefabScripts = new Dictionary<string, Type[]>();
		// Where Resources.Load finds data files.
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		// Exceptions thrown by the game's messages: logged, and the frame goes on, as in Unity.
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; set; }

		internal static void Register(GameObject go)
		{
			s_Objects.Add(go);
		}

		internal static List<GameObject> ActiveObjects()
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.m_Destroyed && go.m_Active)
				{
					found.Add(go);
				}
			}
			return found;
		}

		internal static List<T> ActiveComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in ActiveObjects())
			{
				foreach (Component c in go.m_Components)
				{
					if (c is T typed && !c.m_Destroyed)
					{
						found.Add(typed);
					}
				}
			}
			return found;
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour mb && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake", null);
			}
		}

		internal static void AwakeTree(Transform t)
		{
			if (!t.gameObject.m_InScene)
			{
				return;
			}
			if (t.gameObject.m_Active)
			{
				foreach (Component c in t.gameObject.m_Components.ToArray())
				{
					Awake(c);
				}
			}
			foreach (Transform child in t.m_Children.ToArray())
			{
				AwakeTree(child);
			}
		}

		// Calls a Unity message on every MonoBehaviour of the object, disabled ones included.
		internal static void SendMessage(GameObject target, string message, object argument)
		{
			foreach (Component c in target.m_Components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_Destroyed)
				{
					Call(mb, message, argument);
				}
			}
		}

		// OnApplicationPause, OnApplicationFocus and OnApplicationQuit, as the host sends them.
		public static void SendToAll(string message, object argument = null)
		{
			foreach (MonoBehaviour mb in ActiveComponents<MonoBehaviour>())
			{
				Call(mb, message, argument);
			}
		}

		// What the phone's Java side sends through UnitySendMessage: a message with a text to the
		// named object.
		public static void UnitySendMessage(string objectName, string message, string text)
		{
			GameObject target = GameObject.Find(objectName);
			if (target != null)
			{
				SendMessage(target, message, text);
			}
		}

		private static void Call(MonoBehaviour target, string message, object argument)
		{
			MethodInfo method = FindMessage(target.GetType(), message, argument != null);
			if (method == null)
			{
				return;
			}
			try
			{
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Exceptions.Add(e.InnerException);
				Console.Error.WriteLine(e.InnerException);
			}
		}

		private static MethodInfo FindMessage(Type type, string message, bool withArgument)
		{
			if (s_Messages.TryGetValue((type, message), out MethodInfo found))
			{
				return found;
			}
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int count = m.GetParameters().Length;
					if (m.Name == message && (count == 0 || (count == 1 && withArgument)) && (found == null || count == 1))
					{
						found = m;
					}
				}
			}
			s_Messages[(type, message)] = found;
			return found;
		}

		internal static void QueueDestroy(Object obj)
		{
			if ((object)obj != null && !s_ToDestroy.Contains(obj))
			{
				s_ToDestroy.Add(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_Children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				SendMessage(go, "OnDestroy", null);
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
				}
				go.transform.SetParentRaw(null);
				s_Objects.Remove(go);
			}
			else if (obj is Transform t)
			{
				DestroyNow(t.gameObject);
				return;
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					Call(mb, "OnDestroy", null);
				}
				c.gameObject.m_Components.Remove(c);
			}
			obj.m_Destroyed = true;
		}

		// One frame of the player: time, physics, Start, Update, animations, then the destroys and a
		// pending scene load take effect.
		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Physics.Simulate(Time.deltaTime);
			// Behaviours made by a Start get theirs in the same pass, before any Update.
			List<MonoBehaviour> behaviours;
			bool started = true;
			do
			{
				behaviours = ActiveComponents<MonoBehaviour>();
				started = false;
				foreach (MonoBehaviour mb in behaviours)
				{
					if (mb.enabled && !mb.m_Started && !mb.m_Destroyed)
					{
						mb.m_Started = true;
						started = true;
						Call(mb, "Start", null);
					}
				}
			}
			while (started);
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.enabled && mb.m_Started && !mb.m_Destroyed && mb.gameObject.m_Active)
				{
					Call(mb, "Update", null);
				}
			}
			foreach (Animation animation in ActiveComponents<Animation>())
			{
				animation.Advance(Time.deltaTime);
			}
			while (s_ToDestroy.Count > 0)
			{
				Object obj = s_ToDestroy[0];
				s_ToDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
			Input.EndFrame();
			if (s_PendingScene != null)
			{
				string scene = s_PendingScene;
				s_PendingScene = null;
				LoadScene(scene);
				s_PendingOperation.isDone = true;
			}
		}

		internal static AsyncOperation LoadLevelAsync(string name)
		{
			s_PendingScene = name;
			s_PendingOperation = new AsyncOperation();
			return s_PendingOperation;
		}

		// Every object not kept by DontDestroyOnLoad goes, then the host builds the scene.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null && !go.m_DontDestroyOnLoad)
				{
					DestroyNow(go);
				}
			}
			Application.loadedLevelName = name;
			BuildScene?.Invoke(name);
			Application.loadedLevel = Scenes.IndexOf(name);
		}

		// A scene object whose children and components the code looks up, but whose art and prefab
		// are missing: lookups on it make what they ask for, as on a placeholder template.
		public static GameObject Placeholder(string name)
		{
			return new GameObject(name, true, true);
		}

		// Starts the engine over: no object or loaded asset, no pending destroy or load, time at zero.
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				DestroyNow(go);
			}
			s_ToDestroy.Clear();
			s_PendingScene = null;
			Exceptions.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.EndFrame();
			Resources.Unload();
		}
	}
}
