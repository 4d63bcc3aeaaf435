using UnityEngine;

/// <summary>
/// The in-game counter of the living aliens. Only the members the scripts call are declared;
/// their behaviour is still to be written.
/// </summary>
public class GUI_AlienManager : MonoBehaviour
{
	private static GUI_AlienManager m_Singleton;

	public static GUI_AlienManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#GUI_AlienManager");
			m_Singleton = obj.AddComponent<GUI_AlienManager>();
		}
		return m_Singleton;
	}

	public void Init(int aliens)
	{
	}

	public void UpdateGuiPos()
	{
	}

	public void SetVisibility(bool visible)
	{
	}
}
