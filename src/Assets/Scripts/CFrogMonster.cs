/*
 * Stationary frog enemy run by a state number: 0 idle, 1 attacking, 11 hit. A player trigger more
 * than 2 units away along x starts an attack facing the player. Hits subtract hitpoints and play
 * the hit clip; when a clip ends the frog goes back to idle, or is destroyed if hitpoints are at
 * zero or below. Nothing advances while the game is paused.
 */
using UnityEngine;

public class CFrogMonster : InterfaceNonePlayer {
		
		int hitpoint;
		Animation _animation;
		AnimationState _animationstate;
		// Use this for initialization
		void Start () {
				hitpoint = maxhitpoint;
				_animation = GetComponent<Animation>();
				state = 0;
				_animation.Play ("3010_idle");
				_animationstate = _animation["3010_idle"];
		}
		
		// Update is called once per frame
		void Update () {
				if(CPlayerData.Instance.ispause){
						return;
						
				}
				if (state == 1) {
						if(!_animationstate.enabled){
								state=0;
								// Ending an attack hands control back to the object named Player.
								GameObject.Find("Player").GetComponent<CPlayerController>().isnonecontroll=false;
								_animation.Play ("3010_idle");
								_animationstate = _animation["3010_idle"];
						}
				} else if (state == 11) {
						if(!_animationstate.enabled){
								if(hitpoint>0){
										state=0;
										_animation.Play ("3010_idle");
										_animationstate = _animation["3010_idle"];
								}else{
										Destroy(gameObject);		
								}
						}
				}
		}
		
		

		public override void addBuff(int i){}
		public override void addDeBuff(int i){}
		public override void reset(){

		}
		public override void hit(int i,float x,float s,float r){
				// Hits arriving while the hit clip plays are ignored, so damage counts once per
				// hit animation.
				if(state==11)
						return;
				state = 11;
				hitpoint-=i;
				_animation.Play ("3010_hit");
				_animationstate = _animation["3010_hit"];
		}
		public override int getHitPoint(){
				return hitpoint;
				
		}

		void OnTriggerExit(Collider collider){
				if(collider.tag.Equals ("PlayerTrigger")&&state==11)
						return;
		}
		void OnTriggerStay(Collider collider){
				if (collider.tag.Equals ("PlayerTrigger")) {
						if(state==11)
								return;
						if(state==0){
								// For example, a frog at x=5 and a player at x=2 are 3 apart, so
								// the frog attacks and, because the difference is positive,
								// rotates 180 degrees about y.
								if(Mathf.Abs(transform.position.x-collider.transform.root.position.x)>2f){
										state=1;
										_animation.Play ("3010_attack");
										_animationstate = _animation["3010_attack"];
										if(transform.position.x-collider.transform.root.position.x>0){
												transform.localEulerAngles=Vector3.up*180;
										}else if(transform.position.x-collider.transform.root.position.x<0){
												transform.localEulerAngles=Vector3.zero;
										}
								}
						}
				}
		}
}
