using UnityEngine;

// The weapon gacha screen ("gacha" under the UI camera, opened by CUIController.gacha1 once the
// dia is paid); the weapon twin of CUIPetGacha. Opening it draws a weapon from the gacha table:
// a new one goes into the player's weapons; one the player has already is strengthened
// (strength button, then CUISellAnimation "Strength" calls strengthWeapone); one strengthened
// to the full already goes back and pays its price. The popup saying so opens on the next frame:
// CPublicPopup.accept, which showed this screen, plays its own "Out" after the call.
public class CUIWeaponGacha : MonoBehaviour {

    public GameObject okbutton;
    public GameObject strengthbutton;
    public GameObject success;
    private UserWeapon uweapon;
    private bool isstrength;
    private int sameitemprice = -1;

    void OnEnable()
    {
        uweapon = null;
        isstrength = false;
        sameitemprice = -1;

        // the gacha table's chances add up to 1
        float random = UnityEngine.Random.Range(0f, 1f);

        string name = CGameSystemManager.Instance.getGachaItem(random);

        int index = -1;
        for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
        {
            if (CPrefabManager.Instance.weapone[i].name.Equals(name))
            {
                index = i;
                break;
            }
        }

        if (index < 0)
        {
            Debug.Log("CUIWeaponGacha: no weapon for the gacha item '" + name + "'");
            return;
        }

        UserWeapon have = null;
        for (int i = 0; i < CPrefabManager.Instance.userweapons.Count; i++)
        {
            if (CPrefabManager.Instance.userweapons[i].itemindex.Equals(name))
            {
                have = CPrefabManager.Instance.userweapons[i];
                break;
            }
        }

        if (have == null)
        {
            uweapon = new UserWeapon(CTransLateSystemManager.Instance.getTransLation(name), name,
                CGameSystemManager.Instance.getWeaponPrice(name), CGameSystemManager.Instance.getWeaponStrength(name),
                0, CGameSystemManager.Instance.getWeaponAttack(name), index);

            CPrefabManager.Instance.userweapons.Add(uweapon);

            if (okbutton != null)
                okbutton.SetActive(true);
        }
        else if (have.strength < have.maxstrength + 3)
        {
            uweapon = have;

            if (strengthbutton != null)
                strengthbutton.SetActive(true);
        }
        else
        {
            uweapon = have;
            isstrength = true;

            sameitemprice = CGameSystemManager.Instance.getWeaponPrice(name);
            CPlayerData.Instance.gold += sameitemprice;
        }

        setData();

        CGameSystemManager.Instance.writePlayerData();

        CGooglePlayController.Instance.AutoSaveToCloud();
    }

    void Update()
    {
        if (sameitemprice < 0 || uweapon == null)
            return;

        CPublicPopup.Instance.transform.parent.gameObject.SetActive(true);
        CPublicPopup.Instance.setTexSameItem(CTransLateSystemManager.Instance.getTransLation(uweapon.itemindex), sameitemprice);
        sameitemprice = -1;
    }

    public void strengthWeapone()
    {
        if (uweapon == null || isstrength)
            return;

        isstrength = true;

        if (success != null)
        {
            GameObject o = (GameObject)Instantiate(success);
            o.transform.position = success.transform.position;
            o.SetActive(true);
        }

        CPlayerData.Instance.addatk = CGameSystemManager.Instance.getGreatGachaStrength(CGameSystemManager.Instance.getWeaponAttack(uweapon.itemindex), uweapon.strength);

        uweapon.atk += CPlayerData.Instance.addatk;
        uweapon.strength++;

        if (CPrefabManager.Instance.default_weapone != null && CPrefabManager.Instance.default_w_idx == uweapon.tableindex)
        {
            Transform area = CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea");
            if (area != null && area.GetComponent<CCheckWeapontoMob>() != null)
                area.GetComponent<CCheckWeapontoMob>().atk = uweapon.atk;
        }

        if (strengthbutton != null)
            strengthbutton.SetActive(false);
        if (okbutton != null)
            okbutton.SetActive(true);

        setData();

        Transform three = transform.FindChild("gachapopup_r");
        if (three != null && three.FindChild("Item/Labels/AddAtk") != null)
            three.FindChild("Item/Labels/AddAtk").GetComponent<TextMesh>().text = "<color=lime>( +" + CPlayerData.Instance.addatk + " ) </color>";

        CGameSystemManager.Instance.writePlayerData();

        CGooglePlayController.Instance.AutoSaveToCloud();
    }

    public void close()
    {
        Transform three = transform.FindChild("gachapopup_r");
        if (three != null)
        {
            if (three.FindChild("Item/Labels/AddAtk") != null)
                three.FindChild("Item/Labels/AddAtk").GetComponent<TextMesh>().text = string.Empty;
            three.gameObject.SetActive(false);
        }

        if (okbutton != null)
            okbutton.SetActive(false);
        if (strengthbutton != null)
            strengthbutton.SetActive(false);

        uweapon = null;
        isstrength = false;
        sameitemprice = -1;

        gameObject.SetActive(false);

        System.GC.Collect();
    }

    void setData()
    {
        Transform three = transform.FindChild("gachapopup_r");
        if (three == null || uweapon == null)
            return;
        three.gameObject.SetActive(true);
        if (three.FindChild("Item") != null && three.FindChild("Item").GetComponent<CUIPopupdatasetting>() != null)
            three.FindChild("Item").GetComponent<CUIPopupdatasetting>().setDataGacha(uweapon);
    }
}
