/*
 * Runs one boss phase as a timed state machine. The boss waits, slides sideways to a random appear
 * position, drops under gravity, fires a repeated barrage after landing, rises back to a cut line,
 * and then waits until the removal check reports empty before starting over. Update moves states
 * 0, 1, 3, 4 and 5 forward, while ground contact in the trigger callbacks moves state 2 to 3.
 * Every timer counts down the real milliseconds that pass between frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSpiderPhase1 : InterfaceBossPhase {
	public List<Transform> cutlineposition = new List<Transform>();
	public Transform body;
	public List<Transform> AppearPostion;
	public List<Transform> Patterns;
	/// <summary>
	/// Countdowns in milliseconds, built from the inherited timer values. Slot 0 times the wait, 1
	/// the pause before dropping, 2 the pause before rising and 3 the barrage interval.
	/// </summary>
	private List<long> currenttimer = new List<long>();
	private long starttime;
	public Rigidbody rigidbpdy;
	public CheckObjectRemove removelogic;
	public Collider coll;
	private float target;
	private int repeat;
	// Use this for initialization
	void Start () {
		state = 0;
		for(int i = 0 ; i < timer.Count ; i++){
			// Converts seconds to milliseconds, so 1.5 becomes 1500, matching the Ticks/10000
			// clock.
			currenttimer.Add((long)(timer[i]*1000));
		}
		repeat = repeatcount;
		// DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds.
		starttime = System.DateTime.Now.Ticks/10000;
	}
	// Update is called once per frame
	void Update () {
		if(!CPlayerData.Instance.ispause){
			if(state == 0){
				if(currenttimer[0]>0){
					// Subtracts the milliseconds since the previous frame; the count may go below
					// zero, and any value at or below zero counts as expired.
					currenttimer[0]-=System.DateTime.Now.Ticks/10000-starttime;
				}else{
					state = 1;
					int seed = Random.Range(0,AppearPostion.Count);
					target = AppearPostion[seed].position.x;
					currenttimer[0] = (long)(timer[0]*1000f);
					Patterns[0].gameObject.SetActive(false);
				}
			}else if(state == 1){
				// The 0.5 tolerance lets the slide end, because a body moving at 2*speed would
				// rarely stop exactly on the target.
				if(Mathf.Abs(transform.position.x-target) >= 0.5f){
					if(transform.position.x>target){
						Vector3 temp = rigidbpdy.velocity;
						temp.x = speed*-2f;
						temp.y = 0;
						temp.z = 0;
						rigidbpdy.velocity = temp;
					}else if(transform.position.x <target){
						Vector3 temp = rigidbpdy.velocity;
						temp.x = speed*2f;
						temp.y = 0;
						temp.z = 0;
						rigidbpdy.velocity = temp;
					}
				}else{
					if(currenttimer[1]>0){
						currenttimer[1]-=System.DateTime.Now.Ticks/10000-starttime;
					}else{
						state = 2;
						currenttimer[1] = (long)(timer[1]*1000f);
						rigidbpdy.velocity = Vector3.zero;
						// Gravity makes the boss fall, and the trigger callbacks detect the ground
						// to leave state 2.
						rigidbpdy.useGravity = true;
					}
				}
			}else if(state == 3){
				if(repeat > 0){
					if(currenttimer[3]>0){
						currenttimer[3]-=System.DateTime.Now.Ticks/10000-starttime;
					}else{
						currenttimer[3] = (long)(timer[3]*1000f);
						Patterns[2].gameObject.SetActive(true);
						// Re-enables each child of Barrage so that children switched off since the
						// last volley fire again.
						for(int i = 0 ; i < Patterns[2].FindChild("Barrage").childCount ; i++){
							Patterns[2].FindChild("Barrage").GetChild(i).gameObject.SetActive(true);
						}

						repeat--;
					}
				}
				// Checked separately rather than as an else, so the frame that spends the last
				// repeat also hides the barrage and starts the rise countdown.
				if(repeat <= 0){
					Patterns[2].gameObject.SetActive(false);
					if(currenttimer[2]>0){
						currenttimer[2]-=System.DateTime.Now.Ticks/10000-starttime;
					}else{
						state = 4;
						currenttimer[2] = (long)(timer[2]*1000f);
						currenttimer[3] = (long)(timer[3]*1000f);
						rigidbpdy.AddForce(0,100f*speed,0);
					}
				}
			}else if(state == 4){
				// Rises at 3*speed until the body reaches the height of the first cut line.
				if(body.transform.position.y <cutlineposition[0].position.y){
					Vector3 temp = rigidbpdy.velocity;
					temp.x = 0;
					temp.y = 3*speed;
					temp.z = 0;
					rigidbpdy.velocity = temp;
				}else{
					rigidbpdy.velocity = Vector3.zero;
					state = 5;
					transform.parent.FindChild("Image").gameObject.SetActive(false);
					currenttimer[0] = (long)(timer[0]*1000f);
					Patterns[3].gameObject.SetActive(true);
				}
			}else if(state == 5){
				if(removelogic != null){
					// The phase resumes only when the removal check reports empty; with no
					// removelogic assigned it stays in state 5.
					if(removelogic.IsEmpty()){
						state = 0;
						coll.tag = "Boss";
						transform.parent.FindChild("Image").gameObject.SetActive(true);
						currenttimer[0] = (long)(timer[0]*1000f);
						Patterns[3].gameObject.SetActive(false);
						Patterns[0].gameObject.SetActive(true);
					}
				}
			}
		}
		// Reset every frame, paused or not, so time spent paused is never subtracted from a timer.
		starttime = System.DateTime.Now.Ticks/10000;
	}
	
	void FixedUpdate () {
		
	}
	public override void TriggerEnter (Collider collider,ref int i)
	{
		if(state==2){
			if (collider.tag.Equals ("Ground")) {
				state = 3;
				rigidbpdy.velocity = Vector3.zero;
				rigidbpdy.useGravity = false;

				Patterns[2].gameObject.SetActive(true);
				repeat = repeatcount;
				coll.tag = "BossDummy";
			}
		}
		
	}
	/// <summary>
	/// Handles landing the same way as TriggerEnter, so a boss already touching the ground when it
	/// reaches state 2 still lands.
	/// </summary>
	public override void TriggerStay (Collider collider,ref int i)
	{
		if(state==2){
			if (collider.tag.Equals ("Ground")) {
				state = 3;
				rigidbpdy.velocity = Vector3.zero;
				rigidbpdy.useGravity = false;

				Patterns[2].gameObject.SetActive(true);
				repeat = repeatcount;
				coll.tag = "BossDummy";
			}
		}
		
	}
	public override void TriggerExit (Collider collider,ref int i)
	{
		
	}
}
