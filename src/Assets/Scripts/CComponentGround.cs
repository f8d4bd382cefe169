/*
 * Turns a platform into one that vanishes and comes back: once active, it waits waittimer seconds,
 * fades its sprite out and makes the Body child's BoxCollider a trigger, waits generatortimer
 * seconds, then fades back in and makes the collider solid again. State 0 covers the solid wait
 * and the fade-out, and state 1 covers the hidden wait and the fade-in. The countdowns use
 * wall-clock milliseconds: starttime is reset at the end of every Update, so each frame subtracts
 * only that frame's elapsed time. A player touching the platform from above starts the cycle.
 */
using UnityEngine;

public class CComponentGround : MonoBehaviour {

	public float waittimer = 2f;
	public float generatortimer = 2f;
	public float speed = 1f;
	public bool startOnAwake;
	private long currenttime;
	private long starttime;
	private long alphatime;
	private long generatortime;
	private bool isactvitiy;
	private bool isfixed;
	private float alpha=1f;
	private int state;

	public SpriteRenderer spriterender;
	private Color colors;

	private Transform body;
	// Use this for initialization
	void Start () {
		colors=spriterender.color;
		// A generatortimer of zero means the platform never comes back: it deactivates itself once
		// the first wait runs out.
		if (generatortimer == 0) {
			isfixed = true;
		}
		isactvitiy = startOnAwake;
		body = this.transform.FindChild("Body");
		// Countdowns are kept in milliseconds, so 2 seconds becomes 2000.
		currenttime = (long)(waittimer*1000);
		alphatime = System.DateTime.Now.Ticks / 10000;
		starttime = System.DateTime.Now.Ticks / 10000;
	}
	
	// Update is called once per frame
	void Update () {
		if(CPlayerData.Instance.ispause)
		{
			// Resetting starttime while paused keeps the paused time out of the countdown once
			// play resumes.
			starttime = System.DateTime.Now.Ticks / 10000;
			return;
		}
		if(isactvitiy){
			if(state==0)
			{	if(currenttime>0){
					// Ticks / 10000 turns 100-nanosecond ticks into milliseconds, so this
					// subtracts the time passed since the last frame.
					currenttime-=(System.DateTime.Now.Ticks /10000)-starttime;
				}
				else{
					if(alpha>0){
						// The fade steps once per frame by fixedDeltaTime, not by real time. With
						// fixedDeltaTime 0.02 and speed 1, alpha drops 0.002 per frame, so a full
						// fade takes 500 frames.
						alpha-=Time.fixedDeltaTime*0.1f*speed;
						colors.a=alpha;
						spriterender.color=colors;
					}
					else{
						alpha=0;
						state=1;
						colors.a=0;
						spriterender.color=colors;
						// Making Body's collider a trigger lets objects fall through while the
						// platform is invisible.
						if(body.GetComponent<BoxCollider>()!=null)
						{
							body.GetComponent<BoxCollider>().isTrigger=true;
						}
						currenttime=(long)(generatortimer*1000);
					}
					if(isfixed)
					{
						this.gameObject.SetActive(false);
					}
				}
			}
			else if(state==1){
				if(currenttime>0)
				{
					currenttime-=(System.DateTime.Now.Ticks /10000)-starttime;
				}
				else
				{
					if(alpha<1){
						alpha+=Time.fixedDeltaTime*0.1f*speed;
						colors.a=alpha;
						spriterender.color=colors;
					}
					else{
						if(body.GetComponent<BoxCollider>()!=null)
						{
							body.GetComponent<BoxCollider>().isTrigger=false;
						}
						currenttime=(long)(waittimer*1000);
						alpha=1;
						colors.a=alpha;
						state=0;
						spriterender.color=colors;
						// Platforms not set to start on awake stop after one cycle and wait for
						// the player again. Those set to start on awake loop forever.
						if(!startOnAwake)
							isactvitiy=false;
					}
				}
			}
		}
		starttime = System.DateTime.Now.Ticks / 10000;
	}

	void OnCollisionStay(Collision coll)
	{
		if(!isactvitiy)
		{
			if(coll.transform.tag.Equals("Player"))
			{
				// The player's root "bottom" child must be above this platform's "point" child, so
				// only landing on top starts the cycle and side contact does not.
				if(coll.transform.root.FindChild("bottom").position.y>(this.transform.FindChild("point").position.y+0)){
					isactvitiy=true;	
					currenttime=(long)(waittimer*1000);
					starttime = System.DateTime.Now.Ticks / 10000;
				}
			}
		}
	}
	/// <summary>
	/// This repeats the collision check for when the contact arrives as a trigger rather than a
	/// collision.
	/// </summary>
	void OnTriggerStay(Collider coll)
	{
		if(!isactvitiy)
		{
			if(coll.transform.tag.Equals("Player"))
			{
				if(coll.transform.root.FindChild("bottom").position.y>(this.transform.FindChild("point").position.y+0)){
					isactvitiy=true;	
					currenttime=(long)(waittimer*1000);
					starttime = System.DateTime.Now.Ticks / 10000;
				}
			}
		}
	}
}
