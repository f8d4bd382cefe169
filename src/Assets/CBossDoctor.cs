/*
 * Runs a boss that idles on a millisecond countdown and then attacks, either with a push when the
 * player is in its trigger or with a falling projectile. After each quarter of its maximum health
 * lost, it retreats, jumps to a random anchor point and spawns one more clone than the phase
 * before. The clones report back through popClone. Update drives one integer state machine: 0
 * idle, 1 attacking, 10 and 11 retreat and return, 20 and 21 death and fade, 12 end. The
 * countdowns and the hit cooldown all use a clock taken from DateTime ticks.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CBossDoctor : InterfaceNonePlayer
{
	public GameObject clone;
	public float cycle;
	public GameObject skull;
	private Animation _animation;
	private AnimationState _animationstate;
	private Transform body;
	private Transform player;
	/// <summary>
	/// Working copy of the anchor positions; setClone removes each point as it is used so no two
	/// bodies share one.
	/// </summary>
	private List<Vector3> p = new List<Vector3>();
	private int hitpoint;
	private long currenttime;
	private long starttime;
	private List<CBossDoctorClone> clones = new List<CBossDoctorClone>();
	/// <summary>
	/// Phase number; setClone spawns count - 1 clones, so the first retreat makes one clone and the
	/// second makes two.
	/// </summary>
	private int count = 1;
	private bool isonplayer;
	private Vector3 _scale;
	private Vector3 _nextmove;
	/// <summary>
	/// Damage taken since the last retreat; reset to zero when it reaches a quarter of maxhitpoint.
	/// </summary>
	private int damaged;
	/// <summary>
	/// While above zero, hit counts every blow as 1 damage.
	/// </summary>
	private int clonecount;
	private Vector3 dir;
	private Vector3 prevpos;
	private GameObject result;
	private long hitcurrenttime;
	public GameObject effect;
	public GameObject enddirection;
	public GameObject dummy;
	public List<Transform> points = new List<Transform>();
	// Use this for initialization
	void Start ()
	{
		hitpoint = maxhitpoint;
		state = 0;
		body = transform.FindChild ("Body");
		_animation = body.GetComponent<Animation> ();
		_animation.Play ("Idle");
		_animationstate = _animation ["Idle"];
		currenttime = (long)(cycle * 1000);
		_scale.Set (1, 0, 0);
		dir.Set (1, 1, 1);
		
		for (int i = 0; i < points.Count; i++) {
			p.Add (points [i].position);
		}
		// Milliseconds (ticks / 10000). Update subtracts the time since the previous frame from
		// the countdowns and then resets this value.
		starttime = System.DateTime.Now.Ticks / 10000;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (player == null) {
			player = GameObject.Find ("Player").transform;
		}
		if (CPlayerData.Instance.ispause) {
			// Resetting the clock while paused keeps paused time out of the countdowns.
			starttime = System.DateTime.Now.Ticks / 10000;
			return;
		}
		if (state == 0) {
			if (currenttime > 0) {
				currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
			} else {
				state = 1;
				if (isonplayer) {
					_animation.Play ("Attack01");
					_animationstate = _animation ["Attack01"];
					// The push direction is the opposite sign of the body's facing: a scale x of 1
					// gives a push of -1.
					if (body.localScale.x > 0) {
						_scale.x = -1;
					} else if (body.localScale.x < 0) {
						_scale.x = 1;
					}
					
					body.FindChild ("Push").GetComponent<CObjects> ().direction = _scale;
				} else {
					_animation.Play ("Attack02");
					_animationstate = _animation ["Attack02"];
				}

				currenttime = (long)(cycle * 1000);
			}
		} else if (state == 1) {
			if (!_animationstate.enabled) {
				state = 0;
				
				_animation.Play ("Idle");
				_animationstate = _animation ["Idle"];
				currenttime = (long)(cycle * 1000);
			}
		} else if (state == 10) {
			// Walks away from the hit position until 3 units away. The direction was flipped in
			// hit.
			if (Mathf.Abs (prevpos.x - body.position.x) < 3f) {
				body.position += Vector3.left * dir.x * Time.deltaTime * movespeed;
			} else {
				state = 11;
				float backx = 0;
				// Anchors right of x 110 place the body 5 units to their right facing left, so the
				// approach in state 11 walks left onto the point; anchors left of 110 mirror this.
				// At exactly 110 the offset is zero and the facing is kept.
				if (_nextmove.x > 110) {
					backx = -5;
					dir.x = 1;
					body.localScale = new Vector3 (1, 1, 1);
				} else if (_nextmove.x < 110) {
					backx = 5;
					dir.x = -1;
					body.localScale = new Vector3 (-1, 1, 1);
				}
				body.position = _nextmove + Vector3.left * backx;
			}
		} else if (state == 11) {
			// Waits the 2000 ms set in hit before walking back.
			if (currenttime > 0) {
				currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
			} else {
				// Within 0.2 units the body snaps onto the anchor and the new clones are
				// activated.
				if (Mathf.Abs (_nextmove.x - body.position.x) > 0.2f) {
					body.position += Vector3.left * dir.x * Time.deltaTime * movespeed;
				} else {
					state = 0;
				
					_animation.Play ("Idle");
					_animationstate = _animation ["Idle"];
					currenttime = (long)(cycle * 1000);
					
					body.position = _nextmove;
					for (int i = 0; i < clones.Count; i++) {
						clones [i].gameObject.SetActive (true);
					}
				}
			}
		} else if (state == 20) {
			if (!_animationstate.enabled) {
				for (int i = 0; i < CPlayerData.Instance.princess.Count; i++) {
					// If the princess index is already collected, the Result popup opens and
					// Update returns every frame from here on.
					if (CPlayerData.Instance.princess [i].Equals (dummy.GetComponent<CClearBossDirection> ().princessidx)) {
						result = GameObject.Find ("UICamera/PopUpUI/Result").gameObject;
						result.gameObject.SetActive (true);
						return;
					}
				}
				state = 21;
				Camera.main.GetComponent<Animation> ().Play ("FadeOut");
			}
		} else if (state == 21) {
			Animation animation = Camera.main.GetComponent<Animation> ();
			if (!animation ["FadeOut"].enabled) {
				state = 12;
				CPlayerData.Instance.ispause = true;
				enddirection.SetActive (true);
			}
		}
		if (hitcurrenttime > 0) {
			hitcurrenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
		}
		starttime = System.DateTime.Now.Ticks / 10000;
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

	public void shot ()
	{
		Vector3 temp = Vector3.zero;
		temp.x = player.position.x;
		temp.y = 1.85f;
		GameObject bullet = Instantiate (skull) as GameObject;
		bullet.transform.position = temp;
		bullet.SetActive (true);
	}

	public override void hit (int a, float x, float s, float r)
	{
		// Blows are ignored during the retreat and death states.
		if (state >= 10) {
			return;
		}
		if (clonecount > 0) {
			a = 1;
		}
		if (hitcurrenttime > 0)
			return;
		// 200 ms hit cooldown, counted down at the end of Update.
		hitcurrenttime = 200;
		hitpoint -= a;
		damaged += a;
		GameObject fontb = Instantiate (font) as GameObject;
		fontb.transform.position = body.position + Vector3.up * 1.6f;
		// Shows one digit object per decimal place, up to five places. For a = 305: child "1"
		// shows 5, "10" shows 0 and "100" shows 3; at 1000, a / j is 0, so it is skipped.
		for (int j = 1; j<100000; j*=10) {
			if (a / j > 0) {
				int b = (a / j) % 10;
				fontb.transform.FindChild (j.ToString ()).FindChild (b.ToString ()).gameObject.SetActive (true);
			}
		}
		
		hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;
		
		GameObject effecto = Instantiate (effect) as GameObject;
		effecto.transform.position = body.position;
		effecto.SetActive (true);
		// With maxhitpoint 100, hits totalling 25 trigger the retreat and the next phase.
		if (damaged >= maxhitpoint * 0.25f || hitpoint <= 0) {
			state = 10;
			currenttime = 2000;
			prevpos = body.position;
			dir.x *= -1;
			body.localScale = dir;
			damaged = 0;
			count++;
			setClone ();
		}
	}

	public void setClone ()
	{
		// State 20 replaces the 10 set by hit, so a killed boss plays Dead instead of retreating.
		if (hitpoint <= 0) {
			state = 20; 
			_animation.Play ("Dead"); 
			_animationstate = _animation ["Dead"];
		}
		for (int i = 0; i < clones.Count; i++) {
			clones [i].dead ();
		}
		clones.Clear ();
		p.Clear ();
		clonecount = 0;
		for (int i = 0; i < points.Count; i++) {
			p.Add (points [i].position);
		}
	
		// Needs at least count anchor points: one for the boss and one for each clone.
		int rand = UnityEngine.Random.Range (0, p.Count);
		clonecount = count - 1;
		_nextmove = p [rand];
		p.Remove (p [rand]);
		
		float backx = 0;
		for (int i = 1; i < count; i++) {
			rand = UnityEngine.Random.Range (0, p.Count);
			GameObject c = Instantiate (clone) as GameObject;
			
			c.GetComponent<CBossDoctorClone> ()._nextmove = p [rand];
			
			
			if (p [rand].x > 110) {
				backx = -5;
			} else if (p [rand].x < 110) {
				backx = 5;
				
				// Only left-side clones are flipped; the clone reads its walking direction from
				// this scale in its own Start.
				c.transform.localScale = new Vector3 (-1, 1, 1);
			}
			c.transform.position = p [rand] + Vector3.left * backx;
			
			clones.Add (c.GetComponent<CBossDoctorClone> ());
			p.Remove (p [rand]);
		}
	}

	/// <summary>
	/// Called by a clone when it is hit. Once clonecount reaches zero, hits deal full damage again.
	/// </summary>
	public void popClone (CBossDoctorClone clone)
	{
		clones.Remove (clone);
		clonecount--;
	}

	public override int getHitPoint ()
	{
		return hitpoint;
	}

	void OnCollisionEnter (Collision coll)
	{
	
	}

	void OnTriggerExit (Collider collider)
	{
		if (collider.tag.Equals ("PlayerTrigger")) {
			isonplayer = false;
		}
	}

	void OnTriggerStay (Collider collider)
	{
		if (CPlayerData.Instance.ispause) {
			return;
		}
		if (collider.tag.Equals ("PlayerTrigger")) {
				isonplayer = true;
		}
	}
}
