using UnityEngine;

/// <summary>
/// The in-game counter of the remaining balls. It also watches the level: once the balls are
/// spent and nothing has moved for a while, the level is lost. At a won end it turns the balls
/// left into score.
/// </summary>
public class GUI_BallCounter : MonoBehaviour
{
	// Quiet time after the last activity before a level without balls counts as over.
	private const float INGAME_NO_ACTIVITY_TIME = 2.0f;
	// Time between two rest-ball popups, and how long the last one stays.
	private const float REST_BALL_POPUP_TIME = 0.4f;
	private const float REST_BALL_POPUP_END = 1.0f;

	private static GUI_BallCounter m_Singleton;

	private GameObject m_Label;
	private int m_ShownBalls;
	private float m_ActivityEndTime;
	private bool m_LevelEnded;
	private int m_RestBalls;
	private float m_NextRestBallTime;

	public static GUI_BallCounter GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#GUI_BallCounter");
			m_Singleton = obj.AddComponent<GUI_BallCounter>();
		}
		return m_Singleton;
	}

	public void Init()
	{
		m_ShownBalls = -1;
		m_ActivityEndTime = Time.time;
		m_LevelEnded = false;
		m_RestBalls = 0;
		ShowBalls(InfoManager.GetInstance().GetBallCount(Application.loadedLevelName, 1));
	}

	/// <summary>
	/// Something moves or will go on for time seconds more: the level must not end before that
	/// and the quiet time after it.
	/// </summary>
	public void IngameActivity(float time)
	{
		m_ActivityEndTime = Mathf.Max(m_ActivityEndTime, Time.time + time);
	}

	private void Update()
	{
		if (m_RestBalls > 0)
		{
			UpdateRestBalls();
			return;
		}
		if (m_LevelEnded)
		{
			// The counter goes with the rest of the in-game GUI once the results show.
			if (m_Label != null && TouchManager.GetInstance().m_Environment == TouchManager.Environment.REWARD_SCREEN)
			{
				Destroy(m_Label);
			}
			return;
		}

		int balls = ScoreManager.GetInstance().GetNotUsedBalls();
		if (balls != m_ShownBalls)
		{
			ShowBalls(balls);
		}

		if (balls <= 0 && !IsBallFlying())
		{
			if (Time.time - m_ActivityEndTime > INGAME_NO_ACTIVITY_TIME
				&& AlienManager.GetInstance().IsStaticScene()
				&& AlienManager.GetInstance().isAllAlienIdle())
			{
				m_LevelEnded = true;
				Debug.Log(" no balls left and the scene is still, " + AlienManager.GetInstance().GetLeftLive() + " aliens alive; at:" + Time.time);
				AlienManager.GetInstance().LevelFail();
			}
		}
		else
		{
			IngameActivity(0f);
		}
	}

	/// <summary>
	/// A shot ball flies while it follows its path or still moves under physics.
	/// </summary>
	private static bool IsBallFlying()
	{
		foreach (Object o in FindObjectsOfType(typeof(Ball)))
		{
			Ball ball = (Ball)o;
			if (ball.m_BallState == Ball.BallState.STATE_SHOT
				&& (ball.rigidbody.isKinematic || ball.rigidbody.velocity.magnitude > 0.1f))
			{
				return true;
			}
		}
		return false;
	}

	private void ShowBalls(int balls)
	{
		m_ShownBalls = balls;
		if (m_Label != null)
		{
			Destroy(m_Label);
		}
		m_Label = TextManager.GetInstance().GetWord("" + Mathf.Max(0, balls), TextManager.TextSkin.F_White, TextManager.Align.ACenter);
		m_Label.transform.parent = transform;
		UpdateGuiPos();
	}

	/// <summary>
	/// The counter sits at the bottom left of the screen.
	/// </summary>
	public void UpdateGuiPos()
	{
		if (m_Label == null || InfoManager.GetInstance().GetOrthoCam() == null)
		{
			return;
		}
		m_Label.transform.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(0f,
			InfoManager.GetInstance().GetScreenHeight() * 0.08f, 0f)) + Vector3.right * 1.2f;
		m_Label.transform.localScale = Vector3.one * 2.8f;
	}

	/// <summary>
	/// Starts the popups of the balls left, one after the other, each worth BALLS_COST. Returns
	/// how long they take, which ScoreManager waits before the results begin.
	/// </summary>
	public float PopupScoreForRestBalls()
	{
		m_LevelEnded = true;
		m_RestBalls = Mathf.Max(0, ScoreManager.GetInstance().GetNotUsedBalls());
		m_NextRestBallTime = Time.time;
		Debug.Log(" level cleared with " + m_RestBalls + " balls left, " + ScoreManager.BALLS_COST + " each; at:" + Time.time);
		return m_RestBalls * REST_BALL_POPUP_TIME + REST_BALL_POPUP_END;
	}

	private void UpdateRestBalls()
	{
		if (Time.time < m_NextRestBallTime)
		{
			return;
		}
		m_NextRestBallTime = Time.time + REST_BALL_POPUP_TIME;
		m_RestBalls--;
		ScoreManager.GetInstance().AddScore(1, ScoreManager.counter.BALLS);
		ScoreManager.GetInstance().AddPopup(ScoreManager.BALLS_COST, BuzzManager.GetInstance().GetHandPos() + Vector3.up * 0.5f);
		ShowBalls(m_RestBalls);
	}
}
