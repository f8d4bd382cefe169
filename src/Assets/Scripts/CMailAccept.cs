/*
 * Grants a mail reward when the player accepts it. It finds the pending mission reward whose index
 * matches this component's index, then credits currency or adds a weapon or pet. Finally it
 * removes that reward, tells the mail scroll to drop row i, and saves player data.
 */
using UnityEngine;

public class CMailAccept : MonoBehaviour {
	public int index;
	public int type;
	public string value;
	public CUIMailScroll root;

	public CMailAccept()
	{
	}

	public void accept()
	{
		for(int i =0;i<CPlayerData.Instance.missionreward.Count;i++)
		if(CPlayerData.Instance.missionreward [i].index == index) {
			// Types 0 to 2 add int.Parse of this component's own value to gold, tickets or dia,
			// while type 3 reads the matched reward entry's value as an item name.
			if (type == 0) {
				CPlayerData.Instance.gold = CPlayerData.Instance.gold + int.Parse(value);
			} else if (type == 1) {
				CPlayerData.Instance.ticektcount = CPlayerData.Instance.ticektcount + int.Parse (value);
			} else if (type == 2) {
				CPlayerData.Instance.dia = CPlayerData.Instance.dia + int.Parse(value);
			} else if (type == 3) {
				string[] array = CPlayerData.Instance.missionreward [i].value.Split(new char[]
					{
					    '_'
					});
				// A name whose part before the first underscore is "sw", such as "sw_3", is added
				// as a weapon; any other name is added as a pet.
				if (array [0].Equals ("sw")) {
					string TransLateName = string.Empty;
					int price = 0;
					int maxStrength = 0;
					int atk = 0;
					int index = 0;
					// Finds the weapon prefab whose name equals the full reward value; its list
					// position j becomes the weapon's index, and atk comes from its WeaponArea
					// child.
					for (int j = 0; j < CPrefabManager.Instance.weapone.Count; j++) {
						if (CPrefabManager.Instance.weapone [j].name.Equals (CPlayerData.Instance.missionreward [i].value)) {
							TransLateName = CTransLateSystemManager.Instance.getTransLation (CPlayerData.Instance.missionreward [i].value);
							price = int.Parse (CPrefabManager.Instance.weapone [j].GetComponent<CPrebfSettingData> ().price);
							maxStrength = CPrefabManager.Instance.weapone [j].GetComponent<CPrebfSettingData> ().maxStrength;
							atk = CPrefabManager.Instance.weapone [j].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
							index = j;
							break;
						}
					}

					CPrefabManager.Instance.userweapons.Add (new UserWeapon (TransLateName, CPlayerData.Instance.missionreward [i].value, price, maxStrength, 0, atk, index));
				} else {
					string index = CPlayerData.Instance.missionreward [i].value;
					UserPet userpet = new UserPet (CTransLateSystemManager.Instance.getTransLation (index), index, CGameSystemManager.Instance.getPetMaxStrength(index), 0);

					CPrefabManager.Instance.userpets.Add (userpet);
					// When this is the only pet owned, it becomes the default pet, found as the
					// petlist child named by the reward value.
					if(CPrefabManager.Instance.userpets.Count<=1)
					{
						CPrefabManager.Instance.default_pet = CPrefabManager.Instance.petlist.transform.FindChild(index).gameObject;
					}
				}
			}
			// Saving comes after the removal, so the stored data holds both the granted item and
			// the removed reward.
			CPlayerData.Instance.missionreward.Remove (CPlayerData.Instance.missionreward[i]);
			root.removemail (i);
			CGameSystemManager.Instance.writePlayerData ();

		}
	}

}
