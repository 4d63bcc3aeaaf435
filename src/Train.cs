using UnityEngine;

/// <summary>
/// A toy train. When a shot ball's path reaches it, it starts off along its forward axis and runs
/// for a while; the level does not end while it runs.
/// </summary>
public class Train : MonoBehaviour
{
	private const float TRAIN_SPEED = 1.5f;
	private const float TRAIN_RUN_TIME = 3.0f;

	private float m_StartTime = -1f;

	public void ShootedBallNotify()
	{
		if (m_StartTime >= 0f)
		{
			return;
		}
		m_StartTime = Time.time;
		Debug.Log(" train " + name + " starts at " + transform.position + "; at:" + Time.time);
		GUI_BallCounter.GetInstance().IngameActivity(TRAIN_RUN_TIME);
		if (animation != null)
		{
			animation.Play();
		}
	}

	private void Update()
	{
		if (m_StartTime < 0f || Time.time - m_StartTime > TRAIN_RUN_TIME)
		{
			return;
		}
		if (rigidbody != null && !rigidbody.isKinematic)
		{
			// Under physics only the run along the rails is set; it still falls and is pushed.
			Vector3 velocity = transform.forward * TRAIN_SPEED;
			velocity.y = rigidbody.velocity.y;
			rigidbody.velocity = velocity;
		}
		else
		{
			transform.position += transform.forward * TRAIN_SPEED * Time.deltaTime;
		}
	}
}
