/*
 * Draws one weapon list entry from the UserWeapon in data and handles its gold-paid reinforcement.
 * setFrame(UserWeapon) assigns data and draws the entry; the parameterless setFrame redraws from
 * the held data, which OnEnable does on each activation once data exists. popupstrength shows the
 * expected attack range and, through the popup, leads to stength, which raises attack, increments
 * strength, saves and redraws. Update runs every frame and keeps the reinforce button, "2" and "3"
 * in line with the parent CWeaponFrame's type, the strength cap and the loaded scene, so it
 * overrides what the draw methods set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIWeaponData : MonoBehaviour {

    /// <summary>
    /// Holds the Name, Grade and DisplayAtk texts.
    /// </summary>
    public Transform label;
    public Transform strengthprice;
    public Transform sellhprice;
    public Transform _icon;
    /// <summary>
    /// Null until setFrame(UserWeapon) assigns it; OnEnable checks for this.
    /// </summary>
    public UserWeapon data;

    public Sprite onStrengthImage;
    public Sprite offStrengthImage;

    public Image skill1;
    public Image skill2;

    private int type;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

        // Requires a CWeaponFrame on the parent. For type 1, reaching maxstrength swaps the
        // reinforce button for "2". In scene index 0, "sw_0057" and "sw_0058" instead show "3"
        // with the button and "2" both hidden. Any other type hides "2" and, in scene 0, "3".
        if(transform.parent.GetComponent<CWeaponFrame>().type == 1)
        {
            if (data.strength >= data.maxstrength)
            {
                transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
                transform.FindChild("2").gameObject.SetActive(true);
            }

            if (Application.loadedLevel == 0)
            {
                if (data.itemindex.Equals("sw_0057"))
                {
                    transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
                    transform.FindChild("2").gameObject.SetActive(false);
                    transform.FindChild("3").gameObject.SetActive(true);
                }
                if (data.itemindex.Equals("sw_0058"))
                {
                    transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
                    transform.FindChild("2").gameObject.SetActive(false);
                    transform.FindChild("3").gameObject.SetActive(true);
                }
            }
        }
        else
        {
            transform.FindChild("2").gameObject.SetActive(false);
            if (Application.loadedLevel == 0)
            {
                transform.FindChild("3").gameObject.SetActive(false);
            }
        }
	}

    /// <summary>
    /// Resets the entry to an unreinforced look without reading strength: every star is empty and
    /// extra levels are hidden. The reinforce button shows only for a type 1 parent and never for
    /// the two special indexes.
    /// </summary>
    public void initframe()
    {
        // Cost grows with level: price times (strength + 1) times 0.1, truncated. Example: price
        // 1000 at strength 2 costs 1000 * 3 * 0.1 = 300.
        int price = (int)(data.price * (data.strength + 1) * 0.1f);
        strengthprice.GetComponent<Text>().text = price.ToString();

        Vector3 pos = Vector3.zero;

        for (var i = 0; i < data.maxstrength; i++)
        {
            transform.FindChild("Strength/" + (i + 1).ToString()).gameObject.SetActive(true);
            transform.FindChild("Strength/" + (i + 1).ToString()).GetComponent<Image>().sprite = offStrengthImage;

            // pos is overwritten on each pass, so "add" lands 0.25 world units right of the last
            // star. With maxstrength 0 the loop does not run and "add" moves to the world origin.
            pos = transform.FindChild("Strength/" + (i + 1).ToString()).position;
            pos.x += 0.25f;
        }


        transform.FindChild("add").position = pos;

        label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + data.atk;

        
        for (var i = 0; i < 3; i++)
        {
            transform.FindChild("add/Level/" + (i + 1).ToString()).gameObject.SetActive(false);
        }
        transform.FindChild("add").gameObject.SetActive(false);
        if (transform.parent.GetComponent<CWeaponFrame>().type == 1)
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(true);
            transform.FindChild("2").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("2").gameObject.SetActive(false);
        }
        if (data.itemindex.Equals("sw_0057"))
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(false);
        }
        if (data.itemindex.Equals("sw_0058"))
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Full redraw from the current data: the name translated by itemindex, grade and icon from the
    /// weapon prefab at tableindex, prices, attack, skill icons, stars and extra levels.
    /// </summary>
    public void setFrame()
    {
        int price = (int)(data.price * (data.strength + 1) * 0.1f);

        label.FindChild("Name").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(data.itemindex);
        label.FindChild("Grade").GetComponent<Text>().text = "x " + CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>().grade;
        strengthprice.GetComponent<Text>().text = price.ToString();

        // Selling shows half of the weapon's price.
        sellhprice.GetComponent<Text>().text = (data.price / 2).ToString();

        label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + data.atk;

        _icon.GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>()._icon;


        // The first two skillbullet entries on the prefab's WeaponArea supply the two skill icons;
        // each image is turned on only when its entry exists.
        if (CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 0)
        {
            skill1.gameObject.SetActive(true);
            skill1.sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
        }
        if (CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 1)
        {
            skill2.gameObject.SetActive(true);
            skill2.sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
        }
        
               

        Vector3 pos = Vector3.zero;

        for (var i = 0; i < data.maxstrength; i++)
        {
            transform.FindChild("Strength/" + (i + 1).ToString()).gameObject.SetActive(true);
            if (i + 1 <= data.strength)
            {
                transform.FindChild("Strength/" + (i + 1).ToString()).GetComponent<Image>().sprite = onStrengthImage;
            }

            pos = transform.FindChild("Strength/" + (i + 1).ToString()).position;
            pos.x += 0.25f;
        }


        transform.FindChild("add").position = pos;

        // Levels past the cap light add/Level/1 onward. Example: maxstrength 5 and strength 7
        // light Level/1 and Level/2.
        if (data.maxstrength < data.strength)
        {
            for (var i = 0; i < (data.strength - data.maxstrength); i++)
            {
                transform.FindChild("add/Level/" + (i + 1).ToString()).gameObject.SetActive(true);
            }
            transform.FindChild("add").gameObject.SetActive(true);
        }

        if (data.strength >= data.maxstrength)
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(true);
        }

        // Outside scene index 0 the entry is view-only: reinforce, sell and "2" are all hidden.
        if (Application.loadedLevel > 0)
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("ButtonSell").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws the same way as setFrame() but assigns data first, so this call makes the entry usable
    /// and lets OnEnable redraw it later. It applies the "sw_0057" and "sw_0058" rule last, hiding
    /// the reinforce button and "2" for them.
    /// </summary>
    public void setFrame(UserWeapon d)
    {
        data = d;

        Debug.Log(d.itemindex);
        
        int price = (int)(data.price * (data.strength + 1) * 0.1f);
       
        label.FindChild("Name").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(data.itemindex);
        label.FindChild("Grade").GetComponent<Text>().text = "x " + CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>().grade;
        strengthprice.GetComponent<Text>().text = price.ToString();

        sellhprice.GetComponent<Text>().text = (data.price / 2).ToString();

        label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + data.atk;

        _icon.GetComponent<Image>().sprite = CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>()._icon;

        if (CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 0)
        {
            skill1.gameObject.SetActive(true);
            skill1.sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
        }
        if (CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 1)
        {
            skill2.gameObject.SetActive(true);
            skill2.sprite = CPrefabManager.Instance.weapone[data.tableindex].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
        }


        Vector3 pos = Vector3.zero;

        for (var i = 0; i < data.maxstrength; i++)
        {
            transform.FindChild("Strength/" + (i + 1).ToString()).gameObject.SetActive(true);
            if (i + 1 <= data.strength)
            {
                transform.FindChild("Strength/" + (i + 1).ToString()).GetComponent<Image>().sprite = onStrengthImage;
            }

            pos = transform.FindChild("Strength/" + (i + 1).ToString()).position;
            pos.x += 0.25f;
        }


        transform.FindChild("add").position = pos;

        if (data.maxstrength < data.strength)
        {
            for (var i = 0; i < (data.strength - data.maxstrength); i++)
            {
                transform.FindChild("add/Level/" + (i + 1).ToString()).gameObject.SetActive(true);
            }
            transform.FindChild("add").gameObject.SetActive(true);
        }

        if (data.strength >= data.maxstrength)
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(true);
        }

        if (Application.loadedLevel > 0)
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("ButtonSell").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(false);
        }

        if (data.itemindex.Equals("sw_0057"))
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(false);
        }
        if (data.itemindex.Equals("sw_0058"))
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the confirmation popup if gold covers the cost, otherwise the gold popup; nothing is
    /// spent here. The message shows two outcomes from the base attack and current strength that
    /// stength will use: atk plus the minimum gain in lime, and atk plus the maximum gain in red.
    /// </summary>
    public void popupstrength()
    {
        int price = (int)(data.price * (data.strength + 1) * 0.1f);
        string str = transform.FindChild("Labels/Name").GetComponent<Text>().text;

        // Round-trips price through a string, so num equals price.
        int num = int.Parse(price.ToString());

        string index = CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>().index;

        if (CPlayerData.Instance.gold >= num)
        {
            CPublicPopup.Instance.setText(this, "stength", str, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0012"), "<color=lime> [ATK " + data.atk + "] => [ATK " + (data.atk + CGameSystemManager.Instance.getStrengthMinValue(CGameSystemManager.Instance.getWeaponAttack(index), data.strength)) + "] </color>" +
                "\n\n" + "<color=red> [ATK " + data.atk + "] => [ATK " + (data.atk + CGameSystemManager.Instance.getStrengthMaxValue(CGameSystemManager.Instance.getWeaponAttack(index), data.strength)) + "]</color>");
        }
        else
        {
            CPublicPopup.Instance.setTextGold();
        }
    }

    /// <summary>
    /// One reinforcement with no failure roll. The gain at the current strength is added to atk,
    /// then strength rises. Example: price 1000 going from strength 2 to 3 changes the shown cost
    /// from 300 to 1000 * 4 * 0.1 = 400.
    /// </summary>
    public void stength()
    {
        string index = CPrefabManager.Instance.weapone[data.tableindex].GetComponent<CPrebfSettingData>().index;

        CPlayerData.Instance.addatk = CGameSystemManager.Instance.getGreatShopStrength(CGameSystemManager.Instance.getWeaponAttack(index), data.strength);
        CPlayerData.Instance.addmin = CGameSystemManager.Instance.getStrengthMinValue(CGameSystemManager.Instance.getWeaponAttack(index), data.strength);
        CPlayerData.Instance.addmax = CGameSystemManager.Instance.getStrengthMaxValue(CGameSystemManager.Instance.getWeaponAttack(index), data.strength);

        data.atk += CPlayerData.Instance.addatk;

        label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + " + data.atk;

        data.strength++;

        if(data.strength >= data.maxstrength)
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(true);
        }

        this.transform.root.GetComponent<CUIController>().setAniPlay();
        int price = (int)(data.price * (data.strength + 1) * 0.1f);
        strengthprice.GetComponent<Text>().text = price.ToString();

    
        // Saved after atk and strength change, so the written data includes this step.
        CGameSystemManager.Instance.writePlayerData();

        Transform _transform = transform.root.FindChild("PopUpUI").FindChild("Popup_Item_R");
        _transform.gameObject.SetActive(true);
        // The result popup receives this component, then its attack and gain labels are
        // overwritten with the new values.
        _transform.FindChild("Popup_Item_R/Item").GetComponent<CUIPopupdatasetting>().setData(this);

        _transform.FindChild("Popup_Item_R/Item/Labels/DisplayAtk").GetComponent<Text>().text = "ATK + " + data.atk;
        // Shows the addatk value just stored on CPlayerData as the gain.
        _transform.FindChild("Popup_Item_R/Item/Labels/AddAtk").GetComponent<Text>().text = "<color=lime>( +" + CPlayerData.Instance.addatk + " ) </color>";

        label.FindChild("Name").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(data.itemindex);

        Vector3 pos = Vector3.zero;

        for (var i = 0; i < data.maxstrength; i++)
        {
            transform.FindChild("Strength/" + (i + 1).ToString()).gameObject.SetActive(true);
            if (i + 1 <= data.strength)
            {
                transform.FindChild("Strength/" + (i + 1).ToString()).GetComponent<Image>().sprite = onStrengthImage;
            }

            pos = transform.FindChild("Strength/" + (i + 1).ToString()).position;
            pos.x += 0.25f;
        }

        transform.FindChild("add").position = pos;

        if (data.maxstrength < data.strength)
        {
            for (var i = 0; i < (data.strength - data.maxstrength); i++)
            {
                transform.FindChild("add/Level/" + (i + 1).ToString()).gameObject.SetActive(true);
            }
            transform.FindChild("add").gameObject.SetActive(true);
        }

        if (data.strength >= data.maxstrength)
        {
            transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
            transform.FindChild("2").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Skips drawing until data has been supplied; after that, each activation redraws from the
    /// record as it is now.
    /// </summary>
    void OnEnable()
    {
        if (data == null)
        {
            return;
        }

        setFrame();
    }
}
