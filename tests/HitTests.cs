using UnityEngine;
using Xunit;

// The second level (three balls; no episode title, no tutorial) with the host's layout: two wooden
// posts under a glass plank, an alien at each end of the plank (x 11 and 14) and one in its
// middle (x 12.5).
internal static class LayoutLevel
{
	// From the menu through the loading screen, as a tap on the level does; touches work there.
	public static void Enter(string prefs)
	{
		Program.Start(prefs);
		LoadingScreenManager.GetInstance().LoadLevel(2);
		Program.Wait(6f);
		Assert.Equal(TouchManager.Environment.INGAME, TouchManager.GetInstance().m_Environment);
	}

	// The scene loaded as the host loads it, with more objects in it before it starts.
	public static void Load(string prefs, System.Action more)
	{
		Program.Start(prefs);
		Engine.LoadScene(InfoManager.GetInstance().GetLevelName(1));
		more();
		Program.Wait(0.05f);
	}

	// A pull down and left: the ball flies up and right onto the plank.
	public static void ThrowAtThePlank()
	{
		Program.Drag(new Vector2(640f, 360f), new Vector2(478f, 301f));
	}

	public static GameObject Box(string tag, Vector3 position, float size)
	{
		GameObject box = new GameObject(tag);
		box.tag = tag;
		box.layer = LayerMask.NameToLayer("PHX_Active");
		box.transform.position = position;
		box.transform.localScale = Vector3.one * size;
		box.AddComponent<BoxCollider>();
		box.AddComponent<Rigidbody>();
		return box;
	}

	public static int Aliens()
	{
		return AlienManager.GetInstance().GetLeftLive();
	}
}

public class HitTests : GameTest
{
	[Fact]
	public void AThrownBallBreaksTheGlassAndTheFallingAliensDieEachHitScoring()
	{
		LayoutLevel.Enter(PrefsFile);
		Assert.NotNull(GameObject.Find("#GUI_AlienManager").transform.Find("W_3"));

		LayoutLevel.ThrowAtThePlank();
		for (int i = 0; i < 120 && LayoutLevel.Aliens() == 3; i++)
		{
			Engine.Frame(Program.FrameTime);
		}
		int left = LayoutLevel.Aliens();
		Assert.True(left < 3);
		Assert.Null(GameObject.Find("Block_Glass"));
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Block_Wood").Length);
		Assert.NotNull(GameObject.Find("W_25"));
		Assert.NotNull(GameObject.Find("W_500"));
		Program.Wait(0.05f);
		Assert.NotNull(GameObject.Find("W_" + (25 + 500 * (3 - left)).ToString("00000")));
		Assert.NotNull(GameObject.Find("#GUI_AlienManager").transform.Find("W_" + left));

		Program.Wait(1f);
		Assert.Equal(0, LayoutLevel.Aliens());
		Assert.Empty(GameObject.FindGameObjectsWithTag("AlienTag"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BlocksTakeTheirHitsByType()
	{
		GameObject[] blocks = new GameObject[4];
		string[] tags = { "Block_Wood", "Block_Glass", "Block_MetalDynamic", "Block_Metal" };
		LayoutLevel.Load(PrefsFile, () =>
		{
			for (int i = 0; i < 4; i++)
			{
				blocks[i] = LayoutLevel.Box(tags[i], new Vector3(2f + 2f * i, 1.5f, 0f), 0.5f);
				blocks[i].AddComponent<Block>();
			}
		});
		Program.Wait(3f);
		// Landed from their begin animation, and at rest in the air until something knocks them.
		Assert.Equal(1.5f, blocks[0].transform.position.y, 1);
		foreach (GameObject block in blocks)
		{
			block.rigidbody.WakeUp();
		}
		Program.Wait(0.55f);
		Assert.True(blocks[0] && !blocks[1]);
		Program.Wait(0.35f);

		// Wood dies a moment after it strikes the ground, glass at once, dynamic metal lands
		// whole, and static metal stays where it was put.
		Assert.False(blocks[0]);
		Assert.True(blocks[2] && blocks[2].transform.position.y < 0.3f);
		Assert.Equal(1.5f, blocks[3].transform.position.y, 1);
		Assert.NotNull(GameObject.Find("W_00050"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BlocksTurnToPlayOnlyOnceTheLastHasLanded()
	{
		GameObject high = null;
		LayoutLevel.Load(PrefsFile, () =>
		{
			high = LayoutLevel.Box("Block_Wood", new Vector3(4f, 6f, 0f), 0.5f);
			high.AddComponent<Block>();
		});
		Rigidbody post = GameObject.FindGameObjectsWithTag("Block_Wood")[0].rigidbody;
		while (high.transform.position.y > 6.001f)
		{
			Assert.True(post.isKinematic);
			Engine.Frame(Program.FrameTime);
		}
		Assert.Equal(1f, post.transform.position.y, 3);
		Engine.Frame(Program.FrameTime);
		Assert.False(post.isKinematic);
		Assert.False(high.rigidbody.isKinematic);
	}

	[Fact]
	public void AnAlienSurvivesALightTouchButNotAHardHit()
	{
		LayoutLevel.Load(PrefsFile, () => { });
		Program.Wait(3f);
		// A box 5 cm above the alien at x 11 lands softly on it; from a metre up it kills.
		GameObject box = LayoutLevel.Box("Block_Wood", new Vector3(11f, 3.25f, 0f), 0.2f);
		Program.Wait(1f);
		Assert.Equal(3, LayoutLevel.Aliens());

		box.transform.position = new Vector3(11f, 4.2f, 0f);
		box.rigidbody.velocity = Vector3.zero;
		for (int i = 0; i < 60 && LayoutLevel.Aliens() == 3; i++)
		{
			Engine.Frame(Program.FrameTime);
		}
		Assert.Equal(2, LayoutLevel.Aliens());
		Assert.All(GameObject.FindGameObjectsWithTag("AlienTag"), a => Assert.True(a.transform.position.x > 12f));
		Assert.NotNull(GameObject.Find("W_500"));
	}

	[Fact]
	public void ABallSetsOffABombWhoseBlastKillsTheAliensItReaches()
	{
		GameObject bomb = null;
		LayoutLevel.Load(PrefsFile, () => bomb = LayoutLevel.Box("BombTag", new Vector3(8.5f, 0.5f, 0f), 1f));
		Program.Wait(3f);
		Ball ball = BallManager.GetInstance().AddBall(InfoManager.BallType.TYPE_Normal, false);
		ball.Shoot(new Vector3(8.5f, 1.6f, 0f), Vector3.down, 0.3f);
		for (int i = 0; i < 60 && LayoutLevel.Aliens() == 3; i++)
		{
			Engine.Frame(Program.FrameTime);
		}
		// The blast reaches 3 bomb sizes: the alien at x 11, not those at 12.5 and 14.
		Assert.Equal(2, LayoutLevel.Aliens());
		Assert.All(GameObject.FindGameObjectsWithTag("AlienTag"), a => Assert.True(a.transform.position.x > 12f));
		Assert.True(bomb);
		Program.Wait(0.2f);
		Assert.False(bomb);
		Assert.Empty(Engine.Exceptions);
	}
}
