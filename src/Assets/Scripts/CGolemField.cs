/*
 * Drives a golem enemy as a state machine: 0 idles, 1 walks along the path, 10 attacks and 20
 * plays a hit or death clip. Idle and walk swap on random millisecond timers. Player contact in
 * the trigger starts an attack, and hit() can interrupt any state below 20. States 10 and 20 end
 * when their clip stops playing. gettarget must run before risestone, which spawns the bullet at
 * the position gettarget stored.
 */
using UnityEngine;

public class CGolemField : InterfaceNonePlayer {
		
		int hitpoint;
		public CPathFallow path;
		public GameObject effect;
		public GameObject bullet;
		public Transform referencepoint;
		Animation _animation;
		AnimationState _animationstate;
		Rigidbody _rigidbody;
		Transform player;
		Vector3 playerpos;
		/// <summary>
		/// Yaw saved before turning to face the player, restored on trigger exit; -1 means none is
		/// saved.
		/// </summary>
		float prev_rot=-1;
		long currenttime;
		long starttime;
		// Use this for initialization
		void Start () {
				state = 0;
				
				hitpoint = maxhitpoint;
				_animation = GetComponent<Animation>();
				_rigidbody = GetComponent<Rigidbody>();
				_animation.Play ("golemfield_idle");
				_animationstate = _animation ["golemfield_idle"];
				// The int overload excludes its maximum, so this gives 1 or 2 and the idle lasts
				// 1000 or 2000 ms.
				float time = UnityEngine.Random.Range (1, 3);
				currenttime =(long) (time*1000);
				path.setIsAbleMove (false);
				prev_rot = -1;
				// Ticks are 100 ns each, so dividing by 10000 gives milliseconds.
				starttime = System.DateTime.Now.Ticks/10000;
		}
		
		// Update is called once per frame
		void Update () {
				if(CPlayerData.Instance.ispause){
						// Moving the reference forward while paused keeps paused time out of the
						// next subtraction.
						starttime=System.DateTime.Now.Ticks/10000;
						return;
						
				}
				if (state == 0) {
						if(currenttime>0){
								// Subtracts the ms since last frame: a 2000 ms timer with 16 ms
								// frames runs out after about 125 frames.
								currenttime-=((System.DateTime.Now.Ticks/10000)-starttime);
						}else{
								state=1;
								_animation.Play("golemfield_walk");
								_animationstate = _animation ["golemfield_walk"];
								// Walk lasts 2, 3 or 4 seconds.
								float time=UnityEngine.Random.Range(2,5);
								currenttime=(long)(time*1000);
								if(path!=null){
										path.setIsAbleMove(true);
								}
						}
				} else if (state == 1) {
						if(currenttime>0){
								currenttime-=((System.DateTime.Now.Ticks/10000)-starttime);
						}else{
								state=0;
								_animation.Play ("golemfield_idle");
								_animationstate = _animation ["golemfield_idle"];
								// Only horizontal speed is cleared, so falling still works.
								Vector3 velocity=_rigidbody.velocity;
								velocity.x=0;
								_rigidbody.velocity=velocity;
								path.setIsAbleMove(false);
								float time=UnityEngine.Random.Range(1,3);
								currenttime=(long) (time*1000);
						}

				} else if (state == 10) {
						// A clip's state is disabled once a non-looping clip has finished.
						if(!_animationstate.enabled){
								state=0;
								_animation.Play ("golemfield_idle");
								_animationstate = _animation ["golemfield_idle"];
								path.setIsAbleMove(false);
								float time=UnityEngine.Random.Range(1,3);
								currenttime=(long)(time*1000);
						}
				} else if (state == 20) {
						if(!_animationstate.enabled){
								if(hitpoint>0){
										state=0;
										_animation.Play ("golemfield_idle");
										_animationstate = _animation ["golemfield_idle"];
										path.setIsAbleMove(false);
										float time=UnityEngine.Random.Range(1,3);
										currenttime=(long)(time*1000);
								}else{
										Destroy(gameObject);
								}
						}
				}
				// Set after every branch, so each subtraction covers one frame.
				starttime=System.DateTime.Now.Ticks/10000;

		}
		
		public override void addBuff(int i){}
		public override void addDeBuff(int i){}
		public override void reset(){
				
		}
		public void gettarget(){
				playerpos=player.position;
				playerpos.y=referencepoint.position.y;
		}
		public void risestone(){
				GameObject temp=Instantiate (bullet);
				temp.transform.position=playerpos;
				temp.SetActive (true);
		}

		void OnTriggerExit(Collider collider){
				// A saved yaw of exactly 0 is not restored here.
				if(prev_rot>0&&collider.tag.Equals ("PlayerTrigger")){
						transform.localEulerAngles=Vector3.up*prev_rot;
						prev_rot=-1;
				}
		}
		void OnTriggerStay(Collider collider){
				if (collider.tag.Equals ("PlayerTrigger")) {
						if(player==null){
								player=collider.transform.root;
						}
						// Below 10 only, so an attack, hit or death is not restarted every physics
						// step.
						if(state<10){
								state=10;
								_animation.Play("golemfield_attack");
								_animationstate = _animation ["golemfield_attack"];
								path.setIsAbleMove(false);
								Vector3 velocity=_rigidbody.velocity;
								velocity.x=0;
								_rigidbody.velocity=velocity;
								if(prev_rot<0){
										prev_rot=transform.localEulerAngles.y;
								}
								// Turns to yaw 180 if the player is to the left and 0 if to the
								// right; equal x keeps the current facing.
								if(transform.position.x-player.position.x>0){
										transform.localEulerAngles=Vector3.up*180;
								}
								if(transform.position.x-player.position.x<0){
										transform.localEulerAngles=Vector3.zero;
								}
						}
				}
		}
		/// <summary>
		/// Damage and the effect always apply; with regist 30, a roll of 0 to 29 skips the stagger,
		/// so it is skipped 30% of the time.
		/// </summary>
		public override void hit(int i,float x,float s,float r){
				if(state==20)
						return;
				int i2=UnityEngine.Random.Range(0,100);
				hitpoint-=i;
				GameObject temp=Instantiate (effect);
				temp.transform.position=transform.position;
				temp.SetActive (true);
				if(i2<regist)
						return;
				state=20;
				// At zero or less it plays death; Update destroys the object when the clip ends.
				if(hitpoint>0){
						_animation.Play("golemfield_hit");
						_animationstate = _animation ["golemfield_hit"];
				}else{
						_animation.Play("golemfield_death");
						_animationstate = _animation ["golemfield_death"];
				}
				path.setIsAbleMove(false);

				Vector3 velocity=_rigidbody.velocity;
				velocity.x=0;
				_rigidbody.velocity=velocity;
		}
		public override int getHitPoint(){
				return hitpoint;
				
		}
		
}
