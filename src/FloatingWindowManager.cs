using UnityEngine;

/// <summary>
/// Holds the orthographic GUI camera, the child "_gui_camera", that LevelSelectionManager draws
/// its menus with.
/// </summary>
public class FloatingWindowManager : MonoBehaviour
{
	private static FloatingWindowManager m_Singleton;

	public static FloatingWindowManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#FloatingWindowManager");
			m_Singleton = obj.AddComponent<FloatingWindowManager>();

			GameObject guiCamera = new GameObject("_gui_camera");
			guiCamera.transform.parent = obj.transform;
			Camera camera = guiCamera.AddComponent<Camera>();
			camera.orthographic = true;
			// Drawn over the menu's own camera.
			camera.depth = 1f;
		}
		return m_Singleton;
	}
}
