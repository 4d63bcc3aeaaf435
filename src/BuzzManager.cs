using UnityEngine;

/// <summary>
/// Buzz, the player's character: this object stands where he stands. At the level start he runs in
/// from the left to the place the scene gives him, then throws from there. His hand holds the ball.
/// </summary>
public class BuzzManager : MonoBehaviour
{
	public enum Weapon
	{
		ALRIZO_BALL,
		LASER,
	}

	public enum State
	{
		RUNNING,
		GAME_END_IDLE,
		IDLE,
	}

	public enum BuzzType
	{
		BT_None,
		BT_Ingame,
	}

	private const float RUN_IN_DISTANCE = 3f;
	private const float RUNNING_SPEED = 4f;
	private static readonly Vector3 HAND_OFFSET = new Vector3(0.3f, 1.2f, 0f);

	private static BuzzManager m_Singleton;

	public Transform m_WorldCenter;
	public State m_State;
	public Vector3 m_ActualPosition;

	private Vector3 m_TargetPosition;
	private Transform m_Hand;
	private GameObject m_Model;
	private bool m_Frozen;

	public static BuzzManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#BuzzManager");
			m_Singleton = obj.AddComponent<BuzzManager>();
		}
		return m_Singleton;
	}

	/// <summary>
	/// True once GetInstance has created the manager; it creates nothing itself.
	/// </summary>
	public static bool HasInstance()
	{
		return m_Singleton != null;
	}

	/// <summary>
	/// Builds Buzz's model and hand, and starts his run in from the left to his place.
	/// </summary>
	public void Init()
	{
		if (m_Model == null)
		{
			m_Model = (GameObject)Instantiate(Resources.Load("Prefabs/Game_Logic/Buzz", typeof(GameObject)));
			m_Model.transform.parent = transform;
			m_Model.transform.localPosition = Vector3.zero;
			m_Hand = new GameObject("hand").transform;
			m_Hand.parent = transform;
			m_Hand.localPosition = HAND_OFFSET;
		}
		m_Frozen = false;
		SwitchBuzz(BuzzType.BT_Ingame);
		m_ActualPosition = m_TargetPosition + Vector3.left * RUN_IN_DISTANCE;
		transform.position = m_ActualPosition;
		SetState(State.RUNNING);
	}

	void Update()
	{
		if (m_State != State.RUNNING || m_Frozen)
			return;

		Vector3 way = m_TargetPosition - m_ActualPosition;
		float step = RUNNING_SPEED * Time.deltaTime;
		if (way.magnitude <= step)
		{
			m_ActualPosition = m_TargetPosition;
			Idle();
		}
		else
			m_ActualPosition += way.normalized * step;
		transform.position = m_ActualPosition;
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	/// <summary>
	/// Signed speed along x while running, 0 when standing.
	/// </summary>
	public float GetRunningSpeed()
	{
		if (m_State != State.RUNNING || m_Frozen)
			return 0f;
		return m_TargetPosition.x < m_ActualPosition.x ? -RUNNING_SPEED : RUNNING_SPEED;
	}

	public Vector3 GetHandPos()
	{
		return GetHandParent().position;
	}

	/// <summary>
	/// The ball in hand is parented here, so it moves with Buzz.
	/// </summary>
	public Transform GetHandParent()
	{
		return m_Hand != null ? m_Hand : transform;
	}

	public float GetDistance(Vector3 position)
	{
		return (position - transform.position).magnitude;
	}

	/// <summary>
	/// The scene's marker is taken out of its parent, which removes itself after the hand-over.
	/// </summary>
	public void SetWorldCenter(Transform worldCenter)
	{
		if (worldCenter != null)
			worldCenter.parent = null;
		m_WorldCenter = worldCenter;
	}

	/// <summary>
	/// Buzz's place in the level; he runs there from Init on.
	/// </summary>
	public void SetBuzzPos(Transform buzz)
	{
		m_TargetPosition = buzz.position;
		transform.rotation = buzz.rotation;
		m_ActualPosition = m_TargetPosition;
		transform.position = m_TargetPosition;
	}

	public void SetState(State state)
	{
		m_State = state;
		if (m_Model != null)
			m_Model.animation.Play(state == State.RUNNING ? "running" : "idle");
	}

	public void SwitchBuzz(BuzzType type)
	{
		if (m_Model != null)
			m_Model.active = type != BuzzType.BT_None;
	}

	/// <summary>
	/// Ends a run: Buzz stands at his place.
	/// </summary>
	public void Idle()
	{
		m_ActualPosition = m_TargetPosition;
		transform.position = m_ActualPosition;
		SetState(State.IDLE);
	}

	public void Freeze()
	{
		m_Frozen = true;
	}

	public void HideRewardScreenBuzz()
	{
		SwitchBuzz(BuzzType.BT_None);
		gameObject.active = false;
	}
}
