/*
 * Bat enemy whose Body child dives at the player and flies back to the root. States are 0 perched,
 * 1 diving, 2 returning, 3 recoiling from a hit and 4 dead. A player trigger starts the dive with
 * the sphere trigger off. Touching the player or ground turns it back, and coming within 0.5 units
 * of home resets it. A lethal hit spawns digits and gold, clears a matching current quest and
 * destroys the object.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public class CLittleBat : InterfaceNonePlayer {
		public GameObject effect;
		Transform body;
		Transform player;
		Animation _animation;
		AnimationState _animationstate;
		Rigidbody _rigidbody;
		Vector3 targetpos;
		Vector3 targetdir;
		int hitpoint;
		int dir = 1;
		Color colors;
		int tempcount;
		// Use this for initialization
		void Start () {
				hitpoint = maxhitpoint;
				state = 0;

				body = transform.FindChild ("Body");
				_rigidbody = body.GetComponent<Rigidbody> ();
				_animation = body.GetComponent<Animation> ();
				_animation.Play ("littlebat_idle");
				_animationstate = _animation ["littlebat_idle"];

				hpbar.transform.parent.gameObject.SetActive(false);
				int p1=-1;
				int p2=-1;
				int p3=-1;
				int p4=-1;
				int[] pat=CGameSystemManager.Instance.getMobData(name);
				if(pat.Length>0){
						p1=pat[0];
						p2=pat[1];
						p3=pat[2];
						p4=pat[3];
						maxhitpoint=p1;
						hitpoint=maxhitpoint;
						atk=p2;
						regist=p3;
						if(gold.transform.FindChild ("1")!=null)
								gold.transform.FindChild ("1").GetComponent<CGoldController> ().totalgold=p4;
						CObjects[] _objects=GetComponentsInChildren<CObjects>();
						for(int i=0;i<_objects.Length;i++){
								_objects[i].atk=p2;
						}
				}
		}
		
		// Update is called once per frame
		void Update () {
				if(player==null){
						player=GameObject.Find("Player").transform;
				}
				if(CPlayerData.Instance.ispause){
						return;
				}
				// Keeps the health bar's parent at zero world rotation every frame.
				hpbar.transform.parent.eulerAngles=Vector3.zero;
				if (state == 1) {
						_rigidbody.velocity = targetdir * movespeed;

				} else if (state == 2) {
						// The distance is measured from the body's local position because the body
						// moves relative to this root; velocity keeps the direction set when the
						// return began.
						if (Vector3.Distance(body.localPosition,Vector3.zero) >0.5f) {
								_rigidbody.velocity =targetdir*movespeed;
						} else {
								state=0;
								// Snapping to zero removes the offset of up to 0.5 units left on
								// arrival.
								body.localPosition = Vector3.zero;
								body.localEulerAngles = Vector3.up *180;
								_rigidbody.velocity = Vector3.zero;
								_animation.Play ("littlebat_fly");
								_animationstate = _animation ["littlebat_fly"];
								GetComponent<SphereCollider>().enabled=true;

						}
				} else if (state == 3) {
						// After the hit clip ends the bat turns around and heads home. Because z
						// is zeroed after normalizing, its speed in the x/y plane can be below
						// movespeed.
						if(!_animationstate.enabled){
								state=2;
								body.Rotate(0,180,0);
								targetdir = transform.position - body.position;
								targetdir.Normalize();
								_animation.Play ("littlebat_idle");
								_animationstate = _animation ["littlebat_idle"];
								targetdir.z=0;
						}
						
				}
		}
		
		

		public override void addBuff(int i){}
		public override void addDeBuff(int i){}
		public override void reset(){

		}
		public override void hit(int a,float x,float strangth,float r){
				// Hitpoints drop before the state 4 check, so a dead bat still loses hitpoints but
				// shows no new effect.
				hitpoint-=a;
				if(state==4)
						return;

				_rigidbody.velocity = Vector3.zero;
				
				_animation.Play ("littlebat_hit");
				_animationstate = _animation ["littlebat_hit"];

				GameObject temp=Instantiate(effect);
				temp.transform.position=body.position;
				temp.SetActive(true);
				hpbar.transform.parent.gameObject.SetActive(true);
				hpbar.fillAmount=(float)hitpoint/(float)maxhitpoint;
				if (hitpoint <= 0) {
						// Digits and gold spawn only once, the first time hitpoints reach zero.
						if(state<4){
								state = 4;

								GameObject temp2 = Instantiate (font);
								temp2.transform.position = body.position+ Vector3.up*1.6f;
								for (int i=1; i<100000; i*=10) {
										if (a / i > 0) {
												int t = (a / i) % 10;
												
												temp2.transform.FindChild (i.ToString ()).FindChild (t.ToString ()).gameObject.SetActive (true);
										}
								}
								GameObject temp3 = Instantiate (gold);
								temp3.transform.position = new Vector3(body.transform.position.x,body.transform.position.y+2f,0);
								temp3.transform.localScale = new Vector3(4f,4f,4f);
								temp3.SetActive (true);
				
								
						}
						// This only clears the current quest and plays the completion animation;
						// nothing is added to finishquests.
						if(questIndex.Length>0&&questIndex.Equals(CPlayerData.Instance.questIndex)){
								CPlayerData.Instance.questIndex=string.Empty;
								GameObject.Find ("UICamera/HUD/Canvas2/Resource_tap/Complete").GetComponent<Animation>().Play();
						}
						Destroy(gameObject);
				}else{
						state=3;
						GameObject temp4 = Instantiate(font);
						temp4.transform.position = body.position+ Vector3.up*1.6f;
						for(int i=1;i<100000;i*=10){
								if(a/i>0){
										int t=(a/i)%10;
										
										temp4.transform.FindChild (i.ToString()).FindChild(t.ToString()).gameObject.SetActive(true);
								}
						}
				}
		}
		public override int getHitPoint(){
				return hitpoint;
				
		}
		void OnCollisionStay(Collision coll)
		{
				if(coll.transform.tag.Equals("Player")&&state==1){
						// Touching the player ends the dive with an upward velocity of 180 along
						// y, and the next state 2 Update replaces it with the return velocity.
						_rigidbody.velocity = Vector3.up * 180; 
						state = 2;
				}
				if(coll.transform.tag.Equals("Ground")&&state==1){
						_rigidbody.velocity = Vector3.zero; 
						state = 2;
				}
		}
		void OnTriggerExit(Collider collider){
				
		}
		void OnTriggerStay(Collider collider){
				if (collider.tag.Equals ("PlayerTrigger")) {
						if (state == 0) {
								// Disabling the root's sphere collider stops it from triggering
								// again during the dive; arrival in state 2 re-enables it.
								GetComponent<SphereCollider>().enabled=false;
								state = 1;
								// The target is the player's root position at detection time, so
								// the dive does not follow later movement.
								targetpos = collider.transform.root.position;
								_animation.Play ("littlebat_fly");
								_animationstate = _animation ["littlebat_fly"];
								targetdir = targetpos - body.position;
								targetdir.Normalize ();
								targetdir.z=0;
								// For example, a player at x=3 and a bat root at x=5 give -2, so
								// the body turns 180 degrees about y.
								if (targetpos.x - transform.position.x < 0) {
										body.localEulerAngles = Vector3.up * 180;
								} else if (targetpos.x - transform.position.x > 0) {
										body.localEulerAngles = Vector3.up * 0;
								}

						} else if (state == 1) {
								_rigidbody.velocity = Vector3.zero; 
								state = 2;
								body.Rotate(0,180,0);
								targetdir = transform.position - body.position;
								targetdir.Normalize ();	
								targetdir.z=0;
						}
				} 

				if (collider.tag.Equals ("Ground")) {
								if(state==1){
										_rigidbody.velocity = Vector3.zero;
										state = 2;
										body.Rotate(0,180,0);
										targetdir = transform.position - body.position;
										targetdir.Normalize ();
										targetdir.z=0;
								}
				}


		
		}
		public void DetectedGround(){
		}
}
