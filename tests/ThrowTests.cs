using UnityEngine;
using Xunit;

// A level entered as the menu enters it (through the loading screen), and touches as the host makes them.
internal static class InLevel
{
	// The hand's ball flies up and right: to the first post of the host's layout, or short of it.
	public static readonly Vector2 PullFrom = new Vector2(400f, 300f);
	public static readonly Vector2 PullTo = new Vector2(287f, 187f);
	public static readonly Vector2 ShortPullTo = new Vector2(350f, 250f);

	// The first level whose first ball is of the type; returns its ball count.
	public static int Enter(string prefs, InfoManager.BallType first)
	{
		Program.Start(prefs);
		InfoManager info = InfoManager.GetInstance();
		int n = 0;
		while (info.GetBallType(info.GetLevelName(n), 0) != first)
		{
			n++;
		}
		LoadingScreenManager.GetInstance().LoadLevel(n + 1);
		Program.Wait(4f);
		GameTest.PastCutScenes();
		Assert.Equal(TouchManager.Environment.INGAME, TouchManager.GetInstance().m_Environment);
		return info.GetBallCount(info.GetLevelName(n), 1);
	}

	public static void Touch(Vector2 position, TouchPhase phase)
	{
		Touch touch = new Touch();
		touch.position = position;
		touch.phase = phase;
		Input.SetTouch(touch);
		Engine.Frame(Program.FrameTime);
	}

	public static Ball Throw(Vector2 from, Vector2 to)
	{
		Ball ball = SlingManager.GetInstance().GetLoadedBall();
		Program.Drag(from, to);
		return ball;
	}
}

public class ThrowTests : GameTest
{
	[Fact]
	public void ADragAimsTheReleaseThrowsAwayFromThePullAndTheNextBallComesToHand()
	{
		int balls = InLevel.Enter(PrefsFile, InfoManager.BallType.TYPE_Normal);
		Ball ball = SlingManager.GetInstance().GetLoadedBall();
		Assert.Equal(Ball.BallState.STATE_PENDING, ball.m_BallState);
		Assert.True((ball.transform.position - BuzzManager.GetInstance().GetHandPos()).magnitude < 0.1f);
		// With no power to use, the action button waits below the screen.
		Camera gui = ActionGUIManager.GetInstance().camera;
		Assert.True(gui.WorldToViewportPoint(GameObject.Find("GUI_actionbutton(Clone)").transform.position).y < 0f);

		InLevel.Touch(InLevel.PullFrom, TouchPhase.Began);
		InLevel.Touch(InLevel.ShortPullTo, TouchPhase.Moved);
		Vector3 dot = gui.WorldToScreenPoint(GameObject.Find("gui_fingerdot(Clone)").transform.position);
		Assert.True((new Vector2(dot.x, dot.y) - InLevel.ShortPullTo).magnitude < 1f);
		Vector3 radar = Camera.main.WorldToScreenPoint(BuzzManager.GetInstance().GetPosition()) - gui.WorldToScreenPoint(GameObject.Find("gui_aiming_radar(Clone)").transform.position);
		Assert.True(new Vector2(radar.x, radar.y).magnitude < 1f);

		Vector3 start = ball.transform.position;
		InLevel.Touch(InLevel.ShortPullTo, TouchPhase.Ended);
		Assert.Equal(Ball.BallState.STATE_SHOT, ball.m_BallState);
		Assert.Null(GameObject.Find("gui_aiming_radar(Clone)"));
		Program.Wait(0.1f);
		// The ball flies the compass's path, up and right.
		Vector3 d = ball.transform.position - start;
		Assert.True(ball.rigidbody.isKinematic && d.x > 0.2f && Mathf.Abs(d.y / d.x - 1f) < 0.15f);
		Assert.Equal(balls - 1, ScoreManager.GetInstance().GetNotUsedBalls());
		Assert.NotNull(GameObject.Find("#GUI_BallCounter").transform.Find("W_" + (balls - 1)));

		Program.Wait(4f);
		Ball next = SlingManager.GetInstance().GetLoadedBall();
		Assert.True(ball == null && next != null);
		Assert.Equal(Ball.BallState.STATE_PENDING, next.m_BallState);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void AShortPullThrowsNothingAndTheBackKeyDropsTheAim()
	{
		int balls = InLevel.Enter(PrefsFile, InfoManager.BallType.TYPE_Normal);
		Ball ball = InLevel.Throw(InLevel.PullFrom, InLevel.PullFrom + new Vector2(-5f, -5f));
		Assert.Equal(Ball.BallState.STATE_PENDING, ball.m_BallState);

		InLevel.Touch(InLevel.PullFrom, TouchPhase.Began);
		InLevel.Touch(InLevel.PullTo, TouchPhase.Moved);
		Assert.NotNull(GameObject.Find("gui_aiming_radar(Clone)"));
		Program.Run("back");
		InLevel.Touch(InLevel.PullTo, TouchPhase.Ended);
		Program.Wait(0.5f);
		Assert.Null(GameObject.Find("gui_aiming_radar(Clone)"));
		Assert.Equal(Ball.BallState.STATE_PENDING, ball.m_BallState);
		Assert.Equal(balls, ScoreManager.GetInstance().GetNotUsedBalls());
	}

	[Fact]
	public void AfterTheLastBallTheHandStaysEmpty()
	{
		int balls = InLevel.Enter(PrefsFile, InfoManager.BallType.TYPE_Normal);
		for (int i = 0; i < balls; i++)
		{
			// Thrown hard to the left, each ball is lost when its path ends.
			Assert.NotNull(InLevel.Throw(InLevel.PullFrom, InLevel.PullFrom + new Vector2(300f, 0f)));
			Program.Wait(3f);
		}
		Assert.Null(SlingManager.GetInstance().GetLoadedBall());
		Assert.Equal(0, ScoreManager.GetInstance().GetNotUsedBalls());
		Program.Drag(InLevel.PullFrom, InLevel.PullTo);
		Assert.Empty(Object.FindObjectsOfType(typeof(Ball)));
	}
}
