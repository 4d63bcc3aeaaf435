using UnityEngine;

/// <summary>
/// Per-block flags read by other scripts; only m_NotEndWhileMooving is acted on here.
/// </summary>
public class BlockSetter : MonoBehaviour
{
	public bool m_NoBeginAnimation = false;			// kein fade in/out am start
	public bool m_DoBeginAnimation = false;			// animierter start
	public bool m_IsKinematicWhileBeginAnim = false;	// beginganimation nich von physik beeinflusst

	public bool m_BeginAnimAsNormalWood = false;		// Toy behandeln als wood wenn blast nach begin animation
	public bool m_ActivateAfterBeginAnim = false;		// was nach beginn anim passieren soll, bisher eingebaut: collider deaktivieren

	public bool m_NotEndWhileMooving;
	public bool m_IceBallQuickDead = false;
	public bool m_StuckByIceBall = false;

	private void Update()
	{
		if( m_NotEndWhileMooving )
		{
			// While the block still moves faster than 0.4 units per second, the ball counter is
			// told there is activity so the round does not end.
			if(gameObject.rigidbody.velocity.magnitude > 0.4f)
			{
				GUI_BallCounter.GetInstance().IngameActivity(0f);			// keep counting
			}
		}
	}
}
