using UnityEngine;

// A trigger zone that holds the stage camera (CPlayerCamera) while the player is inside it:
// at point when one is set, otherwise where the camera is when the player comes in.
// The camera follows the player again when the player leaves. CSimplePressSwitch doesn't count
// the zone as weight on the switch.
public class CCameraFixZone : MonoBehaviour {

	public Transform point;

	void OnTriggerEnter(Collider collider) {
		if(!collider.tag.Equals("Player"))
			return;
		CPlayerCamera camera = getCamera();
		if(camera == null)
			return;
		if(point != null)
			camera.setFix(true, point.position.x, point.position.y);
		else
			camera.setFix(true);
	}

	void OnTriggerExit(Collider collider) {
		if(!collider.tag.Equals("Player"))
			return;
		CPlayerCamera camera = getCamera();
		if(camera == null)
			return;
		camera.setFix(false);
	}

	CPlayerCamera getCamera() {
		if(Camera.main == null)
			return null;
		return Camera.main.GetComponent<CPlayerCamera>();
	}
}
