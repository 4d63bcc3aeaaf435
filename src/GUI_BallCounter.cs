using UnityEngine;

/// <summary>
/// The in-game counter of the remaining balls. Only the members the scripts call are declared;
/// their behaviour is still to be written.
/// </summary>
public class GUI_BallCounter : MonoBehaviour
{
	private static GUI_BallCounter m_Singleton;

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
	}

	public void IngameActivity(float time)
	{
	}

	public void UpdateGuiPos()
	{
	}

	/// <summary>
	/// Returns the delay ScoreManager waits before the results begin.
	/// </summary>
	public float PopupScoreForRestBalls()
	{
		return 0f;
	}
}
