/*
 * Populates one training-floor tile with enemies, fixed special enemies or a captive princess when
 * it starts, and switches the tile off once it is far from the player vertically. Start asks
 * CGameSystemManager for four parallel six-entry tables (names, hit points, attack, gold) keyed by
 * listcount, then walks the six spawn points. Slots 0–2 belong to floor and slots 3–5 to floor+1,
 * through i/3. Each enemy is cloned from a named child of moblist, placed on its point and
 * parented to the tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTrainningTile : MonoBehaviour {

	/// <summary>
	/// Matched by position with pfloor: princessidx[j] is the princess placed on floor pfloor[j].
	/// </summary>
	public List<string> princessidx=new List<string>();
	public List<int> pfloor=new List<int>();

	public List<Transform> point;
	/// <summary>
	/// Key passed to every CGameSystemManager table lookup in Start.
	/// </summary>
	public int listcount;
	/// <summary>
	/// Floor number of spawn slots 0–2; slots 3–5 count as floor+1.
	/// </summary>
	public int floor;

	public GameObject moblist;

	public Transform player;

	public GameObject princess;

	void Start(){

		string[] mobnames;
		int[] mobhp;
		int[] mobatk;
		int[] mobgold;

		mobnames = CGameSystemManager.Instance.getMobTrainning (listcount);
		mobhp = CGameSystemManager.Instance.getMobTrainningHp (listcount);
		mobatk = CGameSystemManager.Instance.getMobTrainningAtk (listcount);
		mobgold = CGameSystemManager.Instance.getMobTrainningGold (listcount);

		for(int i=0;i<6;i++){
			// A table name of zero or one characters leaves the slot empty.
			if(mobnames[i].Length>1){
				GameObject mob=null;
				// Fixed floors take priority over the table and over princess floors. For example,
				// floor 34 with i=4 gives 4/3+34 = 35, so slot 4 gets a BlackSmith copy. These
				// copies only get facing and position here; no hit point, attack or gold values
				// are written to them.
				if( i/3+floor==35 ){
					mob=(GameObject)Instantiate(moblist.transform.FindChild("BlackSmith").gameObject);
					// Slots 3–5 are mirrored on x and face dir.x=1; slots 0–2 keep the prefab
					// scale and face dir.x=-1.
					if(i>2){
						Vector3 sc=moblist.transform.FindChild("BlackSmith").localScale;
						sc.x*=-1f;
						mob.GetComponent<CMob_Training>().dir.x=1;
						mob.transform.localScale=sc;
					}else{
						mob.GetComponent<CMob_Training>().dir.x=-1;
					}
					mob.transform.position=point[i].position;
					mob.SetActive(true);
					mob.transform.parent=transform;
					mob.name="BlackSmith";
				}else if( i/3+floor==70 ){
					mob=(GameObject)Instantiate(moblist.transform.FindChild("SiverSmith").gameObject);
					if(i>2){
						Vector3 sc=moblist.transform.FindChild("SiverSmith").localScale;
						sc.x*=-1f;
						mob.GetComponent<CMob_Training>().dir.x=1;
						mob.transform.localScale=sc;
					}else{
						mob.GetComponent<CMob_Training>().dir.x=-1;
					}
					mob.transform.position=point[i].position;
					mob.SetActive(true);
					mob.transform.parent=transform;
					mob.name="SiverSmith";
				}else if( i/3+floor==100 ){
					mob=(GameObject)Instantiate(moblist.transform.FindChild("GoldSmith").gameObject);
					if(i>2){
						Vector3 sc=moblist.transform.FindChild("GoldSmith").localScale;
						sc.x*=-1f;
						mob.GetComponent<CMob_Training>().dir.x=1;
						mob.transform.localScale=sc;
					}else{
						mob.GetComponent<CMob_Training>().dir.x=-1;
					}
					mob.transform.position=point[i].position;
					mob.SetActive(true);
					mob.transform.parent=transform;
					mob.name="GoldSmith";
				}else if( i/3+floor==200 ){
					mob=(GameObject)Instantiate(moblist.transform.FindChild("Artisan").gameObject);
					if(i>2){
						Vector3 sc=moblist.transform.FindChild("Artisan").localScale;
						sc.x*=-1f;
						mob.GetComponent<CMob_Training>().dir.x=1;
						mob.transform.localScale=sc;
					}else{
						mob.GetComponent<CMob_Training>().dir.x=-1;
					}
					mob.transform.position=point[i].position;
					mob.SetActive(true);
					mob.transform.parent=transform;
					mob.name="Artisan";
				}else if( i/3+floor==400 ){
					mob=(GameObject)Instantiate(moblist.transform.FindChild("TubalCain").gameObject);
					if(i>2){
						Vector3 sc=moblist.transform.FindChild("TubalCain").localScale;
						sc.x*=-1f;
						mob.GetComponent<CMob_Training>().dir.x=1;
						mob.transform.localScale=sc;
					}else{
						mob.GetComponent<CMob_Training>().dir.x=-1;
					}
					mob.transform.position=point[i].position;
					mob.SetActive(true);
					mob.transform.parent=transform;
					mob.name="TubalCain";
				}else{
					// Only the first pfloor entry equal to this slot's floor is checked. A
					// princess appears only if her index is not yet in CPlayerData's princess
					// list; otherwise the table enemy spawns as usual.
					bool sfpfloor=false;
					string idx=string.Empty;
					for(int j=0;j<pfloor.Count;j++){
						if(i/3+floor==pfloor[j]){
							idx=princessidx[j];
							if(!CPlayerData.Instance.princess.Contains(idx)){
								sfpfloor=true;
							}
							break;
						}
					}
					if(!sfpfloor){

						mob=(GameObject)Instantiate(moblist.transform.FindChild(mobnames[i]).gameObject);
						if(i>2){
							Vector3 sc=moblist.transform.FindChild(mobnames[i]).localScale;
							sc.x*=-1f;
							mob.GetComponent<CMob_Training>().dir.x=1;
							mob.transform.localScale=sc;
						}else{
							mob.GetComponent<CMob_Training>().dir.x=-1;
						}
						mob.transform.position=point[i].position;
						mob.SetActive(true);
						mob.transform.parent=transform;
						// Stats grow with the player's setcycle. With setcycle 3 and a table hp of
						// 500, maxhitpoint is 500+3000*2 = 6500. Attack adds 100 and gold adds 500
						// for each cycle past the first.
						mob.GetComponent<CMob_Training>().maxhitpoint=mobhp[i]+(3000*(player.GetComponent<CPlayer_Training>().setcycle-1));
						mob.GetComponent<CMob_Training>().atk=mobatk[i]+(100*(player.GetComponent<CPlayer_Training>().setcycle-1));
						mob.GetComponent<CMob_Training>().igold=mobgold[i]+(500*(player.GetComponent<CPlayer_Training>().setcycle-1));
						// Every CObjects under the enemy takes its final attack value and starts
						// inactive.
						CObjects[] objects=mob.GetComponentsInChildren<CObjects>();
						for(int obj=0;obj<objects.Length;obj++){
							objects[obj].atk=mob.GetComponent<CMob_Training>().atk;
							objects[obj].gameObject.SetActive(false);
						}
					}else{
						mob=(GameObject)Instantiate(princess);
						Vector3 sc=new Vector3(1f,1f,1f);
						mob.GetComponent<CTrainning_Princess>().index=idx;
						// Princess facing follows slot parity instead of the row: odd slots 1, 3
						// and 5 get a negative x scale, which CTrainning_Princess reads in its
						// Start.
						if(i%2==1){
							sc.x*=-1;
						}
						mob.transform.localScale=sc;
						// She is lowered 0.3 units from the spawn point. Unlike enemies, she is
						// not parented to the tile, so Update's deactivation does not hide her.
						mob.transform.position=point[i].position-Vector3.up*0.3f;
						mob.SetActive(true);
						mob.name="Princess";
					}
				}
			}
		}
	}

	void Update () {
		// A vertical gap of more than 9 units deactivates the tile together with its parented
		// enemies; nothing here turns it back on.
		if(Mathf.Abs(transform.position.y-player.position.y)>9){
			gameObject.SetActive(false);
		}
	}
}
