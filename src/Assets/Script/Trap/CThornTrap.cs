/*
 * Runs a thorn trap's body animation. The trap starts at once if it has no active Trigger/Active
 * child; otherwise a player entering its trigger starts it. Non-fixed traps replay the clip after
 * waiting waittime, counted in wall-clock milliseconds, while a pause freezes both the animation
 * and the countdown.
 */
using UnityEngine;
using System;

public class CThornTrap : InterfaceTrap 
{	
	private Transform body;
	
	private long starttime;

	private bool isfixed;
	private bool prevstate = true;

	private AnimationState anistate;
	private Animation ani;

	void Start()
	{
		this.body = this.transform.FindChild("Body");
		
		// A hidetime of zero or less makes the trap fixed, so its clip plays once per start and
		// never repeats on its own.
		if(this.hidetime <= 0) this.isfixed = true;

		this.ani = body.GetComponent<Animation>();

		this.anistate = ani["Hurdle04 02"];
		this.anistate.speed = this.speed;

		if(this.transform.FindChild("Trigger").FindChild("Active") == null || this.transform.FindChild("Trigger").FindChild("Active").gameObject.active == false)
		{
			this.isactivity = true;
			this.body.GetComponent<Animation>().Play();
		}
	}	
	
	void Update() 
	{
		if( CPlayerData.Instance.ispause == true )
		{
			this.ani = body.GetComponent<Animation>();
			this.ani.enabled = false;
			// Moving starttime forward on every paused frame keeps the paused time out of the
			// countdown after resuming.
			this.starttime = DateTime.Now.Ticks / 10000;
			return;
		}
		else if ( ani.enabled == false )
		{
			this.ani.enabled = true;
		}

		if(this.isactivity == true)
		{
			// Checks for a falling edge: the clip was running last frame and has now stopped. This
			// reloads the wait only once per cycle. For example, waittime 1.5 gives 1500 ms.
			if(this.anistate.enabled == false  && this.prevstate == true )
			{
				this.currenttimer = (long)(this.waittime*1000);
				this.starttime = DateTime.Now.Ticks / 10000;
			}
			
			if(this.isfixed == false)
			{
				if(this.anistate.enabled == false)
				{
					if(this.currenttimer > 0)
					{
						long now = DateTime.Now.Ticks / 10000;
						// Ticks / 10000 is milliseconds, so the timer drops by the real time that
						// passed since the last frame.
						this.currenttimer -= now - this.starttime;
						this.starttime = now;
					}
					else
					{
						this.body.GetComponent<Animation>().Play();
					}
				}
			}
		}

		this.prevstate = anistate.enabled;
	}
	
	void OnTriggerEnter(Collider collider) 
	{
		if(collider.tag.Equals("Player"))
		{
			isactivity = true;
			body.GetComponent<Animation>().Play();
		}
	}

	public override void active()
	{

	}

	public override void deactive()
	{

	}

}
