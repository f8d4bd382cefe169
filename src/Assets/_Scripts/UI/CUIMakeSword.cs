/*
 * Handles forging the weapon named by widx for claws, then equipping it and recording it as owned.
 * The two popgetActBuyWeapone methods refuse once the inventory holds 19 weapons. They then
 * compare the claw balance with a fixed cost of 400 or 300 and open either a confirmation popup
 * that is given this component and the name "make", or the version without it. make optionally
 * rolls for success, swaps the player's weapon, updates CPrefabManager's default weapon and
 * userweapons, sets the skill buttons and saves. OnEnable shows the owned or unowned panel
 * depending on whether widx is already in userweapons.
 */
using UnityEngine;
using UnityEngine.UI;


public class CUIMakeSword : MonoBehaviour {

	public string widx;
	public GameObject fail;
	public GameObject success;

	public void popgetActBuyWeapone1(){
		// An inventory of 19 or more weapons stops the purchase and shows the inventory-full
		// popup.
		if(CPrefabManager.Instance.userweapons.Count >= 19){
			
			CPublicPopup.Instance.setTextInvenFull();
			return;
		}
		string name = transform.parent.parent.FindChild("Labels/Name").GetComponent<Text>().text;
				// The cost is parsed from the same literal that is passed to the popup as the
				// displayed price, so the check and the text show 400 together.
				int test1 = int.Parse("400");

		if(CPlayerData.Instance.claws >=test1){
			// Only when the claws cover the cost does the popup receive this component and "make".
			// Otherwise the overload without them is used.
			CPublicPopup.Instance.setTextClaw(this,"make",name,"400",CTransLateSystemManager.Instance.getTransLation("popup_0089"),20);
		}else{
			
			CPublicPopup.Instance.setTextClaw(name,"400",CTransLateSystemManager.Instance.getTransLation("popup_0089"),20);
		}

		}
	
	public void popgetActBuyWeapone2(){
		if(CPrefabManager.Instance.userweapons.Count >= 19){
			CPublicPopup.Instance.setTextInvenFull();
			return;
		}

		string name = transform.parent.parent.FindChild("Labels/Name").GetComponent<Text>().text;
		int test1 = int.Parse("300");
		if(CPlayerData.Instance.claws >=test1){
			CPublicPopup.Instance.setTextClaw(this,"make",name,"300",CTransLateSystemManager.Instance.getTransLation("popup_0089"),20);
		}else{
			
			CPublicPopup.Instance.setTextClaw(name,"300",CTransLateSystemManager.Instance.getTransLation("popup_0089"),20);
		}
		
	}
	
	
	public void make(){
	// index stays -1 if no prefab name equals widx. If several match, the last one is used.
	int index = -1;
	for(int i = 0;i < CPrefabManager.Instance.weapone.Count;i++){
		if(widx.Equals(CPrefabManager.Instance.weapone[i].name)){
					index = i;
		}
	}
	
	// Selecting the weapon that is already the default does nothing, so the same weapon is not
	// equipped and added twice.
	if(index == CPrefabManager.Instance.default_w_idx){
		
		return;

	}
	GameObject tbak =  null;
	if(widx.Equals("sw_0057")){
		// For these two weapons, Random.Range(0f, 100f) rolls a float and any value above 20
		// fails. A roll of 35.2 fails and a roll of 12.0 succeeds, so success needs a roll of 20
		// or less.
		float value = Random.Range(0f, 100f);
		
		if(value > 20f){
			
					tbak = (GameObject)GameObject.Instantiate(fail);
					tbak.transform.position = fail.transform.position;
					tbak.SetActive(true);
					
					// The failure path saves player data and returns before any weapon state is
					// changed.
					CGameSystemManager.Instance.writePlayerData();
					
					return;
		}
	}else if(widx.Equals("sw_0058")){
		float value = Random.Range(0f, 100f);
		
		if(value > 20f){
			
					
					tbak = (GameObject)GameObject.Instantiate(fail);
					tbak.transform.position = fail.transform.position;
					tbak.SetActive(true);
					
					CGameSystemManager.Instance.writePlayerData();
					return;
		}
	}
			// Every widx other than the two rolled ones reaches this point directly, so it always
			// succeeds.
			tbak = (GameObject)GameObject.Instantiate(success);
			tbak.transform.position = success.transform.position;
			tbak.SetActive(true);
			
				CPlayerController player =  GameObject.Find("Player").GetComponent<CPlayerController>();
				// The parent of the player's WeaponArea transform, the equipped weapon instance,
				// is destroyed, and both references are cleared before the new weapon fills them.
				GameObject.Destroy(player.weapon.parent.gameObject);
				player.weapon = null;
				player.weaponecollision = null;
				GameObject ba = (GameObject)GameObject.Instantiate(CPrefabManager.Instance.weapone[index]);
			// The settings component is removed only from the scene copy. The prefab keeps it, and
			// the price, item name and maxStrength below are read from the prefab.
			GameObject.Destroy(ba.GetComponent<CPrebfSettingData>());
				
				// The new weapon is attached under Body/Body/Weapon with its local position,
				// rotation and scale reset, so it sits exactly at the mount.
				ba.transform.parent = player.transform.FindChild("Body").FindChild("Body").FindChild("Weapon");
				ba.transform.localPosition = Vector3.zero;
				ba.transform.localRotation = Quaternion.identity;
				ba.transform.localScale = new Vector3(1f,1f,1f);
				
				player.weapon = ba.transform.FindChild("WeaponArea");
				player.weaponecollision = ba.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>();
				
				// The atk of the outgoing default prefab is reset from getWeaponAttack. This has
				// to run before default_weapone is reassigned, or the new prefab would be reset
				// instead.
				CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk =CGameSystemManager.Instance.getWeaponAttack(CPrefabManager.Instance.default_weapone.name);
				CPrefabManager.Instance.default_w_idx = index;
				CPrefabManager.Instance.default_weapone = CPrefabManager.Instance.weapone[index];
				// price is parsed from the prefab's string. The owned entry starts at strength 0
				// and uses the prefab's current atk and the new default index.
				int price = int.Parse(CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData>().price);
				int att = CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
				CPrefabManager.Instance.userweapons.Add(new UserWeapon( CTransLateSystemManager.Instance.getTransLation(  CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData>().itemname),  CPrefabManager.Instance.default_weapone.name, price, CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData>().maxStrength, 0, att, CPrefabManager.Instance.default_w_idx));
				
				// Both skill buttons are hidden first and then shown again by skillbullet count:
				// with 0 neither is shown, with 1 only Skill, and with 2 or more both.
				transform.root.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(false);
				transform.root.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(false);
				
				if(ba.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 0){
					transform.root.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(true);
					// The tutorial button variant is preferred when present; otherwise the regular
					// button is set up.
					if(transform.root.FindChild("HUD/Joystick/Canvas/Skill").GetComponent<CTutorialButtonGetEventRight>() != null){
						transform.root.FindChild("HUD/Joystick/Canvas/Skill").GetComponent<CTutorialButtonGetEventRight>().setSkill();
					}else{
						transform.root.FindChild("HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight>().setSkill();
					}
				}
				
				if(ba.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 1){
					
					transform.root.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(true);
					if(transform.root.FindChild("HUD/Joystick/Canvas/Skill2").GetComponent<CTutorialButtonGetEventRight>() != null){
						transform.root.FindChild("HUD/Joystick/Canvas/Skill2").GetComponent<CTutorialButtonGetEventRight>().setSkill();
					}else{
						transform.root.FindChild("HUD/Joystick/Canvas/Skill2").GetComponent<CButtonGetEventRight>().setSkill();
					}
				}
				// The owned panel "2" is shown, the info popup is opened for widx, and this
				// purchase panel is hidden.
				transform.parent.parent.FindChild("2").gameObject.SetActive(true);
				transform.parent.parent.FindChild("Info").GetComponent<CButtonInfoPopup>().popuponShop(widx);
				transform.parent.gameObject.SetActive(false);
		CGameSystemManager.Instance.writePlayerData();
		// The cloud save runs after the local write, so it follows the saved state.
		CGooglePlayController.Instance.AutoSaveToCloud();
	}


	void OnEnable(){
		for(int i = 0; i < CPrefabManager.Instance.userweapons.Count;i++){
			// The weapon counts as owned when any userweapons entry's itemindex equals widx. The
			// loop returns after the first match.
			if(CPrefabManager.Instance.userweapons[i].itemindex.Equals(widx)){
				// Two layouts are handled: a "2" panel beside this panel's parent, and a
				// ButtonSell with a "2" inside the parent. Either or both are switched when
				// present.
				if(transform.parent.parent.FindChild("2") != null){
					transform.parent.parent.FindChild("2").gameObject.SetActive(true);
					transform.parent.gameObject.SetActive(false);
				}


				if(transform.parent.FindChild("ButtonSell") != null){
					transform.parent.FindChild("ButtonSell").gameObject.SetActive(false);
					transform.parent.FindChild("2").gameObject.SetActive(true);
				}
				return;
			}

		}

		// When the weapon is not owned, the sell button is shown and the owned marker is hidden.
		if(transform.parent.FindChild("ButtonSell") != null){
			transform.parent.FindChild("ButtonSell").gameObject.SetActive(true);
			transform.parent.FindChild("2").gameObject.SetActive(false);
		}
	}
}
