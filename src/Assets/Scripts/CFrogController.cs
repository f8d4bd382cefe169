/*
 * Drives a hopping enemy through a small state machine: 0 waits idle, 1 lets the body follow its
 * path while the jump animation plays, and 2 waits for the hit animation to end. Timers are
 * millisecond countdowns advanced in Update from the previous frame's timestamp. Pause only
 * refreshes that timestamp, so paused time is never counted. hit interrupts either phase, knocks
 * the body away from the hit's x position and re-rolls both durations.
 */
using UnityEngine;
using System;

public class CFrogController : InterfaceNonePlayer {

	private int hitpoint;

	private Transform body;

	private float wait = 1f;
	private float activitytime = 1f;

	private long waittimer;
	private long currenttimer;
	private long starttimer;

	private Animation _animation;
	private AnimationState frog_hit;

	// Use this for initialization
	void Start () {
		hitpoint = maxhitpoint;
		state = 0;
		body = transform.FindChild ("Body");
		_animation = body.FindChild ("Frames").GetComponent<Animation> ();
		_animation.Play ("frog_idle");
		frog_hit = _animation ["frog_hit"];
		body.GetComponent<CPathFallow> ().setIsAbleMove (false);
		// Integer Random.Range excludes the upper bound, so idle lasts 3 to 7 seconds and a jump
		// lasts 1 to 4 seconds. For example, wait 5 becomes waittimer 5000.
		wait = UnityEngine.Random.Range (3, 8);
		activitytime = UnityEngine.Random.Range (1, 5);
		waittimer = (long)(wait * 1000);
		currenttimer = (long)(activitytime * 1000);
		starttimer = DateTime.Now.Ticks / 10000;
	}
	
	// Update is called once per frame
	void Update () {
		if (CPlayerData.Instance.ispause) {
			starttimer = DateTime.Now.Ticks / 10000;
			return;
		}
		// Keeps the collider's vertical centre 0.085 below the animated Frames offset so the
		// hitbox follows the hop.
		body.GetComponent<BoxCollider> ().center = new Vector3 (body.GetComponent<BoxCollider> ().center.x, -0.085f+
		                                                        body.FindChild("Frames").localPosition.y, body.GetComponent<BoxCollider> ().center.z);
		if (state == 0) {//idle
			if (waittimer > 0L) {
				waittimer -= DateTime.Now.Ticks / 10000 - starttimer;
			}else {
				state = 1;
				wait = UnityEngine.Random.Range (3, 8);
				waittimer = (long)(wait * 1000);
				_animation.Play("frog_jump");
				body.GetComponent<CPathFallow>().setIsAbleMove(true);
			}
		} else if (state == 1) {//jump
			if (currenttimer > 0L) {
				currenttimer -= DateTime.Now.Ticks / 10000 - starttimer;
			}else {
				state = 0;
				activitytime = UnityEngine.Random.Range (1, 5);
				currenttimer = (long)(activitytime * 1000);
				body.FindChild("Frames").localPosition = Vector3.zero;
				_animation.Play("frog_idle");
				body.GetComponent<CPathFallow>().setIsAbleMove(false);
			}
		} else if (state == 2) {
			if (!frog_hit.enabled){
				state = 0;
				_animation.Play("frog_idle");
				if (hitpoint<=0)
					Destroy (gameObject);
			}
		
		}
		starttimer = DateTime.Now.Ticks / 10000;
	}
	
	public override void reset() {
	}
	
	public override void addBuff(int i) {
	}
	
	public override void addDeBuff(int i) {
	}
	
	public override void hit(int i, float x, float strangth, float r) {
		state = 2;
		hitpoint-=i;
		// Knockback pushes away from x. The x velocity is zeroed first so the force is not added
		// to existing motion, and an equal x gives no push. A strangth of 2 yields a force of 200.
		if (x - body.transform.position.x > 0) {
			Vector3 v = body.GetComponent<Rigidbody>().velocity;
			v.x = 0f;
			body.GetComponent<Rigidbody>().velocity = v;
			body.GetComponent<Rigidbody>().AddForce(new Vector3(-100f*strangth,0f,0f));
		} else if (x - body.transform.position.x < 0) {
			Vector3 v = body.GetComponent<Rigidbody>().velocity;
			v.x = 0f;
			body.GetComponent<Rigidbody>().velocity = v;
			body.GetComponent<Rigidbody>().AddForce(new Vector3(100f*strangth,0f,0f));
		}
		body.GetComponent<CPathFallow> ().setIsAbleMove (false);
		if (GetComponent<CInstaceEffect>() != null)
			GetComponent<CInstaceEffect>().instanceEffect(body.position);
		wait = UnityEngine.Random.Range (3, 8);
		activitytime = UnityEngine.Random.Range (1, 5);
		waittimer = (long)(wait * 1000);
		currenttimer = (long)(activitytime * 1000);
		// Rewinding to 0 lets a repeated hit restart the animation that state 2 waits on.
		_animation ["frog_hit"].time = 0f;
		_animation.Play ("frog_hit");
		if (hitpoint <= 0) {
			// A dead frog stops colliding and moving until Update destroys it when the hit
			// animation ends.
			body.GetComponent<BoxCollider>().enabled = false;
			body.GetComponent<Rigidbody>().isKinematic = true;		
		}
	}
	public override int getHitPoint() {
		return hitpoint;
	}
}
