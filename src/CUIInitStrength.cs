/*
 * Resets a weapon's strength to zero after the player confirms a diamond-priced popup.
 * popupInitStrength reads the weapon from the grandparent's CUIPopupdatasetting and the price from
 * the sibling DisplayPrice text. It opens a confirmation popup, passing this component and the
 * name initStrength, only if diamonds cover the price. initStrength restores base attack,
 * refreshes the item list and saves locally and to the cloud.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIInitStrength : MonoBehaviour {
    public void popupInitStrength()
    {
        UserWeapon tmp = transform.parent.parent.GetComponent<CUIPopupdatasetting>().data;
        string name = CTransLateSystemManager.Instance.getTransLation(tmp.itemindex);
        // int.Parse throws if the displayed text is not a plain integer.
        int price = int.Parse (transform.parent.FindChild("DisplayPrice").GetComponent<Text>().text);
        // A price equal to the diamond count still qualifies.
        if (price <= CPlayerData.Instance.dia){
            CPublicPopup.Instance.setTextDia(this, "initStrength", name, price.ToString(),CTransLateSystemManager.Instance.getTransLation("popup_0055"));
        }else{
            CPublicPopup.Instance.setTextDia();
        }
    }

    void initStrength(){
        UserWeapon tmp = transform.parent.parent.GetComponent<CUIPopupdatasetting>().data;
		tmp.strength = 0;
		tmp.atk = CGameSystemManager.Instance.getWeaponAttack(tmp.itemindex);
		transform.parent.parent.GetComponent<CUIPopupdatasetting>().setdataInit(tmp);
		//アイテムポップアップ側のUIの数値を更新する
		for (int i = 0; i < transform.root.FindChild("PopUpUI/Scroll/Scroll View/Viewport/Content/Frames").childCount; i++) {
			if (transform.root.FindChild("PopUpUI/Scroll/Scroll View/Viewport/Content/Frames").GetChild (i).GetComponent<CUIWeaponData> ().data.itemindex.Equals (tmp.itemindex)) {
				transform.root.FindChild("PopUpUI/Scroll/Scroll View/Viewport/Content/Frames").GetChild(i).GetComponent<CUIWeaponData>().initframe();
			}
		}
		transform.parent.gameObject.SetActive(false);
        // Local data is written before the cloud save.
        CGameSystemManager.Instance.writePlayerData();
        CGooglePlayController.Instance.AutoSaveToCloud();
    }
}
