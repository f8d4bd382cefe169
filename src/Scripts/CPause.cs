/*
 * Freezes this object's Rigidbody while CPlayerData.Instance.ispause is set, and restores the
 * velocity recorded just before the pause once it ends.
 */
using UnityEngine;

public class CPause : MonoBehaviour {
	bool isinit;
	Vector3 prevvel = Vector3.zero;
	
	// Update is called once per frame
	void Update () {
		if (CPlayerData.Instance.ispause) {
			
			if(GetComponent<Rigidbody>() != null)
				GetComponent<Rigidbody>().velocity = Vector3.zero;
			isinit = true;
			return;
		}
		if (isinit) {
			
			GetComponent<Rigidbody>().velocity = prevvel;
			prevvel = Vector3.zero;
			isinit = false;
		}
		// This is recorded on every unpaused frame, so the value from the last frame before a
		// pause is the one restored.
		prevvel = GetComponent<Rigidbody>().velocity;
	}
	void OnEnable()
	{
		isinit = false;
	}
}
