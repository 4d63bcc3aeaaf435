// Stand-in for the Unity engine: Input, with the touches and keys that the host sets for the
// coming frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly List<Touch> s_Touches = new List<Touch>();
		private static readonly List<KeyCode> s_KeysDown = new List<KeyCode>();

		public static int touchCount
		{
			get { return s_Touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}

		public static DeviceOrientation deviceOrientation
		{
			get { return DeviceOrientation.LandscapeLeft; }
		}

		// Not Unity API: the host's touches and keys for the coming frame.
		public static void SetTouch(Touch touch)
		{
			s_Touches.Add(touch);
		}

		public static void PressKey(KeyCode key)
		{
			s_KeysDown.Add(key);
		}

		internal static void EndFrame()
		{
			s_Touches.Clear();
			s_KeysDown.Clear();
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum DeviceOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		FaceUp,
		FaceDown
	}
}
