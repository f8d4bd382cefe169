/*
 * Cycles a trap's "Body" child between the "Bottom" and "Top" markers under its "Trigger" child.
 * Once active, it waits waittime seconds with gravity off, then enables gravity and pushes the
 * body with a vertical force scaled by gravity. A body that drops below Bottom is snapped back
 * there and the wait restarts. Above Top, or when not rising while above Bottom, vertical velocity
 * is cleared and the body is held kinematic until hidetime seconds run out, then released. Timers
 * are wall-clock milliseconds from DateTime ticks.
 */
using UnityEngine;
using System;

public class CProjectileTrap : InterfaceTrap {
	
	Transform body;
	float bodyspeed;
	long starttimer;
	Transform bottom;
	Transform top;
	long durationtimer;
	// Use this for initialization
	void Start () {
		body = transform.FindChild ("Body");
		top = transform.FindChild ("Trigger").FindChild ("Top");
		bottom = transform.FindChild ("Trigger").FindChild ("Bottom");
		// With no Trigger/Active child, or an inactive one, the trap starts at once; otherwise it
		// waits for the player trigger.
		if (transform.FindChild ("Trigger").FindChild ("Active") == null || !transform.FindChild ("Trigger").FindChild ("Active").gameObject.active)
		{
			isactivity = true;
			starttimer = DateTime.Now.Ticks/10000;
		}
		waittimer = (long)(waittime*1000);
		durationtimer = (long)(hidetime*1000);
		currenttimer = DateTime.Now.Ticks/10000;
	}
	
	// Update is called once per frame
	void Update () {
		if(!CPlayerData.Instance.ispause)
		{
			if(isactivity && !body.GetComponent<Rigidbody>().useGravity)
			{
				if(waittimer > 0)
				{
					waittimer -= (DateTime.Now.Ticks/10000) - starttimer;
					starttimer = DateTime.Now.Ticks/10000;
				}
				else
				{
					body.GetComponent<Rigidbody>().useGravity = true;
					// The force is 500 times gravity on the y axis, so the sign of gravity decides
					// whether the body is launched up or down.
					body.GetComponent<Rigidbody>().AddForce(new Vector3(0,500*gravity,0));
				}
			}
			
			// Falling past Bottom ends a cycle: the body is snapped to Bottom's height, stopped,
			// and both timers are refilled.
			if(body.position.y < bottom.position.y && body.GetComponent<Rigidbody>().useGravity)
			{
				waittimer = (long)(waittime*1000);
				starttimer = DateTime.Now.Ticks/10000;
				body.position = new Vector3(body.position.x,bottom.position.y,body.position.z);
				body.GetComponent<Rigidbody>().velocity = Vector3.zero;
				body.GetComponent<Rigidbody>().useGravity = false;
				durationtimer = (long)(hidetime*1000);
			}
			else if(body.position.y > top.position.y)
			{
				Vector3 v = body.GetComponent<Rigidbody>().velocity;
				v.y = 0;
				body.GetComponent<Rigidbody>().velocity = v;
				if(durationtimer > 0)
				{
					durationtimer -= (DateTime.Now.Ticks/10000) - currenttimer;
					body.GetComponent<Rigidbody>().useGravity = false;
					body.GetComponent<Rigidbody>().isKinematic = true;
				}
				else
				{
					body.GetComponent<Rigidbody>().useGravity = true;
					body.GetComponent<Rigidbody>().isKinematic = false;
				}
			}
			else if(body.GetComponent<Rigidbody>().velocity.y <=0)
			{
				if(body.position.y > bottom.position.y)
				{
				
				if(durationtimer > 0)
				{
					Vector3 v = body.GetComponent<Rigidbody>().velocity;
					v.y = 0;
					body.GetComponent<Rigidbody>().velocity = v;
					durationtimer -= (DateTime.Now.Ticks/10000) - currenttimer;
					body.GetComponent<Rigidbody>().useGravity = false;
					body.GetComponent<Rigidbody>().isKinematic = true;
				}
				else
				{
					body.GetComponent<Rigidbody>().useGravity = true;
					body.GetComponent<Rigidbody>().isKinematic = false;
				}
			}
			}
		}
		else
			starttimer = DateTime.Now.Ticks/10000;
		// Stamped every frame, paused or not, so each durationtimer subtraction covers just one
		// frame's elapsed time.
		currenttimer = DateTime.Now.Ticks/10000;
	}
	
	public override void active ()
	{
	}
	public override void deactive ()
	{
	}
	void OnTriggerStay (Collider collider){
		// This runs on every physics step while the player stays inside, so the wait restarts each
		// time until the player leaves.
		if (collider.tag.Equals("Player")) {
			isactivity = true;
			isactivity = true;
			starttimer = DateTime.Now.Ticks/10000;
			waittimer = (long)(waittime*1000);
			durationtimer = (long)(hidetime*1000);
		}
	}
}
