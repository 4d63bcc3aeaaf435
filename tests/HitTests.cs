using UnityEngine;
using Xunit;

// The second level (three balls; no episode title, no tutorial) with the host's layout: two wooden
// posts under a glass plank, an alien at each end of the plank (x 11 and 14) and one in its
// middle (x 12.5); on the ground before them a train (x 3.5), a glass cage with Jessie (x 5.5)
// and a bomb (x 8.5), and a pipe high above (x 9.5).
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
		Throw(new Vector2(478f, 301f));
	}

	// A pull from the screen's centre to the point.
	public static void Throw(Vector2 to)
	{
		Program.Drag(new Vector2(640f, 360f), to);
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
		Assert.Null(GameObject.Find("Block_Glass"));
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Block_Wood").Length);
		Assert.NotNull(GameObject.Find("W_25"));
		Assert.NotNull(GameObject.Find("W_500"));
		Program.Wait(0.05f);
		int left = LayoutLevel.Aliens();
		Assert.True(left < 3);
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
				blocks[i] = LayoutLevel.Box(tags[i], new Vector3(14.75f + 0.7f * i, 1.5f, 0f), 0.5f);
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
	public void ABlockHingedToTheWorldIsSetUpWithTheRest()
	{
		LayoutLevel.Load(PrefsFile, () =>
		{
			GameObject hinged = LayoutLevel.Box("Block_Metal", new Vector3(4f, 3f, 0f), 0.5f);
			hinged.AddComponent<Block>();
			hinged.AddComponent<HingeJoint>();
		});
		Program.Wait(3f);
		Assert.Empty(Engine.Exceptions);
		Assert.False(GameObject.FindGameObjectsWithTag("Block_Wood")[0].rigidbody.isKinematic);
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
	public void AThrowSetsOffTheBombWhoseBlastKillsTheAliensItReaches()
	{
		LayoutLevel.Enter(PrefsFile);
		GameObject bomb = GameObject.FindGameObjectWithTag("BombTag");
		// A lob that comes down on the bomb, between the cage and the tower.
		LayoutLevel.Throw(new Vector2(580f, 210f));
		for (int i = 0; i < 240 && LayoutLevel.Aliens() == 3; i++)
		{
			Engine.Frame(Program.FrameTime);
		}
		// The blast reaches 3 bomb sizes: the alien at x 11, not those at 12.5 and 14.
		Assert.Equal(2, LayoutLevel.Aliens());
		Assert.All(GameObject.FindGameObjectsWithTag("AlienTag"), a => Assert.True(a.transform.position.x > 12f));
		Assert.True(bomb && bomb.collider.isTrigger);
		Program.Wait(0.2f);
		Assert.False(bomb);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ABallIntoThePipesInletLeavesFromItsOutletDownTowardTheTower()
	{
		LayoutLevel.Enter(PrefsFile);
		Transform outlet = GameObject.Find("pipe_out").transform;
		Ball ball = SlingManager.GetInstance().GetLoadedBall();
		// A high throw, into the inlet on the pipe's left.
		LayoutLevel.Throw(new Vector2(520f, 200f));
		for (int i = 0; i < 120 && ball.transform.position.x < outlet.position.x; i++)
		{
			Engine.Frame(Program.FrameTime);
		}
		Assert.True(ball.transform.position.y < outlet.position.y);
		Assert.True(ball.rigidbody.velocity.x > 1f && ball.rigidbody.velocity.y < -1f);
	}

	[Fact]
	public void AHitOnTheCagePlaysItsSoundBreaksItAndFreesJessie()
	{
		LayoutLevel.Enter(PrefsFile);
		GameObject cage = GameObject.Find("cage");
		Transform jessie = cage.transform.Find("jessie");
		LayoutLevel.Throw(new Vector2(560f, 310f));
		for (int i = 0; i < 120 && cage; i++)
		{
			Engine.Frame(Program.FrameTime);
		}
		Assert.False(cage);
		// Jessie stays where she stood.
		Assert.True(jessie && jessie.parent == null && jessie.position == new Vector3(5.5f, 0.5f, 0f));
		Assert.Contains(GameObject.Find("#SfxManager").GetComponents<AudioSource>(), source => source.clip.name == "TS_MetalImpact_1a" && source.isPlaying);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ATrainStartsOffWhenABallsPathReachesIt()
	{
		LayoutLevel.Enter(PrefsFile);
		Transform train = GameObject.Find("train").transform;
		LayoutLevel.Throw(new Vector2(600f, 280f));
		Program.Wait(3f);
		// Along its rails, into the scene.
		Assert.True(train.position.z > 1f && train.position.x == 3.5f);
	}

	[Fact]
	public void TheFilmGrainRunsInTheLastEpisodesLevelsAlone()
	{
		LayoutLevel.Enter(PrefsFile);
		Assert.Empty(Object.FindObjectsOfType(typeof(DustAndScratches)));

		InfoManager.GetInstance().SetCurrentEpisode(5);
		LoadingScreenManager.GetInstance().LoadLevel(76);
		Program.Wait(6f);
		Transform overlay = ((DustAndScratches)Object.FindObjectsOfType(typeof(DustAndScratches))[0]).transform;
		Assert.True(overlay.Find("vignette").gameObject.active && overlay.Find("noise").gameObject.active);
		// Its dust comes and goes.
		int shown = 0, hidden = 0;
		for (int i = 0; i < 30; i++)
		{
			Engine.Frame(Program.FrameTime);
			bool dust = overlay.Find("dust_1").gameObject.active;
			shown += dust ? 1 : 0;
			hidden += dust ? 0 : 1;
		}
		Assert.True(shown > 0 && hidden > 0);
	}
}
