/*
 * Shows a captive princess on a training tile and, once she is rescued, records her and makes her
 * trail the player. Start builds her visual from the child of prefb named by index. Update lazily
 * finds her Animation and the Player, then keeps her beside the player while state is 10. setstate
 * performs the rescue and isState consumes it.
 */
using UnityEngine;

public class CTrainning_Princess : MonoBehaviour {

	Animation _animation;
	AnimationState _animationstate;

	Transform body;
	Rigidbody _rigidbody;

	CPlayer_Training player;

	int state;

	Vector3 pos;

	public GameObject prefb;
	public string index;

	void Start () {
		
		pos=transform.position;
		Vector3 sc=transform.localScale;
		// The sign of the incoming x scale moves from the root to Body, which is then scaled to 2
		// with that sign.
		transform.localScale=new Vector3(1f,1f,1f);
		body = transform.FindChild("Body");
		GameObject obj=(GameObject)Instantiate(prefb.transform.FindChild(index).gameObject);
		obj.transform.parent=body;
		obj.transform.localPosition = new Vector3 (-2.053f, 0.987f, 0);
		obj.name="Body";
		obj.SetActive (true);
		_rigidbody=body.GetComponent<Rigidbody>();
		body.localScale=new Vector3(2*sc.x,2,2);
		
	}

	void Update () {
		if (_animation == null) {
			// This is looked up here rather than in Start. setstate plays on _animation, so Update
			// must have run at least once before a rescue.
			_animation= transform.FindChild("Body/Body").GetComponent<Animation>();

			_animation.Play("PrinIdle");
		}
		if (player == null) {
			player = GameObject.Find ("Player").GetComponent<CPlayer_Training> ();
		}
		
		if (state == 10) {
			
			if (!player.isAllive ()) {
				Destroy (gameObject);
			}
			
			// Facing is read from the player's yaw. Below 90 she stands 0.2 to the left; above 90
			// she stands 0.2 to the right, turned 180. At exactly 90 she stays where she is.
			if (player.transform.eulerAngles.y < 90) {
				
				transform.position = player.transform.position + Vector3.left * 0.2f;
				transform.eulerAngles=Vector3.zero;
			} else if(player.transform.eulerAngles.y > 90){
				transform.position=player.transform.position+Vector3.right*0.2f;
				transform.eulerAngles=Vector3.up*180;
				
			}
		}

	}
	public void setstate(){
		state=10;
		body.localPosition = Vector3.zero;
		body.localScale = new Vector3(2, 2, 2);
		_animation.Play("PrinLaugh");
		// Once her index is stored, CTrainningTile spawns an ordinary enemy on her floor instead
		// of her. The achievement unlock and save follow.
		CPlayerData.Instance.princess.Add(index);
		CGooglePlayController.Instance.unLockAchievement(CGameSystemManager.Instance.getPrincessLeadeBoardIdx(index));
		CGameSystemManager.Instance.writePlayerData();
		
	}
	public bool isState(){
		
		// Returns true only after a rescue, and destroys the princess on the same call.
		if(state==10){
			Destroy(gameObject);System.GC.Collect();
			return true;
		}
		return false;
	}
}
