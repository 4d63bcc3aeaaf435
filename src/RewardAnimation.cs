using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level end's animation, on the "_RewardAnimation" prefab. ScoreManager steps it: Buzz, the
/// score counted up on the back table bar by bar with its stars, then the alien with a hint and
/// the popups of the achievements reached.
/// </summary>
public class RewardAnimation : MonoBehaviour
{
	/// <summary>
	/// HIDDEN and SHOWN tell whether the hint's bubble is up. THREE_STARS to RANDOM are the hint
	/// categories, by the result; InfoManager.InitRandomHints keeps one used-all flag for each.
	/// </summary>
	public enum hintState
	{
		HIDDEN,
		SHOWN,
		THREE_STARS,
		TWO_STARS,
		TWO_STARS_BALLS,
		ONE_STAR,
		RANDOM,
	}

	// A bar counts up in this much game time, by at least the cost of one block a frame.
	const float COUNT_TIME = 0.8f;
	const int COUNT_MIN_STEP = ScoreManager.BLOCK_COST;
	// An achievement popup comes this long after the hint or after the previous popup is closed.
	const float ACH_POPUP_DELAY = 1.1f;
	const float ACH_POPUP_OPEN = float.MaxValue;
	const int LAST_TEN = 10;

	private int m_TargetScore = 0;
	private int m_CurrentScore = 0;
	private int m_BarStart = 0;
	private bool m_Counting = false;
	private bool m_Hurry = false;
	private int m_StarsCount = 0;
	private int m_ShownStars = 0;
	private Transform m_BackTable = null;
	private GameObject m_ScoreText = null;
	private Transform m_Buzz = null;
	private GameObject m_HintBubble = null;
	private hintState m_HintState = hintState.HIDDEN;
	private float m_HintTime = -1f;
	private float m_NextAchPopupTime = 0f;
	private bool m_Hidden = false;

	/// <summary>
	/// Called when the result screen is built (not on the fail screen): the tally starts from 0.
	/// </summary>
	public void Init()
	{
		m_TargetScore = 0;
		m_CurrentScore = 0;
		m_BarStart = 0;
		m_Counting = false;
		m_Hurry = false;
		m_StarsCount = 0;
		m_ShownStars = 0;
		m_BackTable = null;
		m_ScoreText = null;
		m_Hidden = false;
	}

	/// <summary>
	/// Builds the hint alien ("alien_hint") with its bubble ("alien_bubble") and returns it; its
	/// child 0 holds the fly-in "gui_captionsshow", which ScoreManager pauses until CAST_ALIEN.
	/// With visible the bubble's hint comes at once, else after setHintDeltaTime.
	/// </summary>
	public GameObject InitAlienHint(bool visible)
	{
		GameObject alien = Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/_GUI_REWARD/alien_hint", typeof(GameObject))) as GameObject;
		// Child 0 must be the alien itself before the bubble joins.
		alien.transform.GetChild(0).animation.Play("gui_captionsshow");
		m_HintBubble = Instantiate(Resources.Load("Prefabs/Game_Logic/GUI/_GUI_REWARD/alien_bubble", typeof(GameObject))) as GameObject;
		m_HintBubble.transform.parent = alien.transform;
		InfoManager.GetInstance().SetRendererVisibility(m_HintBubble.transform, false);

		m_HintState = hintState.HIDDEN;
		m_HintTime = visible ? Time.time : -1f;
		ScoreManager.GetInstance().UpdateRewardGuiPos();
		return alien;
	}

	/// <summary>
	/// The stars the level earned (1 to 3; 0 on a fail): the tally shows no more than these.
	/// </summary>
	public void SetStarsCount(int stars)
	{
		m_StarsCount = Mathf.Min(stars, 3);
	}

	/// <summary>
	/// Buzz of the reward screen comes in and plays his animation.
	/// </summary>
	public void StartBuzz()
	{
		m_Buzz = transform.Find("Buzz");
		InfoManager.GetInstance().SetVisibility(m_Buzz, true);
		m_Buzz.animation.Play();
	}

	/// <summary>
	/// The next bar of the tally: its points are counted up on top of the score shown.
	/// </summary>
	public void AddTargetScore(int score)
	{
		m_BarStart = m_CurrentScore = m_TargetScore;
		m_TargetScore += score;
		m_Counting = true;
	}

	/// <summary>
	/// Counts the score shown on the back table one frame further and shows the stars it has
	/// reached. Returns true when the counting has reached its target.
	/// </summary>
	public bool UpdateRewardScore(Transform backTable, int maxScore)
	{
		m_BackTable = backTable;
		if (m_Hidden)
		{
			return true;
		}
		if (m_CurrentScore < m_TargetScore || m_ScoreText == null)
		{
			int step = Mathf.Max(COUNT_MIN_STEP, Mathf.RoundToInt((m_TargetScore - m_BarStart) * Time.deltaTime / COUNT_TIME));
			m_CurrentScore = m_Hurry ? m_TargetScore : Mathf.Min(m_TargetScore, m_CurrentScore + step);
			ShowScore();
		}

		// The stars come as the score passes the marks that earn them, but never more than the
		// level earned.
		int aliens = AlienManager.GetInstance().GetSumOfAliens();
		ShowStars(Mathf.Min(m_StarsCount, InfoManager.GetInstance().GetEarnedStars(m_CurrentScore, maxScore, aliens)));

		return m_CurrentScore >= m_TargetScore;
	}

	/// <summary>
	/// The hint comes this long after now.
	/// </summary>
	public void setHintDeltaTime(float time)
	{
		m_Counting = false;
		m_HintTime = Time.time + time;
		int hiscore = ScoreManager.GetInstance().m_LevelHiscore;
		Debug.Log((m_StarsCount == 0 ? " reward: level failed" : " reward: score " + m_TargetScore + ", " + m_StarsCount + " stars, "
			+ (hiscore == 0 ? "new high score" : "high score " + hiscore)) + "; at:" + Time.time);
	}

	/// <summary>
	/// Called each frame once the tally is done: every earned star is up, the hint comes at its
	/// time, then the popups of the achievements reached follow one after the other.
	/// </summary>
	public void UpdateAlienHintAndAchievementShow()
	{
		if (m_Hidden)
		{
			return;
		}
		ShowStars(m_StarsCount);

		if (m_HintState == hintState.HIDDEN)
		{
			if (m_HintTime >= 0f && m_HintTime <= Time.time)
			{
				ShowHint();
			}
			return;
		}

		if (TouchManager.GetInstance().m_Environment != TouchManager.Environment.REWARD_SCREEN)
		{
			return;
		}
		if (m_NextAchPopupTime == ACH_POPUP_OPEN)
		{
			m_NextAchPopupTime = Time.time + ACH_POPUP_DELAY;
		}
		else if (m_NextAchPopupTime <= Time.time && InfoManager.GetInstance().GetAchievmentsManager().IsNeedToShowPopup())
		{
			CheckForNextAchPopup();
		}
	}

	/// <summary>
	/// Opens the popup of the next achievement reached, if one waits.
	/// </summary>
	public void CheckForNextAchPopup()
	{
		Achievments achievements = InfoManager.GetInstance().GetAchievmentsManager();
		Achievments.bigEvent next = achievements.GetNextPopup();
		if (next == Achievments.bigEvent.LAST_EVENT)
		{
			return;
		}
		PopupManager.GetInstance().CreateWindow(PopupManager.PopupWindow.NEW_ACHIEVEMENT, PopupManager.PopupWindow.NO_WINDOW,
			achievements.GetCaption(next));
		// The delay to the next one starts when this one is closed.
		m_NextAchPopupTime = ACH_POPUP_OPEN;
	}

	/// <summary>
	/// A tap hurries the tally (the bars left come at once), or brings the hint at once.
	/// </summary>
	public void TouchBegin(Vector3 position)
	{
		if (m_Counting)
		{
			m_Hurry = true;
		}
		else if (m_HintState == hintState.HIDDEN && m_HintTime > Time.time)
		{
			m_HintTime = Time.time;
		}
	}

	/// <summary>
	/// Everything to its end at once: the score, the stars, Buzz and the hint.
	/// </summary>
	public void SkipAnimations()
	{
		m_Hurry = true;
		if (m_BackTable != null && m_CurrentScore < m_TargetScore)
		{
			m_CurrentScore = m_TargetScore;
			ShowScore();
		}
		ShowStars(m_StarsCount);
		if (m_Buzz != null)
		{
			AnimationState state = m_Buzz.animation[m_Buzz.animation.clip.name];
			state.time = state.length;
		}
		if (m_HintState == hintState.HIDDEN && m_HintTime >= 0f)
		{
			m_HintTime = Time.time;
		}
	}

	/// <summary>
	/// Hides Buzz, the score and the hint for good (the episode-end popup covers the screen).
	/// </summary>
	public void HideElements()
	{
		m_Hidden = true;
		InfoManager.GetInstance().SetVisibility(transform, false);
		InfoManager.GetInstance().SetVisibility(m_HintBubble == null ? null : m_HintBubble.transform, false);
		if (m_ScoreText != null)
		{
			m_ScoreText.active = false;
		}
	}

	// The counted score, rebuilt on the back table each time it changes.
	void ShowScore()
	{
		Destroy(m_ScoreText);
		m_ScoreText = TextManager.GetInstance().GetNumber(m_CurrentScore, TextManager.TextSkin.F_White, 5);
		m_ScoreText.transform.parent = m_BackTable;
		m_ScoreText.transform.localScale = Vector3.one * 0.2f;
		m_ScoreText.transform.localPosition = new Vector3(0f, 0.1f, 0.01f);
	}

	// Star_A, Star_B and Star_C come in turn; three stars start the fireworks.
	void ShowStars(int stars)
	{
		if (m_BackTable == null)
		{
			return;
		}
		while (m_ShownStars < stars)
		{
			InfoManager.GetInstance().SetVisibility(m_BackTable.FindChild("Star_" + (char)('A' + m_ShownStars)), true);
			m_ShownStars++;
			if (m_ShownStars == 3)
			{
				InfoManager.GetInstance().FireworksEffect(InfoManager.FireworksType.REWARD);
			}
		}
	}

	// The bubble comes up with a hint for the result.
	void ShowHint()
	{
		string hint = TextsFile.GetText(ChooseHint());
		Debug.Log(" alien hint: " + hint + "; at:" + Time.time);
		GameObject text = TextManager.GetInstance().GetWord(hint, TextManager.TextSkin.F_Normal, TextManager.Align.ALeft);
		text.transform.parent = m_HintBubble.transform;
		text.transform.localScale = Vector3.one * 0.12f;
		text.transform.localPosition = new Vector3(0f, 0f, -0.01f);
		TextManager.GetInstance().Wrapper(text, m_HintBubble.renderer.bounds.extents.x * 0.8f, TextManager.Align.ACenter, 0.8f);
		InfoManager.GetInstance().SetRendererVisibility(m_HintBubble.transform, true);
		m_HintState = hintState.SHOWN;
		m_NextAchPopupTime = Time.time + ACH_POPUP_DELAY;
	}

	/// <summary>
	/// A hint of the result's category not shown yet; once a category is used up, random hints,
	/// none of the last ten again.
	/// </summary>
	StringConst.STR_KEY ChooseHint()
	{
		InfoManager info = InfoManager.GetInstance();
		info.InitRandomHints();
		hintState category = ResultCategory();
		StringConst.STR_KEY hint = StringConst.STR_KEY.EMPTY;

		// Three stars and the old high score still stands: better it.
		if (category == hintState.THREE_STARS && ScoreManager.GetInstance().m_LevelHiscore > 0)
		{
			hint = StringConst.STR_KEY.HINT_GOING_TO_BETTER_HS;
		}
		else if (!info.m_UsedAllFromCategorie[category - hintState.THREE_STARS])
		{
			hint = PickHint(category, info.m_UsedHints);
			if (hint == StringConst.STR_KEY.EMPTY)
			{
				info.m_UsedAllFromCategorie[category - hintState.THREE_STARS] = true;
			}
		}
		if (hint == StringConst.STR_KEY.EMPTY && !info.m_UsedAllFromCategorie[hintState.RANDOM - hintState.THREE_STARS])
		{
			hint = PickHint(hintState.RANDOM, info.m_UsedHints);
			if (hint == StringConst.STR_KEY.EMPTY)
			{
				info.m_UsedAllFromCategorie[hintState.RANDOM - hintState.THREE_STARS] = true;
			}
		}
		if (hint == StringConst.STR_KEY.EMPTY)
		{
			hint = PickHint(hintState.RANDOM, info.m_LastTenHints);
		}

		if (!info.m_UsedHints.Contains(hint))
		{
			info.m_UsedHints.Add(hint);
		}
		info.m_LastTenHints.Add(hint);
		if (info.m_LastTenHints.Count > LAST_TEN)
		{
			info.m_LastTenHints.RemoveAt(0);
		}
		return hint;
	}

	// Two stars: the collectible stars were missed, or too many balls were used.
	hintState ResultCategory()
	{
		switch (m_StarsCount)
		{
			case 3:
				return hintState.THREE_STARS;
			case 2:
				return ScoreManager.GetInstance().m_ShootedStars < 3 ? hintState.TWO_STARS : hintState.TWO_STARS_BALLS;
			default:
				return hintState.ONE_STAR;
		}
	}

	// A random hint of the category that is not in the list; EMPTY when there is none.
	StringConst.STR_KEY PickHint(hintState category, List<StringConst.STR_KEY> skip)
	{
		List<StringConst.STR_KEY> left = new List<StringConst.STR_KEY>();
		for (StringConst.STR_KEY key = FirstHint(category); key <= LastHint(category); key++)
		{
			// The _FREE hints are the free edition's.
			bool free = key >= StringConst.STR_KEY.HINT_RANDOM_12_FREE && key <= StringConst.STR_KEY.HINT_RANDOM_16_FREE;
			if (!free && !skip.Contains(key))
			{
				left.Add(key);
			}
		}
		return left.Count == 0 ? StringConst.STR_KEY.EMPTY : left[Random.Range(0, left.Count)];
	}

	StringConst.STR_KEY FirstHint(hintState category)
	{
		switch (category)
		{
			case hintState.THREE_STARS: return StringConst.STR_KEY.HINT_THREE_STARS_1;
			case hintState.TWO_STARS: return StringConst.STR_KEY.HINT_TWO_STARS_1;
			case hintState.TWO_STARS_BALLS: return StringConst.STR_KEY.HINT_TWO_STARS_5_B;
			case hintState.ONE_STAR: return StringConst.STR_KEY.HINT_ONESTARS_1;
			default: return StringConst.STR_KEY.HINT_RANDOM_1;
		}
	}

	StringConst.STR_KEY LastHint(hintState category)
	{
		switch (category)
		{
			case hintState.THREE_STARS: return StringConst.STR_KEY.HINT_THREE_STARS_4;
			case hintState.TWO_STARS: return StringConst.STR_KEY.HINT_TWO_STARS_4_S;
			case hintState.TWO_STARS_BALLS: return StringConst.STR_KEY.HINT_TWO_STARS_7_B;
			case hintState.ONE_STAR: return StringConst.STR_KEY.HINT_ONESTARS_4;
			default: return StringConst.STR_KEY.HINT_RANDOM_20;
		}
	}
}
