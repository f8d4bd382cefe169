/*
 * Runs the reinforcement panel for one sword, identified by widx and paid for in claws. OnEnable
 * sets the panel's state each time it is shown. An owned weapon is drawn by setFrame from its
 * UserWeapon entry. An unowned one gets fixed values from setFrameInit plus the "impossible"
 * overlay. The buy handlers only open a popup, handing it this component and the name "stength".
 * stength rolls the outcome, updates the weapon, saves and redraws the same stars and level
 * markers. Every lookup goes through transform.parent.parent, so the component must sit two levels
 * below the panel root.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIStrengthSword : MonoBehaviour
{
    /// <summary>
    /// Matched against UserWeapon.itemindex in CPrefabManager.userweapons, and compared with
    /// "sw_0057" and "sw_0058" for the rolled and fixed-value cases below.
    /// </summary>
    public string widx;
    /// <summary>
    /// Holds the DisplayAtk text; the weapon name is read separately from Labels/Name under the
    /// panel root.
    /// </summary>
    public Transform label;
    public GameObject fail;
    public GameObject success;

    public Sprite onStrengthImage;
    public Sprite offStrengthImage;

    /// <summary>
    /// Costs 40 claws. With enough claws, the popup gets this component and the method name
    /// "stength" with the name and price; otherwise the shorter overload is used with another
    /// message key. No claws are taken here.
    /// </summary>
    public void popgetActBuyWeapone1()
    {
        string str = base.transform.parent.parent.FindChild("Labels/Name").GetComponent<Text>().text;

        int price = 40;
        if (CPlayerData.Instance.claws >= price)
        {
            CPublicPopup.Instance.setTextClaw(this, "stength", str, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0012"), 25);
        }
        else
        {
            CPublicPopup.Instance.setTextClaw(str, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0089"), 25);
        }
    }
    /// <summary>
    /// Same flow as popgetActBuyWeapone1 at 50 claws.
    /// </summary>
    public void popgetActBuyWeapone2()
    {
        string str = base.transform.parent.parent.FindChild("Labels/Name").GetComponent<Text>().text;

        int price = 50;
        if (CPlayerData.Instance.claws >= price)
        {
            CPublicPopup.Instance.setTextClaw(this, "stength", str, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0012"), 25);
        }
        else
        {
            CPublicPopup.Instance.setTextClaw(str, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0089"), 25);
        }
    }
    /// <summary>
    /// One reinforcement step. Only "sw_0057" and "sw_0058" roll first; any other widx always
    /// succeeds. Requires a userweapons entry whose itemindex equals widx.
    /// </summary>
    public void stength()
    {
        GameObject _intantiateObj = null;
        if (widx.Equals("sw_0057"))
        {
            // Values above 25 fail, so success needs a roll of 25 or less, about one in four.
            // Example: 60 fails, 12 goes on.
            float ran = UnityEngine.Random.Range(0f, 100f);

            if (ran > 25f)
            {
                _intantiateObj = (GameObject)Instantiate(fail);
                _intantiateObj.transform.position = fail.transform.position;
                _intantiateObj.SetActive(true);
                // The failure path saves and returns before atk, strength or the stars change, and
                // it skips the cloud save at the end.
                CGameSystemManager.Instance.writePlayerData();
                return;
            }
        }
        else if (widx.Equals("sw_0058"))
        {
            float ran = UnityEngine.Random.Range(0f, 100f);

            if (ran > 25f)
            {
                _intantiateObj = (GameObject)Instantiate(fail);
                _intantiateObj.transform.position = fail.transform.position;
                _intantiateObj.SetActive(true);
                CGameSystemManager.Instance.writePlayerData();
                return;
            }
        }

        CUIWeaponData _data = new CUIWeaponData();
        UserWeapon _userweapon = null;
        // The loop does not stop at a match, so with duplicate itemindex entries the last one
        // wins.
        for (var i = 0; i < CPrefabManager.Instance.userweapons.Count; i++)
        {
            if (CPrefabManager.Instance.userweapons[i].itemindex.Equals(widx))
            {
                _userweapon = CPrefabManager.Instance.userweapons[i];
            }
        }

        _data.data = _userweapon;

        string index = CPrefabManager.Instance.weapone[_userweapon.tableindex].GetComponent<CPrebfSettingData>().index;

        // The gain uses the weapon's base attack and the strength before the increment below;
        // addmin and addmax are stored beside it.
        CPlayerData.Instance.addatk = CGameSystemManager.Instance.getGreatShopStrength(CGameSystemManager.Instance.getWeaponAttack(index), _userweapon.strength);
        CPlayerData.Instance.addmin = CGameSystemManager.Instance.getStrengthMinValue(CGameSystemManager.Instance.getWeaponAttack(index), _userweapon.strength);
        CPlayerData.Instance.addmax = CGameSystemManager.Instance.getStrengthMaxValue(CGameSystemManager.Instance.getWeaponAttack(index), _userweapon.strength);

        _userweapon.atk += CPlayerData.Instance.addatk;

        label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + _userweapon.atk;

        // Incremented after the gain is applied, so the next call computes the gain for the next
        // level.
        _userweapon.strength++;

        this.transform.root.GetComponent<CUIController>().setAniPlay();

        CGameSystemManager.Instance.writePlayerData();

        Transform _transform = base.transform.root.FindChild("PopUpUI").FindChild("Popup_Item_R");
        _transform.gameObject.SetActive(true);
        _transform.FindChild("Popup_Item_R/Item").GetComponent<CUIPopupdatasetting>().setData(_data);

        _transform.FindChild("Popup_Item_R/Item/Labels/DisplayAtk").GetComponent<Text>().text = "ATK + " + _userweapon.atk;
        _transform.FindChild("Popup_Item_R/Item/Labels/AddAtk").GetComponent<Text>().text = "<color=lime>( +" + CPlayerData.Instance.addatk + " ) </color>";
        // One star per level up to maxstrength, filled up to strength. Example: maxstrength 6 and
        // strength 4 show stars 1 to 6 with 1 to 4 filled.
        for (var i = 0; i < _userweapon.maxstrength; i++)
        {
            base.transform.parent.parent.FindChild("Strength/" + (i + 1).ToString()).gameObject.SetActive(true);
            if (i + 1 <= _userweapon.strength)
            {
                base.transform.parent.parent.FindChild("Strength/" + (i + 1).ToString()).GetComponent<Image>().sprite = onStrengthImage;
            }
        }

        // Levels past maxstrength light add/Level markers. Example: maxstrength 6 and strength 8
        // light Level/1 and Level/2.
        if (_userweapon.maxstrength < _userweapon.strength)
        {
            for (var i = 0; i < (_userweapon.strength - _userweapon.maxstrength); i++)
            {
                base.transform.parent.parent.FindChild("add/Level/" + (i + 1).ToString()).gameObject.SetActive(true);
            }

            base.transform.parent.parent.FindChild("add").gameObject.SetActive(true);
        }

        // At three levels past the cap (9 when maxstrength is 6), the button container is hidden
        // and the sibling "2" is shown.
        if (_userweapon.strength >= _userweapon.maxstrength + 3)
        {
            base.transform.parent.gameObject.SetActive(false);
            base.transform.parent.parent.FindChild("2").gameObject.SetActive(true);
        }

        CGooglePlayController.Instance.AutoSaveToCloud();
    }
    /// <summary>
    /// Redraws from the owned weapon's saved state without changing it, using the same steps as the
    /// end of stength.
    /// </summary>
    public void setFrame()
    {
        UserWeapon _userweapon = null;
        for (var i = 0; i < CPrefabManager.Instance.userweapons.Count; i++)
        {
            if (CPrefabManager.Instance.userweapons[i].itemindex.Equals(widx))
            {
                _userweapon = CPrefabManager.Instance.userweapons[i];
            }
        }

        label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + _userweapon.atk;


        for (var i = 0; i < _userweapon.maxstrength; i++)
        {
            base.transform.parent.parent.FindChild("Strength/" + (i + 1).ToString()).gameObject.SetActive(true);
            if (i + 1 <= _userweapon.strength)
            {
                base.transform.parent.parent.FindChild("Strength/" + (i + 1).ToString()).GetComponent<Image>().sprite = onStrengthImage;
            }
        }

        if (_userweapon.maxstrength < _userweapon.strength)
        {
            for (var i = 0; i < (_userweapon.strength - _userweapon.maxstrength); i++)
            {
                base.transform.parent.parent.FindChild("add/Level/" + (i + 1).ToString()).gameObject.SetActive(true);
            }

            base.transform.parent.parent.FindChild("add").gameObject.SetActive(true);
        }

        if (_userweapon.strength >= _userweapon.maxstrength + 3)
        {
            base.transform.parent.gameObject.SetActive(false);
            base.transform.parent.parent.FindChild("2").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Unowned state: six empty stars, no extra levels, the button container shown and "2" hidden.
    /// Only the two known indexes get an attack text; others keep the old DisplayAtk text.
    /// </summary>
    public void setFrameInit()
    {
        if (widx.Equals("sw_0057"))
        {
            label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + 750";
        }
        else if (widx.Equals("sw_0058"))
        {
            label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + 800";
        }


        for (var i = 0; i < 6; i++)
        {
            base.transform.parent.parent.FindChild("Strength/" + (i + 1).ToString()).gameObject.SetActive(true);
            if (i + 1 <= 6)
            {
                base.transform.parent.parent.FindChild("Strength/" + (i + 1).ToString()).GetComponent<Image>().sprite = offStrengthImage;
            }
        }

        for (var i = 0; i < 3; i++)
        {
            base.transform.parent.parent.FindChild("add/Level/" + (i + 1).ToString()).gameObject.SetActive(false);
        }

        base.transform.parent.parent.FindChild("add").gameObject.SetActive(false);
        base.transform.parent.gameObject.SetActive(true);



        base.transform.parent.parent.FindChild("2").gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on every activation so the panel follows current ownership; returning on the first
    /// match keeps setFrameInit from running for an owned weapon.
    /// </summary>
    void OnEnable()
    {
        for (var i = 0; i < CPrefabManager.Instance.userweapons.Count; i++)
        {
            if (CPrefabManager.Instance.userweapons[i].itemindex.Equals(widx))
            {
                setFrame();
                transform.parent.parent.FindChild("impossible").gameObject.SetActive(false);
                return;
            }
        }

        transform.parent.parent.FindChild("impossible").gameObject.SetActive(true);
        setFrameInit();
    }
}
