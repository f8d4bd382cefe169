/*
 * Draws one weapon from the gacha table each time the screen is enabled and decides what the
 * player gets: a new weapon added to the owned list, an offer to strengthen one already owned, or,
 * once that weapon has reached its strength cap, its price back as gold. OnEnable sets uweapon,
 * isstrength and sameitemprice. Update shows the duplicate popup from sameitemprice,
 * strengthWeapone uses up the strengthen offer, and close clears all three and hides the screen.
 * Every outcome saves the player data and then the cloud save.
 */
using UnityEngine;

// The weapon gacha screen: the weapon twin of CUIPetGacha.
public class CUIWeaponGacha : MonoBehaviour {

    public GameObject okbutton;
    public GameObject strengthbutton;
    public GameObject success;
    private UserWeapon uweapon;
    private bool isstrength;
    /// <summary>
    /// -1 means no duplicate popup is pending. Any other value is the gold refunded, which Update
    /// shows once and then resets.
    /// </summary>
    private int sameitemprice = -1;

    void OnEnable()
    {
        uweapon = null;
        isstrength = false;
        sameitemprice = -1;

        // the gacha table's chances add up to 1
        float random = UnityEngine.Random.Range(0f, 1f);

        string name = CGameSystemManager.Instance.getGachaItem(random);

        // Stays -1 when no weapon prefab has the drawn item's name. It is passed to the new
        // UserWeapon as its index.
        int index = -1;
        for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
        {
            if (CPrefabManager.Instance.weapone[i].name.Equals(name))
            {
                index = i;
                break;
            }
        }

        UserWeapon have = null;
        // Owned weapons are matched by itemindex against the drawn name, and the first match wins.
        for (int i = 0; i < CPrefabManager.Instance.userweapons.Count; i++)
        {
            if (CPrefabManager.Instance.userweapons[i].itemindex.Equals(name))
            {
                have = CPrefabManager.Instance.userweapons[i];
                break;
            }
        }

        // There are three cases: not owned, owned below maxstrength + 3, or owned at or above it.
        // With maxstrength 2, a weapon at strength 4 can still be strengthened, while at strength
        // 5 its price is refunded.
        if (have == null)
        {
            uweapon = new UserWeapon(CTransLateSystemManager.Instance.getTransLation(name), name,
                CGameSystemManager.Instance.getWeaponPrice(name), CGameSystemManager.Instance.getWeaponStrength(name),
                0, CGameSystemManager.Instance.getWeaponAttack(name), index);

            CPrefabManager.Instance.userweapons.Add(uweapon);

            okbutton.SetActive(true);
        }
        else if (have.strength < have.maxstrength + 3)
        {
            uweapon = have;

            strengthbutton.SetActive(true);
        }
        else
        {
            uweapon = have;
            // Set so that strengthWeapone does nothing for this duplicate, which gets no
            // strengthen offer.
            isstrength = true;

            sameitemprice = CGameSystemManager.Instance.getWeaponPrice(name);
            CPlayerData.Instance.gold += sameitemprice;
        }

        setData();

        // The new weapon or the refunded gold is saved before the player can act on the screen.
        CGameSystemManager.Instance.writePlayerData();

        CGooglePlayController.Instance.AutoSaveToCloud();
    }

    void Update()
    {
        if (sameitemprice < 0)
            return;

        CPublicPopup.Instance.transform.parent.gameObject.SetActive(true);
        CPublicPopup.Instance.setTexSameItem(CTransLateSystemManager.Instance.getTransLation(uweapon.itemindex), sameitemprice);
        sameitemprice = -1;
    }

    public void strengthWeapone()
    {
        // isstrength blocks a second tap, and blocks the refund case, from strengthening the
        // weapon twice.
        if (isstrength)
            return;

        isstrength = true;

        GameObject o = (GameObject)Instantiate(success);
        o.transform.position = success.transform.position;
        o.SetActive(true);

        // The bonus comes from the weapon's base attack in the table and its strength before this
        // step's increment. It is kept in addatk for the label set below.
        CPlayerData.Instance.addatk = CGameSystemManager.Instance.getGreatGachaStrength(CGameSystemManager.Instance.getWeaponAttack(uweapon.itemindex), uweapon.strength);

        uweapon.atk += CPlayerData.Instance.addatk;
        uweapon.strength++;

        // Only when the strengthened weapon is the equipped one does the live weapon's hit
        // component get the new attack.
        if (CPrefabManager.Instance.default_w_idx == uweapon.tableindex)
        {
            CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = uweapon.atk;
        }

        strengthbutton.SetActive(false);
        okbutton.SetActive(true);

        setData();

        transform.FindChild("gachapopup_r/Item/Labels/AddAtk").GetComponent<TextMesh>().text = "<color=lime>( +" + CPlayerData.Instance.addatk + " ) </color>";

        CGameSystemManager.Instance.writePlayerData();

        CGooglePlayController.Instance.AutoSaveToCloud();
    }

    public void close()
    {
        // Clears the bonus label so the next draw does not show an old value.
        Transform three = transform.FindChild("gachapopup_r");
        three.FindChild("Item/Labels/AddAtk").GetComponent<TextMesh>().text = string.Empty;
        three.gameObject.SetActive(false);

        okbutton.SetActive(false);
        strengthbutton.SetActive(false);

        uweapon = null;
        isstrength = false;
        sameitemprice = -1;

        gameObject.SetActive(false);

        System.GC.Collect();
    }

    void setData()
    {
        transform.FindChild("gachapopup_r").gameObject.SetActive(true);
        transform.FindChild("gachapopup_r/Item").GetComponent<CUIPopupdatasetting>().setDataGacha(uweapon);
    }
}
