/*
 * Rolls once at Start between 0 and 100 and enables the drop whose cumulative chance band contains
 * the roll, giving it the matching gold amount from ea.
 */
using UnityEngine;
using System.Collections.Generic;

public class CRandomDrop : MonoBehaviour {
	public List<CGoldGetDirection> gold = new List<CGoldGetDirection>();
	public List<float> chance = new List<float>();
	public List<int> ea = new List<int>();
	// Use this for initialization
	void Start () {
		float f = Random.Range (0f, 100f);
		float f2 = 0;
		for(int i = 0; i < chance.Count; i++)
		{
			// For example, with chances 30 and 50, a roll of 42 falls in [30,80) and picks the
			// second entry; a roll of 80 or more picks none.
			if(f2 <= f && f<f2+chance[i])
			{
				gold[i].transform.parent.parent.gameObject.SetActive(true);
				gold[i].gold = ea[i];
			}
			f2 += chance[i];
		}
	}
}
