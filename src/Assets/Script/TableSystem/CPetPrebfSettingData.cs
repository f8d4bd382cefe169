/*
 * Fills a pet prefab's display fields in Start, using the GameObject's name as the key for its
 * health, grade and translated name from the game and translation managers; ExecuteInEditMode
 * makes this run in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CPetPrebfSettingData : MonoBehaviour {

    public string price;
    public string index;
    public Sprite _icon;

    public string itemname = "이름 없음";
    public int maxStrength = 1;
    public int grade = 1;
    public string[] skillstrings;
    public CPlayerSkillBullet[] skills;

    // Use this for initialization
    private void Start()
    {
        index = gameObject.name;
        maxStrength = CGameSystemManager.Instance.getPetHp(index);
        grade = CGameSystemManager.Instance.getPetGrade(index);
        itemname = CTransLateSystemManager.Instance.getTransLation(index);
    }
}
