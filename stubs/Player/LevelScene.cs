// Stand-in for the Unity player: the objects of a level scene that the game's code looks up and
// that no prefab brings. One small layout serves every level: Buzz's place on the left and, to his
// right, two wooden posts under a glass plank with three aliens on it.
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
		Alien(new Vector3(14f, 2.8f, 0f));
	}

	private static void Child(GameObject parent, string name, Vector3 position)
	{
		GameObject child = new GameObject(name);
		child.transform.position = position;
		child.transform.parent = parent.transform;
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
	private static void Block(string tag, Vector3 position, Vector3 size)
	{
		GameObject block = Solid(tag, tag, "PHX_Active", position, size);
		block.AddComponent<MeshRenderer>();
		block.AddComponent<BoxCollider>();
		block.AddComponent<Rigidbody>();
		block.AddComponent<Block>();
	}

	// AlienManager makes it an Alien. Its model, with the costumes and animations of the missing
	// prefab, is a placeholder.
	private static void Alien(Vector3 position)
	{
		GameObject alien = Solid("alien", "AlienTag", "PHX_Active", position, Vector3.one * 0.6f);
		alien.AddComponent<SphereCollider>();
		alien.AddComponent<Rigidbody>();
		Engine.Placeholder("alien_model").transform.parent = alien.transform;
	}
}
