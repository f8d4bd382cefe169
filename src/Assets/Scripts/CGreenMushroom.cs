/*
 * Mushroom enemy that loads its stats from CGameSystemManager by object name and attacks whenever
 * a player trigger is in range. Hits are shown with a health bar and floating damage digits.
 * States are 0 idle, 1 attacking, 11 hit and 12 dying, and Update goes back to idle when a clip
 * ends, or destroys the object once hitpoints are gone. If it belongs to the player's current
 * quest, its death records the quest as finished and plays the HUD completion animation. A quest
 * already finished hides it at start.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public class CGreenMushroom : InterfaceNonePlayer {
		
		int hitpoint;

		Animation _animation;
		AnimationState _animationstate;
		Rigidbody _rigidbody;
		Transform player;
		int tempcount;
		// Use this for initialization
		void Start () {
				hitpoint = maxhitpoint;
				state = 0;

				_animation = GetComponent<Animation>();
				_rigidbody = GetComponent<Rigidbody>();
				_animation.Play ("10026_idle");
				_animationstate = _animation ["10026_idle"];
				// The health bar stays hidden until the first hit.
				hpbar.transform.parent.gameObject.SetActive(false);
				gold.transform.FindChild ("1").gameObject.SetActive (true);
				if(gold.transform.FindChild ("2")!=null)
						gold.transform.FindChild ("2").gameObject.SetActive (false);
				if(gold.transform.FindChild ("3")!=null)
						gold.transform.FindChild ("3").gameObject.SetActive (false);

				int p1=-1;
				int p2=-1;
				int p3=-1;
				int p4=-1;
				int[] pat=CGameSystemManager.Instance.getMobData(name);
				// An empty array keeps the inspector values. Otherwise entries are read in order
				// as max hitpoints, attack, resistance and gold, so at least four are needed.
				if(pat.Length>0){
						p1=pat[0];
						p2=pat[1];
						p3=pat[2];
						p4=pat[3];
						maxhitpoint=p1;
						hitpoint=maxhitpoint;
						atk=p2;
						regist=p3;

						gold.transform.FindChild ("1").GetComponent<CGoldController> ().totalgold=p4;
						if(gold.transform.FindChild ("2")!=null)
								gold.transform.FindChild ("2").GetComponent<CGoldController> ().totalgold=p4;
						if(gold.transform.FindChild ("3")!=null)
								gold.transform.FindChild ("3").GetComponent<CGoldController> ().totalgold=p4;
						CObjects[] _objects=GetComponentsInChildren<CObjects>();
						for(int i=0;i<_objects.Length;i++){
								_objects[i].atk=p2;
						}
						// The Attack child is switched off only when table data was found.
						transform.FindChild ("Attack").gameObject.SetActive (false);
				}
				if(questIndex.Length>0){
						for(int i=0;i<CPlayerData.Instance.finishquests.Count;i++){
								if(CPlayerData.Instance.finishquests[i].Equals(questIndex)){
										gameObject.SetActive(false);
										return;
								}
						}
				}
				// Pushes the resolved attack value into every direct CReturnToBody child.
				for(int i=0;i<transform.childCount;i++){
						if(transform.GetChild(i).GetComponent<CReturnToBody>()!=null){
								transform.GetChild(i).GetComponent<CReturnToBody>().atk=atk;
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

				if (state == 1) {
						if(!_animationstate.enabled){
								state=0;
								_animation.Play("10026_idle");
								_animationstate = _animation ["10026_idle"];
						}
				} else if (state >= 11) {
						// Covers both 11 and 12, so a dying mushroom waits for its hit clip to
						// finish before being destroyed.
						if(!_animationstate.enabled){

								if(hitpoint>0){
										state=0;
										_animation.Play ("10026_idle");
										_animationstate = _animation ["10026_idle"];
								}else{
										Destroy(gameObject);
										if(questIndex.Length>0&&questIndex.Equals(CPlayerData.Instance.questIndex)){
												bool bul=false;
												// The quest is added only once, and a 0 is pushed to
												// timerecord with it so the two lists grow together.
												for(int i=0;i<CPlayerData.Instance.finishquests.Count;i++){
														if(CPlayerData.Instance.finishquests[i].Equals(questIndex)){
																bul=true;
														}
												}
												if(!bul){
														CPlayerData.Instance.finishquests.Add(questIndex);

														CPlayerData.Instance.timerecord.Add(0);
																
												}
												CPlayerData.Instance.prevquest=questIndex;
												CPlayerData.Instance.questIndex=string.Empty;
												CPlayerData.Instance.isonplay=true;
												GameObject.Find ("UICamera/HUD/Canvas2/Resource_tap/Complete").GetComponent<Animation>().Play();
										}
								}
						}
				}
		}
		
		

		public override void addBuff(int i){}
		public override void addDeBuff(int i){}
		public override void reset(){
				
		}
		public override void hit(int a,float x,float s,float r){
				hitpoint-=a;
				hpbar.transform.parent.gameObject.SetActive(true);
				hpbar.fillAmount=(float)hitpoint/(float)maxhitpoint;

				_animation.Play ("10026_hit");
				_animationstate = _animation ["10026_hit"];
				if (hitpoint <= 0) {
						// Only the first lethal hit, while state is below 12, spawns damage digits
						// and the gold drop; later hits just lower hitpoints and replay the clip.
						if(state<12){
								GameObject temp = Instantiate (font);
								
								temp.transform.position =transform.position+ Vector3.up*1.6f;
								// Shows each decimal digit of the damage on a child named by its
								// place value. For example, a=352 enables 1/2, 10/5 and 100/3, and
								// skips 1000 because 352/1000 is 0. At most five digits are shown,
								// and zero damage shows none.
								for (int i=1; i<100000; i*=10) {
										if (a / i > 0) {
												int t = (a / i) % 10;
												
												temp.transform.FindChild (i.ToString ()).FindChild (t.ToString ()).gameObject.SetActive (true);
										}
								}
								state = 12;
				GameObject temp2 = Instantiate (gold);
				// The gold copy is placed 2 units above the gold template's position, not the
				// mushroom's, at z=0 and four times scale.
				temp2.transform.position = new Vector3(gold.transform.position.x,gold.transform.position.y+2f,0);
				temp2.transform.localScale = new Vector3(4f,4f,4f);
				temp2.SetActive (true);
						}
				}else{
						state=11;

				GameObject temp = Instantiate (font);
						temp.transform.position =transform.position+ Vector3.up*1.6f;
				for (int i=1; i<100000; i*=10) {
						if (a / i > 0) {
								int t = (a / i) % 10;

								temp.transform.FindChild (i.ToString ()).FindChild (t.ToString ()).gameObject.SetActive (true);
						}
				}
				}
		}
	
		public override int getHitPoint(){
				return hitpoint;

		}
		void OnTriggerExit(Collider collider){
				if(collider.tag.Equals ("PlayerTrigger")&&state == 11)
						return;
		}
		void OnTriggerStay(Collider collider){
				if (collider.tag.Equals ("PlayerTrigger")) {
						if(state==11)
								return;
						if(state==0){
								state=1;
								_animation.Play ("10026_attack");
								_animationstate = _animation ["10026_attack"];
								// A negative x difference, with the player at larger x, turns the
								// mushroom 180 degrees about y.
								if(transform.position.x-collider.transform.root.position.x<0){
										transform.localEulerAngles=Vector3.up*180;
								}else if(transform.position.x-collider.transform.root.position.x>0){
										transform.localEulerAngles=Vector3.zero;
								}
						}

				}
		}
}
