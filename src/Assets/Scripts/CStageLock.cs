/*
 * Keeps a chapter's stage lock overlays and clear badges in step with player progress, checking
 * once a second while active. Children are overlays named by stage number; each pass hides or
 * shows them and turns on the S or H badge under the matching off_NN slot.
 */
using UnityEngine;
using System.Collections;

public class CStageLock : MonoBehaviour {
	public int chapter;
	public int locked;
	/// <summary>
	/// Last progress value applied to the overlays; a pass only rebuilds when this differs from the
	/// player's clearstage.
	/// </summary>
	public int clearstage = -1;
	public Transform select;
	void OnEnable(){
		StartCoroutine("checkclear");
	}
	IEnumerator checkclear(){
		// Chapters past the one after the last cleared chapter are left as the scene set them.
		if(chapter <= CPlayerData.Instance.clearchapter + 1){
			if(clearstage != CPlayerData.Instance.clearstage){
				// The chapter in progress unlocks stage by stage: with clearstage 4, overlays
				// named 1 to 5 are hidden and 6 onward are shown.
				if(chapter == CPlayerData.Instance.clearchapter + 1){
					for(int i = 0; i < transform.childCount; i++){
						if(int.Parse(transform.GetChild(i).name) <= CPlayerData.Instance.clearstage + 1){
							transform.GetChild(i).gameObject.SetActive(false);
						// Child name 7 in chapter 2 builds the path Background/Chapter2/off_07/1;
						// the part of its Selected string before the first underscore is the key
						// passed to getStageState.
						string[] selected = transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/1").GetComponent<CSelectedStage>().Selected.Split('_');
						int state = CGameSystemManager.Instance.getStageState(selected[0]);
						if(state > 0){
							transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State").gameObject.SetActive(true);
							// State 1 shows S and hides H, state 2 does the reverse, and the shown
							// badge is placed at local y -22.4.
							if(state == 1){
									transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/S").gameObject.SetActive(true);
									transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/H").gameObject.SetActive(false);
								transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/S").localPosition = new Vector3(0, -22.4f, 0);
							}
							else if(state == 2){
									transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/S").gameObject.SetActive(false);
									transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/H").gameObject.SetActive(true);
									transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/H").localPosition = new Vector3(0, -22.4f, 0);
							}
						}
						}else{
							transform.GetChild(i).gameObject.SetActive(true);
						}
					}
					clearstage = CPlayerData.Instance.clearstage;
				}else{
					// An earlier, fully cleared chapter hides every overlay and shows badges for
					// all its stages.
					for(int i = 0; i < transform.childCount; i++){
						transform.GetChild(i).gameObject.SetActive(false);
						string[] selected = transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/1").GetComponent<CSelectedStage>().Selected.Split('_');
						int state = CGameSystemManager.Instance.getStageState(selected[0]);
						if(state > 0){
							transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State").gameObject.SetActive(true);
							if(state == 1){
								transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/S").gameObject.SetActive(true);
								transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/H").gameObject.SetActive(false);
								transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/S").localPosition = new Vector3(0, -22.4f, 0);
							}
							else if(state == 2){
								transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/S").gameObject.SetActive(false);
								transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/H").gameObject.SetActive(true);
								transform.parent.FindChild("Background/Chapter" + chapter + "/off_" + int.Parse(transform.GetChild(i).name).ToString("D2") + "/State/H").localPosition = new Vector3(0, -22.4f, 0);
							}
						}

					}
					// Records the overlay count as the applied value, so the next pass rebuilds
					// again whenever the player's clearstage differs from that count.
					clearstage = transform.childCount;
				}
			}
		}
		// The coroutine restarts itself after a one second wait; disabling the object stops it,
		// and OnEnable starts a new one.
		yield return new WaitForSeconds(1f);
		StartCoroutine("checkclear");
		}
}
