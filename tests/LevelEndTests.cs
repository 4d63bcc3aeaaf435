using UnityEngine;
using Xunit;

public class LevelEndTests : GameTest
{
	[Fact]
	public void ClearingEveryAlienWinsTheLevelWithTheBallsLeftScored()
	{
		LayoutLevel.Enter(PrefsFile);
		string level = InfoManager.GetInstance().GetLevelName(1);
		LayoutLevel.ThrowAtThePlank();
		Program.Wait(2f);
		Assert.Equal(0, LayoutLevel.Aliens());
		Assert.Equal(TouchManager.Environment.INGAME_ENDING, TouchManager.GetInstance().m_Environment);

		Program.Wait(8f);
		Assert.Equal(TouchManager.Environment.REWARD_SCREEN, TouchManager.GetInstance().m_Environment);
		Assert.False(InfoManager.GetInstance().m_IsPreviousLevelLost);
		// Three aliens, the glass plank, and the two balls not thrown.
		Assert.Equal(3 * 500 + 25 + 2 * 2500, InfoManager.GetInstance().GetHighScore(level));
		Assert.True(InfoManager.GetInstance().IsUnlocked(2));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SpentBallsLoseTheLevelOnlyOnceNothingMovesAnyMore()
	{
		LayoutLevel.Enter(PrefsFile);
		string level = InfoManager.GetInstance().GetLevelName(1);
		int balls = InfoManager.GetInstance().GetBallCount(level, 1);
		for (int i = 0; i < balls - 1; i++)
		{
			Assert.Equal(TouchManager.Environment.INGAME, TouchManager.GetInstance().m_Environment);
			// A pull up throws the ball down, to Buzz's feet.
			Program.Drag(new Vector2(640f, 360f), new Vector2(640f, 460f));
			for (int f = 0; f < 300 && SlingManager.GetInstance().GetLoadedBall() == null; f++)
			{
				Engine.Frame(Program.FrameTime);
			}
		}
		// The last one goes high up to the left, and flies for more than two seconds; the level
		// waits for it, then for a quiet while after it came to rest.
		Ball last = SlingManager.GetInstance().GetLoadedBall();
		Program.Drag(new Vector2(640f, 360f), new Vector2(710f, 160f));
		Program.Wait(2.4f);
		Assert.Equal(TouchManager.Environment.INGAME, TouchManager.GetInstance().m_Environment);
		for (int f = 0; f < 600 && last; f++)
		{
			Engine.Frame(Program.FrameTime);
		}
		Assert.Equal(TouchManager.Environment.INGAME, TouchManager.GetInstance().m_Environment);
		Program.Wait(2f);
		Assert.NotEqual(TouchManager.Environment.INGAME, TouchManager.GetInstance().m_Environment);

		Program.Wait(3f);
		Assert.True(InfoManager.GetInstance().m_IsPreviousLevelLost);
		Assert.Equal(0, InfoManager.GetInstance().GetHighScore(level));
		Assert.False(InfoManager.GetInstance().IsUnlocked(2));
		Assert.Equal(3, LayoutLevel.Aliens());
		Assert.Empty(Engine.Exceptions);
	}
}
