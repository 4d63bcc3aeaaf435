// Stand-in for the Unity engine: Resources and TextAsset. A data file under the game's Resources
// folder is loaded as a TextAsset; anything else is missing art and gets a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		internal static void Unload()
		{
			s_Loaded.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static Object Load(string path, Type type)
		{
			// Without a type, the folder tells what kind of asset the path names.
			type = type ?? (path.Contains("Physics_Materials") ? typeof(PhysicMaterial) : path.Contains("/Materials/") ? typeof(Material) : typeof(Object));
			string key = path + "|" + type.Name;
			if (!s_Loaded.TryGetValue(key, out Object asset))
			{
				asset = LoadFile(path, type) ?? Placeholder(path, type);
				s_Loaded[key] = asset;
			}
			return asset;
		}

		private static Object LoadFile(string path, Type type)
		{
			string folder = Path.GetDirectoryName(Path.Combine(Engine.ResourcesFolder, path));
			if (!type.IsAssignableFrom(typeof(TextAsset)) || !Directory.Exists(folder))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
			{
				TextAsset text = new TextAsset();
				text.name = Path.GetFileName(path);
				text.text = File.ReadAllText(file);
				return text;
			}
			return null;
		}

		private static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject template = new GameObject(name, false, true);
				if (Engine.PrefabScripts.TryGetValue(path, out Type[] scripts))
				{
					foreach (Type script in scripts)
					{
						template.AddComponent(script);
					}
				}
				return type == typeof(Object) || type == typeof(GameObject) ? (Object)template : template.GetComponent(type);
			}
			Object blank = (Object)Activator.CreateInstance(type);
			blank.name = name;
			return blank;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
