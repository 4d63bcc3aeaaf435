using UnityEngine;

/// <summary>
/// The sling: it loads the level's balls one by one into Buzz's hand, shows the compass (the dots
/// of the path the ball will fly while aiming) and throws the loaded ball. Its object is
/// "#SlingManagerObject", the name ScoreManager looks up.
/// </summary>
public class SlingManager : MonoBehaviour
{
	/* Points of a path, one every 0.04 s, as Ball.Strike and Ball.GetCurveOffset count them. */
	private const int ELEMENT_COUNT = 50;
	private const float ELEMENT_TIME = 0.04f;
	/* Every this many points of the path a compass dot is shown. */
	private const int DOT_STEP = 5;

	private static SlingManager m_Singleton;

	private Ball m_Ball;
	private ReallyUsefulValues m_Values;
	private int m_NextBall;
	private bool m_Frozen;
	private bool m_CompassVisible = true;
	private bool m_Aiming;
	private Vector3[] m_Path = new Vector3[ELEMENT_COUNT];
	private Transform[] m_Dots;

	public static SlingManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#SlingManagerObject");
			m_Singleton = obj.AddComponent<SlingManager>();
		}
		return m_Singleton;
	}

	public void Init()
	{
		m_Ball = null;
		m_NextBall = 0;
		m_Frozen = false;
		m_Aiming = false;
		if (m_Dots == null)
		{
			GameObject dot = (GameObject)Resources.Load("Prefabs/Game_Logic/gui_compass_dot", typeof(GameObject));
			m_Dots = new Transform[ELEMENT_COUNT / DOT_STEP];
			for (int i = 0; i < m_Dots.Length; i++)
			{
				m_Dots[i] = ((GameObject)Instantiate(dot)).transform;
				m_Dots[i].parent = transform;
			}
		}
		ShowCompass();
	}

	/// <summary>
	/// The next ball of the level's list comes to Buzz's hand, if the hand is empty and a ball is left.
	/// </summary>
	public void ObtainBall()
	{
		// The level's end switches the sling's object off.
		if (m_Ball != null || m_Frozen || !gameObject.active || m_NextBall >= GetBallsCount())
			return;
		InfoManager.BallType type = InfoManager.GetInstance().GetBallType(Application.loadedLevelName, m_NextBall++);
		m_Ball = BallManager.GetInstance().AddBall(type, true);
		Debug.Log(" ball " + m_NextBall + " of " + GetBallsCount() + " (" + type + ") in Buzz's hand; at:" + Time.time);
	}

	/// <summary>
	/// The ball in Buzz's hand, or null.
	/// </summary>
	public Ball GetLoadedBall()
	{
		return m_Ball;
	}

	/// <summary>
	/// The sling's tuning, from the level scene (its defaults where the scene has none).
	/// </summary>
	public ReallyUsefulValues GetValues()
	{
		if (m_Values == null)
		{
			Object[] found = FindObjectsOfType(typeof(ReallyUsefulValues));
			m_Values = found.Length > 0 ? (ReallyUsefulValues)found[0] : gameObject.AddComponent<ReallyUsefulValues>();
		}
		return m_Values;
	}

	public int GetElementSize()
	{
		return ELEMENT_COUNT;
	}

	public void SetCompassVisibility(bool visible)
	{
		m_CompassVisible = visible;
		ShowCompass();
	}

	/// <summary>
	/// No more aiming or loading.
	/// </summary>
	public void Freeze()
	{
		m_Frozen = true;
		StopAiming();
	}

	public bool CanThrow()
	{
		return m_Ball != null && !m_Frozen && gameObject.active;
	}

	/// <summary>
	/// The velocity the loaded ball would leave the hand with, as its path starts.
	/// </summary>
	private Vector3 GetThrowVelocity(Vector3 direction, float force)
	{
		float power = m_Ball.GetDynamicPower(m_Ball.tag);
		return direction.normalized * power * force + Vector3.up * 0.05f * power * force;
	}

	/// <summary>
	/// Lays the path of a throw and puts the compass dots on it.
	/// </summary>
	public void Aim(Vector3 direction, float force)
	{
		if (!CanThrow())
			return;
		m_Aiming = true;
		Vector3 velocity = GetThrowVelocity(direction, force);
		Vector3 start = m_Ball.transform.position;
		for (int i = 0; i < ELEMENT_COUNT; i++)
		{
			float t = i * ELEMENT_TIME;
			m_Path[i] = start + velocity * t + Physics.gravity * (0.5f * t * t);
		}
		for (int i = 0; i < m_Dots.Length; i++)
			m_Dots[i].position = m_Path[(i + 1) * DOT_STEP - 1];
		ShowCompass();
	}

	public void StopAiming()
	{
		m_Aiming = false;
		ShowCompass();
	}

	/// <summary>
	/// Throws the loaded ball from Buzz's hand along the compass's path, which Ball.Strike flies;
	/// returns it, or null when there was none.
	/// </summary>
	public Ball Throw(Vector3 direction, float force)
	{
		if (!CanThrow())
			return null;
		Aim(direction, force);
		Vector3 velocity = GetThrowVelocity(direction, force);
		Ball ball = m_Ball;
		m_Ball = null;
		StopAiming();
		ball.Strike(m_Path, m_Path[ELEMENT_COUNT - 1], null);
		ScoreManager.GetInstance().BallWasShooted();
		Debug.Log(" " + ball.m_BallType + " thrown at " + velocity + "; at:" + Time.time);
		return ball;
	}

	private int GetBallsCount()
	{
		return InfoManager.GetInstance().GetBallCount(Application.loadedLevelName, 1);
	}

	private void ShowCompass()
	{
		if (m_Dots == null)
			return;
		for (int i = 0; i < m_Dots.Length; i++)
			m_Dots[i].gameObject.active = m_Aiming && m_CompassVisible;
	}
}
