/*
 * Runs a timed moving object: goOn gives it a velocity vector and a lifetime, and Update applies
 * that velocity and counts the lifetime down in wall-clock milliseconds. When the lifetime runs
 * out, or the object touches a collider whose tag is not in the allowed list, it is parked far
 * away and deactivated. A negative lifetime at Start makes it looping, which disables both
 * removals. While paused, velocity is zeroed and prevvel keeps the last unpaused velocity for
 * restoring on resume.
 */
using UnityEngine;
using System;

public class CObjects : InterfaceNonePlayer {
	public float lifetime = 3.0f;
	private float speed = 1.0f;
	public bool isActivity;
	private long currenttime;
	private long starttime;
	private Vector3 prevvel;
	// Use this for initialization
	void Start () {
		speed = movespeed;
		if(lifetime < 0)
			isloop = true;
		prevvel = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		if(CPlayerData.Instance.ispause)
		{
			if(GetComponent<Rigidbody>() != null)
				GetComponent<Rigidbody>().velocity = Vector3.zero;
			if(!isloop && CPlayerData.Instance.playerHitPoint <= 0)
			{
				transform.position = new Vector3(-800000.0f,-800000.0f,-800000.0f);
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				prevvel = Vector3.zero;
				gameObject.SetActive(false);
			}
			// Restamping every paused frame keeps paused time out of the lifetime countdown.
			starttime = DateTime.Now.Ticks/10000;
			return;
		}
		if(prevvel.x != 0.0f || prevvel.y != 0.0f || prevvel.z != 0.0f)
		{
			GetComponent<Rigidbody>().velocity = prevvel;
			prevvel = Vector3.zero;
		}
		if (isActivity && !isloop) {
			if(currenttime > 0)
			{
				currenttime -= (DateTime.Now.Ticks/10000)-starttime;
				starttime = DateTime.Now.Ticks/10000;
				// direction is used as the velocity itself, so its length sets the speed.
				GetComponent<Rigidbody>().velocity = direction;
				prevvel = direction;
			}
			else
			{
				transform.position = new Vector3(-800000.0f,-800000.0f,-800000.0f);
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				prevvel = Vector3.zero;
				gameObject.SetActive(false);
			}
		}
		if(GetComponent<Rigidbody>() != null)
			prevvel = GetComponent<Rigidbody>().velocity;
	}
	public override void reset ()
	{
		lifetime = 3.0f;
		speed = movespeed;
		isActivity = true;
		transform.rotation = Quaternion.identity;
		// 3 seconds becomes 3000 ms; isloop is left as Start set it.
		currenttime = (long)(lifetime*1000);
		starttime = DateTime.Now.Ticks/10000;
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		direction = Vector3.zero;
	}
	
	public void goOn(Vector3 v)
	{
		isActivity = true;
		currenttime = (long)(lifetime*1000);
		direction = v;
		
	}
	public override void addBuff (int i)
	{
	}
	public override void addDeBuff (int i)
	{
	}
	public override void hit (int i, float x,float s ,float r)
	{
	}
	void OnTriggerStay(Collider collider)
	{
		if(!isloop)
		{
			if(!collider.tag.Equals("Enemy") && !collider.tag.Equals("EnemyBullet") 
				&& !collider.tag.Equals("Boss") && !collider.tag.Equals("PlayerWeapone")
				&& !collider.tag.Equals("GroundTrigger") && !collider.tag.Equals("Untagged")  
				&& !collider.tag.Equals("BossDummy") && !collider.tag.Equals("Platform"))
			{
				transform.position = new Vector3(-800000.0f,800000.0f,-800000.0f);
				GetComponent<Rigidbody>().velocity = Vector3.zero;
				// Zeroed so that, if reactivated without reset or goOn, the next unpaused Update
				// removes it again.
				currenttime = 0;
				prevvel = Vector3.zero;
				gameObject.SetActive(false);
			}
		}
	}
	public override int getHitPoint ()
	{
		return 0;
	}
}
