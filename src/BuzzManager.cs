using UnityEngine;

/// <summary>
/// Buzz, the player's character. Only the members the scripts call are declared; their
/// behaviour is still to be written.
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
	}

	public enum BuzzType
	{
		BT_None,
	}

	private static BuzzManager m_Singleton;

	public Transform m_WorldCenter;
	public State m_State;
	public Vector3 m_ActualPosition;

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

	public void Init()
	{
	}

	public Vector3 GetPosition()
	{
		return Vector3.zero;
	}

	public float GetRunningSpeed()
	{
		return 0f;
	}

	public Vector3 GetHandPos()
	{
		return Vector3.zero;
	}

	public Transform GetHandParent()
	{
		return null;
	}

	public float GetDistance(Vector3 position)
	{
		return 0f;
	}

	public void SetWorldCenter(Transform worldCenter)
	{
	}

	public void SetBuzzPos(Transform buzz)
	{
	}

	public void SetState(State state)
	{
	}

	public void SwitchBuzz(BuzzType type)
	{
	}

	public void Idle()
	{
	}

	public void Freeze()
	{
	}

	public void HideRewardScreenBuzz()
	{
	}
}
