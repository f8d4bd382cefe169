/*
 * Runs a ghost enemy as an integer state machine: dormant (0) until the player touches it, then
 * appearing (1), idle path-following (2), attacking (3), hit (4), running away (5), falling (6)
 * and dying (7). Update advances the state when the matching animation stops and keeps the Body
 * child's x between leftpoint and rightpoint. checkPlayer starts an attack, hit applies damage,
 * and onGround ends a fall.
 */
using UnityEngine;
using System;

public class CGhostController : InterfaceNonePlayer {
	
	private int hitpoint;
	
	private Transform body;
	
	private long waittimer;
	private long currenttimer;
	private long starttimer;
	
	private Animation _animation;
	private AnimationState ghost_appear;
	private AnimationState ghost_attack;
	private AnimationState ghost_death;
	private AnimationState ghost_hit;
	private AnimationState ghost_runaway;

	public Transform leftpoint;
	public Transform rightpoint;

	private Vector3 targetpoint;
	// Use this for initialization
	private bool setAttack;
	void Start () {
		hitpoint = maxhitpoint;
		state = 0;
		body = transform.FindChild ("Body");
		_animation = body.GetComponent<Animation> ();

		ghost_appear = _animation ["ghost_appear"];
		ghost_attack = _animation ["ghost_attack"];
		ghost_death = _animation ["ghost_death"];
		ghost_hit = _animation ["ghost_hit"];
		ghost_runaway = _animation ["ghost_runaway"];
		starttimer = DateTime.Now.Ticks / 10000;
	}
	
	// Update is called once per frame
	void Update () {
		// While paused, no state advances and no clamping happens.
		if (CPlayerData.Instance.ispause)
			return;
		if (state == 1) {
			// When the appear clip stops, the ghost goes idle, resumes path movement and sits at
			// local height zero.
			if (!ghost_appear.enabled) {
				state = 2;
				_animation.Play("ghost_idle");
				body.GetComponent<CPathFallow> ().setIsAbleMove (true);
				body.transform.localPosition = new Vector3(body.transform.localPosition.x, 0f, body.transform.localPosition.z);
			}
		} else if (state == 2) { //idle
			// Idle pins the body to local y zero once it drifts past 0.1, also cancelling vertical
			// speed.
			if (Mathf.Abs(body.transform.localPosition.y) > 0.1f) {
				body.transform.localPosition = new Vector3(body.transform.localPosition.x, 0f, body.transform.localPosition.z);
				Vector3 v = body.GetComponent<Rigidbody>().velocity;
				v.y = 0f;
				body.GetComponent<Rigidbody>().velocity = v;
			}
		} else if (state == 3) { //attack
			if (ghost_attack.enabled) {
				// At 40% through the clip, pushes toward the stored player x in proportion to the
				// distance: body at 10 and target at 4 give s 0.6 and a force of -300.
				if (ghost_attack.normalizedTime >= 0.4f && !setAttack) {
					float s = (body.position.x-targetpoint.x)*0.1f;
					body.GetComponent<Rigidbody>().AddForce(-500f*s,0f,0f);
					setAttack = true;
				}
			} else {
				state = 2;
				_animation.Play("ghost_idle");
				body.GetComponent<CPathFallow> ().setIsAbleMove (true);
				body.transform.localPosition = new Vector3(body.transform.localPosition.x, 0f, body.transform.localPosition.z);
			}
			// During an attack, hitting a bound stops the body completely, while the general clamp
			// below only zeroes x speed.
			if (body.position.x > rightpoint.position.x) {
				body.position = new Vector3(rightpoint.position.x, body.position.y, body.position.z);
				body.GetComponent<Rigidbody>().velocity = Vector3.zero;
			}
			if (body.position.x < leftpoint.position.x) {
				body.position = new Vector3(leftpoint.position.x, body.position.y, body.position.z);
				body.GetComponent<Rigidbody>().velocity = Vector3.zero;
			}
		} else if (state == 4) { //hit 
			if (!ghost_hit.enabled){
				state = 5;
				_animation.Play("ghost_runaway");
			}
		} else if (state == 5) {//hitdown
			// When runaway ends, a random sideways push of up to 1000 either way and 400 upward,
			// with gravity on, starts the fall; state 6 waits for onGround.
			if (!ghost_runaway.enabled) {
				state = 6;
				float r = UnityEngine.Random.Range(-5f, 5f);
				body.GetComponent<Rigidbody>().AddForce(200f*r, 400f, 0f);
				body.GetComponent<Rigidbody>().useGravity = true;
			}
		} else if (state == 7) {//death
			if (!ghost_death.enabled) {
				Destroy (gameObject);		
			}
		}

		// In every state, the body stays within the leftpoint to rightpoint span, losing only its
		// horizontal speed.
		if (body.position.x > rightpoint.position.x) {
			body.position = new Vector3(rightpoint.position.x, body.position.y, body.position.z);
			Vector3 v7 = body.GetComponent<Rigidbody>().velocity;
			v7.x = 0f;
			body.GetComponent<Rigidbody>().velocity = v7;
		}
		if (body.position.x < leftpoint.position.x) {
			body.position = new Vector3(leftpoint.position.x, body.position.y, body.position.z);
			Vector3 v7 = body.GetComponent<Rigidbody>().velocity;
			v7.x = 0f;
			body.GetComponent<Rigidbody>().velocity = v7;
		}
		starttimer = DateTime.Now.Ticks / 10000;
	}
	
	public override void reset() {
	}
	
	public override void addBuff(int i) {
	}
	
	public override void addDeBuff(int i) {
	}
	
	/// <summary>
	/// Both outcomes stop the body and its path movement; an effect spawns at the body if that
	/// component exists.
	/// </summary>
	public override void hit(int i, float x, float strangth, float r) {
		hitpoint-=i;
		if (hitpoint > 0) {
			_animation.Play("ghost_hit");
			state = 4;
		} else {
			_animation.Play("ghost_death");
			state = 7;
		}
		body.GetComponent<Rigidbody>().velocity = Vector3.zero;
		body.GetComponent<CPathFallow> ().setIsAbleMove (false);
		if (GetComponent<CInstaceEffect>() != null)
			GetComponent<CInstaceEffect>().instanceEffect(body.position);
	}
	void OnCollisionStay(Collision coll) {
		// Only the first touch by an object named Player wakes the ghost; turning off the box
		// collider prevents it from firing again.
		if (state == 0 && coll.transform.name.Equals("Player")) {
			GetComponent<BoxCollider>().enabled = false;
			state = 1;
			_animation.Play();
		}
	}
	public override int getHitPoint() {
		return hitpoint;
	}

	/// <summary>
	/// Attacks only from idle and only when v.x lies strictly between the bound points, storing v
	/// as the target.
	/// </summary>
	public void checkPlayer(Vector3 v) {
		if (state != 2)
			return;
		if (v.x >= rightpoint.position.x)
			return;
		if (v.x <= leftpoint.position.x)
			return;
		body.GetComponent<Rigidbody>().velocity = Vector3.zero;
		body.GetComponent<CPathFallow> ().setIsAbleMove (false);
		setAttack = false;
		state = 3;
		targetpoint = v;
		_animation.Play ("ghost_attack");
	}
	public void onGround() {
		state = 2;
		_animation.Play("ghost_idle");
		body.GetComponent<CPathFallow> ().setIsAbleMove (true);
	}
}
