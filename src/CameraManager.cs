using UnityEngine;

/// <summary>
/// The game camera. Its GameObject carries the Camera that the scripts reach through
/// CameraManager.GetInstance().camera. Only the members the scripts call are declared; their
/// behaviour is still to be written.
/// </summary>
public class CameraManager : MonoBehaviour
{
	private static CameraManager m_Singleton;

	public static CameraManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#CameraManager");
			obj.AddComponent<Camera>();
			m_Singleton = obj.AddComponent<CameraManager>();
		}
		return m_Singleton;
	}

	/// <summary>
	/// camera may be null, which ends the manual camera.
	/// </summary>
	public void SetManualCamera(Camera camera, float time)
	{
	}

	public void SetManualCamera(Transform camera, Transform target, Transform holder)
	{
	}

	public void SetAutomaticCamera(Transform target)
	{
	}

	public void DontGetInGameAfterManualCameraEnd(bool dont)
	{
	}

	public void DimmWorld(bool dimm)
	{
	}

	public void Freeze(bool freeze)
	{
	}

	public void SaveCullingMask()
	{
	}

	public void LoadCullingMask()
	{
	}

	public void NewTimeScale()
	{
	}
}
