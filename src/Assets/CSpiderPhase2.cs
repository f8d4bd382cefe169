/*
 * Cycles a boss through dive patterns, with shuffle placing patterns 0 to 3 at the appear
 * positions. Update polls every 100 ms, and when the current pattern's object has switched itself
 * off, it activates the next one in order. Positions are reshuffled after pattern 3 or later
 * finishes. Ground contacts are forwarded to the active pattern and mark the collider as a dummy
 * until the next pattern starts.
 */
using UnityEngine;
using System.Collections.Generic;
public class CSpiderPhase2 : InterfaceBossPhase {
	public Transform body;
	public List<Transform> AppearPostion;
	public List<CDivePattern> Patterns;
	private int patternstate;
	private long currenttimer;
	private long starttimer;
	private List<Vector3> tempvectors = new List<Vector3>();
	public Collider coll;
	// Use this for initialization
	void Start () {
		if(startOnActive!=null){
			startOnActive.SetActive(true);
		}
		// Poll interval in milliseconds between checks of the active pattern.
		currenttimer = 100;
		shuffle ();
		starttimer = System.DateTime.Now.Ticks/10000;
	}
	
	// Update is called once per frame
	void Update () {
		if (!CPlayerData.Instance.ispause) {
			if(currenttimer>0){
				currenttimer-=System.DateTime.Now.Ticks/10000-starttimer;
			}else{
				if(!Patterns[patternstate].gameObject.active){
					// Reshuffles before moving past pattern 3, so the next cycle uses new
					// positions.
					if(patternstate >= 3){
						shuffle ();
					}
					patternstate = (patternstate+1)%Patterns.Count;
					Patterns[patternstate].gameObject.SetActive(true);
					coll.tag = "Boss";
				}
				currenttimer = 100;
			}
		}
		starttimer = System.DateTime.Now.Ticks/10000;
	}
	
	void FixedUpdate () {
		
	}
	/// <summary>
	/// Sends landing hits to the active pattern; the BossDummy tag lasts until Update activates the
	/// next pattern.
	/// </summary>
	public override void TriggerEnter (Collider collider,ref int i)
	{
				if (collider.tag.Equals ("Ground")) {
					Patterns[patternstate].TriggerEnter(collider);
					coll.tag = "BossDummy";
				}
		
	}
	public override void TriggerStay (Collider collider,ref int i)
	{
				if (collider.tag.Equals ("Ground")) {
					Patterns[patternstate].TriggerStay(collider);
					coll.tag = "BossDummy";
				}
		
	}
	public override void TriggerExit (Collider collider,ref int i)
	{
		if (collider.tag.Equals ("Ground")) {
			Patterns[patternstate].TriggerExit(collider);
		}
	}
	/// <summary>
	/// Assigns appear positions to patterns 0 to 3 by drawing from a working copy and removing each
	/// position once it is used.
	/// </summary>
	private void shuffle(){
		for(int i=0;i<AppearPostion.Count;i++){
			tempvectors.Add(AppearPostion[i].position);
		}
		
		int seed = Random.Range(0,AppearPostion.Count);
		float head = tempvectors[seed].x;
		Vector3 temp = new Vector3(tempvectors[seed].x,tempvectors[seed].y,tempvectors[seed].z);
		Patterns[0].setAppear (temp);
		tempvectors.Remove(temp);
		// Places the body above the first pattern's position, at that pattern's cut line height.
		body.transform.position = new Vector3(temp.x,Patterns[0].cutlineposition.position.y,body.position.z);
		
		int cnt = 0;
		// Holds the indices of remaining positions within 6 units of the first. For example, with
		// x values 0, 4, -5 and 10 and a head of 0, the candidates are 4 and -5, and one of them
		// goes to pattern 1.
		int[] middleseed = new int[2];
		for(int i = 0 ; i < tempvectors.Count ; i++){
			if(Mathf.Abs(tempvectors[i].x-head)<=6){
				middleseed[cnt] = i;
				cnt++;
			}
		}
		seed = Random.Range(0,cnt);
		
		int rear = middleseed[seed];
		temp = new Vector3(tempvectors[rear].x,tempvectors[rear].y,tempvectors[rear].z);
		Patterns[1].setAppear(temp);
		tempvectors.Remove(temp);
		
		
		seed = Random.Range(0,tempvectors.Count);
		temp = new Vector3(tempvectors[seed].x,tempvectors[seed].y,tempvectors[seed].z);
		Patterns[2].setAppear(temp);
		tempvectors.Remove(tempvectors[seed]);
		
		// The first position left over goes to pattern 3, and the list is cleared so the next
		// shuffle starts from a fresh copy.
		temp = new Vector3(tempvectors[0].x,tempvectors[0].y,tempvectors[0].z);
		Patterns[3].setAppear(temp);
		tempvectors.Clear();
	}
}
