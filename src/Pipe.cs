using UnityEngine;

/// <summary>
/// A pipe part, added by its Block. Its behaviour is still to be written.
/// </summary>
public class Pipe : MonoBehaviour
{
	public void Init(Block block)
	{
	}
}
