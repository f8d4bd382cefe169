/*
 * Finds a popup panel under the scene root and fills it with weapon, pet, shop or hero details
 * when one of the public button handlers runs. Start resolves the popup transform from callui.
 * When the parent object's name begins with "Shop", Start also builds a UserWeapon from the weapon
 * prefab that matches the shop frame's index. The handlers then activate the popup and either pass
 * data to the CUIPopupdatasetting on its "Item" child or write labels directly. Most paths also
 * play the AudioSource on this object's "Sound" child. Start must run before any handler, since
 * every handler dereferences popup.
 */
using UnityEngine;

public class CButtonInfoPopup : MonoBehaviour {

	/// <summary>
	/// Popup panel cached by Start and read by every handler.
	/// </summary>
	Transform popup;

	/// <summary>
	/// When set, popupon hands this to setData and skips the default-weapon path.
	/// </summary>
	public CUIWeaponData weapondata;
	/// <summary>
	/// When set, petpopupon shows this pet instead of searching userpets for the default pet.
	/// </summary>
	public CUIPetData petdata;
	/// <summary>
	/// Weapon shown by popuponShop(); rebuilt by Start for shop parents, by setPopup and by
	/// popuponShop(string).
	/// </summary>
	public UserWeapon data;
	/// <summary>
	/// Name of the popup under "PopUpUI"; popupon also branches on it ("Popup_Item_L" versus
	/// everything else).
	/// </summary>
	public string callui;
	// Use this for initialization
	void Start () {
		// For a callui of "X" this resolves PopUpUI/X/X, a popup nested under a container of the
		// same name.
		popup = transform.root.FindChild ("PopUpUI/"+callui).FindChild (callui);

		// Popup_Hero sits directly under PopUpUI, so it replaces the lookup above; that lookup
		// still runs first.
		if (callui.Equals ("Popup_Hero")) {
			popup = transform.root.FindChild ("PopUpUI").FindChild (callui);
		}


		// A parent named "Shop_3" splits into "Shop" and "3". A name with no underscore gives a
		// one-element array whose first entry is the whole name.
		string[]temp = transform.parent.name.Split ('_');

		if (temp [0].Equals ("Shop")) {
		
			string tempstr = string.Empty;
			string tempstr2 = string.Empty;
			int _maxstrength = 0;
			int tempAtk = 0;
			int tempIdx = -1;
			// Linear search with no break, so the last prefab with a matching name wins. With no
			// match the strings stay empty and tempIdx stays -1.
			for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++) {
				if (transform.parent.GetComponent<CUIShopFrame> ().index.Equals (CPrefabManager.Instance.weapone [i].name)) {
					tempstr = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone [i].GetComponent<CPrebfSettingData> ().itemname);
					tempstr2 = CPrefabManager.Instance.weapone [i].name;
					_maxstrength = CPrefabManager.Instance.weapone [i].GetComponent<CPrebfSettingData> ().maxStrength;
					tempAtk = CGameSystemManager.Instance.getWeaponAttack (tempstr2);
					tempIdx = i;
				}
			}
			// Built even when nothing matched, in which case it carries empty names and index -1.
			data = new UserWeapon (tempstr, tempstr2, 0, (int)_maxstrength, 0, tempAtk, tempIdx);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Repeats Start's shop lookup but stores the untranslated itemname key instead of its
	/// translation. It only rebuilds data and shows nothing, and it requires a CUIShopFrame on the
	/// parent.
	/// </summary>
	public void setPopup(){
		string tempstr =  string.Empty;
		string tempstr2 = string.Empty;
		int _maxstrength = 0;
		int tempAtk = 0;
		int tempIdx = -1;

		for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++) {
			if (transform.parent.GetComponent<CUIShopFrame> ().index.Equals (CPrefabManager.Instance.weapone [i].name)) {
				tempstr = CPrefabManager.Instance.weapone [i].GetComponent<CPrebfSettingData> ().itemname;
				tempstr2 = CPrefabManager.Instance.weapone [i].name;
				_maxstrength = CPrefabManager.Instance.weapone [i].GetComponent<CPrebfSettingData> ().maxStrength;
				tempAtk = CGameSystemManager.Instance.getWeaponAttack (tempstr2);
				tempIdx = i;
			}
		}
		data = new UserWeapon (tempstr, tempstr2, 0, (int)_maxstrength, 0, tempAtk, tempIdx);
	}

	public void popupon(){

		if (weapondata != null) {
			popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ().setData (weapondata);
			popup.gameObject.SetActive (true);
		} else if (callui.Equals ("Popup_Item_L")) {
			int maxstrength = 0;
			int strength = 0;
			int atk = 0;
			// Reads the player's copy of the default weapon; the last matching entry wins. With no
			// match all three values stay 0, so no stars are revealed below.
			for (int i = 0; i < CPrefabManager.Instance.userweapons.Count; i++) {
				if (CPrefabManager.Instance.userweapons [i].itemindex.Equals (CPrefabManager.Instance.default_weapone.name)) {
					maxstrength = CPrefabManager.Instance.userweapons [i].maxstrength;
					strength = CPrefabManager.Instance.userweapons [i].strength;
					atk = CPrefabManager.Instance.userweapons [i].atk;
				}
			}


			popup.gameObject.SetActive (true);
			popup.FindChild ("Item/Item_Icon").GetComponent<CGetDataFromTable> ().enabled = true;
			popup.FindChild ("Item/Labels/Name").GetComponent<UnityEngine.UI.Text> ().text = CTransLateSystemManager.Instance.getTransLation (CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData> ().index);
			popup.FindChild ("Item/Labels/DisplayAtk").GetComponent<UnityEngine.UI.Text> ().text = "ATK + " + atk;
			popup.FindChild ("Item/Labels/Grade").GetComponent<UnityEngine.UI.Text> ().text = "X " + CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData> ().grade;
			popup.FindChild ("Item/Labels/AddAtk").gameObject.SetActive (false);

			// Every skill widget is hidden first so that a weapon with fewer than two skill
			// bullets cannot leave text or icons from an earlier popup visible.
			popup.FindChild ("Item/Skill_Icon").gameObject.SetActive (false);
			popup.FindChild ("Item/Labels/SkillName").gameObject.SetActive (false);
			popup.FindChild ("Item/Labels/SkillText").gameObject.SetActive (false);
			popup.FindChild ("Item/Skill_Icon2").gameObject.SetActive (false);
			popup.FindChild ("Item/Labels/SkillName2").gameObject.SetActive (false);
			popup.FindChild ("Item/Labels/SkillText2").gameObject.SetActive (false);

			if(CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 0){
				popup.FindChild ("Item/Labels/SkillName").GetComponent<UnityEngine.UI.Text> ().text =CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skillname);
				// Placeholders in the translated template are filled in: "[value]" becomes
				// skilldmg and "[time]" becomes range. For example, "Deals [value] for [time]"
				// with skilldmg 30 and range 2 becomes "Deals 30 for 2".
				popup.FindChild ("Item/Labels/SkillText").GetComponent<UnityEngine.UI.Text> ().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skilltext).Replace("[value]",CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skilldmg.ToString()).Replace("[time]",CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().range.ToString());
				popup.FindChild ("Item/Skill_Icon").GetComponent<UnityEngine.UI.Image> ().sprite = CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;

				popup.FindChild ("Item/Skill_Icon").gameObject.SetActive (true);
				popup.FindChild ("Item/Labels/SkillName").gameObject.SetActive (true);
				popup.FindChild ("Item/Labels/SkillText").gameObject.SetActive (true);
			}

			// A second skill row is filled only when the weapon has at least two skill bullets.
			if(CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 1){
				popup.FindChild ("Item/Labels/SkillName2").GetComponent<UnityEngine.UI.Text> ().text =CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skillname);
				popup.FindChild ("Item/Labels/SkillText2").GetComponent<UnityEngine.UI.Text> ().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skilltext).Replace("[value]",CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skilldmg.ToString()).Replace("[time]",CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().range.ToString());
				popup.FindChild ("Item/Skill_Icon2").GetComponent<UnityEngine.UI.Image> ().sprite = CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;

				popup.FindChild ("Item/Skill_Icon2").gameObject.SetActive (true);
				popup.FindChild ("Item/Labels/SkillName2").gameObject.SetActive (true);
				popup.FindChild ("Item/Labels/SkillText2").gameObject.SetActive (true);
			}

			// Resets star slots "1" to "10" to the off sprite and hides them. The loop below
			// reveals only the first maxstrength slots.
			for (int i = 1; i <= 10; i++) {
				popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ()._strength.FindChild ("" + (i)).GetComponent<UnityEngine.UI.Image> ().sprite = popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ()._offStrength;
				popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ()._strength.FindChild ("" + (i)).gameObject.SetActive (false);
			}
			// Hides add-level markers 1 to 3 and the add group itself; they are shown again only
			// when strength exceeds maxstrength.
			for (int i = 1; i < 4; i++) {
				popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ()._add.FindChild ("Level/" + (i)).gameObject.SetActive (false);

			}
			popup.FindChild ("Item/add").gameObject.SetActive (false);



			// Ends up as the last revealed star's local position with 0.25 added to x. With
			// maxstrength 0 it stays at zero.
			UnityEngine.Vector3 tempv = Vector3.zero;
			//별갯숫자 채우기
			for (int i = 0; i < maxstrength; i++) {
				popup.FindChild ("Item/Strength/" + (i + 1)).gameObject.SetActive (true);
				// Stars 1 to strength get the on sprite; the remaining revealed stars keep the off
				// sprite set during the reset.
				if (i + 1 <= strength) {
					popup.FindChild ("Item/Strength/" + (i + 1)).GetComponent<UnityEngine.UI.Image> ().sprite = popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ()._onStrength;


				}
				// Overwritten on every pass, so only the last star's position survives the loop.
				tempv = popup.FindChild ("Item/Strength/" + (i + 1)).localPosition;
				tempv.x = tempv.x + 0.25f;

			}
			// Places the add group relative to the last star. For example, a last star at x 3.0
			// becomes 3.25 and then 3.25 - 5.45 = -2.2, with y fixed at 0.95.
			tempv.x = tempv.x - 5.45f;
			tempv.y = 0.95f;
			popup.FindChild ("Item/add").localPosition = tempv;
			// Strength above the maximum is shown as extra levels. For example, maxstrength 5 and
			// strength 7 reveals Level/1 and Level/2.
			if (maxstrength < strength) {
				for (int i = 0; i < (strength - maxstrength); i++) {
					popup.FindChild ("Item/add/Level/" + (i + 1)).gameObject.SetActive (true);
				}
				popup.FindChild ("Item/add").gameObject.SetActive (true);
			}
		} else {
			popup.gameObject.SetActive (true);
			// The hero popup takes its attack value from the default weapon prefab's
			// CCheckWeapontoMob, not from the player's userweapons entry.
			popup.FindChild ("Hero/Labels/DisplayAtk").GetComponent<UnityEngine.UI.Text> ().text = "ATK + " + CPrefabManager.Instance.default_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().atk;
		}
		// Only the AudioSource is null-checked; the "Sound" child itself must exist.
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}
	}


	public void petpopupon(){

		if (petdata!=null) {
			popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ().setPetDataUI (petdata.data);
			popup.gameObject.SetActive (true);
		} else {
			// The first userpets entry matching the default pet's index is shown, and the method
			// returns at once, so the sound below is skipped. If nothing matches, no popup opens
			// but the sound still plays.
			for (int i = 0; i < CPrefabManager.Instance.userpets.Count; i++) {
				if (CPrefabManager.Instance.userpets [i].itemindex.Equals (CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData> ().index)) {
					popup.gameObject.SetActive (true);
					popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ().setPetDataUI (CPrefabManager.Instance.userpets [i]);
					return;
				}

			}
		}
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}
	}
	/// <summary>
	/// Shows whatever data currently holds without rebuilding it. The popup is activated before
	/// setDataShop fills it.
	/// </summary>
	public void popuponShop(){
		popup.gameObject.SetActive (true);
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}
		popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ().setDataShop(data);
	}
	/// <summary>
	/// Looks the prefab up by swidx instead of by the shop frame. Like Start, it stores the
	/// translated item name.
	/// </summary>
	public void popuponShop(string swidx){

		data = null;


		string tempstr =  string.Empty;
		string tempstr2 = string.Empty;
		int _maxstrength = 0;
		int tempAtk = 0;
		int tempIdx = -1;

		for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++) {
			if (swidx.Equals (CPrefabManager.Instance.weapone [i].name)) {
				tempstr = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone [i].GetComponent<CPrebfSettingData> ().itemname);
				tempstr2 = CPrefabManager.Instance.weapone [i].name;
				_maxstrength = CPrefabManager.Instance.weapone [i].GetComponent<CPrebfSettingData> ().maxStrength;
				tempAtk = CGameSystemManager.Instance.getWeaponAttack (tempstr2);
				tempIdx = i;
			}
		}
		// Always reassigned here, with empty names and index -1 if swidx matches no prefab.
		data = new UserWeapon (tempstr, tempstr2, 0, (int)_maxstrength, 0, tempAtk, tempIdx);

		popup.gameObject.SetActive (true);
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}
		popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ().setDataShop(data);
	}

	/// <summary>
	/// Wraps the last userweapons entry whose itemindex equals swidx in a new CUIWeaponData. This
	/// local data hides the field, so the field is not changed. With no match, data.data keeps its
	/// default value.
	/// </summary>
	public void popuponWeapon(string swidx){
		CUIWeaponData data = new CUIWeaponData ();
		for (int i = 0; i < CPrefabManager.Instance.userweapons.Count; i++) {
			if (swidx.Equals (CPrefabManager.Instance.userweapons [i].itemindex)) {
				data.data = CPrefabManager.Instance.userweapons [i];
			}
		}

		popup.gameObject.SetActive (true);
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}
		popup.FindChild ("Item").GetComponent<CUIPopupdatasetting> ().setData(data);


	}
}
