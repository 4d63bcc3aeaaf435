using UnityEngine;

/// <summary>
/// Keeps the blocks of a level. Only the members the scripts call are declared; their behaviour
/// is still to be written.
/// </summary>
public class BlockManager : MonoBehaviour
{
	private static BlockManager m_Singleton;

	public static BlockManager GetInstance()
	{
		if (m_Singleton == null)
		{
			GameObject obj = new GameObject("#BlockManager");
			m_Singleton = obj.AddComponent<BlockManager>();
		}
		return m_Singleton;
	}

	public void Init()
	{
	}

	public void RegistToBeginAnimBlock()
	{
	}

	public void RemoveFromBeginAnimation()
	{
	}

	public void AnotherNotSleeper()
	{
	}

	public void DissolveNotify(Block block)
	{
	}

	public void DestroyAllBlocks()
	{
	}
}
