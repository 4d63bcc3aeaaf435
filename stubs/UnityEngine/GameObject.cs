// Stand-in for the Unity engine: GameObject, with its components, tag, layer and active flag.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		private readonly Transform m_Transform;
		internal bool m_Active = true;
		private string m_Tag = "Untagged";
		// False for a template loaded from Resources: it is outside the scene, gets no messages and
		// is not found.
		internal bool m_InScene;
		// A template of missing art, its clones and all below them: lookups make what they ask for.
		internal bool m_Placeholder;
		internal bool m_DontDestroyOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true, false)
		{
		}

		internal GameObject(string name, bool inScene, bool placeholder)
		{
			this.name = name;
			m_InScene = inScene;
			m_Placeholder = placeholder;
			m_Transform = new Transform();
			Attach(m_Transform);
			if (inScene)
			{
				Engine.Register(this);
			}
		}

		public int layer { get; set; }

		public string tag
		{
			get { return m_Tag; }
			set { m_Tag = value; }
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		// The Unity 3 flag: the object's own state, which neither changes nor hides its children.
		public bool active
		{
			get { return m_Active; }
			set
			{
				m_Active = value;
				if (value)
				{
					Engine.AwakeTree(m_Transform);
				}
			}
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					return c;
				}
			}
			return m_Placeholder ? AddComponent(ConcreteType(type)) : null;
		}

		// What a missing prefab would hold when only the base type is asked for.
		private static Type ConcreteType(Type type)
		{
			if (type == typeof(Renderer))
			{
				return typeof(MeshRenderer);
			}
			if (type == typeof(Collider))
			{
				return typeof(BoxCollider);
			}
			return type;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T typed && !c.m_Destroyed)
				{
					found.Add(typed);
				}
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (m_InScene && m_Active)
			{
				Engine.Awake(c);
			}
			return c;
		}

		private void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		// A name with '/' is a path down the hierarchy, as in Unity: "levels/gui_menucastle_1".
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject go in Engine.ActiveObjects())
			{
				Transform t = go.transform;
				int i = path.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == path[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.ActiveObjects())
			{
				if (go.m_Tag == tag)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}

		// Copies a hierarchy with copies of its components; references between the copied objects
		// are pointed at the copies, as Unity does. The copy is in the scene, and wakes up there.
		internal static GameObject CloneTree(GameObject source, Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CopyObject(source, parent, map);
			foreach (Object copy in map.Values)
			{
				if (copy is Component c && !(c is Transform))
				{
					Remap(c, map);
					c.AfterClone();
				}
			}
			Engine.AwakeTree(clone.transform);
			return clone;
		}

		private static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, true, source.m_Placeholder);
			copy.m_Active = source.m_Active;
			copy.m_Tag = source.m_Tag;
			copy.layer = source.layer;
			map[source] = copy;
			map[source.m_Transform] = copy.m_Transform;
			Transform t = copy.m_Transform;
			t.SetParentRaw(parent);
			t.localPosition = source.m_Transform.localPosition;
			t.localRotation = source.m_Transform.localRotation;
			t.localScale = source.m_Transform.localScale;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component cc = (Component)c.CloneFields();
				if (cc is MonoBehaviour mb)
				{
					mb.m_Awoken = false;
					mb.m_Started = false;
				}
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.m_Transform.m_Children.ToArray())
			{
				CopyObject(child.gameObject, t, map);
			}
			return copy;
		}

		private static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object value && map.TryGetValue(value, out Object copy))
					{
						f.SetValue(c, copy);
					}
				}
			}
		}
	}
}
