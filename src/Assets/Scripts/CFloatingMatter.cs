using UnityEngine;

public class CFloatingMatter : MonoBehaviour {

	// Use this for initialization
	public float speed = 1f;
	public int direct = 1;
	private Rigidbody _rigidbody;

	bool isonplayer;

	void Start () {
		_rigidbody = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerStay(Collider collider)
	{
		if (collider.name.Equals("CurrentZone")) {
			Vector3 v = _rigidbody.velocity;
			v.x += speed * direct * 1.6f;
			v.y += 1.6f;
			_rigidbody.velocity = v;
		}
	}
}
