/*
 * Runs one boss clone. It walks from its spawn offset onto the anchor point chosen by the boss and
 * then stands idle. It plays a push attack every frame the player stays in its trigger and dies to
 * any single hit. On that hit it tells its root boss through popClone. When the boss clears its
 * clones it calls dead instead, and each path ends with the clone destroying itself after the Dead
 * animation.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CBossDoctorClone : InterfaceNonePlayer
{
	private Animation _animation;
	private AnimationState _animationstate;
	private Transform player;
	private int hitpoint;
	private long currenttime;
	private long starttime;
	private bool isonplayer;
	public GameObject effect;
	private Vector3 _scale;
	private Vector3 dir;
	public Vector3 _nextmove;
	public float cycle;
	public CBossDoctor root;
	// Use this for initialization
	void Start ()
	{
		hitpoint = maxhitpoint;
		state = 0;
		_animation = GetComponent<Animation> ();
		_animation.Play ("Idle");
		_animationstate = _animation ["Idle"];
		currenttime = (long)(cycle * 1000);
		_scale.Set (1, 0, 0);
		if(transform.localScale.x > 0){
			// Direction comes from the scale set by the boss's setClone before Start runs: a scale
			// of -1 walks right and a scale of 1 walks left.
			dir.x = 1;
		}else if(transform.localScale.x <0){
			dir.x = -1;
		}
		starttime = System.DateTime.Now.Ticks / 10000;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (player == null) {
			player = GameObject.Find ("Player").transform;
		}
		if (CPlayerData.Instance.ispause) {
			return;
		}
		if (state == 0) {
			// Snaps onto the anchor once within 0.5 units and switches to state 1, which has no
			// branch and so stays idle.
			if (Mathf.Abs (_nextmove.x- transform.position.x) > 0.5f) {
				transform.position += Vector3.left * dir.x * Time.deltaTime * movespeed;
			} else {
				state = 1;
				_animation.Play ("Idle");
				_animationstate = _animation ["Idle"];
				currenttime = (long)(cycle * 1000);
				transform.position = _nextmove;
			}
		}else if(state == 2){
			if(!_animationstate.enabled){
				state = 1;
				_animation.Play ("Idle");
				_animationstate = _animation ["Idle"];
				currenttime = (long)(cycle * 1000);
			}
		}else if(state == 10){
			// Destroys the clone only after the Dead animation has finished.
			if(!_animationstate.enabled){
				Destroy(gameObject);
			}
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
		
	public override void hit (int a, float x, float s, float r)
	{
		
			// Any blow kills the clone, whatever the damage value.
			state = 10;
			_animation.Play ("Dead");
			_animationstate = _animation ["Dead"];
			GameObject font = Instantiate(this.font) as GameObject;
			font.transform.position = transform.position+Vector3.up*1.6f;
			for (int j = 1; j<100000; j*=10) {
				if (a / j > 0) {
					int b = (a / j) % 10;
					font.transform.FindChild (j.ToString ()).FindChild (b.ToString ()).gameObject.SetActive (true);
				}
			}
			
			GameObject effect = Instantiate(this.effect) as GameObject;
			effect.transform.position = transform.position;
			effect.SetActive (true);
			// Removes this clone from the boss list and lowers its count, which lets the boss take
			// full damage again.
			root.popClone(this);
	}
	/// <summary>
	/// Used by the boss when starting a new phase. It does not call popClone, because the boss
	/// clears its own list.
	/// </summary>
	public void dead(){
		state = 10;
		_animation.Play ("Dead");
		_animationstate = _animation ["Dead"];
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
		// Leaving the trigger cancels the attack animation unless the clone is already dying.
		if (collider.tag.Equals ("PlayerTrigger") && state < 10) {
				isonplayer = false;
				_animation.Play ("Idle");
				_animationstate = _animation ["Idle"];
		}
	}

	void OnTriggerStay (Collider collider)
	{
		if (CPlayerData.Instance.ispause) {
			return;
		}
		if (state >= 10) {
			return;
		}
		if (collider.tag.Equals ("PlayerTrigger")) {
				_animation.Play ("Attack03");
				_animationstate = _animation ["Attack03"];
				if (transform.localScale.x > 0) {
					_scale.x = -1;
				} else if (transform.localScale.x < 0) {
					_scale.x = 1;
				}
				
				// Pushes opposite to the facing sign: a scale x of 1 gives a push of -1.
				transform.FindChild ("Push").GetComponent<CObjects> ().direction = _scale;
		}
	}
}
