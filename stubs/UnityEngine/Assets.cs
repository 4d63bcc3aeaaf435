// Stand-in for the Unity engine: Material, Texture, Texture2D, PhysicMaterial and TextMesh.
// No shader runs and no texture has pixels: a material only keeps the values set on it, by
// property name, and gives 0 / default for a name never set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, Color> m_Colors;
		private Dictionary<string, float> m_Floats;
		private Texture m_MainTexture;
		private Vector2 m_MainTextureOffset;

		// The renderer whose own instance this is (see Renderer.material); null for a material
		// that belongs to no renderer.
		internal Renderer m_Owner;

		public Material()
		{
		}

		/// <summary>
		/// A copy of source with its own value tables, so changing one leaves the other alone.
		/// </summary>
		public Material(Material source)
		{
			name = source.name;
			if (source.m_Colors != null)
			{
				m_Colors = new Dictionary<string, Color>(source.m_Colors);
			}
			if (source.m_Floats != null)
			{
				m_Floats = new Dictionary<string, float>(source.m_Floats);
			}
			m_MainTexture = source.m_MainTexture;
			m_MainTextureOffset = source.m_MainTextureOffset;
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return m_MainTexture; }
			set { m_MainTexture = value; }
		}

		public Vector2 mainTextureOffset
		{
			get { return m_MainTextureOffset; }
			set { m_MainTextureOffset = value; }
		}

		public void SetColor(string propertyName, Color color)
		{
			if (m_Colors == null)
			{
				m_Colors = new Dictionary<string, Color>();
			}
			m_Colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color color;
			if (m_Colors != null && m_Colors.TryGetValue(propertyName, out color))
			{
				return color;
			}
			return default(Color);
		}

		public void SetFloat(string propertyName, float value)
		{
			if (m_Floats == null)
			{
				m_Floats = new Dictionary<string, float>();
			}
			m_Floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			float value;
			if (m_Floats != null && m_Floats.TryGetValue(propertyName, out value))
			{
				return value;
			}
			return 0f;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class PhysicMaterial : Object
	{
	}

	public class TextMesh : Component
	{
		private string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}
}
