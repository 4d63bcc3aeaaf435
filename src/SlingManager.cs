using UnityEngine;

/// <summary>
/// The sling that loads and aims the balls. Its object is "#SlingManagerObject", the name
/// ScoreManager looks up. Only the members the scripts call are declared; their behaviour is
/// still to be written.
/// </summary>
public class SlingManager : MonoBehaviour
{
	private static SlingManager m_Singleton;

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
	}

	public void ObtainBall()
	{
	}

	public int GetElementSize()
	{
		return 0;
	}

	public void SetCompassVisibility(bool visible)
	{
	}

	public void Freeze()
	{
	}
}
