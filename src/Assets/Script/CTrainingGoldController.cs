/*
 * Splits totalgold among the listed pickups, adds it all to the player's remaining gold, then
 * destroys itself once every pickup has been destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTrainingGoldController : MonoBehaviour {
	public int totalgold;
	public List<CTrainingGoldGetDirection> gold =new List<CTrainingGoldGetDirection>();
	void Start () {
		for(int i=0;i<gold.Count;i++){
			gold[i].gold = totalgold/gold.Count;
		}
		// The remainder goes to the last pickup, so 10 over 3 pickups gives 3, 3 and 4.
		gold[gold.Count-1].gold += totalgold%gold.Count;
		CPlayerData.Instance.remaingold+=totalgold;
	}
	// Update is called once per frame
	void Update () {
		if(gold.Count>0){
			for(int i=0;i<gold.Count;i++){
				if(gold[i] == null){
					gold.Remove(gold[i]);
				}
			}
		}else{
			Destroy(gameObject);
		}
	}
}
