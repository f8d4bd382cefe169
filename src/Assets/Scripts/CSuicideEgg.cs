/*
 * Egg trap that plays its explosion clip when the player touches it, either by collision or
 * through a Player, PlayerTrigger or PlayerWeapone trigger. It destroys itself when the clip ends,
 * and that check waits while the game is paused.
 */
using UnityEngine;

public class CSuicideEgg : MonoBehaviour {

	int state=0;
	Animation _animation;
	AnimationState _animationstate;
	// Use this for initialization
	void Start () {
		_animation = GetComponent<Animation>();
		_animation.Play ("egg_idle");
		_animationstate = _animation ["egg_idle"];
	}
	
	// Update is called once per frame
	void Update () {
				if(CPlayerData.Instance.ispause){
						return;
						
				}
		if (state == 1) {
			if(!_animationstate.enabled){
				Destroy(gameObject);
			}
		}
	
	}

	void OnCollisionEnter(Collision coll)
	{
		// The state 0 check makes the explosion start only once.
		if(state==0&&coll.transform.tag.Equals("Player")){
			state=1;
			_animation.Play("egg_explosion");
			_animationstate = _animation ["egg_explosion"];
		}
	}
	void OnTriggerStay(Collider collider){
		if (state == 0) {
						if (collider.tag.Equals ("Player")||collider.tag.Equals ("PlayerTrigger")||collider.tag.Equals ("PlayerWeapone")) {
								state=1;
								_animation.Play("egg_explosion");
									_animationstate = _animation ["egg_explosion"];			
						}
			}
		}
}
