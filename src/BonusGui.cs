using UnityEngine;

/// <summary>
/// The bonus display on the gui_laser and gui_jet prefabs. Its behaviour is still to be written.
/// </summary>
public class BonusGui : MonoBehaviour
{
	public void Init(Block.BlockType type, Vector3 position)
	{
	}
}
