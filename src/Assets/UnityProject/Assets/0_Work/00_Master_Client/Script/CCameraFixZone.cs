using UnityEngine;

// A trigger zone that holds the stage camera while the player is inside it.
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
