/*
 * Hit-box proxy that forwards hits, trigger events and shot calls to the InterfaceNonePlayer in
 * root. At start it copies root's attack, max hitpoints and knockback, and every frame it copies
 * root's current hitpoints.
 */
using UnityEngine;

public class CReturnToBody : InterfaceNonePlayer {
		public InterfaceNonePlayer root;
		int hitpoint;
		// Use this for initialization
		void Start () {
				atk=root.atk;
				maxhitpoint=root.maxhitpoint;
				knockbackpower=root.knockbackpower;
		}
		
		// Update is called once per frame
		void Update () {
				hitpoint = root.getHitPoint();
		}
		
		

		public override void addBuff(int i){}
		public override void addDeBuff(int i){}
		public override void reset(){
				
		}
		
		public void shot(){
				root.SendMessage("shot");
		}
		public void pointshot(){
				root.SendMessage("pointshot");
		}
		void OnTriggerExit(Collider collider){
				root.SendMessage("OnTriggerExit",collider);			

		}
		void OnTriggerStay(Collider collider){
				// Only player and ground triggers are passed on to OnTriggerStay, while every
				// trigger exit is forwarded.
				if (collider.tag.Equals ("PlayerTrigger") ) {
						root.SendMessage("OnTriggerStay",collider);
				}
				if (collider.tag.Equals ("Ground")) {
						root.SendMessage("OnTriggerStay",collider);
				}

		}
		public override void hit(int i,float x,float s,float r){
				root.hit(i,x,s,r);
		}
		public override int getHitPoint(){
				return hitpoint;
				
		}
}
