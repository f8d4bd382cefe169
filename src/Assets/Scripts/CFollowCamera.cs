/*
 * After each frame's updates, moves the camera to the target's x, keeping its starting y and z,
 * but only while state is zero.
 */
using UnityEngine;

public class CFollowCamera : MonoBehaviour {

	public Transform target;
	private Vector3 pos;
	private Vector3 prevpos;
	// Use this for initialization
	public int state;
	void Start () {
		pos = transform.position;
	}
	
	void LateUpdate()
	{
		if (target == null)
			return;
		pos.x = target.position.x;
		if (state == 0) {
			transform.position = pos; 
		}
		prevpos = pos;
	}
}
