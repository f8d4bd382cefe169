/*
 * A one-way platform: player collision is off by default and turns on only while the player's
 * bottom point is within 1 unit horizontally and has risen above the Upper child.
 */
using UnityEngine;

public class CIgnoreDownCollision : MonoBehaviour {

	public Transform player;
	bool isinit;
	bool isOnplayer;
	private float x;
	// Use this for initialization
	void Start () {
		// The x is read once, so the horizontal check follows the starting position.
		x = this.transform.position.x;
	}
	
	// Update is called once per frame
	void Update () {
		if (!isinit) {
			init ();
		}
	}

	void init()
	{
		if (GameObject.Find ("Player") != null) {
			isinit=true;
			player = GameObject.Find ("Player").transform.FindChild("bottom");
		    Physics.IgnoreCollision(player.transform.root.GetComponent<CapsuleCollider>(),this.GetComponent<BoxCollider>());
		}
	}

	void LateUpdate()
	{
		if (Mathf.Abs (player.position.x - x) <=1f) {
			if(player.position.y > this.transform.FindChild("Upper").position.y){
				isOnplayer = true;
			}
			else if(player.position.y < this.transform.position.y){
				isOnplayer = false;
			}
		}
		else{
			isOnplayer=false;
		}
		if (isOnplayer) {
			Physics.IgnoreCollision(player.transform.root.GetComponent<CapsuleCollider>(),this.GetComponent<BoxCollider>(),false);
		}
		else{
			Physics.IgnoreCollision(player.transform.root.GetComponent<CapsuleCollider>(),this.GetComponent<BoxCollider>());
		}
	}
}
