using UnityEngine;

/// <summary>
/// The in-game action GUI. Its GameObject carries the Camera that the scripts reach through
/// ActionGUIManager.GetInstance().camera. Only the members the scripts call are declared; their
/// behaviour is still to be written.
/// </summary>
public class ActionGUIManager : MonoBehaviour
{
	private static ActionGUIManager m_Singleton;

	public static ActionGUIManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#ActionGUIManager");
			obj.AddComponent<Camera>();
			m_Singleton = obj.AddComponent<ActionGUIManager>();
		}
		return m_Singleton;
	}

	public void Init()
	{
	}

	public void ActivateGui(bool active, float animationTime = 0f)
	{
	}

	public void DecreaseActionButtonVisibility(bool animate = true)
	{
	}

	public void Freeze(bool freeze)
	{
	}

	public void UnFreeze()
	{
	}

	public void UpdateGuiPos()
	{
	}

	public void ShowAimingTutorial()
	{
	}

	public void SetArrowTutorialVisibility(bool visible)
	{
	}

	public void EndGUI()
	{
	}

	public void EnableRunWithBuz(bool enable)
	{
	}
}
