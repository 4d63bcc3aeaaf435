// Stand-in for the Unity engine: Object, the base of everything the engine owns, with Unity's null rules.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Destroy takes effect only when Engine.Frame drains its queue; there is no DestroyImmediate,
	/// unlike Unity.
	/// </summary>
	public class Object
	{
		private static int s_NextInstanceID;
		internal int m_InstanceID = ++s_NextInstanceID;
		// Set when a Destroy takes effect: from then on the object == null and converts to false.
		internal bool m_Destroyed;
		private string m_Name = "";

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		private static bool IsNull(Object o)
		{
			return (object)o == null || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			// A Transform queued here takes its whole GameObject at frame end, unlike Unity, which
			// refuses to destroy a Transform.
			Engine.QueueDestroy(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.m_DontDestroyOnLoad = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.CloneFields();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject clone = GameObject.CloneTree(source, null);
			clone.name = source.name + "(Clone)";
			return original is Component c ? clone.GetComponent(c.GetType()) : clone;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Instantiate(original);
			Transform t = clone is GameObject go ? go.transform : ((Component)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.ActiveObjects())
			{
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		internal Object CloneFields()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextInstanceID;
			return copy;
		}
	}
}
