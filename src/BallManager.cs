using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the balls of a level: creates them, steps the thrown ones every frame, ends those that
/// came to rest, and lets the sling load the next ball once no thrown ball is left.
/// </summary>
public class BallManager : MonoBehaviour
{
	private const float BALL_SIZE = 0.4f;

	private static BallManager m_Singleton;

	private List<Ball> m_Balls = new List<Ball>();

	public static BallManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#BallManager");
			m_Singleton = obj.AddComponent<BallManager>();
		}
		return m_Singleton;
	}

	public void Init()
	{
		m_Balls.Clear();
	}

	/// <summary>
	/// Called from Main.Update every frame.
	/// </summary>
	public void UpdateBalls()
	{
		foreach (Ball ball in m_Balls.ToArray())
		{
			if (ball == null)
			{
				m_Balls.Remove(ball);
				continue;
			}
			if (!ball.UpdateBall())
			{
				KeepExplodingBomb(ball);
				continue;
			}
			// A thrown ball that lay still for a second is done.
			if (ball.m_BallState == Ball.BallState.STATE_SHOT && ball.IsStationary())
			{
				ball.ThisIsTheEnd();
				KeepExplodingBomb(ball);
			}
		}
	}

	/// <summary>
	/// Makes a ball of the type in Buzz's hand. A loaded ball waits there with its physics off
	/// until it is thrown; any other ball is in play at once.
	/// </summary>
	public Ball AddBall(InfoManager.BallType type, bool loaded)
	{
		GameObject holder = new GameObject("#Ball");
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/Game_Logic/Balls/Ball_" + type, typeof(GameObject)));
		go.name = "Ball";
		go.transform.parent = holder.transform;
		go.transform.localScale = Vector3.one * BALL_SIZE;
		// The blocks know a ball by its tag, on the ball and on the mesh that carries its second
		// collider; the ice ball's own collider is a trigger, as the blocks freeze in OnTriggerEnter.
		go.tag = "BallTag";
		go.transform.GetChild(0).gameObject.tag = "BallTag";
		go.collider.isTrigger = type == InfoManager.BallType.TYPE_IceBall;

		Ball ball = go.GetComponent<Ball>();
		ball.Init(type);
		SetAllPhysics(go.transform, !loaded);
		m_Balls.Add(ball);
		return ball;
	}

	/// <summary>
	/// The ball went into something (a pipe, or broke up into others) and leaves play without the
	/// effects of its end.
	/// </summary>
	public void EnterObject(Ball ball)
	{
		m_Balls.Remove(ball);
		ball.DeleteAssets(true);
	}

	/// <summary>
	/// The ball has ended. Once no thrown ball is left, the next one comes to Buzz's hand.
	/// </summary>
	public void Forgot(Ball ball)
	{
		m_Balls.Remove(ball);
		foreach (Ball b in m_Balls)
		{
			if (b != null && b.m_BallState != Ball.BallState.STATE_PENDING)
				return;
		}
		SlingManager.GetInstance().ObtainBall();
	}

	/// <summary>
	/// Turns every collider at and below what on or off.
	/// </summary>
	public void SetAllPhysics(Transform what, bool state)
	{
		for (int i = 0; i < what.childCount; i++)
			SetAllPhysics(what.GetChild(i), state);
		foreach (Collider c in what.gameObject.GetComponents<Collider>())
			c.enabled = state;
	}

	public void DeleteAllBalls()
	{
		foreach (Ball ball in m_Balls)
		{
			if (ball != null)
				Destroy(ball.transform.parent != null ? ball.transform.parent.gameObject : ball.gameObject);
		}
		m_Balls.Clear();
	}

	/// <summary>
	/// A bomb that ended before its power was used explodes where it is instead: it stays in play
	/// until the blast is over.
	/// </summary>
	private void KeepExplodingBomb(Ball ball)
	{
		if (ball != null && ball.m_BallType == InfoManager.BallType.TYPE_BombBall && ball.m_ActionPhase == 1
			&& ball.m_BallState != Ball.BallState.STATE_RELEASED && !m_Balls.Contains(ball))
		{
			ball.SetState(Ball.BallState.STATE_SHOT);
			m_Balls.Add(ball);
		}
	}
}
