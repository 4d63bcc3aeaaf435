using UnityEngine;

/// <summary>
/// Keeps the balls of a level. Only the members the scripts call are declared; their behaviour
/// is still to be written.
/// </summary>
public class BallManager : MonoBehaviour
{
	private static BallManager m_Singleton;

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
	}

	/// <summary>
	/// Called from Main.Update every frame.
	/// </summary>
	public void UpdateBalls()
	{
	}

	public Ball AddBall(InfoManager.BallType type, bool loaded)
	{
		return null;
	}

	public void EnterObject(Ball ball)
	{
	}

	public void Forgot(Ball ball)
	{
	}

	public void SetAllPhysics(Transform what, bool state)
	{
	}

	public void DeleteAllBalls()
	{
	}
}
