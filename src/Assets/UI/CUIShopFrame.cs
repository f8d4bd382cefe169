/*
 * A shop slot that finds the weapon prefab whose name equals index. It fills the slot's icon,
 * translated name, attack text and price from that prefab's CPrebfSettingData. A diamond price
 * overrides the coin price and switches the currency icon. setting() also shows the grade,
 * strength marks, up to two skill icons and the info popup. A slot whose index is shorter than two
 * characters is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
public class CUIShopFrame : MonoBehaviour {

    public string index;

    public Transform Label;
    public Transform _icon;
    public Transform _priceLabel;
    public Transform info;
    public Image skill1;
    public Image skill2;

    /// <summary>
    /// This default is kept when no prefab matches index, and getPrice then parses it to 0.
    /// </summary>
    private string price = "000000";
    // Use this for initialization
    void Start () {
        // Start fills only the icon, name, attack and price. setting() also fills the grade,
        // strength marks, skill icons and info popup.
        int attack = 0;
        for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
        {
            // Prefabs are matched by GameObject name, and if several match, the last one's values
            // remain.
            if (this.index.Equals(CPrefabManager.Instance.weapone[i].name))
            {
                attack = CGameSystemManager.Instance.getWeaponAttack(this.index);
                this._icon.GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>()._icon;
                this.price = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().price;
                // A diamond price above zero replaces the coin price and swaps the Coin icon for
                // Dia. For example, price "500" with diaprice 30 shows 30 with the diamond icon.
                if (CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().diaprice > 0)
                {
                    this.price = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().diaprice.ToString();
                    this.transform.FindChild("ButtonSell/Icon/Coin").gameObject.SetActive(false);
                    this.transform.FindChild("ButtonSell/Icon/Dia").gameObject.SetActive(true);
                }
                this.Label.FindChild("Name").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().index);
            }
        }
        this.Label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + attack;
        this._priceLabel.GetComponent<Text>().text = this.price;

        // An index shorter than two characters marks an empty slot, and the frame is hidden after
        // its labels are filled.
        if (this.index.Length < 2)
        {
            this.gameObject.SetActive(false);
        }

    }
	
	// Update is called once per frame
	void Update () {

    }

    public int getPrice()
    {
        // int.Parse throws if price is not an integer string. When diaprice is set, the number
        // returned is the diamond count, not the coin price.
        return int.Parse(this.price);
    }

    public void setting()
    {
        int attack = 0;
        int strength = 0;
        for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
        {
            if (this.index.Equals(CPrefabManager.Instance.weapone[i].name))
            {
                attack = CGameSystemManager.Instance.getWeaponAttack(this.index);
                this._icon.GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>()._icon;
                this.price = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().price;
                if (CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().diaprice > 0)
                {
                    this.price = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().diaprice.ToString();
                    this.transform.FindChild("ButtonSell/Icon/Coin").gameObject.SetActive(false);
                    this.transform.FindChild("ButtonSell/Icon/Dia").gameObject.SetActive(true);
                }
                this.Label.FindChild("Name").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().index);
                this.Label.FindChild("Grade").GetComponent<Text>().text = "X " + CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().grade;
                // maxStrength later sets how many strength marks are turned on.
                strength = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().maxStrength;

                // Skill entries after the second are not shown. A slot's image is turned on even
                // when its entry is null, and in that case it keeps its existing sprite.
                if (CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 0) {
                    this.skill1.gameObject.SetActive(true);
                    if (CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0] != null)
                    {
                        this.skill1.sprite = CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
                    }
                        
                }

                if (CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 1)
                {
                    this.skill2.gameObject.SetActive(true);
                    if (CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1] != null)
                    {
                        this.skill2.sprite = CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
                    }
                        
                }

            }
        }
        // Children named Strength/1 to Strength/n are turned on, so maxStrength 3 turns on 1, 2
        // and 3. Marks turned on by an earlier call stay on.
        for (int i = 0; i < strength; i++)
        {
            this.transform.FindChild("Strength/" + (i + 1)).gameObject.SetActive(true);
        }

        this.Label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + attack;

        this._priceLabel.GetComponent<Text>().text = this.price;

        if (this.index.Length < 2)
        {
            this.gameObject.SetActive(false);
        }

        // This runs even when the frame has just been hidden for a short index.
        this.info.GetComponent<CButtonInfoPopup>().setPopup();
    }


}
