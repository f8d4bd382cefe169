/*
 * Builds one reward row per entry in CPlayerData.Instance.missionreward under this object each
 * time it is enabled, creating rows only for entries beyond the rows already built. Each row shows
 * the reward's icon and labels by its type and passes the reward's index, type and value to the
 * row's CMailAccept button, along with a reference back to this scroll. The frame list holds the
 * built rows in creation order, and OnEnable uses its count as the number of rewards already
 * shown. removeall empties both the reward list and the rows; removemail destroys one row and
 * moves the rows below it up to close the gap.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CUIMailScroll : MonoBehaviour {


	public GameObject prebf;
	/// <summary>
	/// Rows built so far, in the order they were created; removemail takes positions in this list.
	/// </summary>
	List<GameObject> frame = new List<GameObject>();


	void OnEnable(){
		// Rows are added only when the reward list is longer than the row list, so rows already
		// built are kept and not rebuilt. If the reward list is the same length or shorter,
		// nothing changes.
		if(CPlayerData.Instance.missionreward.Count > frame.Count){
			for(int i = frame.Count;i < CPlayerData.Instance.missionreward.Count;i++){
				GameObject go = (GameObject)GameObject.Instantiate(prebf);
				go.transform.parent = transform;
				// Rows are stacked 148 units apart, starting at y = -147: row 0 sits at -147 and
				// row 2 at -147 - 296 = -443. removemail relies on the same spacing.
				go.transform.localPosition = new Vector3(479f,-147 - i * 148,0f);
				go.transform.localScale = new Vector3(1f,1f,1f);

			// The type is compared as an int. Values 0 to 3 each turn on exactly one of the four
			// icons, and types 0 to 2 show a fixed name and the raw value. Any other type leaves
			// the labels and icons as the prefab has them, but the button is still wired below.
			if((int)CPlayerData.Instance.missionreward[i].type == 0){
				go.transform.FindChild("TapA/Reward/Icon/0").gameObject.SetActive(true);
				go.transform.FindChild("TapA/Reward/Icon/1").gameObject.SetActive(false);
				go.transform.FindChild("TapA/Reward/Icon/2").gameObject.SetActive(false);
				go.transform.FindChild("TapA/Reward/Icon/3").gameObject.SetActive(false);
				go.transform.FindChild("TapA/ItemName").GetComponent<TextMesh>().text = "골드";
				go.transform.FindChild("TapA/ItemText").GetComponent<Text>().text = CPlayerData.Instance.missionreward[i].value;
			}else if((int)CPlayerData.Instance.missionreward[i].type == 1){
				go.transform.FindChild("TapA/Reward/Icon/0").gameObject.SetActive(false);
				go.transform.FindChild("TapA/Reward/Icon/1").gameObject.SetActive(true);
				go.transform.FindChild("TapA/Reward/Icon/2").gameObject.SetActive(false);
				go.transform.FindChild("TapA/Reward/Icon/3").gameObject.SetActive(false);
				go.transform.FindChild("TapA/ItemName").GetComponent<TextMesh>().text = "부활권";
				go.transform.FindChild("TapA/ItemText").GetComponent<Text>().text = CPlayerData.Instance.missionreward[i].value;
			}else if((int)CPlayerData.Instance.missionreward[i].type == 2){
				go.transform.FindChild("TapA/Reward/Icon/0").gameObject.SetActive(false);
				go.transform.FindChild("TapA/Reward/Icon/1").gameObject.SetActive(false);
				go.transform.FindChild("TapA/Reward/Icon/2").gameObject.SetActive(true);
				go.transform.FindChild("TapA/Reward/Icon/3").gameObject.SetActive(false);
				go.transform.FindChild("TapA/ItemName").GetComponent<TextMesh>().text = "다이아";
				go.transform.FindChild("TapA/ItemText").GetComponent<Text>().text = CPlayerData.Instance.missionreward[i].value;
			}else if((int)CPlayerData.Instance.missionreward[i].type == 3){
				go.transform.FindChild("TapA/Reward/Icon/0").gameObject.SetActive(false);
				go.transform.FindChild("TapA/Reward/Icon/1").gameObject.SetActive(false);
				go.transform.FindChild("TapA/Reward/Icon/2").gameObject.SetActive(false);
				go.transform.FindChild("TapA/Reward/Icon/3").gameObject.SetActive(true);
						// The value is split on '_' and its first piece chooses the lookup:
						// "sw_0057" gives "sw" and goes to the weapon prefabs, while any other
						// prefix goes to the pet list.
						string[] dd = CPlayerData.Instance.missionreward[i].value.Split('_');
						if(dd[0].Equals("sw")){
				CPrebfSettingData data = null;
						// The full value is matched against each weapon prefab's name. If several
						// match, the last one wins; if none match, data stays null.
						for(int j = 0;j < CPrefabManager.Instance.weapone.Count;j++){
							if(CPrefabManager.Instance.weapone[j].name.Equals(CPlayerData.Instance.missionreward[i].value)){
								data = CPrefabManager.Instance.weapone[j].GetComponent<CPrebfSettingData>();
							}
						}
								// The name label and the text field both show the translation of
								// the reward value.
								go.transform.FindChild("TapA/ItemName").GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation( CPlayerData.Instance.missionreward[i].value);
								go.transform.FindChild("TapA/ItemText").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPlayerData.Instance.missionreward[i].value);
								go.transform.FindChild("TapA/Reward/Icon/3").GetComponent<SpriteRenderer>().sprite = data._icon;
						}else{
							CPetPrebfSettingData data = null;
							// The pet is found by a child of petlist whose name equals the full
							// reward value.
							data = CPrefabManager.Instance.petlist.transform.FindChild(CPlayerData.Instance.missionreward[i].value).GetComponent<CPetPrebfSettingData>();
							go.transform.FindChild("TapA/ItemName").GetComponent<TextMesh>().text =  CTransLateSystemManager.Instance.getTransLation( CPlayerData.Instance.missionreward[i].value);
							go.transform.FindChild("TapA/ItemText").GetComponent<Text>().text =  CTransLateSystemManager.Instance.getTransLation(CPlayerData.Instance.missionreward[i].value);
							go.transform.FindChild("TapA/Reward/Icon/3").GetComponent<SpriteRenderer>().sprite = data._icon;
						}
			}

			// The button receives the reward's index, type and value so that it can act on this
			// reward. Through root it can call removemail or removeall on this scroll.
			go.transform.FindChild("TapA/Button02").GetComponent<CMailAccept>().index = CPlayerData.Instance.missionreward[i].index;
			go.transform.FindChild("TapA/Button02").GetComponent<CMailAccept>().type = CPlayerData.Instance.missionreward[i].type;
			go.transform.FindChild("TapA/Button02").GetComponent<CMailAccept>().value = CPlayerData.Instance.missionreward[i].value;

			go.transform.FindChild("TapA/Button02").GetComponent<CMailAccept>().root = this;
				go.SetActive(true);
			// The row is appended after it is activated, so its position in frame matches the
			// reward position i it was built from.
			frame.Add(go);
			}
		}
	}


	public void removeall(){
		
		// The rewards are cleared as well as the rows, so the next OnEnable finds no count
		// difference and builds nothing.
		CPlayerData.Instance.missionreward.Clear();

		for(int i = 0; i < frame.Count;i++){
			Destroy(frame[i]);
		}
		frame.Clear();
	}

	/// <summary>
	/// r is a position in frame. An out-of-range r throws from the List indexer before anything is
	/// removed.
	/// </summary>
	public void removemail(int r){
		Destroy(frame[r]);
		// Each row object appears only once in the list, so removing it by reference removes
		// position r. Destroy is deferred, so the reference is still valid for this lookup.
		frame.Remove(frame[r]);
		// When the last row was removed, no rows sit below it, and the method returns before the
		// shift and the GC call.
		if(r >= frame.Count){
			return;
		}
			// Each later row moves up by one row height. Example: with rows at -147, -295 and
			// -443, removing r = 1 moves the former third row to -295.
			for(int i = r;i < frame.Count;i++){
				frame[i].transform.localPosition += (Vector3.up * 148f);
			}
		System.GC.Collect();
	}
}
