/*
 * Controls a flying enemy that moves its Body child's rigidbody and measures Body's drift from the
 * root. When the player enters its trigger it starts a breath and advances at twice movespeed
 * while the breath object is active. Hits play a hit clip and then return it to idle. Death drops
 * it under gravity until the death clip ends. Pausing disables its Animation and halts it.
 */
using System;
using UnityEngine;

public class CWyvernController : InterfaceNonePlayer
{
	Transform body;
	Transform detected;
	Animation _animation;
	Rigidbody _rigidbody;
	long starttimer;
	public int repeatcount = 1;
	int hitpoint;
	public float moverange = 6.0f;
	AnimationState hitani;
	AnimationState death;
	public GameObject breath;
	public GameObject effect;
	long starttime;
	// Use this for initialization
	void Start ()
	{
		body = transform.FindChild ("Body");
		detected = transform.FindChild ("Detected");
		_rigidbody = body.GetComponent<Rigidbody> ();
		_animation = body.GetComponent<Animation> ();
		starttimer = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		hitpoint = maxhitpoint;
		hitani = _animation ["wyvern_hit"];
		death = _animation ["wyvern_death"];
		// Hit and death clips play at movespeed, so a faster wyvern also reacts faster.
		hitani.speed = movespeed;
		death.speed = movespeed;
		starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Kept before the pause check so the detection object follows Body even while paused.
		detected.position = body.position;
		if (CPlayerData.Instance.ispause) {
			if (_animation.enabled) {
				_animation.enabled = false;
			}
			_rigidbody.velocity = Vector3.zero;
			return;
		}

		if (_animation.enabled == false) {
			_animation.enabled = true;
		}

		// Drifting past moverange on x turns it back; each turn uses up one repeatcount, and once
		// the count reaches zero the next overshoot destroys it.
		if (Mathf.Abs (transform.position.x - body.position.x) > moverange) {
			if (repeatcount > 0) {
				// The 1000 ms gap stops it from turning again on the following frames while it is
				// still beyond range.
				if (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - starttime > 1000) {
					repeatcount--;
					direction.x *= -1;
					body.Rotate (0, 180, 0);
					_rigidbody.velocity = Vector3.zero;
					starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
				}
			} else {
				Destroy (this.gameObject);
			}
		}

		if (state == 1) {
			Vector3 c = _rigidbody.velocity;
			c.x = movespeed * direction.x * 2.0f;
			if (!breath.activeInHierarchy) {
				c.x = 0;
			}
			_rigidbody.velocity = c;
		} else if (state == 2) {
			if (!hitani.enabled) {
				state = 0;
				_animation.Play ("wyvern_idle");
			}
		} else if (state == 3) {
			if (!death.enabled) {
				Destroy (this.gameObject);
			}
		}
	}

	public override void addBuff (int i)
	{
	}

	public override void addDeBuff (int i)
	{
	}

	public override void reset ()
	{
	}

	public override void hit (int i, float x, float strangth, float r)
	{
		hitpoint -= i;
		state = 2;
		_rigidbody.velocity = Vector3.zero;
		_animation.Play ("wyvern_hit");
		GameObject hiteffect = MonoBehaviour.Instantiate (effect);	
		hiteffect.transform.position = body.transform.position;
		hiteffect.SetActive (true);
		if (hitpoint <= 0) {
			_rigidbody.useGravity = true;
			_animation.Play ("wyvern_death");
			state = 3;
		}
	}

	public override int getHitPoint ()
	{
		return hitpoint;
	}

	void OnTriggerStay (Collider collider)
	{
		if (collider.tag.Equals ("Player")) {
			if (state == 0) {
				state = 1;
				_animation.Play ("wyvern_breath");
			}
		}
	}
}
