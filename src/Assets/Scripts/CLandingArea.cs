/*
 * Tells the CMovementsPlatform on its grandparent when a Player-tagged object starts or stops
 * touching this area. It passes true on every trigger-stay or collision-stay call and false on
 * exit.
 */
using UnityEngine;

public class CLandingArea : MonoBehaviour {


	Transform root;

	// Use this for initialization
	void Start () {
		// Cached once. The object must have a parent and a grandparent that carries
		// CMovementsPlatform.
		root = transform.parent.parent;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerStay(Collider collider) {
		if(collider.tag.Equals("Player")) {
			root.GetComponent<CMovementsPlatform>().checkedinPlayer(true, collider.transform);
		}
	}

	void OnTriggerExit(Collider collider) {
		if(collider.tag.Equals("Player")) {
			root.GetComponent<CMovementsPlatform>().checkedinPlayer(false, collider.transform);
		}
	}

	void OnCollisionStay(Collision collider) {
		if(collider.transform.tag.Equals("Player")) {
			root.GetComponent<CMovementsPlatform>().checkedinPlayer(true, collider.transform);
		}
	}

	void OnCollisionExit(Collision collider) {
		if(collider.transform.tag.Equals("Player")) {
			root.GetComponent<CMovementsPlatform>().checkedinPlayer(false, collider.transform);
		}
	}
}
