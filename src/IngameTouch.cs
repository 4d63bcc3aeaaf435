using UnityEngine;

/// <summary>
/// The in-game touch handling, created by TouchManager as "#IngameTouch". Only the members the
/// scripts call are declared; their behaviour is still to be written.
/// </summary>
public class IngameTouch : MonoBehaviour
{
	public void Init()
	{
	}

	/// <summary>
	/// TouchManager also calls this explicitly every frame.
	/// </summary>
	public void Update()
	{
	}

	public void TouchBegan(GameObject guiRayObj, Vector2 position)
	{
	}

	public void TouchMove(GameObject guiRayObj, Vector2 position)
	{
	}

	/// <summary>
	/// guiRayObj may be null.
	/// </summary>
	public void TouchEnd(GameObject guiRayObj, Vector2 position)
	{
	}

	public bool CancelBuzzBall()
	{
		return false;
	}

	public void ResetIngameMovementResourcesAmount()
	{
	}

	public float GetIngameMovementResourcesAmount()
	{
		return 0f;
	}
}
