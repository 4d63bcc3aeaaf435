using UnityEngine;

/// <summary>
/// An alien, added by AlienManager to every "AlienTag" object. It falls in with the blocks, idles
/// on them, and dies when a ball touches it, when a block or the ground strikes it hard enough,
/// in a bomb's blast or when it falls out of the scene; its death goes to AlienManager and to the
/// score.
/// </summary>
public class Alien : MonoBehaviour
{
	// A hit slower than this does not kill; a vulnerable alien dies at a lighter one.
	private const float ALIEN_MINIMUM_DAMAGE = 1.5f;
	private const float ALIEN_VULNERABLE_DAMAGE = 0.5f;
	// Hits in the first moments after landing are only the structure settling.
	private const float ALIEN_BEGIN_INACTIVE_TIME = 0.5f;
	private const float ALIEN_FALLING_SPEED = 0.4f;
	private const float ALIEN_OUT_OF_SCENE_HEIGHT = -1.0f;
	private const float ALIEN_SCARED_TIME = 1.0f;

	public enum CostumeType
	{
		Zurg,
		Western,
		Fairytale,
		Prehistoric,
		Aqua,
	}

	/// <summary>
	/// Only reached by casting the variation number, (Alien.CostumeVariation)n.
	/// </summary>
	public enum CostumeVariation
	{
	}

	public enum LifeState
	{
		STATE_IDLE,
		STATE_BORING,
		STATE_BEGIN_ANIM,
		STATE_SCARED,
		STATE_FALLING,
		STATE_DEAD,
	}

	public bool m_IsFocused;

	private int m_Id;
	private LifeState m_State;
	private bool m_Vulnerable;
	private Vector3 m_FinalPosition;
	private float m_StateTime;
	private float m_PlayTime = float.MaxValue;
	private float m_BoringDelay;

	/// <summary>
	/// Like the blocks, the alien drops in from four times its height when the level implodes.
	/// It is kinematic until it stands in place.
	/// </summary>
	public void Init(int id)
	{
		m_Id = id;
		m_BoringDelay = Random.Range(4.0f, 8.0f);
		m_FinalPosition = transform.position;
		if (InfoManager.GetInstance().WouldLevelImplode())
		{
			rigidbody.isKinematic = true;
			transform.position = new Vector3(m_FinalPosition.x, m_FinalPosition.y * 4.0f, m_FinalPosition.z);
			SetState(LifeState.STATE_BEGIN_ANIM);
		}
		else
		{
			m_PlayTime = Time.time;
			SetState(LifeState.STATE_IDLE);
		}
	}

	/// <summary>
	/// The model holds one child per costume; the variation picks the column of its texture.
	/// </summary>
	public void SetCostume(CostumeType type, CostumeVariation variation)
	{
		Transform model = GetModel();
		if (model == null)
		{
			return;
		}
		foreach (CostumeType costume in System.Enum.GetValues(typeof(CostumeType)))
		{
			Transform child = model.FindChild(costume.ToString());
			if (child != null)
			{
				child.gameObject.active = (costume == type);
				if (costume == type && child.renderer != null)
				{
					child.renderer.material.mainTextureOffset = new Vector2(0.25f * (int)variation, 0f);
				}
			}
		}
	}

	private Transform GetModel()
	{
		return transform.childCount > 0 ? transform.GetChild(0) : null;
	}

	public LifeState GetState()
	{
		return m_State;
	}

	private void SetState(LifeState state)
	{
		m_State = state;
		m_StateTime = Time.time;
		Transform model = GetModel();
		if (model != null && model.animation != null && state != LifeState.STATE_BEGIN_ANIM)
		{
			model.animation.Play(state.ToString().Substring(6).ToLower());
		}
	}

	private void Update()
	{
		switch (m_State)
		{
			case LifeState.STATE_BEGIN_ANIM:
				{
					Vector3 pos = transform.position;
					pos.y -= Block.BLOCK_BEGIN_ANIM_FALLING_SPEED;
					if (pos.y <= m_FinalPosition.y)
					{
						pos = m_FinalPosition;
						rigidbody.isKinematic = false;
						m_PlayTime = Time.time;
						SetState(LifeState.STATE_IDLE);
					}
					transform.position = pos;
				} break;
			case LifeState.STATE_DEAD:
				break;
			default:
				UpdateAlive();
				break;
		}
	}

	private void UpdateAlive()
	{
		if (transform.position.y < ALIEN_OUT_OF_SCENE_HEIGHT)
		{
			Kill(false);
			return;
		}
		bool moving = rigidbody.velocity.magnitude > ALIEN_FALLING_SPEED;
		if (moving)
		{
			if (m_State != LifeState.STATE_FALLING)
			{
				SetState(LifeState.STATE_FALLING);
			}
			GUI_BallCounter.GetInstance().IngameActivity(0f);
		}
		else if (m_State == LifeState.STATE_FALLING
			|| (m_State == LifeState.STATE_SCARED && Time.time - m_StateTime > ALIEN_SCARED_TIME))
		{
			SetState(LifeState.STATE_IDLE);
		}
		else if (m_State == LifeState.STATE_IDLE && Time.time - m_StateTime > m_BoringDelay)
		{
			// Now and then an idle alien gets bored, for as long as its animation lasts.
			SetState(LifeState.STATE_BORING);
		}
		else if (m_State == LifeState.STATE_BORING && Time.time - m_StateTime > 1.0f)
		{
			SetState(LifeState.STATE_IDLE);
		}
	}

	private void OnCollisionEnter(Collision col)
	{
		if (m_State == LifeState.STATE_DEAD || m_State == LifeState.STATE_BEGIN_ANIM)
		{
			return;
		}
		if (col.collider.tag == "BallTag")
		{
			Kill(true);
			return;
		}
		if (Time.time - m_PlayTime < ALIEN_BEGIN_INACTIVE_TIME)
		{
			return;
		}
		if (col.relativeVelocity.magnitude >= (m_Vulnerable ? ALIEN_VULNERABLE_DAMAGE : ALIEN_MINIMUM_DAMAGE))
		{
			Kill(false);
		}
	}

	private void OnTriggerEnter(Collider with)
	{
		if (with.gameObject.tag == "BombTag" && m_State != LifeState.STATE_DEAD && m_State != LifeState.STATE_BEGIN_ANIM)
		{
			Kill(false);
		}
	}

	/// <summary>
	/// A shot ball's path reaches the alien: it is the ball's target now, and it is scared.
	/// </summary>
	public void ShootedBallNotify()
	{
		if (m_State == LifeState.STATE_DEAD)
		{
			return;
		}
		m_IsFocused = true;
		SetState(LifeState.STATE_SCARED);
	}

	/// <summary>
	/// The sling aims at the alien: it is scared, and may say so.
	/// </summary>
	public void UnderAttackNotify()
	{
		if (m_State == LifeState.STATE_IDLE || m_State == LifeState.STATE_BORING)
		{
			SetState(LifeState.STATE_SCARED);
			AlienManager.DoAlienComment(m_Id, AlienManager.GetRandomAlienComment(), false);
		}
	}

	public void AttackFocusedAlien()
	{
		if (m_IsFocused && m_State != LifeState.STATE_BEGIN_ANIM)
		{
			Kill(false);
		}
	}

	/// <summary>
	/// From now on a light hit is enough to kill the alien.
	/// </summary>
	public void SetVulneable()
	{
		m_Vulnerable = true;
	}

	/// <summary>
	/// A ball that kills the alien meets the kinematic barrier where the alien stood, so it does
	/// not fly on through the empty place.
	/// </summary>
	private void Kill(bool byBall)
	{
		if (m_State == LifeState.STATE_DEAD)
		{
			return;
		}
		SetState(LifeState.STATE_DEAD);
		Debug.Log(" alien[" + m_Id + "] killed at " + transform.position + ", " + (AlienManager.GetInstance().GetLeftLive() - 1) + " aliens left; at:" + Time.time);

		AlienManager.GetInstance().RemoveOne();
		ScoreManager.GetInstance().AddScore(1, ScoreManager.counter.ALIEN);
		ScoreManager.GetInstance().AddPopup(ScoreManager.ALIEN_COST, transform.position);
		AlienManager.GetInstance().DoRandomVoiceSfx(m_Id);
		GUI_BallCounter.GetInstance().IngameActivity(0f);
		if (byBall)
		{
			AlienManager.GetInstance().CreateKinematicBarrier(transform);
		}
		Instantiate((GameObject)Resources.Load("Prefabs/Game_Logic/Effects/FX_Block_Disappear", typeof(GameObject)), transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
