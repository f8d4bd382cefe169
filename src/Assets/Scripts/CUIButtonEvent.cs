/*
 * Confirms a paid scene entry and then starts loading it. popupenterscene reads the title and gold
 * cost from child text, then opens the shared popup either with a confirmation that names
 * enterscene or with the not-enough-gold message. enterscene hides the world and HUD, shows the
 * loading screen, saves player data and begins the load.
 */
using UnityEngine;
using System;

public class CUIButtonEvent : MonoBehaviour {
	public string scene;

	public void popupenterscene(){
		string title = transform.FindChild("Label/Title").GetComponent<TextMesh>().text;
		int gold = int.Parse(transform.FindChild("Button_Enter/Text").GetComponent<TextMesh>().text);
		CPublicPopup.Instance.transform.parent.gameObject.SetActive(true);
		if(CPlayerData.Instance.gold >= gold)
			CPublicPopup.Instance.setText(this, "enterscene", title, transform.FindChild("Button_Enter/Text").GetComponent<TextMesh>().text, CTransLateSystemManager.Instance.getTransLation("ui_0017"));
		else
			CPublicPopup.Instance.setTextGold();
	}
	public void enterscene(){

		transform.root.FindChild("HUD").gameObject.SetActive(false);
		transform.root.FindChild("HUD/TreasureBox").gameObject.SetActive(false);
		transform.root.FindChild("PopUpUI/Map").gameObject.SetActive(false);
		transform.root.FindChild("MissionPopup").gameObject.SetActive(false);
		GameObject.Find("Object").SetActive(false);
		transform.root.FindChild("NextSeneLoading").gameObject.SetActive(true);
		CGameSystemManager.Instance.writePlayerData();
		// Only the first call starts a load, and the scene does not switch until
		// allowSceneActivation becomes true.
		if(CPlayerData.Instance.nextlevelprogress == null){
			GC.Collect();
			CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync(scene);
			CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
			CPrefabManager.Instance.isSetting = false;
			transform.root.GetComponent<CUIController>().closeAllPopup();
			transform.root.FindChild("Sound/StartButtonSound").GetComponent<AudioSource>().Play();
		}
		if(CPrefabManager.Instance.default_pet != null){
			UserPet up = null;
			for(int i = 0; i < CPrefabManager.Instance.userpets.Count; i++){
				// The last user pet whose itemindex matches the default pet's index is the one
				// used.
				if(CPrefabManager.Instance.userpets[i].itemindex.Equals(CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index)){
					up = CPrefabManager.Instance.userpets[i];
				}
			}
			// Max and current pet HP are set to base HP plus strength times per-level HP, for
			// example 100 + 3 × 20 = 160.
			CPlayerData.Instance.petHitPoint = (CPlayerData.Instance.petMaxHitPoint = CGameSystemManager.Instance.getPetHp(up.itemindex) + up.strength * CGameSystemManager.Instance.getPetUpHp(up.itemindex));
		}
	}
}
