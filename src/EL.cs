using UnityEngine;

/// <summary>
/// Episode list.
/// </summary>
public static class EL
{
	/// <summary>
	/// Cast to int, these match the 0-based InfoManager.m_CurrentEpisode.
	/// </summary>
	public enum EPISODES
	{
		E1_StayInToy = 0,
		E2_StayClean = 1,
		E3_MajorKnowledge = 2,
		E4_PlayAsAllGoes = 3,
		E5_OverItAll = 4,
		E6_OmniWorld = 5,
	}
}
