/*
 * Fills a weapon or pet detail popup from game data. It reads the item's prefab settings through
 * CPrefabManager and translated strings through CTransLateSystemManager, then toggles named
 * children under the popup, `label`, `_strength` and `_add`. Each public method is a separate
 * entry point for one popup variant, and some write to UI Text and Image while others write to
 * TextMesh and SpriteRenderer. Most weapon methods follow the same order: reset the strength pips
 * and add levels, hide both skill slots, fill the fields, then show only the parts the data calls
 * for. Only `setData` stores its argument in the `weapon` and `data` fields; the other methods use
 * their parameter alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIPopupdatasetting : MonoBehaviour {

	/// <summary>
	/// Parent of the named text children (Name, Grade, SkillName, SkillText, AddAtk, DisplayAtk and
	/// the rest) that the methods look up by name on every call.
	/// </summary>
	public Transform label;
	/// <summary>
	/// Icon holder. Some methods check for an Image first and fall back to a SpriteRenderer, so it
	/// may carry either component.
	/// </summary>
	public Transform _icon;
	/// <summary>
	/// Holds the strength pips as children named "1" to "10", which the reset loops look up by
	/// those exact names.
	/// </summary>
	public Transform _strength;
	/// <summary>
	/// Holds children "Level/1" to "Level/3", which mark strength above the maximum.
	/// </summary>
	public Transform _add;
	/// <summary>
	/// Set only by setData, together with `data`. Other methods neither read nor change them.
	/// </summary>
	public CUIWeaponData weapon;

	/// <summary>
	/// Sprite for a filled pip, used for pips numbered up to the current strength. `_offStrength`
	/// is the empty pip that the reset loops restore.
	/// </summary>
	public Sprite _onStrength;
	public Sprite _offStrength;

	public UserWeapon data;

	/// <summary>
	/// Requires `w.data.tableindex` to be a valid index into `CPrefabManager.Instance.weapone`, and
	/// that prefab to have a "WeaponArea" child with a CCheckWeapontoMob. Every prefab lookup below
	/// depends on this.
	/// </summary>
	public void setData(CUIWeaponData w)
	{
		// Puts all ten pips back to the off sprite and hides them, so a reused popup shows no pips
		// left from the previous weapon. The loop further down re-shows only pips 1 to
		// maxstrength.
		for (int i = 1; i <= 10; i++) {
			_strength.FindChild(i.ToString()).GetComponent<Image>().sprite = _offStrength;
			_strength.FindChild(i.ToString()).gameObject.SetActive(false);
		
		}

		// i runs from 1 to 3, so only Level/1 to Level/3 are hidden here.
		for (int i = 1; i < 4; i++) {

			_add.FindChild("Level/" + i).gameObject.SetActive(false);
				
		}

		transform.FindChild("add").gameObject.SetActive(false);

		weapon = w;
		data = w.data;
	
		// The display name is the translation of the item index, not `data.name`.
		label.FindChild("Name").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(data.itemindex);

		label.FindChild("Grade").GetComponent<Text>().text = "X " + CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>().grade;

		// Both skill slots start hidden. Slot one is shown only when skillbullet has at least one
		// entry, and slot two only when it has at least two, so a weapon with no skills shows
		// neither.
		transform.FindChild("Skill_Icon").gameObject.SetActive(false);
		label.FindChild("SkillName").gameObject.SetActive(false);
		label.FindChild("SkillText").gameObject.SetActive(false);

		transform.FindChild("Skill_Icon2").gameObject.SetActive(false);
		label.FindChild("SkillName2").gameObject.SetActive(false);
		label.FindChild("SkillText2").gameObject.SetActive(false);


		// Skill data comes from the skillbullet array on the prefab's WeaponArea child. Index 0
		// feeds slot one.
		if (CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 0) {

			label.FindChild("SkillName").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skillname);
			// Placeholders in the translated text are filled in: "[value]" becomes skilldmg and
			// "[time]" becomes range. For example, "Deals [value] over [time]" with skilldmg 30
			// and range 2 reads "Deals 30 over 2".
			label.FindChild("SkillText").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skilldmg)
					.Replace("[time]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().range);
			// The icon slot may be a UI Image or a SpriteRenderer. Image is tried first and
			// SpriteRenderer is used otherwise, so at least one of them must be present.
			if (transform.FindChild("Skill_Icon").GetComponent<Image>() != null) 
			{
				transform.FindChild("Skill_Icon").GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			else
			{
				transform.FindChild("Skill_Icon").GetComponent<SpriteRenderer>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			transform.FindChild("Skill_Icon").gameObject.SetActive(true);
			label.FindChild("SkillName").gameObject.SetActive(true);
			label.FindChild("SkillText").gameObject.SetActive(true);

		}


		// Index 1 feeds slot two, guarded by length > 1 so that skillbullet[1] exists.
		if (CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 1) {
			
			label.FindChild("SkillName2").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skillname);
			label.FindChild("SkillText2").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skilldmg)
				.Replace("[time]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().range);

			if (transform.FindChild("Skill_Icon2").GetComponent<Image>() != null) 
			{
				transform.FindChild("Skill_Icon2").GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			else
			{
				transform.FindChild("Skill_Icon2").GetComponent<SpriteRenderer>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			transform.FindChild("Skill_Icon2").gameObject.SetActive(true);
			label.FindChild("SkillName2").gameObject.SetActive(true);
			label.FindChild("SkillText2").gameObject.SetActive(true);

		}

		// Clears any bonus text. Only setPetDataAdd writes a value into AddAtk.
		label.FindChild("AddAtk").GetComponent<Text>().text = "";

		label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + data.atk;

		// Same Image-or-SpriteRenderer choice as the skill icons, here for the main weapon icon.
		if (_icon.GetComponent<Image>() != null) {
			_icon.GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>()._icon;
		}
		else
		{
			_icon.GetComponent<SpriteRenderer>().sprite = CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>()._icon;
		}

		// Compares the stored name with the translated name of the default weapon. Both branches
		// hide the equip button. The only difference is that the default weapon also turns on
		// CGetDataFromTable on the icon, if that component is present.
		if (data.name.Equals(CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData>().itemname))) {

			transform.FindChild("01_EquioButton").gameObject.SetActive (false);
			if (_icon.GetComponent<CGetDataFromTable> () != null) {
				_icon.GetComponent<CGetDataFromTable> ().enabled = true;
			}
		} else {
			transform.FindChild("01_EquioButton").gameObject.SetActive (false);
		}



		// `v` ends at the local position of the last shown pip, nudged 0.25 to the right, and then
		// places the "add" marker. With maxstrength 5, `v` is pip 5's position with x + 0.25, so
		// the marker's x is pip5.x − 5.2 and its y is 0.95. With maxstrength 0 the loop does not
		// run and the marker sits at (−5.45, 0.95, 0).
		Vector3 v = Vector3.zero;
		
		for (int i = 0; i < data.maxstrength; i++) {
			
			transform.FindChild("Strength/" + (i+1)).gameObject.SetActive(true);
			
			// Pips 1 to strength get the on sprite, and the rest keep the off sprite from the
			// reset. For example, maxstrength 5 and strength 3 shows five pips with the first
			// three filled.
			if(i+1 <= data.strength)
			{
				transform.FindChild("Strength/" + (i+1)).GetComponent<Image>().sprite = _onStrength;
			}
			
			v = transform.FindChild("Strength/" + (i+1)).localPosition;
			
			v.x += 0.25f;
			
		}

		// Shifts x back by a fixed offset and fixes y, positioning the marker relative to the last
		// pip rather than at it.
		v.x -= 5.45f;
		v.y = .95f;

		transform.FindChild ("add").localPosition = v;
		
		
		
		// Strength beyond the maximum appears as add levels instead of pips. With strength 7 and
		// maxstrength 5, Level/1 and Level/2 are shown along with the "add" object. The reset
		// above covers only Level/1 to Level/3.
		if (data.maxstrength < data.strength) {

			for(int i = 0; i < data.strength - data.maxstrength; i++)
			{

				transform.FindChild("add/Level/" + (i+1)).gameObject.SetActive(true);
				
			}

			transform.FindChild("add").gameObject.SetActive(true);
			
		}

		// The InitStrength block, which shows the value from getWeaponGrade for this item, is
		// updated only when the scene at build index 0 is loaded. It is shown only if the weapon
		// has strength above 0. In other scenes it is left as it was.
		if (Application.loadedLevel == 0) {
			int p = CGameSystemManager.Instance.getWeaponGrade (data.itemindex);

			transform.FindChild ("InitStrength/DisplayPrice").GetComponent<Text> ().text = p.ToString ();

			if (data.strength > 0)
				transform.FindChild ("InitStrength").gameObject.SetActive (true);
			else
				transform.FindChild ("InitStrength").gameObject.SetActive (false);
		}
	}


	/// <summary>
	/// Refreshes only the pips, the add levels, the AddAtk and DisplayAtk texts from a UserWeapon.
	/// Name, grade, skills, icon and the `weapon` and `data` fields are not touched, so it fits a
	/// popup already filled by setData. The parameter shadows the `data` field.
	/// </summary>
	public void setdataInit(UserWeapon data)
	{
		// Same reset as setData: ten pips set to off and hidden, Level/1 to Level/3 hidden, the
		// add marker hidden.
		for (int i = 1; i <= 10; i++) {
			_strength.FindChild(i.ToString()).GetComponent<Image>().sprite = _offStrength;
			_strength.FindChild(i.ToString()).gameObject.SetActive(false);
			
		}
		
		for (int i = 1; i < 4; i++) {
			
			_add.FindChild("Level/" + i).gameObject.SetActive(false);
			
		}
		
		transform.FindChild("add").gameObject.SetActive(false);

		label.FindChild("AddAtk").GetComponent<Text>().text = "" ;

		label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + data.atk;

		// Same layout math as setData. `v` follows the last shown pip plus 0.25, then shifts by
		// −5.45 with y fixed at 0.95, and is (−5.45, 0.95, 0) when maxstrength is 0.
		Vector3 v = Vector3.zero;
		
		for (int i = 0; i < data.maxstrength; i++) {
			
			transform.FindChild("Strength/" + (i+1)).gameObject.SetActive(true);
			
			// Pips numbered up to strength are filled. Pips above strength but within maxstrength
			// stay off from the reset.
			if(i+1 <= data.strength)
			{
				transform.FindChild("Strength/" + (i+1)).GetComponent<Image>().sprite = _onStrength;
			}
			
			v = transform.FindChild("Strength/" + (i+1)).localPosition;
			
			v.x += 0.25f;
			
		}

		v.x -= 5.45f;
		v.y = .95f;

		transform.FindChild ("add").localPosition = v;
		
		
		
		// Shows one Level child per point of strength over maxstrength. For example, strength 6
		// and maxstrength 5 shows only Level/1.
		if (data.maxstrength < data.strength) {
			
			for(int i = 0; i < data.strength - data.maxstrength; i++)
			{
				
				transform.FindChild("add/Level/" + (i+1)).gameObject.SetActive(true);
				
			}

			transform.FindChild("add").gameObject.SetActive(true);
			
		}
		
		
	}


	/// <summary>
	/// Shop variant. It activates the parent object first so the popup's container is visible.
	/// Unlike setData, it hides the pips without restoring the off sprite and never sets the on
	/// sprite, so pip sprites stay as earlier calls left them.
	/// </summary>
	public void setDataShop(UserWeapon data)
	{

		transform.parent.gameObject.SetActive (true);

		for (int i = 1; i <= 10; i++) {
			_strength.FindChild(i.ToString()).gameObject.SetActive(false);
			
		}
		
		// Hides Level/1 to Level/3, but the "add" object itself is not hidden or repositioned
		// here.
		for (int i = 1; i < 4; i++) {
			
			_add.FindChild("Level/" + i).gameObject.SetActive(false);
			
		}
		
		label.FindChild("Name").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(data.itemindex);

		label.FindChild("Grade").GetComponent<Text>().text = "X " + CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>().grade;

		
		transform.FindChild("Skill_Icon").gameObject.SetActive(false);
		label.FindChild("SkillName").gameObject.SetActive(false);
		label.FindChild("SkillText").gameObject.SetActive(false);
		
		transform.FindChild("Skill_Icon2").gameObject.SetActive(false);
		label.FindChild("SkillName2").gameObject.SetActive(false);
		label.FindChild("SkillText2").gameObject.SetActive(false);

		// Skill slots are filled exactly as in setData: index 0 when the array is non-empty and
		// index 1 when it has two or more entries.
		if (CPrefabManager.Instance.weapone [data.tableindex].transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 0) {

			label.FindChild("SkillName").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skillname);
			// "[value]" and "[time]" are replaced with skilldmg and range, as in setData.
			label.FindChild("SkillText").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skilldmg)
					.Replace("[time]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().range);
			
			if (transform.FindChild("Skill_Icon").GetComponent<Image>() != null) 
			{
				transform.FindChild("Skill_Icon").GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			else
			{
				transform.FindChild("Skill_Icon").GetComponent<SpriteRenderer>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			transform.FindChild("Skill_Icon").gameObject.SetActive(true);
			label.FindChild("SkillName").gameObject.SetActive(true);
			label.FindChild("SkillText").gameObject.SetActive(true);
			
		}
		
		
		if (CPrefabManager.Instance.weapone [data.tableindex].transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 1) {

			label.FindChild("SkillName2").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skillname);
			label.FindChild("SkillText2").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skilldmg)
					.Replace("[time]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().range);

			if (transform.FindChild("Skill_Icon2").GetComponent<Image>() != null) 
			{
				transform.FindChild("Skill_Icon2").GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			else
			{
				transform.FindChild("Skill_Icon2").GetComponent<SpriteRenderer>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			transform.FindChild("Skill_Icon2").gameObject.SetActive(true);
			label.FindChild("SkillName2").gameObject.SetActive(true);
			label.FindChild("SkillText2").gameObject.SetActive(true);
			
		}


		label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + data.atk;
		
		// Turns off CGetDataFromTable on the icon, if present, before the sprite is set directly
		// from the prefab. setData instead turns it on for the default weapon.
		if (_icon.GetComponent<CGetDataFromTable> () != null) {
			_icon.GetComponent<CGetDataFromTable> ().enabled = false;
		}
	
		// Assumes the icon carries a UI Image. There is no SpriteRenderer fallback here.
		_icon.GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>()._icon;
		
		// Both branches hide the equip button, so the name comparison does not change the result
		// here.
		if (data.name.Equals(CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData>().itemname)))
		{

			transform.FindChild("01_EquioButton").gameObject.SetActive (false);

		}
		else
		{
			transform.FindChild("01_EquioButton").gameObject.SetActive (false);
		}
		

		
		int n = 0;
		
		
		// Shows pips "1" to maxstrength, looked up on `_strength`. For example, maxstrength 4
		// shows four pips and leaves 5 to 10 hidden from the loop above.
		n = data.maxstrength;
		
		for (int s = 1; s <= n; s++) {
			_strength.FindChild(s.ToString()).gameObject.SetActive(true);
			
		}
		
		
		
	}

	/// <summary>
	/// Pet popup built on TextMesh labels and SpriteRenderer icons, except SkillText and
	/// SkillText2, which are read as UI Text. The level shown is strength + 1, so strength 0 reads
	/// "Lv 1", appended directly after the translated name with no separator.
	/// </summary>
	public void setPetData(UserPet data)
	{
		label.FindChild("Name").GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation(data.itemindex) + "Lv " + (data.strength + 1);
		transform.FindChild("Skill_Icon").gameObject.SetActive(false);
		label.FindChild("SkillName").gameObject.SetActive(false);
		label.FindChild("SkillText").gameObject.SetActive(false);
		
		transform.FindChild("Skill_Icon2").gameObject.SetActive(false);
		label.FindChild("SkillName2").gameObject.SetActive(false);
		label.FindChild("SkillText2").gameObject.SetActive(false);

		// `pet` stays null unless some child of petlist has an index equal to the item index. The
		// code needs such a child, because pet.grade is read next without a check.
		CPetPrebfSettingData pet = null;

		// Linear scan over every child of petlist. It does not stop at the first match, so if
		// several children share an index, the last one wins.
		for (int i = 0; i < CPrefabManager.Instance.petlist.transform.childCount; i++)
		{
			if (CPrefabManager.Instance.petlist.transform.GetChild(i).GetComponent<CPetPrebfSettingData>().index.Equals(data.itemindex))
			{
				pet = CPrefabManager.Instance.petlist.transform.GetChild(i).GetComponent<CPetPrebfSettingData>();
			}
		}

		label.FindChild("Grade").GetComponent<TextMesh>().text = "X " + pet.grade;
		
		// Pet skills come from the pet's skills array instead of a weapon's WeaponArea. Slot one
		// needs at least one entry and slot two at least two.
		if (pet.skills.Length > 0) {
			
			label.FindChild("SkillName").GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation(pet.skills [0].GetComponent<CPlayerSkillBullet>().skillname);
			// Same placeholder fill as the weapon skills: "[value]" becomes skilldmg and "[time]"
			// becomes range.
			label.FindChild("SkillText").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(pet.skills [0].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]", "" + pet.skills [0].GetComponent<CPlayerSkillBullet>().skilldmg)
					.Replace("[time]", "" + pet.skills [0].GetComponent<CPlayerSkillBullet>().range);
			
			
			// Assumes a SpriteRenderer on Skill_Icon, with no Image check.
			transform.FindChild("Skill_Icon").GetComponent<SpriteRenderer>().sprite = pet.skills [0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			
			transform.FindChild("Skill_Icon").gameObject.SetActive(true);
			label.FindChild("SkillName").gameObject.SetActive(true);
			label.FindChild("SkillText").gameObject.SetActive(true);
			
		}
		
		if (pet.skills.Length > 1) {
			
			label.FindChild("SkillName2").GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation(pet.skills [1].GetComponent<CPlayerSkillBullet>().skillname);
			label.FindChild("SkillText2").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(pet.skills [1].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]", "" + pet.skills [1].GetComponent<CPlayerSkillBullet>().skilldmg)
					.Replace("[time]", "" + pet.skills [1].GetComponent<CPlayerSkillBullet>().range);
			
			transform.FindChild("Skill_Icon2").GetComponent<SpriteRenderer>().sprite = pet.skills [1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			transform.FindChild("Skill_Icon2").gameObject.SetActive(true);
			label.FindChild("SkillName2").gameObject.SetActive(true);
			label.FindChild("SkillText2").gameObject.SetActive(true);
			
		}


		// Shown stats are the base value plus strength times the per-level increase. For example,
		// base attack 10, increase 3 and strength 2 shows "ATK + 16". Hp is computed the same way
		// with the Hp getters.
		label.FindChild("DisplayAtk").GetComponent<TextMesh>().text = "ATK + " + (CGameSystemManager.Instance.getPetAtt(data.itemindex) + data.strength * CGameSystemManager.Instance.getPetUpAtt(data.itemindex));

		label.FindChild("DisplayHp").GetComponent<TextMesh>().text = "Hp + " + (CGameSystemManager.Instance.getPetHp(data.itemindex) + data.strength * CGameSystemManager.Instance.getPetUpHp(data.itemindex));

		_icon.GetComponent<SpriteRenderer>().sprite = pet._icon;

	}

	/// <summary>
	/// UI version of setPetData. It does the same lookup and the same calculations, but every label
	/// is UI Text and the icons are read as Image.
	/// </summary>
	public void setPetDataUI(UserPet data)
	{
		label.FindChild("Name").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(data.itemindex) + "Lv " + (data.strength + 1);

		transform.FindChild("Skill_Icon").gameObject.SetActive(false);
		
		label.FindChild("SkillName").gameObject.SetActive(false);
		
		label.FindChild("SkillText").gameObject.SetActive(false);
		
		transform.FindChild("Skill_Icon2").gameObject.SetActive(false);
		
		label.FindChild("SkillName2").gameObject.SetActive(false);
		
		label.FindChild("SkillText2").gameObject.SetActive(false);
		
		// Same petlist scan as setPetData: the last child whose index matches the item index is
		// used, and a match must exist.
		CPetPrebfSettingData pet = null;
		
		for (int i = 0; i < CPrefabManager.Instance.petlist.transform.childCount; i++)
		{
			if (CPrefabManager.Instance.petlist.transform.GetChild(i).GetComponent<CPetPrebfSettingData>().index.Equals(data.itemindex))
			{
				pet = CPrefabManager.Instance.petlist.transform.GetChild(i).GetComponent<CPetPrebfSettingData>();
			}
		}
		
		label.FindChild("Grade").GetComponent<Text>().text = "X " + pet.grade;
		
		if (pet.skills.Length > 0) {
			
			label.FindChild("SkillName").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(pet.skills [0].GetComponent<CPlayerSkillBullet>().skillname);
			label.FindChild("SkillText").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(pet.skills [0].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]", "" + pet.skills [0].GetComponent<CPlayerSkillBullet>().skilldmg)
					.Replace("[time]", "" + pet.skills [0].GetComponent<CPlayerSkillBullet>().range);
			
			
			// Assumes an Image on Skill_Icon. This method has no SpriteRenderer fallback.
			transform.FindChild("Skill_Icon").GetComponent<Image>().sprite = pet.skills [0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			
			transform.FindChild("Skill_Icon").gameObject.SetActive(true);
			label.FindChild("SkillName").gameObject.SetActive(true);
			label.FindChild("SkillText").gameObject.SetActive(true);
			
		}
		
		if (pet.skills.Length > 1) {
			
			label.FindChild("SkillName2").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(pet.skills [1].GetComponent<CPlayerSkillBullet>().skillname);
			label.FindChild("SkillText2").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(pet.skills [1].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]", "" + pet.skills [1].GetComponent<CPlayerSkillBullet>().skilldmg)
					.Replace("[time]", "" + pet.skills [1].GetComponent<CPlayerSkillBullet>().range);
			
			transform.FindChild("Skill_Icon2").GetComponent<Image>().sprite = pet.skills [1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			transform.FindChild("Skill_Icon2").gameObject.SetActive(true);
			label.FindChild("SkillName2").gameObject.SetActive(true);
			label.FindChild("SkillText2").gameObject.SetActive(true);
			
		}

		// ATK and Hp follow the same base + strength × increase formula as setPetData.
		label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + (CGameSystemManager.Instance.getPetAtt(data.itemindex) + data.strength * CGameSystemManager.Instance.getPetUpAtt(data.itemindex));
		
		label.FindChild("DisplayHp").GetComponent<Text>().text = "Hp + " + (CGameSystemManager.Instance.getPetHp(data.itemindex) + data.strength * CGameSystemManager.Instance.getPetUpHp(data.itemindex));

		_icon.GetComponent<Image>().sprite = pet._icon;
		
	}

	/// <summary>
	/// Writes only the per-level increases, in lime rich-text colour. For example, an attack
	/// increase of 3 gives "&lt;color=lime&gt;( +3 ) &lt;/color&gt;". The other fields are expected
	/// to be filled by one of the pet setters.
	/// </summary>
	public void setPetDataAdd(UserPet data)
	{
		label.FindChild("AddAtk").GetComponent<Text>().text = "<color=lime>( +" + CGameSystemManager.Instance.getPetUpAtt(data.itemindex) + " ) </color>"; 
		label.FindChild("AddHp").GetComponent<Text>().text = "<color=lime>( +" + CGameSystemManager.Instance.getPetUpHp(data.itemindex) + " ) </color>"; 
	}

	/// <summary>
	/// Gacha variant. Name, grade, skill names and attack are TextMesh, the skill texts are UI
	/// Text, and the pips use SpriteRenderer instead of Image. It does not store the weapon in the
	/// `data` field.
	/// </summary>
	public void setDataGacha(UserWeapon data)
	{
		// The reset writes the off sprite through SpriteRenderer, so pips in this popup must carry
		// one.
		for (int i = 1; i <= 10; i++) {
			_strength.FindChild(i.ToString()).GetComponent<SpriteRenderer>().sprite = _offStrength;
			_strength.FindChild(i.ToString()).gameObject.SetActive(false);
			
		}
		
		for (int i = 1; i < 4; i++) {
			
			_add.FindChild("Level/" + i).gameObject.SetActive(false);
			
		}
		
		transform.FindChild("add").gameObject.SetActive(false);
		
		label.FindChild("Name").GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation(data.itemindex);
		label.FindChild("Grade").GetComponent<TextMesh>().text = "X " + CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>().grade;
		
		transform.FindChild("Skill_Icon").gameObject.SetActive(false);
		label.FindChild("SkillName").gameObject.SetActive(false);
		label.FindChild("SkillText").gameObject.SetActive(false);
		
		transform.FindChild("Skill_Icon2").gameObject.SetActive(false);
		label.FindChild("SkillName2").gameObject.SetActive(false);
		label.FindChild("SkillText2").gameObject.SetActive(false);
		
		// Skill slots are filled as in setData, with index 0 when the array is non-empty and index
		// 1 when it has two or more entries, but the names go into TextMesh.
		if (CPrefabManager.Instance.weapone [data.tableindex].transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 0) {
			
			label.FindChild("SkillName").GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skillname);
			label.FindChild("SkillText").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().skilldmg)
					.Replace("[time]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>().range);
			
			if (transform.FindChild("Skill_Icon").GetComponent<Image>() != null) 
			{
				transform.FindChild("Skill_Icon").GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			else
			{
				transform.FindChild("Skill_Icon").GetComponent<SpriteRenderer>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			transform.FindChild("Skill_Icon").gameObject.SetActive(true);
			label.FindChild("SkillName").gameObject.SetActive(true);
			label.FindChild("SkillText").gameObject.SetActive(true);
			
		}
		
		
		if (CPrefabManager.Instance.weapone [data.tableindex].transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 1) {
			
			label.FindChild("SkillName2").GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skillname);
			label.FindChild("SkillText2").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skilltext)
				.Replace("[value]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().skilldmg)
					.Replace("[time]",""+CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>().range);
			
			if (transform.FindChild("Skill_Icon2").GetComponent<Image>() != null) 
			{
				transform.FindChild("Skill_Icon2").GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			else
			{
				transform.FindChild("Skill_Icon2").GetComponent<SpriteRenderer>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			transform.FindChild("Skill_Icon2").gameObject.SetActive(true);
			label.FindChild("SkillName2").gameObject.SetActive(true);
			label.FindChild("SkillText2").gameObject.SetActive(true);
			
		}
			
		label.FindChild("DisplayAtk").GetComponent<TextMesh>().text = "ATK + " + data.atk;
		
		if (_icon.GetComponent<Image>() != null) {
			_icon.GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>()._icon;
		}
		else
		{
			_icon.GetComponent<SpriteRenderer>().sprite = CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>()._icon;
		}
		
		// Sets the first skill icon again after the main icon, with the same
		// Image-or-SpriteRenderer choice and the same sprite as the block above.
		if (CPrefabManager.Instance.weapone [data.tableindex].transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 0) {
			if (transform.FindChild("Skill_Icon").GetComponent<Image>() != null) 
			{
				transform.FindChild("Skill_Icon").GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			else
			{
				transform.FindChild("Skill_Icon").GetComponent<SpriteRenderer>().sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
		}
		// Same layout math as setData: the marker goes to the last shown pip's x + 0.25 − 5.45
		// with y 0.95, or (−5.45, 0.95, 0) when maxstrength is 0.
		Vector3 v = Vector3.zero;	
		
		for (int i = 0; i < data.maxstrength; i++) {
			
			transform.FindChild("Strength/" + (i+1)).gameObject.SetActive(true);
			if(i+1 <= data.strength)
			{
				// Filled pips use SpriteRenderer here, matching the reset at the top of this
				// method.
				transform.FindChild("Strength/" + (i+1)).GetComponent<SpriteRenderer>().sprite = _onStrength;
			}
			
			v = transform.FindChild("Strength/" + (i+1)).localPosition;
			
			v.x += 0.25f;
			
		}
		
		v.x -= 5.45f;
		v.y = .95f;
		
		transform.FindChild ("add").localPosition = v;
		
		
		// Strength over the maximum shows one Level child per excess point plus the "add" object.
		// For example, strength 8 and maxstrength 5 shows Level/1 to Level/3.
		if (data.maxstrength < data.strength) {
			
			for(int i = 0; i < data.strength - data.maxstrength; i++)
			{
				
				transform.FindChild("add/Level/" + (i+1)).gameObject.SetActive(true);
				
			}
			
			transform.FindChild("add").gameObject.SetActive(true);
			
		}
		
		
	}

}
