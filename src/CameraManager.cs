using UnityEngine;

/// <summary>
/// The game camera: it lives on the level's main camera. Automatic, it keeps the place the scene
/// gives it (or follows a target along x); manual, it follows a cut-scene camera until the manual
/// time runs out, and then hands the touches back to the game.
/// </summary>
public class CameraManager : MonoBehaviour
{
	private const float EASE_SPEED = 3f;

	private static CameraManager m_Singleton;

	private Vector3 m_HomePosition;
	private Quaternion m_HomeRotation;
	private float m_HomeFov;
	private Transform m_Target;
	private Camera m_ManualCamera;
	private Transform m_ManualSource;
	private Transform m_ManualTarget;
	private Transform m_ManualHolder;
	private float m_ManualEndTime = -1f;
	private bool m_DontGetInGame;
	private bool m_Frozen;
	private int m_SavedCullingMask = -1;
	private float m_TimeFactor = 1f;

	/// <summary>
	/// The scene's main camera gets the manager; without one, a camera of its own is made.
	/// </summary>
	public static CameraManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = Camera.main != null ? Camera.main.gameObject : null;
			if (obj == null)
			{
				obj = new GameObject("#CameraManager");
				obj.AddComponent<Camera>();
				obj.tag = "MainCamera";
			}
			if (obj.transform.Find("gui_fadescreen_streaks") == null)
			{
				GameObject streaks = (GameObject)Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/gui_fadescreen_streaks", typeof(GameObject)));
				streaks.name = "gui_fadescreen_streaks";
				streaks.transform.parent = obj.transform;
				streaks.transform.localPosition = Vector3.forward * 1f;
			}
			m_Singleton = obj.AddComponent<CameraManager>();
		}
		return m_Singleton;
	}

	void Awake()
	{
		m_HomePosition = transform.position;
		m_HomeRotation = transform.rotation;
		m_HomeFov = camera.fieldOfView;
		NewTimeScale();
	}

	void Update()
	{
		if (m_Frozen)
			return;

		if (m_ManualEndTime >= 0f && Time.time >= m_ManualEndTime)
			EndManualCamera();

		if (m_ManualHolder != null)
		{
			// The inset camera sits on the animated cut-scene camera and looks at its target.
			m_ManualHolder.position = m_ManualSource.position;
			if (m_ManualTarget != null)
				m_ManualHolder.rotation = Quaternion.LookRotation(m_ManualTarget.position - m_ManualSource.position, Vector3.up);
			else
				m_ManualHolder.rotation = m_ManualSource.rotation;
		}
		else if (m_ManualCamera != null)
		{
			transform.position = m_ManualCamera.transform.position;
			transform.rotation = m_ManualCamera.transform.rotation;
			camera.fieldOfView = m_ManualCamera.fieldOfView;
		}
		else
		{
			Vector3 goal = m_HomePosition;
			if (m_Target != null)
				goal.x = m_Target.position.x;
			float t = Mathf.Min(1f, EASE_SPEED * Time.deltaTime * m_TimeFactor);
			transform.position += (goal - transform.position) * t;
			transform.rotation = m_HomeRotation;
		}
	}

	/// <summary>
	/// A camera makes the view follow it from now on (time 0: until ended); null ends the manual
	/// view after time seconds of game time (0: now).
	/// </summary>
	public void SetManualCamera(Camera camera, float time)
	{
		if (camera != null)
		{
			m_ManualCamera = camera;
			camera.enabled = false;
			m_ManualEndTime = time > 0f ? Time.time + time : -1f;
			return;
		}
		if (time > 0f)
			m_ManualEndTime = Time.time + time;
		else
			EndManualCamera();
	}

	/// <summary>
	/// An inset camera on the holder, placed on cam and looking at target, until the manual view ends.
	/// </summary>
	public void SetManualCamera(Transform camera, Transform target, Transform holder)
	{
		m_ManualSource = camera;
		m_ManualTarget = target;
		m_ManualHolder = holder;
		m_ManualEndTime = -1f;
		Camera inset = holder.GetComponent<Camera>();
		if (inset == null)
			inset = holder.gameObject.AddComponent<Camera>();
		inset.enabled = true;
		inset.depth = this.camera.depth + 1f;
		holder.position = camera.position;
		holder.rotation = camera.rotation;
	}

	public void SetAutomaticCamera(Transform target)
	{
		m_Target = target;
	}

	public void DontGetInGameAfterManualCameraEnd(bool dont)
	{
		m_DontGetInGame = dont;
	}

	/// <summary>
	/// Shows or hides the dark screen in front of the world.
	/// </summary>
	public void DimmWorld(bool dimm)
	{
		InfoManager.GetInstance().SetVisibility(transform.Find("gui_fadescreen_streaks"), dimm);
	}

	public void Freeze(bool freeze)
	{
		m_Frozen = freeze;
	}

	public void SaveCullingMask()
	{
		m_SavedCullingMask = camera.cullingMask;
	}

	public void LoadCullingMask()
	{
		camera.cullingMask = m_SavedCullingMask;
	}

	/// <summary>
	/// The camera moves at real-time pace whatever the game's time scale.
	/// </summary>
	public void NewTimeScale()
	{
		m_TimeFactor = Time.timeScale > 0f ? 1f / Time.timeScale : 1f;
	}

	private void EndManualCamera()
	{
		m_ManualEndTime = -1f;
		m_ManualCamera = null;
		if (m_ManualHolder != null && m_ManualHolder.camera != null)
			m_ManualHolder.camera.enabled = false;
		m_ManualHolder = null;
		m_ManualSource = null;
		m_ManualTarget = null;
		transform.position = m_HomePosition;
		transform.rotation = m_HomeRotation;
		camera.fieldOfView = m_HomeFov;
		if (!m_DontGetInGame)
			TouchManager.GetInstance().SetEnvironment(TouchManager.Environment.INGAME);
	}
}
