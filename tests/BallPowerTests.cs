/*
 * Tests the powers of thrown balls in a level entered with a given ball type. Each test throws
 * through InLevel, lets the engine run with Program.Wait, then reads the ball, the blocks, the
 * action button and the sling.
 */
using UnityEngine;
using Xunit;

public class BallPowerTests : GameTest
{
	[Theory]
	[InlineData(InfoManager.BallType.TYPE_PufferBall)]
	[InlineData(InfoManager.BallType.TYPE_ImpactBall)]
	[InlineData(InfoManager.BallType.TYPE_BombBall)]
	public void ATapOnTheActionButtonRunsTheFlyingBallsPowerOnce(InfoManager.BallType type)
	{
		InLevel.Enter(PrefsFile, type);
		Ball ball = InLevel.Throw(InLevel.PullFrom, InLevel.PullTo);
		Program.Wait(0.2f);
		// At 0.2 s into the flight the power has not run yet: its phase is zero and the button is
		// ready.
		Assert.Equal(0, ball.m_ActionPhase);
		Assert.True(ActionGUIManager.GetInstance().IsActionReady());

		Program.Tap("GUI_actionbutton(Clone)");
		int phase = ball.m_ActionPhase;
		Assert.NotEqual(0, phase);
		Assert.False(ActionGUIManager.GetInstance().IsActionReady());
		// The button is no longer ready, so this second tap leaves the phase as the first tap set
		// it.
		Program.Tap("GUI_actionbutton(Clone)");
		Assert.Equal(phase, ball.m_ActionPhase);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AnIceBallFreezesTheBlockItHits()
	{
		InLevel.Enter(PrefsFile, InfoManager.BallType.TYPE_IceBall);
		Block post = GameObject.FindGameObjectWithTag("Block_Wood").GetComponent<Block>();
		Assert.Equal(Block.BlockType.BLOCK_WOOD, post.m_MyType);
		Ball ball = InLevel.Throw(InLevel.PullFrom, InLevel.PullFrom + new Vector2(-216f, -30f));
		Program.Wait(1.5f);
		Assert.Equal(Block.BlockType.BLOCK_GLASS, post.m_MyType);
		// A destroyed Unity object compares equal to null, so this checks that the ball is gone
		// after its hit.
		Assert.True(ball == null);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ABombThatEndsUnusedExplodesWhereItIsAndTheNextBallComes()
	{
		InLevel.Enter(PrefsFile, InfoManager.BallType.TYPE_BombBall);
		Ball ball = InLevel.Throw(InLevel.PullFrom, InLevel.PullFrom + new Vector2(-80f, -80f));
		Program.Wait(5f);
		Assert.NotNull(GameObject.Find("FX_ExplosionStreaks(Clone)"));
		Assert.True(ball == null);
		Assert.False(ActionGUIManager.GetInstance().IsActionReady());
		Assert.NotNull(SlingManager.GetInstance().GetLoadedBall());
	}
}
