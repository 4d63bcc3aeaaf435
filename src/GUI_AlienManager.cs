using UnityEngine;

/// <summary>
/// The in-game counter of the living aliens, at the top right of the screen. It follows
/// AlienManager's live count.
/// </summary>
public class GUI_AlienManager : MonoBehaviour
{
	private static GUI_AlienManager m_Singleton;

	private GameObject m_Label;
	private int m_ShownAliens;
	private bool m_Visible = true;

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
		ShowAliens(aliens);
	}

	private void Update()
	{
		// The counter goes with the rest of the in-game GUI once the results show.
		if (m_Label != null && TouchManager.GetInstance().m_Environment == TouchManager.Environment.REWARD_SCREEN)
		{
			Destroy(m_Label);
			m_Label = null;
		}
		else if (m_Label != null && AlienManager.GetInstance().GetLeftLive() != m_ShownAliens)
		{
			ShowAliens(AlienManager.GetInstance().GetLeftLive());
		}
	}

	private void ShowAliens(int aliens)
	{
		m_ShownAliens = aliens;
		if (m_Label != null)
		{
			Destroy(m_Label);
		}
		m_Label = TextManager.GetInstance().GetWord("" + Mathf.Max(0, aliens), TextManager.TextSkin.F_White, TextManager.Align.ACenter);
		m_Label.transform.parent = transform;
		UpdateGuiPos();
		SetVisibility(m_Visible);
	}

	public void UpdateGuiPos()
	{
		if (m_Label == null || InfoManager.GetInstance().GetOrthoCam() == null)
		{
			return;
		}
		m_Label.transform.position = InfoManager.GetInstance().GetOrthoCam().ScreenToWorldPoint(new Vector3(
			InfoManager.GetInstance().GetScreenWidth(), InfoManager.GetInstance().GetScreenHeight() * 0.92f, 0f)) + Vector3.left * 1.2f;
		m_Label.transform.localScale = Vector3.one * 2.8f;
	}

	/// <summary>
	/// Hidden in a level without aliens, where the counter would mean nothing.
	/// </summary>
	public void SetVisibility(bool visible)
	{
		m_Visible = visible;
		if (m_Label != null)
		{
			GUI_Effects.ActiveTransform(m_Label.transform, visible);
		}
	}
}
