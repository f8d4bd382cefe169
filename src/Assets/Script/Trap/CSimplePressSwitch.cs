/*
 * Runs a pressure plate that turns on while a qualifying object rests above its "point" child. The
 * physics callbacks keep a list of the objects on it, and LateUpdate reads that list each frame.
 * On activation it swaps the On/Off children, drives objectItem through switchControll, plays a
 * sound and may hand the view to a direction camera. A positive waittime keeps the switch on for
 * that many seconds after the plate empties. Otherwise it turns off as soon as nothing is on it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CSimplePressSwitch : InterfaceSwitchButton 
{	
	private Transform point;

	/// <summary>
	/// The remaining on-time in milliseconds, counted down by the real time elapsed between
	/// LateUpdate calls.
	/// </summary>
	private long opentimer;
	private long closetimer;
	/// <summary>
	/// The wall-clock time in milliseconds (ticks / 10000) at the end of the previous LateUpdate,
	/// used to measure the elapsed time.
	/// </summary>
	private long starttimer;
		
	private bool isfixed;

	public GameObject directioncamera;

	/// <summary>
	/// The distinct objects on the plate, with no duplicates kept.
	/// </summary>
	private List<GameObject> mass = new List<GameObject>();

	void Start() 
	{		
		this.point = this.transform.FindChild("point");
		this.isActivity = false;
		this.starttimer = DateTime.Now.Ticks / 10000;
		// With waittime at or below zero the switch has no hold time and follows the plate's load
		// directly.
		if(this.waittime <= 0) this.isfixed = true;
	}

	void LateUpdate()
	{		
		// Counts down only for a timed switch. For example, waittime 2.5 gives 2500 ms, which is
		// used up by successive frame deltas.
		if(this.isfixed == false && this.isActivity == true)
		{
			if(this.opentimer > 0)
			{
				this.opentimer -= DateTime.Now.Ticks / 10000 - this.starttimer;
			}
			else
			{
				this.isActivity = false;
				this.transform.FindChild ("On").gameObject.SetActive(false);
				this.transform.FindChild ("Off").gameObject.SetActive(true);
				
				if(this.objectItem.state == 1) {
					this.objectItem.switchControll(0);
				}
				this.opentimer = (long)(this.waittime*1000);
			}
		}
		
		if(this.mass.Count > 0)
		{
			if(this.isActivity == false)
			{
				this.isActivity = true;
				this.transform.FindChild ("On").gameObject.SetActive(true);
				this.transform.FindChild ("Off").gameObject.SetActive(false);
				
				if(this.objectItem.state == 0) {
					this.objectItem.switchControll(1);
				}

				// A one-shot handover: it pauses the player, disables the main camera and enables
				// the direction camera. It then clears the reference so the handover never
				// repeats.
				if( directioncamera != null )
				{
					GC.Collect();

					CPlayerData.Instance.ispause = true;

					Camera.main.enabled = false;

					directioncamera.SetActive( true );

					directioncamera = null;
				}

				this.transform.FindChild ("Sound/Button").GetComponent<AudioSource>().Play();
				// Returns before starttimer is refreshed, so the next frame's delta spans two
				// frames.
				return;
			}
			else
			{
				// Refilled every frame while loaded, so the countdown starts only once the plate
				// is empty.
				this.opentimer = (long)(this.waittime*1000);
			}
		}
		else if(this.isActivity == true && this.isfixed == true)
			{
				this.isActivity = false;
				this.opentimer = (long)(this.waittime*1000);
			}
		this.starttimer = DateTime.Now.Ticks / 10000;
	}
	
	void OnTriggerStay(Collider collider) 
	{
		// Enemy bullets and ObjectTrigger colliders never count as weight.
		if( collider.tag.Equals( "EnemyBullet") )	return;

		if( collider.tag.Equals( "ObjectTrigger" ) == false )
		{
			if(collider.transform.position.y > this.point.position.y)
			{
				bool result = false;
				
				for(int i = 0; i < this.mass.Count; i++)
				{
					if(this.mass[i] == collider.gameObject)
					{
						result = true;
						break;
					}
				}

				// Colliders carrying these components are treated as already listed, so they never
				// press the plate.
				if(collider.GetComponent<CCameraFixZone>() != null)
				{
					result = true;
				}
				
				if(collider.GetComponent<CCheckWeapontoMob>() != null)
				{
					result = true;
				}

				if(result == false) this.mass.Add(collider.gameObject);
			}
		}
	}
		
	void OnTriggerExit(Collider collider) 
	{
		bool result = false;
		
		for(int i = 0; i < this.mass.Count; i++)
		{
			if(this.mass[i] == collider.gameObject)
			{
				result = true;
				break;
			}
		}
		if(result == true) this.mass.Remove(collider.gameObject);
	}
	
	void OnCollisionStay(Collision coll) 
	{
		if(coll.transform.position.y > this.point.position.y)
		{
			// A collision above the point marks the switch active at once, without waiting for
			// LateUpdate.
			this.isActivity = true;
			
			bool result = false;
			
			for(int i = 0; i < this.mass.Count; i++)
			{
				if(this.mass[i] == coll.gameObject)
				{
					result = true;
					break;
				}
			}
			if(result == false) this.mass.Add(coll.gameObject);
		}
	}
	
	void OnCollisionExit (Collision coll) 
	{
		bool result = false;
		
		for(int i = 0; i < this.mass.Count; i++)
		{
			if(this.mass[i] == coll.gameObject)
			{
				result = true;
				break;
			}
		}
		
		if(result == true) this.mass.Remove(coll.gameObject);
	}
}
