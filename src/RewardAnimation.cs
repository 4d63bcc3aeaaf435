using UnityEngine;

/// <summary>
/// The results screen animation on the "_RewardAnimation" prefab. Only the members the scripts
/// call are declared; their behaviour is still to be written.
/// </summary>
public class RewardAnimation : MonoBehaviour
{
	/// <summary>
	/// InfoManager.InitRandomHints keeps one flag per hint category from THREE_STARS to 6.
	/// </summary>
	public enum hintState
	{
		THREE_STARS,
	}

	public void Init()
	{
	}

	public GameObject InitAlienHint(bool visible)
	{
		return null;
	}

	public void SetStarsCount(int stars)
	{
	}

	public void StartBuzz()
	{
	}

	public void AddTargetScore(int score)
	{
	}

	/// <summary>
	/// Returns true when the counting has reached its target.
	/// </summary>
	public bool UpdateRewardScore(Transform backTable, int maxScore)
	{
		return false;
	}

	public void setHintDeltaTime(float time)
	{
	}

	public void UpdateAlienHintAndAchievementShow()
	{
	}

	public void CheckForNextAchPopup()
	{
	}

	public void TouchBegin(Vector3 position)
	{
	}

	public void SkipAnimations()
	{
	}

	public void HideElements()
	{
	}
}
