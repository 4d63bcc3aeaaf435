using UnityEngine;

/// <summary>
/// Added by Block to a "cage" block that has a "jessie" child. When the cage dissolves, Jessie is
/// let out: she stays where she stood instead of going with the cage.
/// </summary>
public class JessieCage : MonoBehaviour
{
	public void Free()
	{
		Transform jessie = transform.FindChild("jessie");
		if (jessie == null)
		{
			return;
		}
		jessie.parent = null;
		if (jessie.animation != null)
		{
			jessie.animation.Play();
		}
		Debug.Log(" jessie freed from " + name + " at " + jessie.position + "; at:" + Time.time);
	}
}
