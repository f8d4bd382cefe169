/*
 * Counts down a bullet's lifetime and switches on its rigidbody's gravity once the lifetime runs
 * out. reset and goOn restart the countdown from lifetime seconds, and reset also zeroes velocity,
 * rotation, direction and target. Paused frames are left out because starttime is refreshed on
 * them.
 */
using System;
using UnityEngine;

public class CTraceBullet : InterfaceNonePlayer
{
	public bool isActivity;
	public float lifetime = 1.0f;
	Vector3 spoint;
	public long currenttime;
	long waittime;
	long starttime;
	Transform player;
	public Vector3 target;
	Vector3 dir;
	float speed = 1.0f;
	// Use this for initialization
	void Start ()
	{
		speed = movespeed;
		target = Vector3.zero;
		starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		spoint = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (player == null) {
			player = GameObject.Find ("Player").transform;
		}
		if (CPlayerData.Instance.ispause) {
		{
			starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			return;
		}
		}
		// currenttime starts at 0, so without an earlier reset or goOn, gravity turns on at the
		// first unpaused frame. With a lifetime of 1.0, gravity starts after about 1000 ms of
		// unpaused time.
		if (currenttime > 0) {
			currenttime -= (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - starttime;
		} else {
			GetComponent<Rigidbody> ().useGravity = true;
		}

		starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}

	public override void reset ()
	{
		speed = movespeed;
		isActivity = true;
		transform.rotation = Quaternion.identity;
		currenttime = (long)(lifetime * 1000);
		starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		GetComponent<Rigidbody> ().velocity = Vector3.zero;
		direction = Vector3.zero;
		target = Vector3.zero;
		starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}

	public void goOn (Vector3 v)
	{
		isActivity = true;
		currenttime = (long)(lifetime * 1000);
		direction = v;
		target = Vector3.zero;
		starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
	}

	public override void addBuff (int i)
	{
	}

	public override void addDeBuff (int i)
	{
	}

	public override void hit (int i, float x, float s, float r)
	{
	}



	void OnTriggerStay (Collider collider)
	{
	}

	public override int getHitPoint ()
	{
		// Always reports zero hit points.
		return 0;
	}
}
