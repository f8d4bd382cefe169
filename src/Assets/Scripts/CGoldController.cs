/*
 * Splits a gold pile across its pickup pieces, adds the pile's total to the player's remaining
 * gold, and destroys itself once every piece is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGoldController : MonoBehaviour {

	public List<CGoldGetDirection> gold = new List<CGoldGetDirection>();
	public int totalgold;
	// Use this for initialization
	void Start () {
	
		for (int i =0; i < gold.Count; i++) {
			gold [i].gold = totalgold/gold.Count;
		}
		// The last piece takes the remainder: 10 gold over 3 pieces gives 3, 3 and 4.
		gold [gold.Count - 1].gold += totalgold% gold.Count;

		CPlayerData.Instance.remaingold += totalgold;

	}
	
	// Update is called once per frame
	void Update () {
		if(gold.Count>0)
		{
			for(int i=0;i<gold.Count;i++){
				if(gold[i]==null)
					gold.Remove(gold[i]);
			}
		}
		else{
			Destroy(this.gameObject);
		}
	}
}
