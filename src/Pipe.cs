using UnityEngine;

/// <summary>
/// A pipe part, added by its Block to the block's first pipe_* child. A ball that runs into a
/// pipe_in leaves the block at its pipe_out, along the outlet's forward axis and at least as fast
/// as it came; the other parts only bounce it (Ball plays the pipe sound).
/// </summary>
public class Pipe : MonoBehaviour
{
	private const float PIPE_OUT_DISTANCE = 0.3f;
	private const float PIPE_OUT_SPEED = 3.0f;

	private Block m_Block;

	public void Init(Block block)
	{
		m_Block = block;
	}

	private void OnCollisionEnter(Collision col)
	{
		if (name != "pipe_in" || col.collider.tag != "BallTag" || m_Block == null)
		{
			return;
		}
		Transform exit = m_Block.transform.FindChild("pipe_out");
		// The ball's collider may sit on a child of the ball.
		Ball ball = col.collider.GetComponent<Ball>();
		if (ball == null && col.collider.transform.parent != null)
		{
			ball = col.collider.transform.parent.GetComponent<Ball>();
		}
		if (exit == null || ball == null)
		{
			return;
		}
		float speed = Mathf.Max(col.relativeVelocity.magnitude, PIPE_OUT_SPEED);
		ball.transform.position = exit.position + exit.forward * PIPE_OUT_DISTANCE;
		ball.rigidbody.velocity = exit.forward * speed;
		GUI_BallCounter.GetInstance().IngameActivity(0f);
		Debug.Log(" ball through the pipe of B[" + m_Block.GetId() + "]; at:" + Time.time);
	}
}
