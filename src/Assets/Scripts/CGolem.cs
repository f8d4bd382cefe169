/*
 * Runs a boss with an integer state machine. Below 10 it idles and turns toward the player, and 10
 * plays a spike attack. States 50 to 53 stagger, jump out, track the player with a shrinking
 * shadow and fall back down, and 100 to 102 play its defeat and the ending. Most transitions wait
 * for the current animation state to stop being enabled. Melee hits count up to a random threshold
 * before starting the jump sequence, while a spike ball always starts it, and both damage paths
 * spawn a floating number and update the HP bar fill.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CGolem : InterfaceNonePlayer {

	private int hitpoint;

	private Rigidbody _rigidbody;

	private Animation _animation;
	private AnimationState _animationstate;

	private CPlayerController player;

	public GameObject blockfont;

	public GameObject spike;
	public Transform startpos;

	public Transform shadow;

	private long currenttime = 0;
	private long starttime;
	private int sumdamage;
	private int sumdamage_r;

	/// <summary>
	/// Milliseconds the player must stay inside the trigger before a spike attack starts.
	/// </summary>
	private long aggrotime = 2000L;
	private float shadowscale;
	/// <summary>
	/// Cached position of which only x is changed, so the golem keeps its starting y and z when it
	/// lands.
	/// </summary>
	private Vector3 pos;
	private Vector3 _localscale;
	public List<Transform> limit;

	public GameObject effect;
	public string scenename;
	private GameObject result;
	public GameObject enddirection;
	public GameObject dummy;

	private long hitcurrenttime;
	// Use this for initialization
	void Start () {
		_animation = GetComponent<Animation> ();
		_animationstate = _animation ["Golem_idle"];
		hitpoint = maxhitpoint;
		state = 0;
		GameObject.Find ("UICamera/HUD/Canvas2/Resource_tap/HpBar").gameObject.SetActive (true);
		starttime = DateTime.Now.Ticks / 10000;
		shadowscale = 8f;
		pos = transform.position;
		// Melee hits needed before a stagger, 3 to 7 because the integer upper bound is excluded.
		sumdamage_r = UnityEngine.Random.Range (3, 8);
		_localscale = shadow.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if (CPlayerData.Instance.ispause) {
			// Disabling the Animation component freezes playback, so none of the animation-driven
			// transitions advance during pause.
			if (_animation.enabled)
				_animation.enabled = false;
			starttime = DateTime.Now.Ticks / 10000;
			return;
		}
		if (!_animation.enabled)
			_animation.enabled = true;
		if (player == null)
			player = GameObject.Find ("Player").GetComponent<CPlayerController> ();
		if (state == 10) {//spike
			if (!_animationstate.enabled) {
				state = 0;
				_animation.Play("Golem_idle");
				_animationstate = _animation["Golem_idle"];
			}
		} else if (state==50) {//jump
			if (!_animationstate.enabled) {
				state = 51;
				_animation.Play("Golem_jump");
				_animationstate = _animation["Golem_jump"];
			}
		} else if (state==51) {
			if (!_animationstate.enabled) {
				Vector3 newpos = player.transform.position;
				pos.x = newpos.x;
				shadowscale = 8f;
				transform.position = pos;
				shadow.gameObject.SetActive(true);
				state = 52;
			}
		} else if (state == 52) {
			if (shadowscale>3f) {
				// Shrinks per frame, not per second. With a fixedDeltaTime of 0.02, each frame
				// removes 0.03, so going from 8 to 3 takes about 167 frames.
				shadowscale -= Time.fixedDeltaTime*1.5f;
			} else {
				state = 53;
				shadow.gameObject.SetActive(false);
				_animation.Play("Golem_fall");
				_animationstate = _animation["Golem_fall"];
			}
			_localscale.x = _localscale.y = shadowscale;
			// The golem follows the player's x, clamped between limit[0] and limit[1], only until
			// the shadow drops to 3.5. After that its landing spot stays fixed.
			if (shadowscale > 3.5f) {
				pos.x = player.transform.position.x;
				if (pos.x < limit[0].position.x)
					pos.x = limit[0].position.x;
				if (pos.x > limit[1].position.x)
					pos.x = limit[1].position.x;
				transform.position = pos;
			}
			shadow.localScale = _localscale;
		} else if (state == 53) {
			if (!_animationstate.enabled) {
				state = 0;
				_animation.Play("Golem_idle");
				_animationstate = _animation["Golem_idle"];
				Camera.main.GetComponent<CPlayerCamera>().shake();
			}
		} else if (state == 100) {
			if (!_animationstate.enabled) {
				// If the princess index is already in the player's list, the run pauses on the
				// result popup and state stays 100. Otherwise the camera fades out before the
				// ending object is shown.
				for (int i=0; i<CPlayerData.Instance.princess.Count; i++) {
					if (CPlayerData.Instance.princess [i].Equals (dummy.GetComponent<CClearBossDirection> ().princessidx)) {
						CPlayerData.Instance.ispause = true;
						result = GameObject.Find ("UICamera/PopUpUI/Result_T").gameObject;
						result.gameObject.SetActive (true);
						return;
					}
				}
				state = 101;
				Camera.main.GetComponent<Animation>().Play("FadeOut");
			}
		} else if (state == 101) {
			Animation _camera_animation = Camera.main.GetComponent<Animation>();
			if (!_camera_animation ["FadeOut"].enabled) {
				state = 102;
				CPlayerData.Instance.ispause = true;
				enddirection.SetActive(true);
			}
		}
		if (hitpoint>0) {
			// While alive it faces the player. An equal x leaves the rotation as it is.
			if (transform.position.x - player.transform.position.x > 0) {
				transform.eulerAngles = Vector3.zero;
			}
			if (transform.position.x - player.transform.position.x < 0) {
				transform.eulerAngles = Vector3.up*180f;
			}
		}
		// Counts down the 200 ms window in which hit(int, ...) ignores further hits.
		if (hitcurrenttime > 0L)
			hitcurrenttime -= DateTime.Now.Ticks / 10000 - starttime;
		starttime = DateTime.Now.Ticks / 10000;
	}

	public void camerashake() {
		Camera.main.GetComponent<CPlayerCamera>().shake();
		GameObject _effect = GameObject.Instantiate (effect);
		_effect.transform.position = shadow.position;
		_effect.SetActive (true);
		System.GC.Collect ();
	}

	void FixedUpdate() {

	}

	void OnTriggerEnter(Collider coll) {

	}

	void OnTriggerStay(Collider coll) {
		if (coll.tag.Equals("Player")) {
			if (state < 10) {
				if (aggrotime>0L) {
					aggrotime -= DateTime.Now.Ticks / 10000 - starttime;
				} else {
					aggrotime = 2000L;
					state = 10;
					_animation.Play("Golem_spike");
					_animationstate = _animation["Golem_spike"];
				}
			}
		
			if (state == 53) {
				// While landing, a player inside the trigger is moved 2.5 units to whichever side
				// of the golem they stand on. At equal x their y rotation chooses the side, and z
				// is set to 0.
				if (coll.transform.root.position.x - transform.position.x < 0){
					coll.transform.position = new Vector3(transform.root.position.x - 2.5f, coll.transform.position.y, 0);
				} else if (coll.transform.root.position.x - transform.position.x > 0){
					coll.transform.position = new Vector3(transform.root.position.x + 2.5f, coll.transform.position.y, 0);
				} else {
					if (coll.transform.eulerAngles.y < 10f) {
						coll.transform.position = new Vector3(transform.root.position.x - 2.5f, coll.transform.position.y, 0);
					} 
					if (coll.transform.eulerAngles.y > 90f) {
						coll.transform.position = new Vector3(transform.root.position.x + 2.5f, coll.transform.position.y, 0);
					}
				}
			}
		}
	}

	public void hit(CSpikeBall s) {
		if (state < 50) {
			state = 50;
			hitpoint -= s.returndamage;
			_animation.Play("Golem_Hit");
			_animationstate = _animation["Golem_Hit"];
			if (hitpoint <= 0) {
				state = 100;
				CPlayerData.Instance.finishlaptime = CPlayerData.Instance.laptime;
				_animation.Play("Golem_Destroy");
				_animationstate = _animation["Golem_Destroy"];
				//show gold here
				GameObject _g = GameObject.Instantiate(gold);
				_g.transform.position = gold.transform.position;
				_g.SetActive(true);
				hitpoint = 0;
			}
			GameObject _font = GameObject.Instantiate(font);
			_font.transform.position = transform.position + Vector3.up*1.6f;
			// Turns on one digit sprite per decimal place, for up to five places, skipping places
			// above the highest digit. For example, damage 305 enables 5 under "1", 0 under "10"
			// and 3 under "100".
			for (int i=1; i<100000; i*=10) {
				if (s.returndamage/i>0) {
					int j = s.returndamage/i%10;
					_font.transform.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(true);
				}
			}
			sumdamage = 0;
			// For example, 30 of 120 hitpoints fills the bar to 0.25.
			hpbar.fillAmount = (float)hitpoint/(float)maxhitpoint;
		}
	}

	void OnTriggerExit(Collider coll) {

	}

	public void shot() {
		// Fires a spike ball from startpos along the unit vector toward the player's current
		// position.
		Vector3 f = player.transform.position - startpos.position;
		GameObject _spikeball = GameObject.Instantiate (spike);
		f.Normalize ();
		_spikeball.transform.position = startpos.position;
		_spikeball.GetComponent<CSpikeBall> ().direction = f;
		_spikeball.name = "spikeball";
		_spikeball.SetActive (true);
	}

	public override void reset() {
	}
	
	public override void addBuff(int i) {
	}
	
	public override void addDeBuff(int i) {
	}
	
	public override void hit(int a, float x, float strangth, float r) {
		if (state >= 50)
			return;
		if (hitcurrenttime > 0L)
			return;
		// Each accepted melee hit counts toward sumdamage_r. Reaching it starts the stagger and
		// jump sequence and rolls a new threshold.
		hitcurrenttime = 200L;
		sumdamage++;
		hitpoint -=a;
		if (sumdamage>=sumdamage_r) {
			state = 50;
			_animation.Play("Golem_Hit");
			_animationstate = _animation["Golem_Hit"];
			sumdamage = 0;
			sumdamage_r = UnityEngine.Random.Range(3, 8);
		}
		// Checked after the stagger so a killing blow replaces state 50 with 100. hitpoint is
		// clamped at 0, so the bar fill never goes negative.
		if (hitpoint<=0) {
			state = 100;
			CPlayerData.Instance.finishlaptime = CPlayerData.Instance.laptime;
			_animation.Play("Golem_Destroy");
			_animationstate = _animation["Golem_Destroy"];
			hitpoint = 0;
		}
		GameObject _font = GameObject.Instantiate(font);
		_font.transform.position = transform.position + Vector3.up*1.6f;
		for (int i=1; i<100000; i*=10) {
			if (a/i>0) {
				int j = a/i%10;
				_font.transform.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(true);
			}
		}
		hpbar.fillAmount = (float)hitpoint/(float)maxhitpoint;
	}
	public void block() {
		GameObject _font = GameObject.Instantiate(blockfont);
		_font.transform.position = transform.position + Vector3.up*1.0f;
		_font.transform.FindChild("1/0").gameObject.SetActive(true);
		// A high sorting order draws the block marker above other sprites.
		_font.transform.FindChild("1/0").GetComponent<SpriteRenderer>().sortingOrder = 1000;
	}
	public override int getHitPoint() {
		return hitpoint;
	}
}
