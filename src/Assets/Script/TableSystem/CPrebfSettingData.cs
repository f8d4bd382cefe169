/*
 * Fills a weapon prefab's shop and combat data in Start, using the GameObject's name as the key
 * for its price, diamond price, strength, grade, attack and translated name.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CPrebfSettingData : MonoBehaviour
{

    public string price;
    public int diaprice;
    public string index;
    public Sprite _icon;

    public string itemname = "이름 없음";
    public int maxStrength = 1;
    public int grade = 1;

    // Use this for initialization
    private void Start()
    {
        index = gameObject.name;
        price = CGameSystemManager.Instance.getWeaponPrice(index).ToString();
        diaprice = CGameSystemManager.Instance.getWeaponDiaPrice(index);
        maxStrength = CGameSystemManager.Instance.getWeaponStrength(index);
        grade = CGameSystemManager.Instance.getWeaponGrade(index);
        // Needs a child named WeaponArea that has a CCheckWeapontoMob component, or this line
        // throws and the name lookup below never runs.
        transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = CGameSystemManager.Instance.getWeaponAttack(index);
        itemname = CTransLateSystemManager.Instance.getTransLation(index);
    }
}
