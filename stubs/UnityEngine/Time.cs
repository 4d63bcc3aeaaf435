// Stand-in for the Unity engine: Time, Debug and LayerMask.
using System;

namespace UnityEngine
{
	public static class Time
	{
		private static float s_TimeScale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float fixedTime { get; private set; }
		public static int frameCount { get; private set; }
		// Unscaled: audio plays on whatever the time scale is.
		public static float realtimeSinceStartup { get; private set; }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value; }
		}

		/// <summary>
		/// Unlike Unity, deltaTime is never capped at a maximum step, and fixedTime just copies
		/// time instead of advancing in whole fixed steps that can trail it.
		/// </summary>
		internal static void Advance(float realDeltaTime)
		{
			deltaTime = realDeltaTime * s_TimeScale;
			time += deltaTime;
			fixedTime = time;
			realtimeSinceStartup += realDeltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = deltaTime = fixedTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}
	}

	public struct LayerMask
	{
		// Unity's built-in layers, then the game's own from 8 on.
		private static readonly string[] s_Layers =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Focus", "GUI", "GUI_CutScene", "KinematicBarrier", "PHX_Active", "PHX_BallGround",
			"PHX_OnlySling", "PHX_Static", "Trigger", "Tutorial"
		};

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Layers, layerName);
		}
	}
}
