/*
 * Moves a platform by setting the velocity of its "Body" child's Rigidbody in LateUpdate to
 * direction times movespeed while active and not waiting. Either checkMove overload stops the
 * body, reverses or replaces direction, and starts a wait of waittime seconds measured in
 * wall-clock milliseconds, with a 2-second lockout against repeated calls. An optional "Area"
 * child follows the body at its starting offset; without one, active and deactive switch the
 * body's PlatformBody.checkarea flag instead. Pausing zeroes the body's velocity every frame.
 */
using UnityEngine;
using System;

public class CMovementsPlatform : CBaseObject
{
	private bool iswait;
	private bool isablechecker = true;
	private bool ischeckinplayer;
	private Transform body;
	private Transform area;
	private Transform player;
	private long waittimer;
	private Vector3 initpos;

	public bool onStart = true;

	// Use this for initialization
	void Start () {
		body = transform.FindChild ("Body");
		if (transform.FindChild ("Area") != null) {
			area = transform.FindChild ("Area");
			// Offset captured once, so Update can carry the Area along with the moving body.
			initpos = area.position - body.position;
		}
		waittimer = (long)(waittime*1000.0f);
		isActive = onStart;
	}
	
	// Update is called once per frame
	void Update () {
		if(CPlayerData.Instance.ispause)
		{
			body.GetComponent<Rigidbody>().velocity = Vector3.zero;
			return;
		}
		if (area != null) {
			area.position = body.position + initpos;
		}
		if (isActive && iswait) {
			if(waittimer > 0)
			{
				// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds; e.g.
				// waittime 1.5 gives 1500 ms, and a 16 ms frame leaves 1484.
				waittimer -= (DateTime.Now.Ticks/10000) - currenttimer;
				Vector3 v = Vector3.zero;
				body.GetComponent<Rigidbody>().velocity = v;
				currenttimer = DateTime.Now.Ticks/10000;
			}
			else
				iswait = false;
			if(!isablechecker)
			{
				// The lockout set by checkMove counts down in seconds by frame time rather than by
				// the clock.
				if(activetimer > 0.0f)
				{
					activetimer -= Time.deltaTime;
				}
				else
					isablechecker = true;
			}
		}
	}
	void LateUpdate()
	{
		if(CPlayerData.Instance.ispause)
		{
			body.GetComponent<Rigidbody>().velocity = Vector3.zero;
			return;
		}
		if(isActive)
		{
			if(!iswait)
			{
				Vector3 v = body.GetComponent<Rigidbody>().velocity;
				v.x = direction.x*movespeed;
				v.y = direction.y*movespeed;
				body.GetComponent<Rigidbody>().velocity = v;
			}
			else
			{
				body.GetComponent<Rigidbody>().velocity = Vector3.zero;
			}
		}
	}
	public override void active ()
	{
		isActive = true;
		if (transform.FindChild ("Area") == null) {
			body.GetComponent<PlatformBody>().checkarea = true;
		}
	}
	public override void deactive ()
	{
		isActive = false;
		body.GetComponent<Rigidbody>().velocity = Vector3.zero;
		if (transform.FindChild ("Area") == null) {
			body.GetComponent<PlatformBody>().checkarea = false;
		}
	}
	
	public void checkedinPlayer(bool b ,Transform playertransform)
	{
		ischeckinplayer = b;
		player = playertransform;
    }
    void OnTriggerEnter (Collider collider){
		if(collider.tag.Equals("Player"))
		{
			isActive = true;
			player = GameObject.Find("Player").transform;
		}
	}
	void OnTriggerStay(Collider collider)
	{
		if(collider.tag.Equals("PlayerTrigger"))
		{
			body.GetComponent<PlatformBody>().checkarea = true;
		}
	}
	public void checkMove ()
	{
		if (isablechecker == true) {
				body.GetComponent<Rigidbody>().velocity = Vector3.zero;
				direction.x *= -1;
				direction.y *= -1;
				
				activetimer = 2.0f;
				isablechecker = false;
				// Stamping the clock here makes the first waiting frame subtract only the time
				// since this call.
				currenttimer = DateTime.Now.Ticks / 10000;
				iswait = true;
				waittimer = (long)(waittime * 1000.0f);
		}
	}
	public void checkMove (Vector3 v)
	{
		if (isablechecker == true) {
			body.GetComponent<Rigidbody>().velocity = Vector3.zero;
			direction = v;
			
			activetimer = 2.0f;
			isablechecker = false;
			currenttimer = DateTime.Now.Ticks / 10000;
			iswait = true;
			waittimer = (long)(waittime * 1000.0f);
		}
	}
}
