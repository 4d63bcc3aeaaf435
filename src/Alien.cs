using UnityEngine;

/// <summary>
/// An alien, added by AlienManager to every "AlienTag" object. Only the members the scripts
/// call are declared; their behaviour is still to be written.
/// </summary>
public class Alien : MonoBehaviour
{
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
	}

	public bool m_IsFocused;

	public void Init(int id)
	{
	}

	public void SetCostume(CostumeType type, CostumeVariation variation)
	{
	}

	public void AttackFocusedAlien()
	{
	}

	public void SetVulneable()
	{
	}

	public LifeState GetState()
	{
		return LifeState.STATE_IDLE;
	}

	public void UnderAttackNotify()
	{
	}

	public void ShootedBallNotify()
	{
	}
}
