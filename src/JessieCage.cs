using UnityEngine;

/// <summary>
/// Added by Block to a "cage" block that has a "jessie" child; nothing calls it.
/// </summary>
public class JessieCage : MonoBehaviour
{
}
