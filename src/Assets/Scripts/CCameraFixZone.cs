using UnityEngine;

// A trigger zone that holds the stage camera while the player is inside it.
public class CCameraFixZone : MonoBehaviour {

	/// <summary>
	/// Only a collider tagged "Player" toggles the fix; leaving the zone clears it again.
	/// </summary>
	void OnTriggerEnter(Collider collider) {
		if(!collider.tag.Equals("Player"))
			return;
		Camera.main.GetComponent<CPlayerCamera>().setFix(true);
	}

	void OnTriggerExit(Collider collider) {
		if(!collider.tag.Equals("Player"))
			return;
		Camera.main.GetComponent<CPlayerCamera>().setFix(false);
	}
}
