// Stand-in for the Unity engine: Camera (real perspective and orthographic projection) and CameraClearFlags.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		private float m_Aspect;
		private bool m_AspectSet;

		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);

		// The first enabled camera tagged "MainCamera" on an active object, else null.
		public static Camera main
		{
			get
			{
				foreach (Camera cam in Engine.ActiveComponents<Camera>())
				{
					if (cam.enabled && cam.gameObject.tag == "MainCamera")
					{
						return cam;
					}
				}
				return null;
			}
		}

		// The enabled cameras on active objects, by depth.
		public static Camera[] allCameras
		{
			get { return Engine.ActiveComponents<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray(); }
		}

		// Unity 3's name for fieldOfView.
		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		// The pixel rect's width / height, unless set.
		public float aspect
		{
			get
			{
				if (m_AspectSet)
				{
					return m_Aspect;
				}
				return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f;
			}
			set
			{
				m_Aspect = value;
				m_AspectSet = true;
			}
		}

		public void ResetAspect()
		{
			m_AspectSet = false;
		}

		public float pixelWidth { get { return rect.width * Screen.width; } }
		public float pixelHeight { get { return rect.height * Screen.height; } }

		// Viewport: (0,0) bottom-left, (1,1) top-right of the camera's rect; z is the distance in
		// front of the camera along its forward axis.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float halfH = HalfHeight(local.z);
			float halfW = halfH * aspect;
			return new Vector3(0.5f + local.x / (2f * halfW), 0.5f + local.y / (2f * halfH), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			float halfH = HalfHeight(position.z);
			float halfW = halfH * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
			return t.position + t.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			float w = pixelWidth;
			float h = pixelHeight;
			return new Vector3(
				w != 0f ? (position.x - rect.x * Screen.width) / w : 0f,
				h != 0f ? (position.y - rect.y * Screen.height) / h : 0f,
				position.z);
		}

		// Half the view's height at distance z in front of the camera.
		private float HalfHeight(float z)
		{
			if (orthographic)
			{
				return orthographicSize;
			}
			return z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}
	}
}
