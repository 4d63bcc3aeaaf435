using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the blocks of a level: sets each one up by its tag, waits for their begin animations to
/// end before it turns them to play, and forgets them as they dissolve.
/// </summary>
public class BlockManager : MonoBehaviour
{
	private static BlockManager m_Singleton;

	private List<Block> m_Blocks = new List<Block>();
	private int m_BeginAnimBlocks;
	private bool m_InGame;

	public static BlockManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#BlockManager");
			m_Singleton = obj.AddComponent<BlockManager>();
		}
		return m_Singleton;
	}

	/// <summary>
	/// Every Block of the scene is set up in three passes: Init for all, then NetSettings (a
	/// joint marks the block at its other end), then AfterInit, which reads those marks.
	/// </summary>
	public void Init()
	{
		m_Blocks.Clear();
		m_BeginAnimBlocks = 0;
		m_InGame = false;

		foreach (Object o in FindObjectsOfType(typeof(Block)))
		{
			Block block = (Block)o;
			block.Init(GetBlockType(block.tag), m_Blocks.Count);
			m_Blocks.Add(block);
		}
		foreach (Block block in m_Blocks)
		{
			block.NetSettings();
		}
		foreach (Block block in m_Blocks)
		{
			block.AfterInit();
		}
		Debug.Log(" BlockManager.Init: " + m_Blocks.Count + " blocks, " + m_BeginAnimBlocks + " falling in; at:" + Time.time);
	}

	private static Block.BlockType GetBlockType(string tag)
	{
		switch (tag)
		{
			case "Block_Metal": return Block.BlockType.BLOCK_METAL;
			case "Block_MetalDynamic":
			case "Block_Accelerated": return Block.BlockType.BLOCK_METAL_DYNAMIC;
			case "Block_Wood_Light": return Block.BlockType.BLOCK_WOOD_LIGHT;
			case "Block_Wood_Heavy": return Block.BlockType.BLOCK_WOOD_HEAVY;
			case "Block_Glass": return Block.BlockType.BLOCK_GLASS;
			case "Block_Biscuit": return Block.BlockType.BLOCK_BISCUIT;
			case "Block_Bonus_Buzz": return Block.BlockType.BLOCK_BONUS_BUZZ;
			case "Block_Bonus_Laser": return Block.BlockType.BLOCK_BONUS_LASER;
			default: return Block.BlockType.BLOCK_WOOD;
		}
	}

	public void RegistToBeginAnimBlock()
	{
		m_BeginAnimBlocks++;
	}

	public void RemoveFromBeginAnimation()
	{
		m_BeginAnimBlocks--;
	}

	/// <summary>
	/// Once no block falls in any more, all of them turn to play together, so none is hit while
	/// the others still land.
	/// </summary>
	private void Update()
	{
		if (!m_InGame && m_BeginAnimBlocks <= 0 && m_Blocks.Count > 0)
		{
			m_InGame = true;
			foreach (Block block in m_Blocks)
			{
				block.SetState(Block.BlockState.STATE_PLAY);
			}
		}
	}

	/// <summary>
	/// A block in play that still moves keeps the level from ending.
	/// </summary>
	public void AnotherNotSleeper()
	{
		GUI_BallCounter.GetInstance().IngameActivity(0f);
	}

	/// <summary>
	/// Block.Dissolve has added the block's score; its popup rises where the block was.
	/// </summary>
	public void DissolveNotify(Block block)
	{
		m_Blocks.Remove(block);
		ScoreManager.GetInstance().AddPopup(ScoreManager.BLOCK_COST, block.transform.position);
		foreach (JessieCage cage in block.gameObject.GetComponents<JessieCage>())
		{
			cage.Free();
		}
		Debug.Log(" B[" + block.GetId() + "].type = " + block.m_MyType + " dissolved, " + m_Blocks.Count + " blocks left; at:" + Time.time);
	}

	/// <summary>
	/// The laser of the bonus: every block near Buzz goes, but pipes and metal.
	/// </summary>
	public void FireLaser(float distance)
	{
		foreach (Block block in m_Blocks.ToArray())
		{
			block.KillIfBuzzDistanceLessThan(distance);
		}
	}

	/// <summary>
	/// Clears the level for the result screen: no dissolve, no score.
	/// </summary>
	public void DestroyAllBlocks()
	{
		foreach (Block block in m_Blocks)
		{
			if (block)
			{
				Destroy(block.gameObject);
			}
		}
		m_Blocks.Clear();
	}
}
