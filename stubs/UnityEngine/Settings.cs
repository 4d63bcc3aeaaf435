// Stand-in for the Unity engine: render, lightmap and quality settings, gizmos, static batching,
// the screen, GUI styles and the small enums and attribute that go with them.
// Nothing is drawn: these only keep the values set on them.
using System;

namespace UnityEngine
{
	public static class RenderSettings
	{
		private static bool s_Fog;
		private static Color s_FogColor;
		private static Color s_AmbientLight;

		public static bool fog
		{
			get { return s_Fog; }
			set { s_Fog = value; }
		}

		public static Color fogColor
		{
			get { return s_FogColor; }
			set { s_FogColor = value; }
		}

		public static Color ambientLight
		{
			get { return s_AmbientLight; }
			set { s_AmbientLight = value; }
		}
	}

	public static class Gizmos
	{
		private static Color s_Color;

		public static Color color
		{
			get { return s_Color; }
			set { s_Color = value; }
		}

		// Nothing is drawn.
		public static void DrawRay(Ray r)
		{
		}

		// Nothing is drawn.
		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}
	}

	public static class LightmapSettings
	{
		private static LightmapData[] s_Lightmaps = new LightmapData[0];

		public static LightmapData[] lightmaps
		{
			get { return s_Lightmaps; }
			set { s_Lightmaps = value; }
		}
	}

	public sealed class LightmapData
	{
		private Texture2D m_LightmapFar;

		public Texture2D lightmapFar
		{
			get { return m_LightmapFar; }
			set { m_LightmapFar = value; }
		}
	}

	public static class QualitySettings
	{
		private static int s_VSyncCount = 1;

		public static int vSyncCount
		{
			get { return s_VSyncCount; }
			set { s_VSyncCount = value; }
		}
	}

	public static class StaticBatchingUtility
	{
		// Nothing is rendered, so there is nothing to batch.
		public static void Combine(GameObject staticBatchRoot)
		{
		}
	}

	public static class Screen
	{
		private static ScreenOrientation s_Orientation = ScreenOrientation.LandscapeLeft;

		/// <summary>
		/// Width and height stay fixed at 1280 by 720 unless code inside this assembly sets them,
		/// whereas Unity reports the real screen or window size.
		/// </summary>
		public static int width { get; internal set; } = 1280;

		public static int height { get; internal set; } = 720;

		public static ScreenOrientation orientation
		{
			get { return s_Orientation; }
			set { s_Orientation = value; }
		}
	}

	public enum ScreenOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation,
		Landscape = LandscapeLeft
	}

	public class GUIStyle
	{
		private GUIStyleState m_Normal;
		private int m_FontSize;
		private FontStyle m_FontStyle;

		public GUIStyle()
		{
			m_Normal = new GUIStyleState();
		}

		public GUIStyleState normal
		{
			get { return m_Normal; }
			set { m_Normal = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set { m_FontStyle = value; }
		}
	}

	public sealed class GUIStyleState
	{
		private Color m_TextColor;

		public Color textColor
		{
			get { return m_TextColor; }
			set { m_TextColor = value; }
		}
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	// Unity 3.x's list, in its order (its misspelt Hugarian included).
	public enum SystemLanguage
	{
		Afrikaans,
		Arabic,
		Basque,
		Belarusian,
		Bulgarian,
		Catalan,
		Chinese,
		Czech,
		Danish,
		Dutch,
		English,
		Estonian,
		Faroese,
		Finnish,
		French,
		German,
		Greek,
		Hebrew,
		Hugarian,
		Icelandic,
		Indonesian,
		Italian,
		Japanese,
		Korean,
		Latvian,
		Lithuanian,
		Norwegian,
		Polish,
		Portuguese,
		Romanian,
		Russian,
		SerboCroatian,
		Slovak,
		Slovenian,
		Spanish,
		Swedish,
		Thai,
		Turkish,
		Ukrainian,
		Vietnamese,
		Unknown
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}
}
