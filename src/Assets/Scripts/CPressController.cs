/*
 * Drives a press trap through a timed cycle: wait, play the press-on animation, drop under
 * physics, land, wait again, then rise back to its starting height. Update advances the timed
 * states, OnCollisionEnter ends the fall on contact with "Ground", and LateUpdate performs the
 * rise. While the press is falling, the _colls object carries the "EnemyBullet" tag and has its
 * CObjects enabled, and both revert on landing. Each countdown subtracts the milliseconds that
 * passed since starttime, and starttime is refreshed every frame, including paused ones.
 */
using System;
using UnityEngine;

public class CPressController : InterfaceTrap
{
	Transform body;
	public bool isfalling;
	bool isfixed;
	long starttime;
	long currenttime;
	public GameObject _colls;
	AnimationState anistate;
	Vector3 startpos;
	Animation _animation;
	Rigidbody _rigidbody;
	public GameObject effect;
	bool prevstate = true;
	// Use this for initialization
	void Start ()
	{
		body = transform.FindChild ("Body");
		_animation = body.GetComponent<Animation> ();
		// Seconds become milliseconds, so a waittime of 1.5 gives 1500.
		currenttime = (long)(waittime * 1000);
		state = 0;
		anistate = _animation ["Press_On"];
		_rigidbody = GetComponent<Rigidbody> ();
		startpos = transform.position;
		starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}
	
	// Update is called once per frame
	void Update ()
	{
		_animation.enabled = true;
		if (CPlayerData.Instance.ispause) {
			_animation.enabled = false;
			// Refreshing the stamp while paused keeps the paused span out of the next countdown
			// step.
			starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			return;
		}
			
		if (state == 0) {//기본상태 
			if (currenttime > 0) {
				currenttime -= (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - starttime;
			} else {
				state = 1;
				currenttime = (long)(waittime * 1000);
				_animation.CrossFade ("Press_On");
			}
		} else if (state == 1) {//up <-> on
			// The fall starts only once the Press_On clip has stopped playing.
			if (!anistate.enabled) {
				_rigidbody.isKinematic = false;
				isfalling = true;
				state = 2;
				_colls.tag = "EnemyBullet";
				_colls.GetComponent<CObjects> ().enabled = true;

			}
		} else if (state == 3) {//up
			if (currenttime > 0) {
				currenttime -= (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - starttime;
			} else {
				anistate.time = 0.0f;
				state = 4;
				currenttime = (long)(waittime * 1000);
				_animation.Play ("Press_Up");
				_rigidbody.isKinematic = false;
				_rigidbody.useGravity = false;
			}
		} 

		// Refreshed every frame so the next step subtracts only this frame's elapsed time.
		starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;	
	}

	void LateUpdate ()
	{
		if (state == 4) {
			if (transform.position.y < startpos.y) {
				// Rises without gravity until it reaches the height of startpos, then returns to
				// state 0 with gravity and kinematic mode restored.
				_rigidbody.velocity = Vector3.up * 0.1f * speed;
			} else {
				state = 0;
				_rigidbody.useGravity = true;
				_rigidbody.isKinematic = true;
				_animation.CrossFade ("Press_Idle");
				currenttime = (long)(waittime * 1000);
			}
		}
	}

	public override void active ()
	{
	}

	public override void deactive ()
	{
	}

	void OnCollisionEnter (Collision coll)
	{
		// Only collisions during the fall count.
		if (state != 2) {
			return;
		}
			
		if (coll.transform.tag.Equals ("Ground")) {
			_colls.tag = "ObjectTrigger";
			_colls.GetComponent<CObjects> ().enabled = false;
			effect.gameObject.SetActive (true);
			effect.GetComponent<CInstaceEffect> ().instanceEffect (effect.GetComponent<CInstaceEffect> ().target.position);
			isfalling = false;
			_rigidbody.isKinematic = true;
			state = 3;
			currenttime = (long)(hidetime * 1000);
		}
	}

	void OnTriggerEnter (Collider collider)
	{
		
	}
}
