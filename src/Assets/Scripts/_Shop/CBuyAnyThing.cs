/*
 * Handles shop and inventory button actions for the player: confirmation popups for purchases,
 * swapping the equipped weapon or pet, restoring hit points, buying revive tickets, and changing
 * or levelling the body look. The "pop" methods read a price from a nearby UI Text and compare it
 * with CPlayerData gold or dia. If the player can pay, they open a CPublicPopup carrying this
 * component and the name of the method to run (getActBuyWeapone, restore, getActBuyBody,
 * buyTicket, levelupBody); otherwise they call setTextGold or setTextDia. The action methods
 * change shared singletons (CPrefabManager, CPlayerData), rebuild scene objects found by hierarchy
 * path, and several end by calling CGameSystemManager.writePlayerData. Every scene lookup uses
 * fixed child names, so renaming objects in the hierarchy breaks these methods at run time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CBuyAnyThing : MonoBehaviour {
	/// <summary>
	/// Shop item frame whose CUIShopFrame supplies price and index for weapon purchase and whose
	/// "Labels/Name" child gives the display name. In setEqipment its parent is the weapon or pet
	/// list; in Eqipmentitem it is the list itself.
	/// </summary>
	public Transform rootframe;
	/// <summary>
	/// Item popup whose CUIPopupdatasetting.weapon names the weapon that Eqipmentitem equips.
	/// </summary>
	public Transform selectframe;
	/// <summary>
	/// Template for the level-up effect; levelupBody clones it beside itself and activates the
	/// clone, so the template can stay inactive.
	/// </summary>
	public GameObject effect;

	/// <summary>
	/// Cached from CUIShopFrame in Start; getActBuyWeapone reads it again before use.
	/// </summary>
	int price;
	/// <summary>
	/// Item key compared with weapon prefab names and with itemindex of owned weapons; each buy
	/// method reassigns it from rootframe before comparing.
	/// </summary>
	string index;
	// Use this for initialization
	void Start () {
		// Frames without a rootframe skip caching, so price and index keep their defaults (0 and
		// null) until a buy method reads them.
		if ( rootframe == null ) return;
		if ( rootframe.GetComponent<CUIShopFrame> () != null ) { 
			price = rootframe.GetComponent<CUIShopFrame> ().getPrice ();
			index = rootframe.GetComponent<CUIShopFrame>().index;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Equips the weapon prefab whose name matches index and records it as a new owned weapon. The
	/// order matters: the old weapon object is destroyed, then the clone is parented under the
	/// player. Next the previous default prefab's atk is reset through CGameSystemManager, and only
	/// then does default_weapone switch. Last, the UserWeapon is built from the new default.
	/// </summary>
	public void getActBuyWeapone(){
		price = rootframe.GetComponent<CUIShopFrame> ().getPrice ();
		index = rootframe.GetComponent<CUIShopFrame>().index;

		int find_idx = -1;

		// There is no break, so if several prefab names equal index, the last match wins.
		for ( int i = 0 ; i < CPrefabManager.Instance.weapone.Count ; i++ ){
			if ( index.Equals(CPrefabManager.Instance.weapone[i].name ) ){
				find_idx = i;
			}
		}

		// Buying the weapon that is already the default returns before anything is destroyed or
		// recorded.
		if ( find_idx == CPrefabManager.Instance.default_w_idx )return;

		// Needs an active object named "Player"; GameObject.Find does not return inactive objects.
		CPlayerController current = GameObject.Find ("Player").GetComponent<CPlayerController> ();
		// current.weapon is the "WeaponArea" child of the equipped clone, so its parent is the
		// whole clone, and destroying it removes the old weapon. Unity performs the destroy at the
		// end of the frame.
		Destroy (current.weapon.parent.gameObject);
		current.weapon = null;
		current.weaponecollision = null;
		GameObject new_weapone = Instantiate(CPrefabManager.Instance.weapone[find_idx]) as GameObject;
		// Only the clone loses CPrebfSettingData. The prefab in weapone keeps it, and the code
		// below reads price, itemname and maxStrength from that prefab.
		Destroy (new_weapone.GetComponent<CPrebfSettingData> ());
		// The player's weapon slot is Body/Body/Weapon; all three weapon-equip methods attach to
		// it.
		new_weapone.transform.parent = current.transform.FindChild("Body").FindChild("Body").FindChild("Weapon");
		// Zeroing the local transform seats the clone exactly on the slot, wherever Instantiate
		// first placed it.
		new_weapone.transform.localPosition = Vector3.zero;
		new_weapone.transform.localRotation = Quaternion.identity;
		new_weapone.transform.localScale = new Vector3 (1, 1, 1);
		
		current.weapon = new_weapone.transform.FindChild ("WeaponArea");
		current.weaponecollision = new_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob>();
		// Runs while default_weapone still points at the old prefab. The outgoing prefab's atk
		// goes back to the value CGameSystemManager gives for its name, undoing any atk that
		// setEqipment or Eqipmentitem wrote into that shared prefab.
		CPrefabManager.Instance.default_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = CGameSystemManager.Instance.getWeaponAttack (CPrefabManager.Instance.default_weapone.name);
		CPrefabManager.Instance.default_w_idx = find_idx;
		// From here on, default_weapone refers to the newly bought prefab asset, not the scene
		// clone.
		CPrefabManager.Instance.default_weapone = CPrefabManager.Instance.weapone [find_idx];
		
		// int.Parse throws on a non-numeric price string, and by this point the swap above has
		// already happened.
		int cost = int.Parse (CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData> ().price);
		int atk = CPrefabManager.Instance.default_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().atk;
		
		// Adds the owned-weapon record: translated item name, prefab name, parsed cost,
		// maxStrength, a literal 0, the prefab's atk and the table index. popgetActBuyWeapone
		// compares index with itemindex of these records to detect ownership.
		CPrefabManager.Instance.userweapons.Add (new UserWeapon (CTransLateSystemManager.Instance.getTransLation (CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData> ().itemname), CPrefabManager.Instance.default_weapone.name, cost, CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData> ().maxStrength, 0, atk, CPrefabManager.Instance.default_w_idx));
		
		// Both skill buttons are hidden first and then shown by skillbullet count. A count of 0
		// shows neither, 1 shows Skill, and 2 or more show Skill and Skill2.
		transform.root.FindChild ("HUD/Joystick/Canvas/Skill").gameObject.SetActive (false);
		transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").gameObject.SetActive (false);
		if (new_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 0) {
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill").gameObject.SetActive (true);
			// A button may carry CTutorialButtonGetEventRight instead of CButtonGetEventRight;
			// setSkill is called on whichever one is present.
			if(transform.root.FindChild ("HUD/Joystick/Canvas/Skill").GetComponent<CTutorialButtonGetEventRight>() != null ){
				transform.root.FindChild ("HUD/Joystick/Canvas/Skill").GetComponent<CTutorialButtonGetEventRight>().setSkill ();
			}else{
				transform.root.FindChild ("HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight>().setSkill ();
			}
		}
		if (new_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 1) {
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").gameObject.SetActive (true);
			if(transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").GetComponent<CTutorialButtonGetEventRight>() != null ){
				transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").GetComponent<CTutorialButtonGetEventRight>().setSkill ();
			}else{
				transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").GetComponent<CButtonGetEventRight>().setSkill ();
			}
		}

		// Player data is saved only when no active object named "Tutorial" exists, so a purchase
		// made during the tutorial changes in-memory state without writing it.
		if ( GameObject.Find ( "Tutorial") == null ){
			CGameSystemManager.Instance.writePlayerData();
		}
	}

	/// <summary>
	/// Asks to confirm a hit-point restore of tier i. The amount shown is a fraction of max HP,
	/// truncated toward zero: i 0, 1 and 2 give 10%, 20% and 50%, i 3 gives the full maximum, and
	/// any other i gives 0. Example: max 255 with i 0 gives (int)25.5 = 25. Gold is compared here
	/// but not changed.
	/// </summary>
	public void poprestore(int i){
		int price_point = 0;
		
		if (i == 0) {
			price_point = (int)(CPlayerData.Instance.playerMaxHitPoint * 0.1f);
		} else if (i == 1) {
			price_point = (int)(CPlayerData.Instance.playerMaxHitPoint * 0.2f);
		} else if (i == 2) {
			price_point = (int)(CPlayerData.Instance.playerMaxHitPoint * 0.5f);
		} else if (i == 3) {
			price_point = CPlayerData.Instance.playerMaxHitPoint;
		}

		// The price comes from the "Price" Text beside this button; int.Parse throws if the text
		// is not a plain integer.
		int price_gold = int.Parse (transform.parent.FindChild ("Price").GetComponent<Text> ().text);
		
		if(CPlayerData.Instance.gold >= price_gold ){
			// The popup receives this component, the method name "restore" and the tier i, plus
			// the amount and price texts to display.
			CPublicPopup.Instance.setTextint (this,"restore" , i , "체력 '"+price_point+"' 만큼" , transform.parent.FindChild("Price").GetComponent<Text>().text,"회복");
		}else{
			CPublicPopup.Instance.setTextGold ();
		}
	}


	/// <summary>
	/// Applies tier i with the same fractions poprestore shows, then caps HP at the maximum.
	/// Example: max 250 and current 230 with i 1 adds 50, giving 280, which is cut back to 250.
	/// Tier 3 sets HP to max directly. Nothing is saved here.
	/// </summary>
	public void restore( int i ){
		if(i == 0){
			CPlayerData.Instance.playerHitPoint += (int)(CPlayerData.Instance.playerMaxHitPoint * 0.1f);
		}else if ( i == 1){
			CPlayerData.Instance.playerHitPoint += (int)(CPlayerData.Instance.playerMaxHitPoint * 0.2f);
		}else if ( i == 2){
			CPlayerData.Instance.playerHitPoint += (int)(CPlayerData.Instance.playerMaxHitPoint * 0.5f);
		}else if ( i == 3){
			CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint ;
		}
		if (CPlayerData.Instance.playerHitPoint > CPlayerData.Instance.playerMaxHitPoint)
						CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
	}


	/// <summary>
	/// Confirmation for a gold-priced weapon, in this order. First it advances tutorial step "2" if
	/// that step is showing, then it refuses when 19 or more weapons are owned. Next it refuses
	/// duplicates by itemindex. Finally it compares gold with the displayed price and opens a popup
	/// naming getActBuyWeapone.
	/// </summary>
	public void popgetActBuyWeapone(){
		// Each check guards the next: Tutorial must exist, then its child "2", then that child
		// must be active. Only then is the tutorial stepped forward, and the purchase flow
		// continues either way.
		if ( GameObject.Find ( "Tutorial") != null && GameObject.Find ("Tutorial").transform.FindChild ("2") != null && GameObject.Find ("Tutorial").transform.FindChild ("2").gameObject.activeInHierarchy ) {
			GameObject.Find ("Tutorial").transform.FindChild ("2").GetComponent<CTutorialController>().nextStep();
				}
		// With 19 or more entries, the full-inventory popup appears and no price check runs.
		if (CPrefabManager.Instance.userweapons.Count >= 19) {
			CPublicPopup.Instance.setTextInvenFull();
			return;
		}
		
		bool have = false;
		index = rootframe.GetComponent<CUIShopFrame>().index;
		
		
		// Stops at the first owned record whose itemindex equals index.
		for ( int i = 0 ; i < CPrefabManager.Instance.userweapons.Count ; i++ ){
			if ( index.Equals (CPrefabManager.Instance.userweapons[i].itemindex) ){
				have = true;
				break;
			}
		}
		
		if ( have ){
			// For an owned item, a single-button popup shows the item name, and no purchase popup
			// opens.
			string s = rootframe.FindChild("Labels/Name").GetComponent<Text>().text ;
			CPublicPopup.Instance.setTextOnebutton (s);
		}else{
			string s = rootframe.FindChild("Labels/Name").GetComponent<Text>().text;
			// The price is read from "DisplayPrice" three levels above this button, so the button
			// must stay at that depth in the shop panel.
			int price_gold = int.Parse (transform.parent.parent.parent.FindChild("DisplayPrice").GetComponent<Text>().text);
			if(CPlayerData.Instance.gold >= price_gold ){
				CPublicPopup.Instance.setText (this,"getActBuyWeapone" , s , transform.parent.parent.parent.FindChild("DisplayPrice").GetComponent<Text>().text, CTransLateSystemManager.Instance.getTransLation("popup_0035") );
			}else{
				CPublicPopup.Instance.setTextGold ();
			}
		}
	}

	/// <summary>
	/// Same flow as popgetActBuyWeapone, except it compares with dia and uses setTextDia, and it
	/// has no tutorial step; the confirmed action is still getActBuyWeapone.
	/// </summary>
	public void popgetActBuyWeaponeDia(){
		if (CPrefabManager.Instance.userweapons.Count >= 19) {
			CPublicPopup.Instance.setTextInvenFull();
			return;
		}
		
		bool have = false;
		index = rootframe.GetComponent<CUIShopFrame>().index;
		
		
		for ( int i = 0 ; i < CPrefabManager.Instance.userweapons.Count ; i++ ){
			if ( index.Equals (CPrefabManager.Instance.userweapons[i].itemindex) ){
				have = true;
				break;
			}
		}
		
		if ( have ){
			string s = rootframe.FindChild("Labels/Name").GetComponent<Text>().text ;
			CPublicPopup.Instance.setTextOnebutton (s);
		}else{
			string s = rootframe.FindChild("Labels/Name").GetComponent<Text>().text;
			int price_gold = int.Parse (transform.parent.parent.parent.FindChild("DisplayPrice").GetComponent<Text>().text);
			if(CPlayerData.Instance.dia >= price_gold ){
				CPublicPopup.Instance.setTextDia (this,"getActBuyWeapone" , s , transform.parent.parent.parent.FindChild("DisplayPrice").GetComponent<Text>().text, CTransLateSystemManager.Instance.getTransLation("popup_0035") );
			}else{
				// The parameterless setTextDia overload is called when dia is below the price.
				CPublicPopup.Instance.setTextDia ();
			}
		}
	}

	/// <summary>
	/// Equips an owned weapon from the inventory entry d. It repeats the swap from getActBuyWeapone
	/// using d.data.tableindex, then writes d.data.atk into the new default prefab's atk. After
	/// that it refreshes the list buttons, moves the selection marker and saves unconditionally. No
	/// UserWeapon record is added.
	/// </summary>
	public void setEqipment( CUIWeaponData d ){
		
		int idx = d.data.tableindex;
		
		// Selecting the weapon that is already equipped does nothing.
		if ( idx == CPrefabManager.Instance.default_w_idx ) return;
		
		CPlayerController current = GameObject.Find ("Player").GetComponent<CPlayerController> ();
		Destroy (current.weapon.parent.gameObject);
		current.weapon = null;
		current.weaponecollision = null;
		GameObject new_weapone = Instantiate(CPrefabManager.Instance.weapone[idx]) as GameObject;
		Destroy (new_weapone.GetComponent<CPrebfSettingData> ());
		new_weapone.transform.parent = current.transform.FindChild("Body").FindChild("Body").FindChild("Weapon");
		new_weapone.transform.localPosition = Vector3.zero;
		new_weapone.transform.localRotation = Quaternion.identity;
		new_weapone.transform.localScale = new Vector3 (1, 1, 1);
		
		current.weapon = new_weapone.transform.FindChild ("WeaponArea");
		current.weaponecollision = new_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob>();

		// Restores the outgoing prefab's atk before the switch; a few lines below, the incoming
		// prefab's atk is overwritten with the entry's own atk.
		CPrefabManager.Instance.default_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = CGameSystemManager.Instance.getWeaponAttack (CPrefabManager.Instance.default_weapone.name);
		CPrefabManager.Instance.default_w_idx = idx;
		CPrefabManager.Instance.default_weapone = CPrefabManager.Instance.weapone [idx];
		int cost = int.Parse (CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData> ().price);
		CPrefabManager.Instance.default_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = d.data.atk;
		int atk = CPrefabManager.Instance.default_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().atk;

		

		// rootframe.parent is the list. Every entry other than d shows its "02_Button_OFF" child,
		// and also "ButtonSell" when the list's CWeaponFrame type is 2. d's child position is
		// stored as equipmentidx, and d's own "02_Button_OFF" is left as it is.
		for ( int i = 0 ; i < rootframe.parent.childCount; i++ ){
			
			if(rootframe.parent.GetChild(i).GetComponent<CUIWeaponData>() != d){
				rootframe.parent.GetChild(i).FindChild("02_Button_OFF").gameObject.SetActive(true);
				
				if(rootframe.parent.GetComponent<CWeaponFrame>().type == 2)
					rootframe.parent.GetChild(i).FindChild("ButtonSell").gameObject.SetActive(true);
			}else{
				rootframe.parent.GetComponent<CWeaponFrame>().equipmentidx = i;
			}
		}
		
		// In type 2 lists, the equipped entry hides its sell button.
		if(rootframe.parent.GetComponent<CWeaponFrame>().type == 2)
			d.transform.FindChild("ButtonSell").gameObject.SetActive(false);
		
		// The "01_SelectTap" marker sits under the list's parent and is moved to d's world
		// position.
		rootframe.parent.parent.FindChild("01_SelectTap").position = d.transform.position;
		transform.root.FindChild ("HUD/Joystick/Canvas/Skill").gameObject.SetActive (false);
		transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").gameObject.SetActive (false);
		// Same skill-button rule as in getActBuyWeapone, but only CButtonGetEventRight is used
		// here, so the Skill objects must carry that component.
		if (new_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 0) {
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill").gameObject.SetActive (true);
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight> ().setSkill ();
		}
		if (new_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 1) {
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").gameObject.SetActive (true);
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").GetComponent<CButtonGetEventRight> ().setSkill ();
		}
		CGameSystemManager.Instance.writePlayerData ();
	}	
	
	

	/// <summary>
	/// Equips a pet by item index without spawning anything. It records d's slot as equipmentidx,
	/// points default_pet at the petlist child with the same index, moves the marker and saves.
	/// </summary>
	public void setEqipment( CUIPetData d ){
		string s = d.data.itemindex;
		// Choosing the current default pet returns at once.
		if ( s.Equals ( CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index ) ) return ;
		
		// Matching is by component reference, so only d's own slot is recorded.
		for ( int i = 0 ; i < rootframe.parent.childCount; i++ ){
			if ( rootframe.parent.GetChild (i).GetComponent<CUIPetData> () == d ) {
				rootframe.parent.GetComponent<CPetFrame>().equipmentidx = i;
			}
		}
		
		// There is no break, so if several petlist children share the index, the last one becomes
		// default_pet.
		for ( int i = 0 ; i < CPrefabManager.Instance.petlist.transform.childCount; i++ ){
			if(CPrefabManager.Instance.petlist.transform.GetChild (i).GetComponent<CPetPrebfSettingData>().index.Equals (s)){
				CPrefabManager.Instance.default_pet = CPrefabManager.Instance.petlist.transform.GetChild (i).gameObject;
			}
		}

		rootframe.parent.parent.FindChild("01_SelectTap").position = d.transform.position;
		CGameSystemManager.Instance.writePlayerData ();
	}

	/// <summary>
	/// Equip button inside the item popup. It does the same swap and atk handling as setEqipment,
	/// but takes the weapon from selectframe, and here rootframe is the list itself rather than an
	/// entry.
	/// </summary>
	public void Eqipmentitem(){
		CUIWeaponData d = selectframe.GetComponent<CUIPopupdatasetting>().weapon;

		int idx = d.data.tableindex;
		
		if ( idx == CPrefabManager.Instance.default_w_idx ) return;
		
		CPlayerController current = GameObject.Find ("Player").GetComponent<CPlayerController> ();
		Destroy (current.weapon.parent.gameObject);
		current.weapon = null;
		current.weaponecollision = null;
		GameObject new_weapone = Instantiate(CPrefabManager.Instance.weapone[idx]) as GameObject;
		Destroy (new_weapone.GetComponent<CPrebfSettingData> ());
		new_weapone.transform.parent = current.transform.FindChild("Body").FindChild("Body").FindChild("Weapon");
		new_weapone.transform.localPosition = Vector3.zero;
		new_weapone.transform.localRotation = Quaternion.identity;
		new_weapone.transform.localScale = new Vector3 (1, 1, 1);
		
		current.weapon = new_weapone.transform.FindChild ("WeaponArea");
		current.weaponecollision = new_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob>();
	


		CPrefabManager.Instance.default_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = CGameSystemManager.Instance.getWeaponAttack (CPrefabManager.Instance.default_weapone.name);
		CPrefabManager.Instance.default_w_idx = idx;
		CPrefabManager.Instance.default_weapone = CPrefabManager.Instance.weapone [idx];
		int cost = int.Parse (CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData> ().price);
		CPrefabManager.Instance.default_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = d.data.atk;
		int atk = CPrefabManager.Instance.default_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().atk;

		// rootframe's children are the entries. Every entry other than d shows "02_Button_OFF",
		// plus "ButtonSell" in type 2 lists, and d's slot becomes equipmentidx.
		for ( int i = 0 ; i < rootframe.childCount; i++ ){

			if(rootframe.GetChild(i).GetComponent<CUIWeaponData>() != d){
				rootframe.GetChild(i).FindChild("02_Button_OFF").gameObject.SetActive(true);
				
				if(rootframe.GetComponent<CWeaponFrame>().type == 2)
					rootframe.GetChild(i).FindChild("ButtonSell").gameObject.SetActive(true);
			}else{
				rootframe.GetComponent<CWeaponFrame>().equipmentidx = i;
			}
		}

		// Popup_Item_L is deactivated while d's buttons and the marker change, and reactivated
		// after the marker moves.
		transform.root.FindChild ("PopUpUI/Popup_Item_L").gameObject.SetActive (false);

		// Unlike setEqipment, this hides the chosen entry's own "02_Button_OFF".
		d.transform.FindChild("02_Button_OFF").gameObject.SetActive(false);
		
		if(rootframe.GetComponent<CWeaponFrame>().type == 2)
			d.transform.FindChild("ButtonSell").gameObject.SetActive(false);

		// The marker is found under rootframe.parent, one level higher than in setEqipment,
		// because rootframe is the list.
		rootframe.parent.FindChild("01_SelectTap").position = d.transform.position;

		transform.root.FindChild ("PopUpUI/Popup_Item_L").gameObject.SetActive (true);
		transform.root.FindChild ("HUD/Joystick/Canvas/Skill").gameObject.SetActive (false);
		transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").gameObject.SetActive (false);
		if (new_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 0) {
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill").gameObject.SetActive (true);
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight> ().setSkill ();
		}
		if (new_weapone.transform.FindChild ("WeaponArea").GetComponent<CCheckWeapontoMob> ().skillbullet.Length > 1) {
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").gameObject.SetActive (true);
			transform.root.FindChild ("HUD/Joystick/Canvas/Skill2").GetComponent<CButtonGetEventRight> ().setSkill ();
		}

		// Plays the AudioSource on the "Sound" child when that component is present; the child
		// itself must exist.
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}
		
		CGameSystemManager.Instance.writePlayerData ();
	}

	/// <summary>
	/// Confirmation for the body change. The price comes from "Label/DisplayPrice" under this
	/// button's parent, and the popup names getActBuyBody.
	/// </summary>
	public void popgetActBuyBody(){
		int price_gold = int.Parse (transform.parent.FindChild("Label/DisplayPrice").GetComponent<Text>().text);
		if(CPlayerData.Instance.gold >= price_gold ){
			CPublicPopup.Instance.setText (this,"getActBuyBody" , CTransLateSystemManager.Instance.getTransLation("ui_0011") , transform.parent.FindChild("Label/DisplayPrice").GetComponent<Text>().text, CTransLateSystemManager.Instance.getTransLation("popup_0036") );
		}else{
			CPublicPopup.Instance.setTextGold ();
		}
	}
	
	/// <summary>
	/// Moves to the next body. It reads the body number from body_idx, copies that body's head
	/// sprite onto the player, the stored clone and the UI preview, turns on the "L" layers, and
	/// resets the level to 1.
	/// </summary>
	public void getActBuyBody(){
		// Three targets are kept in step: msk is the scene player's body, msk3 is the clone held
		// by CPrefabManager, and msk2 is a UI preview that uses Image instead of SpriteRenderer.
		Transform msk = GameObject.Find ("Player/Body").transform;
		Transform msk2 = GameObject.Find ("UICamera/PopUpUI/Info/LFrame/Stage/Bodys/1").transform;
		Transform msk3 = CPrefabManager.Instance.default_body_clone.transform;
		
		// Plays the "UIClassChange" clip on the preview.
		msk2.GetComponent<Animation>().Play("UIClassChange");
		
		int bodyidx = -1;
		// body_idx has the form "body_level", and only the part before "_" is used. Example: "2_3"
		// gives bodyidx 2, so the source is bodybaseidx[3] under body_contains.
		string[] indexs = CPrefabManager.Instance.body_idx.Split('_');
		bodyidx = int.Parse (indexs [0]);
		Transform maskobj = CPrefabManager.Instance.body_contains.transform.FindChild (CPrefabManager.Instance.bodybaseidx [bodyidx + 1]);
		
		// Only the head sprite is replaced here; the other part sprites are left as they are.
		msk.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite;
		msk3.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite;
		msk2.FindChild ("Body/Head").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite;
		
		// The "L" child of each part is switched on. "L_Arm " has a trailing space, which must
		// match the hierarchy name exactly.
		msk.FindChild ("Body/L").gameObject.SetActive (true);
		msk.FindChild ("Body/R_Arm/L").gameObject.SetActive (true);
		msk.FindChild ("Body/R_Arm/R_Shoulder/L").gameObject.SetActive (true);
		msk.FindChild ("Body/L_Arm /L").gameObject.SetActive (true);
		msk.FindChild ("Body/L_Arm /L_Shoulder/L").gameObject.SetActive (true);
		msk.FindChild ("Body/Deco/L").gameObject.SetActive (true);
		
		msk.FindChild ("R_Leg/L").gameObject.SetActive (true);
		msk.FindChild ("L_Leg/L").gameObject.SetActive (true);
		msk.FindChild ("Body/Head/L").gameObject.SetActive (true);
		
		msk3.FindChild ("Body/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/R_Arm/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/R_Arm/R_Shoulder/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/L_Arm /L").gameObject.SetActive (true);
		msk3.FindChild ("Body/L_Arm /L_Shoulder/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/Deco/L").gameObject.SetActive (true);
		
		msk3.FindChild ("R_Leg/L").gameObject.SetActive (true);
		msk3.FindChild ("L_Leg/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/Head/L").gameObject.SetActive (true);
		
		// clearsrs on the root's CPlayerController runs after the sprites and layers have changed.
		msk.root.GetComponent<CPlayerController> ().clearsrs ();
		
		
		// Switches the panel three levels above this button from ClassChangeFrame to
		// StrengthFrame.
		transform.parent.parent.parent.FindChild ("StrengthFrame").gameObject.SetActive (true);
		transform.parent.parent.parent.FindChild ("ClassChangeFrame").gameObject.SetActive (false);
		
		// Example: bodyidx 2 stores "3_0", sets lv to 1 and sets default_b_idx to 3.
		CPrefabManager.Instance.body_idx = (bodyidx + 1) + "_" + 0;
		CPlayerData.Instance.lv = 1;
		CPrefabManager.Instance.default_b_idx = (bodyidx + 1);
		CGameSystemManager.Instance.writePlayerData ();
	}

	/// <summary>
	/// Confirmation for a revive ticket priced by the "Box/Price" text; the popup names buyTicket.
	/// The Sound child plays whether or not the player can pay.
	/// </summary>
	public void popTicket(){
		int price_gold = int.Parse (transform.parent.FindChild ("Box/Price").GetComponent<Text> ().text);
		if (CPlayerData.Instance.gold >= price_gold) {
			CPublicPopup.Instance.setText (this, "buyTicket", "부활 티켓", price_gold.ToString(),CTransLateSystemManager.Instance.getTransLation("popup_0035"));
		} else {
			CPublicPopup.Instance.setTextGold ();
		}
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}
	}

	/// <summary>
	/// Adds one ticket, hides the price box, shows "Image" and "Counting", and doubles the price
	/// text for the next purchase: 100 becomes 200, then 400. Nothing is saved here.
	/// </summary>
	public void buyTicket(){
		CPlayerData.Instance.ticektcount++;
		transform.parent.FindChild ("Box").gameObject.SetActive (false);
		transform.parent.FindChild ("Image").gameObject.SetActive (true);
		transform.parent.FindChild ("Counting").gameObject.SetActive (true);
		transform.parent.FindChild ("Box/Price").GetComponent<Text> ().text = (int.Parse (transform.parent.FindChild ("Box/Price").GetComponent<Text> ().text) * 2).ToString ();
	}

	/// <summary>
	/// Confirmation for a body level-up. The price comes from the sibling "DisplayPrice", and the
	/// popup names levelupBody.
	/// </summary>
	public void popuplevelupBody(){
		int price_gold = int.Parse (transform.parent.FindChild("DisplayPrice").GetComponent<Text>().text);
		if(CPlayerData.Instance.gold >= price_gold ){
			CPublicPopup.Instance.setText (this,"levelupBody" , CTransLateSystemManager.Instance.getTransLation("ui_0011") , transform.parent.FindChild("DisplayPrice").GetComponent<Text>().text , CTransLateSystemManager.Instance.getTransLation("popup_0012"));
		}else{
			CPublicPopup.Instance.setTextGold ();
		}
	}

	/// <summary>
	/// Raises lv by one and plays a copy of the effect. It then applies the part set for the new
	/// level to the player, the stored clone and the UI preview, records the level in body_idx and
	/// saves.
	/// </summary>
	public void levelupBody(){

		CPlayerData.Instance.lv ++;

		// The clone takes the template's parent, world position and scale, and is activated
		// explicitly.
		GameObject ef = Instantiate (effect) as GameObject;
		ef.transform.parent = effect.transform.parent;
		ef.transform.position = effect.transform.position;
		ef.transform.localScale = effect.transform.localScale;
		ef.SetActive (true);
		
		
		Transform msk = GameObject.Find ("Player/Body").transform;
		Transform msk2 = GameObject.Find ("UICamera/PopUpUI/Info/LFrame/Stage/Bodys/1").transform;
		Transform msk3 = CPrefabManager.Instance.default_body_clone.transform;
		
		
		int bodyidx = -1;
		// lvidx is the new level minus one. Going from lv 1 to 2 gives lvidx 1, the torso, limb,
		// shield, deco, leg and dead-pose branch. Level 3 gives 2, the head, eyes and mouth
		// branch, and level 4 gives 3, head only. Any other value changes no sprite but still runs
		// the steps below.
		int lvidx = CPlayerData.Instance.lv - 1;
		string[] indexs = CPrefabManager.Instance.body_idx.Split('_');
		bodyidx = int.Parse (indexs [0]);
		// With body_idx "3_0", bodyidx is 3 and the source is bodybaseidx[4] under body_contains.
		Transform maskobj = CPrefabManager.Instance.body_contains.transform.FindChild (CPrefabManager.Instance.bodybaseidx [bodyidx + 1]);
		
		// Each "L" target takes the source's prefixed variant; for example "Body/R_Arm/L" gets its
		// sprite from "Body/R_Arm/LR_Arm".
		if (lvidx == 1) {
			msk.FindChild ("Body").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Body").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/R_Arm").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/R_Arm").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/R_Arm/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/R_Arm/LR_Arm").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/R_Arm/R_Shoulder/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/R_Arm/R_Shoulder/LR_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/L_Arm ").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm ").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/L_Arm /L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm /LL_Arm").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/L_Arm /L_Shoulder/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm /L_Shoulder/LL_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/L_Arm /Shield").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm /Shield").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/Deco").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Deco").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/Deco/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Deco/L_Deco").GetComponent<SpriteRenderer> ().sprite;
			
			msk.FindChild ("R_Leg").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("R_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("R_Leg/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("R_Leg/LR_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("L_Leg").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("L_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("L_Leg/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("L_Leg/LL_Leg").GetComponent<SpriteRenderer> ().sprite;
			
			msk.FindChild ("Dead_Weapon").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Dead_Weapon").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Dead_Shield").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Dead_Shield").GetComponent<SpriteRenderer> ().sprite;
			
			msk3.FindChild ("Body").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Body").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/R_Arm").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/R_Arm").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/R_Arm/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/R_Arm/LR_Arm").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/R_Arm/R_Shoulder/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/R_Arm/R_Shoulder/LR_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/L_Arm ").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm ").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/L_Arm /L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm /LL_Arm").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/L_Arm /L_Shoulder/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm /L_Shoulder/LL_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/L_Arm /Shield").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/L_Arm /Shield").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/Deco").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Deco").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/Deco/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Deco/L_Deco").GetComponent<SpriteRenderer> ().sprite;
			
			msk3.FindChild ("R_Leg").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("R_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("R_Leg/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("R_Leg/LR_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("L_Leg").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("L_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("L_Leg/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("L_Leg/LL_Leg").GetComponent<SpriteRenderer> ().sprite;
			
			msk3.FindChild ("Dead_Weapon").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Dead_Weapon").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Dead_Shield").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Dead_Shield").GetComponent<SpriteRenderer> ().sprite;
			
			// The preview uses a different layout: Shield, Deco and Deco/L sit directly under
			// msk2, not under Body.
			msk2.FindChild ("Body").GetComponent<Image> ().sprite = maskobj.FindChild ("Body").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/L").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/L_Body").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("R_Leg").GetComponent<Image> ().sprite = maskobj.FindChild ("R_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("R_Leg/L").GetComponent<Image> ().sprite = maskobj.FindChild ("R_Leg/LR_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("L_Leg").GetComponent<Image> ().sprite = maskobj.FindChild ("L_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("L_Leg/L").GetComponent<Image> ().sprite = maskobj.FindChild ("L_Leg/LL_Leg").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/R_Arm").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/R_Arm").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/R_Arm/L").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/R_Arm/LR_Arm").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/R_Arm/R_Shoulder").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/R_Arm/R_Shoulder/L").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/R_Arm/R_Shoulder/LR_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/L_Arm ").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/L_Arm ").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/L_Arm /L").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/L_Arm /LL_Arm").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/L_Arm /L_Shoulder").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/L_Arm /L_Shoulder/L").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/L_Arm /L_Shoulder/LL_Shoulder").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Shield").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/L_Arm /Shield").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Deco").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/Deco").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Deco/L").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/Deco/L_Deco").GetComponent<SpriteRenderer> ().sprite;
		} else if (lvidx == 2) {
			// At this level the head sprite comes from "Body/Head/Mid" and the eyes' "L" child
			// from "Damage_Eyes". The preview gets only the head and head "L" sprites.
			msk.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/Mid").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/Head/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/L_Head").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/Head/Eyes").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/Eyes").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/Head/Eyes/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/Eyes/Damage_Eyes").GetComponent<SpriteRenderer> ().sprite;
			msk.FindChild ("Body/Head/Mouth").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/Mouth").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/Mid").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/Head/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/L_Head").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/Head/Eyes").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/Eyes").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/Head/Eyes/L").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/Eyes/Damage_Eyes").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/Head/Mouth").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head/Mouth").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/Head").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/Head/Mid").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/Head/L").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/Head/L_Head").GetComponent<SpriteRenderer> ().sprite;
		} else if (lvidx == 3) {
			// At this level the head sprite comes from "Body/Head" itself.
			msk.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite;
			msk3.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite = maskobj.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite;
			msk2.FindChild ("Body/Head").GetComponent<Image> ().sprite = maskobj.FindChild ("Body/Head").GetComponent<SpriteRenderer> ().sprite;
		}

		
		// This runs for every level, so the layers are switched on even when no branch above
		// matched.
		msk.FindChild ("Body/L").gameObject.SetActive (true);
		msk.FindChild ("Body/R_Arm/L").gameObject.SetActive (true);
		msk.FindChild ("Body/R_Arm/R_Shoulder/L").gameObject.SetActive (true);
		msk.FindChild ("Body/L_Arm /L").gameObject.SetActive (true);
		msk.FindChild ("Body/L_Arm /L_Shoulder/L").gameObject.SetActive (true);
		msk.FindChild ("Body/Deco/L").gameObject.SetActive (true);
		
		msk.FindChild ("R_Leg/L").gameObject.SetActive (true);
		msk.FindChild ("L_Leg/L").gameObject.SetActive (true);
		msk.FindChild ("Body/Head/L").gameObject.SetActive (true);
		
		msk3.FindChild ("Body/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/R_Arm/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/R_Arm/R_Shoulder/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/L_Arm /L").gameObject.SetActive (true);
		msk3.FindChild ("Body/L_Arm /L_Shoulder/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/Deco/L").gameObject.SetActive (true);
		
		msk3.FindChild ("R_Leg/L").gameObject.SetActive (true);
		msk3.FindChild ("L_Leg/L").gameObject.SetActive (true);
		msk3.FindChild ("Body/Head/L").gameObject.SetActive (true);
		
		
		// Example: bodyidx 3 with lvidx 1 stores "3_1". The body number is kept and only the level
		// part changes.
		CPrefabManager.Instance.body_idx = (bodyidx) + "_" + lvidx;
		msk.root.GetComponent<CPlayerController> ().clearsrs ();
		
		CGameSystemManager.Instance.writePlayerData ();
	}
}
