using UnityEngine;

public class CRotationLock : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		transform.eulerAngles = Vector3.zero;
	}
}
