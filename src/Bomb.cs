using UnityEngine;

/// <summary>
/// A bomb, added by Main to every "BombTag" object. Its behaviour is still to be written.
/// </summary>
public class Bomb : MonoBehaviour
{
	public void Terminate()
	{
	}
}
