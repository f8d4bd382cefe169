/*
 * Acts as a destructible trap. While a player trigger or map object stays inside it, it plays its
 * animation, and once child "1" becomes active during that playback it debuffs the player and
 * stops their rigidbody. Damage from hit is limited by a millisecond cooldown that Update counts
 * down only while the game is not paused.
 */
using UnityEngine;
using System;

public class CElegatorMonsterTrap : InterfaceNonePlayer {

	public GameObject effects;

	private int hitpoint;
	private Animation _animation;

	/// <summary>
	/// Cooldown in milliseconds. Because it starts at 1000, hits in the first second after Start
	/// deal no damage.
	/// </summary>
	private long currenttime = 1000;
	private long starttime;
	
	private bool isonplayer;

	private Transform player;

	private bool isinit;

	// Use this for initialization
	void Start () {
		_animation = GetComponent<Animation>();
		hitpoint = maxhitpoint;
		starttime = System.DateTime.Now.Ticks / 10000;
	}
	
	// Update is called once per frame
	void Update () {
		if (CPlayerData.Instance.ispause) {
			starttime = System.DateTime.Now.Ticks / 10000;
			return;
		}
		if (currenttime>0)
			currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
		starttime = System.DateTime.Now.Ticks / 10000;
	}

	void FixedUpdate()
	{
		if (isonplayer) {
		}
		isonplayer = false;
	}
	public override void reset() {
	}
	public override void addBuff(int i) {
	}
	
	public override void addDeBuff(int i) {
	}
	
	public override void hit(int i, float x, float strangth, float r) {
		if (currenttime<=0) {
			currenttime = 1000;
			hitpoint-=i;
		}
		if (hitpoint<=0) {
			GameObject _effects = GameObject.Instantiate (effects);
			_effects.transform.position = transform.FindChild ("0").position;
			_effects.SetActive (true);
			Destroy(gameObject);
		}
		starttime = System.DateTime.Now.Ticks / 10000;
	}
	
	void OnTriggerEnter(Collider collider)
	{
	}
	
	void OnTriggerStay(Collider collider)
	{
		if (collider.tag.Equals ("MapObject")) {
			if (!_animation.isPlaying)
				_animation.Play();
		} else if (collider.tag.Equals ("PlayerTrigger")) {
			player = collider.transform.root;
			if (!_animation.isPlaying) {
				_animation.Play ();
				// Cleared on each new playback so the debuff and velocity stop happen once per
				// playback, not on every physics step while the animation runs.
				isinit = false;
			} else if (transform.FindChild("1").gameObject.activeInHierarchy && !isinit) {
				CPlayerData.Instance.addDeBuff(new DeBuff(1, 1f));
				player.GetComponent<Rigidbody>().velocity = Vector3.zero;
				isinit = true;
			}
			isonplayer = true;
		}
	}

	public override int getHitPoint() {
		return hitpoint;
	}

}
