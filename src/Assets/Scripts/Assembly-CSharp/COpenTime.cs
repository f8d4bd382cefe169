/*
 * Every 10 seconds checks the UTC hour against opening windows, hiding objects while inside one
 * and showing it otherwise.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class COpenTime : MonoBehaviour {
	public GameObject objects;
	/// <summary>
	/// opentimes[i] and closetimes[i] form window i in hours; both lists need the same length and
	/// at least one entry.
	/// </summary>
	public List<int> opentimes = new List<int>();
	public List<int> closetimes = new List<int>();
	int nextopentime;
	// Use this for initialization
	void Start () {
		StartCoroutine ("checkupdate");
	}
	
	IEnumerator checkupdate(){
		if(checktime()){
			objects.SetActive(false);
		}
		else{
			objects.SetActive(true);
		}
		yield return new WaitForSeconds (10.0f);
		StartCoroutine ("checkupdate");
	}

	public bool checktime(){
		bool istime = false;
		int hour = System.DateTime.UtcNow.ToUniversalTime().Hour;
		// Ends as the entry after the last opening hour not past now, wrapping with +24: opentimes
		// {9, 18} at hour 20 give 9 + 24 = 33.
		nextopentime = opentimes[0];
		for(int i = 0; i <opentimes.Count; i++){
			if(opentimes[i] <= hour){
				if(i+1 < opentimes.Count){
					nextopentime = opentimes[i+1];
				}
				else{
					nextopentime = opentimes[0]+24;
				}
			}
			if(opentimes[i] <=  hour && closetimes[i] > hour){
				istime = true;
			}
			else{
				// Each window that does not contain the hour passes the current nextopentime to
				// the CTimeLimit on objects' first child.
				objects.transform.GetChild(0).GetComponent<CTimeLimit>().settick(nextopentime);
			}
		}

		return istime;
	}

}
