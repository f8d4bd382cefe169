/*
 * Runs a boss that charges left on a physics velocity for attackcycle seconds and then stops for
 * an attack. The attack is attack02 when the player is inside its trigger, otherwise attack01.
 * Hits lower its health and update the bar. At zero health setDead records the lap time and starts
 * the death sequence. That sequence either opens a result popup when the princess is already
 * collected or fades the camera into the end scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CBossFirst : InterfaceNonePlayer
{
	public float attackcycle;
	private int hitpoint;
	private Transform body;
	private Animation _animation;
	private AnimationState _animationstate;
	private Rigidbody _rigidobdy;
	public GameObject attack;
	private CPlayerController player;
	private long starttime;
	private long currenttime;
	private bool isonplayer;
	private GameObject result;
	private Ray ray;
	private RaycastHit outray;
	private Vector3 attv = Vector3.zero;
	public GameObject enddirection;
	public GameObject dummy;
	public GameObject effect;
	private long hitcurrenttime;
	// Use this for initialization
	void Start ()
	{
		hitpoint = maxhitpoint;
		state = 0;
		body = transform.FindChild ("Body");
		_animation = body.GetComponent<Animation> ();
		_rigidobdy = body.GetComponent<Rigidbody> ();
		_animation.Play ("Run");
		_animationstate = _animation ["Run"];
		starttime = System.DateTime.Now.Ticks / 10000;
		currenttime = (long)(attackcycle * 1000);
		// Only the origin changes between shots; the ray always points straight down.
		ray.direction = Vector3.down;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (CPlayerData.Instance.ispause) {
			// Stops the body and resets the clock so the boss neither slides nor counts paused
			// time.
			_rigidobdy.velocity = Vector3.zero;
			starttime = System.DateTime.Now.Ticks / 10000;
			return;
		}
		if (player == null) {
			player = GameObject.Find ("Player").GetComponent<CPlayerController> ();
		}
		if (state == 0) {
			if (currenttime > 0) {
				currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
				// Sets a constant velocity of twice movespeed each frame while the countdown runs.
				_rigidobdy.velocity = Vector3.left*movespeed*2;
			} else {
				state = 1;
				_rigidobdy.velocity = Vector3.zero;
				if (isonplayer) {
					_animation.Play ("attack02");
					_animationstate = _animation ["attack02"];
				} else {
					_animation.Play ("attack01");
					_animationstate = _animation ["attack01"];
				}
			}
		} else if (state == 1) {
			if (!_animationstate.enabled) {
				state = 0;

				_animation.Play ("Run");
				_animationstate = _animation ["Run"];
				currenttime = (long)(attackcycle * 1000);
			}
		}else if(state == 40){
			if (!_animationstate.enabled) {
				for(int i = 0 ; i <CPlayerData.Instance.princess.Count ; i++){
					if(CPlayerData.Instance.princess[i].Equals(dummy.GetComponent<CClearBossDirection>().princessidx)){
						// With the princess already collected, the game pauses and Result_T opens.
						// Update returns here every frame from then on.
						CPlayerData.Instance.ispause = true;
						result = GameObject.Find("UICamera/PopUpUI/Result_T").gameObject;
						result.gameObject.SetActive(true);
						return;
					}
				}
				state = 41;
				Camera.main.GetComponent<Animation>().Play("FadeOut");
			}
		}else if(state == 41){
			Animation animation = Camera.main.GetComponent<Animation>();
			if(!animation["FadeOut"].enabled){
				// State 12 has no branch, so the boss does nothing more after the end scene
				// starts.
				state = 12;
				CPlayerData.Instance.ispause = true;
				enddirection.SetActive(true);
			}
		}
		if(hitcurrenttime>0){
			hitcurrenttime-=System.DateTime.Now.Ticks/10000-starttime;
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
	public void shot(){
		// Starts the ray one unit above the player. On a hit the projectile spawns one unit above
		// the hit point at the player's x.
		ray.origin = player.transform.position+Vector3.up;
		if(Physics.Raycast(ray,out outray,LayerMask.NameToLayer("Player"))){
			attv.x = player.transform.position.x;
			attv.y = outray.point.y+1;
			attv.z = 0;
		}
		// If the ray misses, the last stored position is used, which starts at the origin.
		GameObject bullet = Instantiate(attack) as GameObject;
		bullet.transform.position = attv;
		bullet.SetActive(true);
	}

	public override void hit (int a, float x, float s, float r)
	{
		hitpoint -= a;
		if(hitcurrenttime >0){
			return;
		}
		// 200 ms cooldown, counted down at the end of Update.
		hitcurrenttime = 200;
		GameObject font = Instantiate(this.font) as GameObject;
			font.transform.position = body.position+Vector3.up*1.6f;
			// One digit object per decimal place, up to five places. For a = 42: child "1" shows
			// 2, "10" shows 4, and the higher places are skipped.
			for (int j = 1; j<100000; j*=10) {
				if (a / j > 0) {
					int b = (a / j) % 10;
					font.transform.FindChild (j.ToString ()).FindChild (b.ToString ()).gameObject.SetActive (true);
				}
			}
		
			hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;
			
			if (hitpoint <= 0) {
				setDead ();
			}
		GameObject effect = Instantiate(this.effect) as GameObject;
		effect.transform.position = body.position;
		effect.SetActive (true);
	}

	public override int getHitPoint ()
	{
		return hitpoint;
	}
	public void setDead()
	{
		hitpoint = 0;
		state = 40; 
		hpbar.fillAmount = 0;
		_animation.Play ("dead");
		_animationstate = _animation ["dead"];
		// Freezes the finishing time at the current lap time when the boss dies.
		CPlayerData.Instance.finishlaptime = CPlayerData.Instance.laptime;
	}

	void OnCollisionEnter (Collision coll)
	{
	
	}

	void OnTriggerExit (Collider collider)
	{
		if(collider.tag.Equals("PlayerTrigger")){
			isonplayer = false;
		}
	}

	void OnTriggerStay (Collider collider)
	{
		if (CPlayerData.Instance.ispause) {
			return;
		}
		if(collider.tag.Equals("PlayerTrigger")){
			isonplayer = true;
		}
	}
}
