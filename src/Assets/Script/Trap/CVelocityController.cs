using UnityEngine;

public class CVelocityController : MonoBehaviour 
{
	/// <summary>
	/// Not normalized, so its length also scales the speed. For example, (0,0,2) with power 3 gives
	/// 6 units per second.
	/// </summary>
	public Vector3 direction;
	
	public float power;

	private Rigidbody _rigidbody;
	
	void Start() 
	{
		this._rigidbody = GetComponent<Rigidbody>();
	}
	
	void Update ()
	{	
		// Overwrites the velocity every frame, so gravity or impacts never build up on the body.
		this._rigidbody.velocity = this.direction * this.power;
	}
}
