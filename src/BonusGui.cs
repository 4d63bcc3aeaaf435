using UnityEngine;

/// <summary>
/// The bonus won from a bonus block, on the gui_laser and gui_jet prefabs. The icon shows in the
/// GUI where the block was and rises; when it has risen, the bonus takes effect: the laser burns
/// the blocks near Buzz, the jet lets Buzz run with new movement resources.
/// </summary>
public class BonusGui : MonoBehaviour
{
	private const float BONUS_SHOW_TIME = 1.0f;
	private const float BONUS_RISE = 1.0f;
	private const float BONUS_LASER_DISTANCE = 5.0f;

	private Block.BlockType m_Type;
	private Vector3 m_StartPosition;
	private float m_StartTime = -1f;

	public void Init(Block.BlockType type, Vector3 position)
	{
		m_Type = type;
		m_StartPosition = position;
		m_StartTime = Time.time;
		transform.position = position;
		if (animation != null)
		{
			animation.Play();
		}
	}

	private void Update()
	{
		if (m_StartTime < 0f)
		{
			return;
		}
		float t = (Time.time - m_StartTime) / BONUS_SHOW_TIME;
		transform.position = m_StartPosition + Vector3.up * BONUS_RISE * Mathf.Min(t, 1f);
		if (t < 1f)
		{
			return;
		}
		m_StartTime = -1f;
		if (m_Type == Block.BlockType.BLOCK_BONUS_LASER)
		{
			BlockManager.GetInstance().FireLaser(BONUS_LASER_DISTANCE);
		}
		else
		{
			ActionGUIManager.GetInstance().EnableRunWithBuz(true);
			TouchManager.GetInstance().ResetIngameMovementResourcesAmount();
		}
		Debug.Log(" bonus " + m_Type + " takes effect; at:" + Time.time);
		Destroy(gameObject);
	}
}
