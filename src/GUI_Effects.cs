using UnityEngine;

/// <summary>
/// GUI helpers.
/// </summary>
public static class GUI_Effects
{
	/// <summary>
	/// Sets the active state of what and of all its children.
	/// </summary>
	public static void ActiveTransform(Transform what, bool state)
	{
		InfoManager.GetInstance().SetVisibility(what, state);
	}
}
