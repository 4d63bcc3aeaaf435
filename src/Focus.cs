/*
 * Keeps a GameObject reference passed in through SetMyParent in a private field.
 */
using UnityEngine;

public class Focus : MonoBehaviour
{
	private GameObject	m_MyParent;

	public void SetMyParent(GameObject parent)
	{
		m_MyParent = parent;
	}
}
