// Stand-in for the Unity player: the objects of a level scene that the game's code looks up and
// that no prefab brings. One small layout serves every level: Buzz's place on the left and, to his
// right, two wooden posts under a glass plank with three aliens on it; between them a train, a
// cage with Jessie and a bomb on the ground and a pipe high up; the film-grain overlay.
using UnityEngine;

public static class LevelScene
{
	public static void Build()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(6f, 3f, -14f);

		new GameObject("ReallyUsefulValues").AddComponent<ReallyUsefulValues>();

		GameObject init = new GameObject("Init");
		Child(init, "_world_center", new Vector3(8f, 0f, 0f));
		Child(init, "Buzz", new Vector3(0f, 0f, 0f));
		init.AddComponent<Init>();

		GameObject ground = Solid("Ground", "GroundTag", "PHX_Static", new Vector3(10f, -0.5f, 0f), new Vector3(60f, 1f, 10f));
		ground.AddComponent<BoxCollider>();

		Block("Block_Wood", new Vector3(11f, 1f, 0f), new Vector3(0.5f, 2f, 1f));
		Block("Block_Wood", new Vector3(14f, 1f, 0f), new Vector3(0.5f, 2f, 1f));
		Block("Block_Glass", new Vector3(12.5f, 2.25f, 0f), new Vector3(4f, 0.5f, 1f));
		Alien(new Vector3(11f, 2.8f, 0f));
		Alien(new Vector3(12.5f, 2.8f, 0f));
		// The third alien's trigger (AlienTrigger puts it on the sling's layer).
		GameObject trigger = Solid("alien_trigger", "Untagged", "Default", new Vector3(14f, 2.8f, 0f), Vector3.one * 1.5f);
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		trigger.transform.parent = Alien(new Vector3(14f, 2.8f, 0f)).transform;
		trigger.AddComponent<AlienTrigger>();

		// On the ground before the tower: a toy train on rails that run into the scene, a glass
		// cage with Jessie in it and its own sound for a ball's hit, and a bomb (Main makes it one).
		GameObject train = Solid("train", "Untagged", "PHX_Active", new Vector3(3.5f, 0.3f, 0f), new Vector3(1f, 0.6f, 0.6f));
		train.AddComponent<BoxCollider>();
		train.AddComponent<Train>();
		GameObject cage = Block("Block_Glass", new Vector3(5.5f, 0.5f, 0f), Vector3.one);
		cage.name = "cage";
		Child(cage, "jessie", cage.transform.position).gameObject.AddComponent<Animation>();
		ObjectSfx sfx = cage.AddComponent<ObjectSfx>();
		sfx.m_SoundEvent = ObjectSfx.soundEvent.BALL_COLLISION;
		sfx.m_SoundEffect = SfxManager.Sounds.TS_MetalImpact_1a;
		GameObject bomb = Solid("bomb", "BombTag", "PHX_Active", new Vector3(8.5f, 0.5f, 0f), Vector3.one);
		bomb.AddComponent<BoxCollider>();
		bomb.AddComponent<Rigidbody>();

		// High above them, a metal pipe that hangs still (no begin animation): a ball that runs into
		// its inlet on the left leaves from its outlet, aimed down at the tower.
		GameObject pipe = Block("Block_Metal", new Vector3(9.5f, 7.5f, 0f), Vector3.one);
		pipe.AddComponent<BlockSetter>().m_NoBeginAnimation = true;
		GameObject inlet = Solid("pipe_in", "Untagged", "PHX_Active", new Vector3(8.75f, 7.5f, 0f), new Vector3(0.5f, 1f, 1f));
		inlet.AddComponent<BoxCollider>();
		inlet.transform.parent = pipe.transform;
		Child(pipe, "pipe_out", new Vector3(10f, 7f, 0f)).rotation = Quaternion.LookRotation(new Vector3(1f, -1f, 0f));

		// The film-grain overlay with its pieces; DustAndScratches turns it off outside its episode.
		GameObject overlay = Engine.Placeholder("DustAndScratches");
		foreach (string piece in new string[] { "vignette", "noise", "dust_1", "dust_2", "dust_3", "verticalline_1", "verticalline_2" })
		{
			overlay.transform.Find(piece);
		}
		overlay.AddComponent<DustAndScratches>();
	}

	private static Transform Child(GameObject parent, string name, Vector3 position)
	{
		GameObject child = new GameObject(name);
		child.transform.position = position;
		child.transform.parent = parent.transform;
		return child.transform;
	}

	private static GameObject Solid(string name, string tag, string layer, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.layer = LayerMask.NameToLayer(layer);
		go.transform.position = position;
		go.transform.localScale = size;
		return go;
	}

	// The block's type comes from its tag (BlockManager).
	private static GameObject Block(string tag, Vector3 position, Vector3 size)
	{
		GameObject block = Solid(tag, tag, "PHX_Active", position, size);
		block.AddComponent<MeshRenderer>();
		block.AddComponent<BoxCollider>();
		block.AddComponent<Rigidbody>();
		block.AddComponent<Block>();
		return block;
	}

	// AlienManager makes it an Alien. Its model, with the costumes and animations of the missing
	// prefab, is a placeholder.
	private static GameObject Alien(Vector3 position)
	{
		GameObject alien = Solid("alien", "AlienTag", "PHX_Active", position, Vector3.one * 0.6f);
		alien.AddComponent<SphereCollider>();
		alien.AddComponent<Rigidbody>();
		Engine.Placeholder("alien_model").transform.parent = alien.transform;
		return alien;
	}
}
