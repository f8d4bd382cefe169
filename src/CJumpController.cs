/*
 * A jump pad: a PlayerTrigger entering while idle makes the player jump, sends a network message
 * naming this object, plays the pad animation and pushes the player's rigidbody. Update freezes
 * the animation during pause and resets the pad once the clip passes 75%, with repeatcount
 * limiting resets.
 */
using UnityEngine;
using System.Collections;

public class CJumpController : MonoBehaviour {

	public float Power =1f;
	public int repeatcount=-1;
	public Vector3 direction;
	private Animation animation;
	private AnimationState anistate;
	private bool isactived;
	private int rcount;
	// Use this for initialization
	void Start () {
		// A negative repeatcount gives a practically unlimited count.
		rcount = repeatcount;
		if(repeatcount < 0)
		{
			rcount = 999999999 ;
		}
		animation = this.GetComponent<Animation> ();
		anistate = animation ["Hurdle03 02"];
	}
	
	// Update is called once per frame
	void Update () {
		if (CPlayerData.Instance.ispause) {
			if(isactived)
				animation.enabled=false;
			return;
		}

		if (isactived) {

			if(anistate.normalizedTime <= 0.75f){
				if(!animation.enabled)
					animation.enabled = true;
			}
			else{

				// With no uses left the pad stays active, so OnTriggerStay never fires it again.
				if(rcount > 0)
					StartCoroutine(setIdle());
				animation.Stop();
			}

			if(rcount>0 && anistate.time <=0)
			{
				isactived=false;
			}
		}
	
	}

	IEnumerator setIdle()
	{
		anistate.time =0;
		isactived = false;
		if(repeatcount >=0)
			rcount--;

		yield return new WaitForSeconds (0.1f);
	}

	void OnTriggerStay(Collider collider)
	{
		if(CPlayerData.Instance.ispause)
			return;
		if (isactived) {
			return;
		}
		if (collider.tag.Equals ("PlayerTrigger") && !animation.isPlaying) {
			isactived=true;


			if(collider.transform.root.GetComponent<CPlayerController>()!=null)
			{
				collider.transform.root.GetComponent<CPlayerController>().setJump(true);
				CNetWork.Instance.send("req : MO : Act : "+this.gameObject.name);
			}

			animation.Play();
			collider.transform.root.GetComponent<Rigidbody> ().velocity= Vector3.zero;
			// Only y is scaled: Power 1 and direction (200, 1) give force (200, 1000, 0).
			collider.transform.root.GetComponent<Rigidbody> ().AddForce(new Vector3(direction.x,1000f*Power*direction.y,0f));
		}
	}
}
