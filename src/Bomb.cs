using UnityEngine;

/// <summary>
/// A bomb of the scene, added by Main to every "BombTag" object. A ball, a hard knock or another
/// blast sets it off: its body vanishes and a trigger sphere, still tagged "BombTag", pushes the
/// blocks away and kills the aliens it reaches, then the bomb is gone.
/// </summary>
public class Bomb : MonoBehaviour
{
	private const float BOMB_MINIMUM_DAMAGE = 2.0f;
	// Radius of the blast, in the bomb's own size (its body has 0.5).
	private const float BOMB_BLAST_RADIUS = 3.0f;
	private const float BOMB_BLAST_TIME = 0.18f;

	private float m_ExplosionTime = -1f;

	private void OnCollisionEnter(Collision col)
	{
		if (col.collider.tag == "BallTag" || col.relativeVelocity.magnitude >= BOMB_MINIMUM_DAMAGE)
		{
			Explode();
		}
	}

	private void OnTriggerEnter(Collider with)
	{
		if (with.gameObject.tag == "BombTag")
		{
			Explode();
		}
	}

	private void Explode()
	{
		if (m_ExplosionTime >= 0f)
		{
			return;
		}
		m_ExplosionTime = Time.time;
		Debug.Log(" bomb " + name + " explodes at " + transform.position + "; at:" + Time.time);
		GUI_BallCounter.GetInstance().IngameActivity(0f);
		SfxManager.GetInstance().Play(SfxManager.Sounds.TS_BombExplosion_1a, addPitch:0.8f);
		Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_ExplosionStreaks", typeof(GameObject)), transform.position, Quaternion.identity);

		if (renderer != null)
		{
			renderer.enabled = false;
		}
		if (collider != null)
		{
			collider.isTrigger = true;
		}
		if (rigidbody != null)
		{
			rigidbody.isKinematic = true;
		}
		SphereCollider blast = gameObject.AddComponent<SphereCollider>();
		blast.isTrigger = true;
		blast.radius = BOMB_BLAST_RADIUS;
	}

	private void Update()
	{
		if (m_ExplosionTime >= 0f && Time.time - m_ExplosionTime > BOMB_BLAST_TIME)
		{
			Terminate();
		}
	}

	/// <summary>
	/// Removes the bomb at once, blast or not, as at the level's end.
	/// </summary>
	public void Terminate()
	{
		Destroy(gameObject);
	}
}
