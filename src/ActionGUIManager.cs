using UnityEngine;

/// <summary>
/// The in-game action GUI. Its GameObject carries the orthographic GUI camera (reached through
/// ActionGUIManager.GetInstance().camera), which shows the action button that follows Buzz while a
/// ball with a power flies, the aiming radar around Buzz, the finger dot under the finger and the
/// aiming tutorial arrow.
/// </summary>
public class ActionGUIManager : MonoBehaviour
{
	private const float ORTHO_SIZE = 5f;
	private const float GUI_DEPTH = 10f;
	private static readonly Vector3 ACTION_BUTTON_OFFSET = new Vector3(1.2f, 1.5f, 0f);

	private static ActionGUIManager m_Singleton;

	private ActionGUIItem m_ActionButton;
	private Ball m_ActionBall;
	private bool m_HasActionBall;
	private GameObject m_Radar;
	private GameObject m_FingerDot;
	private GameObject m_ArrowTutorial;
	private GameObject m_MenuButton;
	private GameObject m_RetryButton;
	private bool m_GuiActive;
	private bool m_Shown = true;
	private float m_GuiShowTime;
	private bool m_Frozen;
	private bool m_Aiming;
	private bool m_ArrowAllowed = true;
	private bool m_ArrowWanted;
	private bool m_ArrowPending;

	public static ActionGUIManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#ActionGUIManager");
			// High above the world, so that nothing of the GUI touches the level's physics, and at
			// the depth of the popups, which the touch ray must reach.
			obj.transform.position = new Vector3(0f, 1000f, -10f);
			Camera cam = obj.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = ORTHO_SIZE;
			cam.depth = GUI_DEPTH;
			cam.clearFlags = CameraClearFlags.Depth;
			cam.cullingMask = 1 << LayerMask.NameToLayer("GUI_CutScene") | 1 << LayerMask.NameToLayer("GUI");
			m_Singleton = obj.AddComponent<ActionGUIManager>();
		}
		return m_Singleton;
	}

	/// <summary>
	/// Level start: the GUI camera becomes the one the touches are cast from, and the GUI items are
	/// made, hidden until ActivateGui.
	/// </summary>
	public void Init()
	{
		InfoManager.GetInstance().NewOrthoCam(camera);

		m_ActionButton = MakeItem("Prefabs/Game_Logic/GUI/GUI_actionbutton").AddComponent<ActionGUIItem>();
		m_ActionButton.gameObject.AddComponent<BoxCollider>();
		m_ActionButton.Init(ACTION_BUTTON_OFFSET, 0);
		m_ActionButton.Hide();
		m_Radar = MakeItem("Prefabs/Game_Logic/GUI/gui_aiming_radar");
		m_FingerDot = MakeItem("Prefabs/Game_Logic/GUI/gui_fingerdot");
		m_ArrowTutorial = MakeItem("Prefabs/Game_Logic/GUI/gui_arrow_tutorial");
		// The arrow shows how to aim in the first level only.
		m_ArrowWanted = InfoManager.GetInstance().GetLevelIndex(Application.loadedLevelName) == 0;
		m_ArrowPending = m_ArrowWanted;
		m_ActionBall = null;
		m_HasActionBall = false;
		m_Frozen = false;
		m_Aiming = false;
		ActivateGui(false, 0f);
		UpdateGuiPos();
		// The level's menu and retry buttons, in the top left corner.
		m_MenuButton = MakeButton("gui_menu", 0.05f);
		m_RetryButton = MakeButton("gui_retry", 0.13f);
	}

	/// <summary>
	/// The items are switched only when what they should show changes, so what the level's end
	/// switched off stays off.
	/// </summary>
	void Update()
	{
		if (m_ActionButton == null)
			return;
		bool shown = m_GuiActive && Time.time >= m_GuiShowTime;
		if (shown != m_Shown)
		{
			m_Shown = shown;
			m_ActionButton.gameObject.active = shown;
			m_MenuButton.active = m_RetryButton.active = shown;
			m_Radar.active = m_FingerDot.active = shown && m_Aiming;
		}
		bool arrow = shown && m_ArrowPending && m_ArrowAllowed && SlingManager.GetInstance().CanThrow();
		if (arrow != m_ArrowTutorial.active)
			m_ArrowTutorial.active = arrow;
		if (arrow)
			m_ArrowTutorial.transform.position = BuzzOnGui() + ACTION_BUTTON_OFFSET;
		// A ball that ended with its power unused takes the button along.
		if (m_HasActionBall && m_ActionBall == null)
		{
			m_HasActionBall = false;
			m_ActionButton.Hide();
		}
	}

	/// <summary>
	/// The GUI shows, after animationTime, or hides at once.
	/// </summary>
	public void ActivateGui(bool active, float animationTime = 0f)
	{
		m_GuiActive = active;
		m_GuiShowTime = Time.time + animationTime;
	}

	/// <summary>
	/// The thrown ball has a power: the action button comes up for it.
	/// </summary>
	public void ShowActionButton(Ball ball)
	{
		m_ActionBall = ball;
		m_HasActionBall = true;
		m_ActionButton.Show();
	}

	/// <summary>
	/// A tap on the action button (or anywhere while the power is ready) runs the flying ball's
	/// power; true when it ran.
	/// </summary>
	public bool ActionButtonPressed()
	{
		if (m_Frozen || m_ActionBall == null)
			return false;
		Ball ball = m_ActionBall;
		bool done = ball.Action();
		Debug.Log(" power of the " + ball.m_BallType + (done ? " runs" : " did not run") + " at " + ball.transform.position + "; at:" + Time.time);
		return done;
	}

	public bool IsActionReady()
	{
		return m_ActionBall != null && !m_Frozen;
	}

	/// <summary>
	/// The power is spent: the button plays its pressed effect and goes, or goes at once.
	/// </summary>
	public void DecreaseActionButtonVisibility(bool animate = true)
	{
		m_ActionBall = null;
		m_HasActionBall = false;
		if (m_ActionButton == null)
			return;
		if (animate)
			m_ActionButton.Select();
		else
			m_ActionButton.Hide();
	}

	public void Freeze(bool freeze)
	{
		m_Frozen = freeze;
		if (freeze)
			ShowAiming(false, Vector2.zero, Vector3.zero);
	}

	/// <summary>
	/// After a cut-scene: the GUI is back in play.
	/// </summary>
	public void UnFreeze()
	{
		Freeze(false);
		ActivateGui(true);
	}

	/// <summary>
	/// Fits the GUI camera to the screen.
	/// </summary>
	public void UpdateGuiPos()
	{
		camera.ResetAspect();
		camera.orthographicSize = ORTHO_SIZE;
	}

	/// <summary>
	/// While aiming, the radar sits on Buzz turned to the aimed direction and the dot on the finger.
	/// </summary>
	public void ShowAiming(bool aiming, Vector2 finger, Vector3 direction)
	{
		m_Aiming = aiming;
		if (aiming)
			m_ArrowPending = false;
		if (m_Radar == null)
			return;
		m_Radar.active = m_FingerDot.active = aiming && m_Shown;
		if (!aiming)
			return;
		m_Radar.transform.position = BuzzOnGui();
		m_Radar.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
		Vector3 dot = camera.ScreenToWorldPoint(finger);
		m_FingerDot.transform.position = dot + camera.transform.forward * 10f;
	}

	/// <summary>
	/// A ball has ended: where the level teaches aiming, the arrow shows again for the next ball.
	/// </summary>
	public void ShowAimingTutorial()
	{
		m_ArrowPending = m_ArrowWanted;
	}

	public void SetArrowTutorialVisibility(bool visible)
	{
		m_ArrowAllowed = visible;
	}

	/// <summary>
	/// The level is over: the GUI items go.
	/// </summary>
	public void EndGUI()
	{
		m_ActionBall = null;
		m_HasActionBall = false;
		m_GuiActive = false;
		if (m_ActionButton != null)
			Destroy(m_ActionButton.gameObject);
		Destroy(m_Radar);
		Destroy(m_FingerDot);
		Destroy(m_ArrowTutorial);
		Destroy(m_MenuButton);
		Destroy(m_RetryButton);
	}

	/// <summary>
	/// The action button follows Buzz, or stays where it is.
	/// </summary>
	public void EnableRunWithBuz(bool enable)
	{
		if (m_ActionButton != null)
			m_ActionButton.enabled = enable;
	}

	private GameObject MakeItem(string path)
	{
		GameObject item = (GameObject)Instantiate(Resources.Load(path, typeof(GameObject)));
		item.layer = LayerMask.NameToLayer("GUI");
		item.transform.parent = transform;
		return item;
	}

	private GameObject MakeButton(string name, float x)
	{
		GameObject button = MakeItem("Prefabs/Game_Logic/GUI/" + name);
		button.name = name;
		button.AddComponent<BoxCollider>();
		button.transform.position = camera.ViewportToWorldPoint(new Vector3(x, 0.9f, 10f));
		return button;
	}

	/// <summary>
	/// Buzz's place on the GUI camera, 10 in front of it.
	/// </summary>
	private Vector3 BuzzOnGui()
	{
		Vector3 view = Camera.main.WorldToViewportPoint(BuzzManager.GetInstance().GetPosition());
		view.z = 10f;
		return camera.ViewportToWorldPoint(view);
	}
}
