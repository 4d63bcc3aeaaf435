/*
 * Moves its object to the PHX_OnlySling layer on start and forwards attack and shot notifications
 * to its parent's Alien component.
 */
using UnityEngine;

public class AlienTrigger : MonoBehaviour
{

		void Start ()
		{
				gameObject.layer = LayerMask.NameToLayer ("PHX_OnlySling");
		}
	
		void Update ()
		{
	
		}

		public void UnderAttackNotify ()
		{
				gameObject.transform.parent.GetComponent<Alien> ().UnderAttackNotify ();
		}

		public void ShootedBallNotify ()
		{
				gameObject.transform.parent.GetComponent<Alien> ().ShootedBallNotify ();
		}
		
}
