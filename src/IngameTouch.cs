using UnityEngine;

/// <summary>
/// The in-game touches, created by TouchManager as "#IngameTouch". A touch pulls the sling back
/// like a rubber band: the ball in Buzz's hand will fly away from the pull, the harder the longer
/// the pull, and the release throws it. A tap while a ball with a power flies runs the power.
/// </summary>
public class IngameTouch : MonoBehaviour
{
	/* A pull this long, as a share of the screen height, gives the full force. */
	private const float FULL_PULL = 0.3f;
	/* The force of a full pull for each unit of ReallyUsefulValues.BALL_VELOCITY. */
	private const float FORCE_PER_VELOCITY = 0.3f;

	private bool m_Aiming;
	private Vector2 m_StartPos;
	private Vector2 m_LastPos;
	private Vector3 m_Direction;
	private float m_Force;
	private float m_MovementAmount;
	private int m_LastUpdateFrame = -1;

	public void Init()
	{
		m_Aiming = false;
		m_MovementAmount = 0f;
	}

	/// <summary>
	/// TouchManager also calls this explicitly every frame; it runs once a frame. The aim stays on
	/// Buzz while he moves, and ends when the sling can no longer throw.
	/// </summary>
	public void Update()
	{
		if (m_LastUpdateFrame == Time.frameCount)
			return;
		m_LastUpdateFrame = Time.frameCount;
		if (!m_Aiming)
			return;
		if (!SlingManager.GetInstance().CanThrow())
			CancelBuzzBall();
		else
			Aim(m_LastPos);
	}

	public void TouchBegan(GameObject guiRayObj, Vector2 position)
	{
		if (ActionGUIManager.GetInstance().IsActionReady())
		{
			ActionGUIManager.GetInstance().ActionButtonPressed();
			return;
		}
		// A touch on another GUI button is that button's.
		if (guiRayObj != null || !SlingManager.GetInstance().CanThrow())
			return;
		m_Aiming = true;
		m_StartPos = m_LastPos = position;
		m_Direction = Vector3.zero;
		Aim(position);
	}

	public void TouchMove(GameObject guiRayObj, Vector2 position)
	{
		if (!m_Aiming)
			return;
		m_MovementAmount += (position - m_LastPos).magnitude / Screen.height;
		m_LastPos = position;
		Aim(position);
	}

	/// <summary>
	/// guiRayObj may be null. A pull shorter than the sling's touch tolerance throws nothing.
	/// </summary>
	public void TouchEnd(GameObject guiRayObj, Vector2 position)
	{
		if (!m_Aiming)
			return;
		TouchMove(guiRayObj, position);
		float pull = (m_StartPos - position).magnitude;
		if (pull < SlingManager.GetInstance().GetValues().BALL_TOUCH_TOLERANCE || !SlingManager.GetInstance().CanThrow())
		{
			CancelBuzzBall();
			return;
		}
		m_Aiming = false;
		ActionGUIManager.GetInstance().ShowAiming(false, position, m_Direction);
		Ball ball = SlingManager.GetInstance().Throw(m_Direction, m_Force);
		if (ball.m_BallType == InfoManager.BallType.TYPE_PufferBall || ball.m_BallType == InfoManager.BallType.TYPE_ImpactBall
			|| ball.m_BallType == InfoManager.BallType.TYPE_BombBall)
			ActionGUIManager.GetInstance().ShowActionButton(ball);
	}

	/// <summary>
	/// Drops an aim in progress, the ball staying in Buzz's hand; false when there was none.
	/// </summary>
	public bool CancelBuzzBall()
	{
		if (!m_Aiming)
			return false;
		m_Aiming = false;
		SlingManager.GetInstance().StopAiming();
		ActionGUIManager.GetInstance().ShowAiming(false, m_LastPos, m_Direction);
		return true;
	}

	/// <summary>
	/// The finger's way over the screen while aiming, in screen heights, since the last reset.
	/// </summary>
	public void ResetIngameMovementResourcesAmount()
	{
		m_MovementAmount = 0f;
	}

	public float GetIngameMovementResourcesAmount()
	{
		return m_MovementAmount;
	}

	private void Aim(Vector2 finger)
	{
		Vector2 pull = m_StartPos - finger;
		Transform view = Camera.main.transform;
		Vector3 direction = view.right * pull.x + view.up * pull.y;
		if (direction.magnitude > 0f)
			m_Direction = direction.normalized;
		m_Force = Mathf.Clamp01(pull.magnitude / (Screen.height * FULL_PULL)) * SlingManager.GetInstance().GetValues().BALL_VELOCITY * FORCE_PER_VELOCITY;
		SlingManager.GetInstance().Aim(m_Direction, m_Force);
		ActionGUIManager.GetInstance().ShowAiming(true, finger, m_Direction);
	}
}
