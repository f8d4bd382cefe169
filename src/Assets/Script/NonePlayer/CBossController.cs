/*
 * Runs a boss in phases. Trigger events go to every phase object that is currently active, and
 * each one gets the shared hitpoint by reference. hit() lowers that hitpoint, shows the hit effect
 * and refreshes the health bar. When the health percentage falls to the current phase's cut value,
 * the boss moves to the next phase. At zero or below, the boss turns off the deactivity objects
 * and then itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class CBossController : InterfaceNonePlayer 
{	
	public InterfaceBossPhase[] phase;
	
	public CShowHitPoint hpbar;

	public List<GameObject> deactivity;

	public float speed = 1f;

	public int bulletdamage = 1;

	int hitpoint = 0;
	int phasestate = 0;

	void Start() 
	{
		this.hitpoint = this.maxhitpoint;
	}
	
	void Update ()  
	{
		// hit() turns on the Effect child; this turns it off again once its particle system has
		// run for more than a second.
		if(this.transform.FindChild("Effect").gameObject.active == true)
		{
			if(this.transform.FindChild("Effect").GetComponent<ParticleSystem>().time > 1f)
			{
				this.transform.FindChild("Effect").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The hitpoint is passed by reference, so a phase can change the boss's health directly
	/// without going through hit().
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		for(int i = 0; i < this.phase.Length; i++)
		{
			if(this.phase[i].gameObject.active == true)
			{	
				this.phase[i].TriggerEnter(collider, ref this.hitpoint);
			}
		}
	}

	void OnTriggerExit(Collider collider)
	{
		for(int i = 0; i < this.phase.Length; i++)
		{
			if(this.phase[i].gameObject.active == true)
			{	
				this.phase[i].TriggerExit(collider, ref this.hitpoint);
			}
		}
	}

	void OnTriggerStay(Collider collider)
	{
		for(int i = 0; i < this.phase.Length; i++)
		{
			if(this.phase[i].gameObject.active == true)
			{	
				this.phase[i].TriggerStay(collider, ref this.hitpoint);
			}
		}
	}
	
	public override void addBuff(int i)
	{
		
	}
	
	public override void addDeBuff(int i)
	{
		
	}

	public override void reset() 
	{
	}

	public override void hit(int i, float x, float s, float r)
	{
		this.hitpoint -= i;
		this.transform.FindChild("Effect").gameObject.SetActive(true);
		hpbar.changeHitPoint(this.maxhitpoint, this.hitpoint);
		
		// Example: maxhitpoint 200 and hitpoint 99 give 49.5, which truncates to 49. With a cut of
		// 50 that passes. Each hit advances at most one phase, even if health drops past several
		// cuts at once, and the last phase is never left.
		float current = ((float)hitpoint / (float)maxhitpoint) * 100f;
		if(this.phasestate + 1 < this.phase.Length && (int)current <= this.phase[phasestate].phaseCutHitPointPercent)
		{
			this.phase[phasestate].gameObject.SetActive(false);			
			this.phasestate++;
			this.phase[phasestate].gameObject.SetActive(true);			
		}
		
		// Death check comes after the phase switch, so a phase may still be switched in on the
		// killing hit.
		if(hitpoint <= 0)
		{
			for(int j = 0; j < this.deactivity.Count; j++) 
			{
				this.deactivity[j].gameObject.SetActive(false);
			}
			this.gameObject.SetActive(false);
		}
	}

	public override int getHitPoint() 
	{
		return hitpoint;
	}
}
