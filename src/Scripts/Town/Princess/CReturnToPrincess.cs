/*
 * Passes trigger stay and exit events from this collider to root by SendMessage.
 */
using UnityEngine;

public class CReturnToPrincess : MonoBehaviour {
	public CTownPrincess root;
	
	void OnTriggerExit(Collider collider)
	{
		root.SendMessage ("OnTriggerExit", collider);
	}
	void OnTriggerStay(Collider collider)
	{
		root.SendMessage ("OnTriggerStay", collider);
	}
}
