using UnityEngine;

/// <summary>
/// A train that reacts to shot balls. Its behaviour is still to be written.
/// </summary>
public class Train : MonoBehaviour
{
	public void ShootedBallNotify()
	{
	}
}
