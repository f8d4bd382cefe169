/*
 * Claims the reward for note i+1, with i set by CUIHeroNoteFrameManager. Indexes 0 to 5 each
 * unlock one Google Play achievement first. Reward type 0 adds the parsed value to gold. Any other
 * type grants a new UserWeapon built from the weapon prefab whose name equals the reward value.
 * Each grant appends the note number to rewards and writes player data.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Effects;

public class CUIHeroNoteGetReward : MonoBehaviour {
    /// <summary>
    /// Zero-based note index. i+1 is the number the reward tables use and the one stored in
    /// rewards.
    /// </summary>
    public int i = 0;
    public void select()
    {
        if(i==0){
            CGooglePlayController.Instance.unLockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_1");
        }else if (i==1)
        {
            CGooglePlayController.Instance.unLockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_2");
        }else if (i==2){
            CGooglePlayController.Instance.unLockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_3");
        }else if (i==3){
            CGooglePlayController.Instance.unLockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_4");
        }else if (i==4){
            CGooglePlayController.Instance.unLockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_5");
        }else if (i==5){
            CGooglePlayController.Instance.unLockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_6");
        }

        // A non-numeric value throws in int.Parse, after the achievement call but before anything
        // is saved.
        if (CGameSystemManager.Instance.getHeroNoteRewardTye(i+1) == 0){
            CPlayerData.Instance.gold += int.Parse(CGameSystemManager.Instance.getHeroNoteRewardValue(i+1));
            CPlayerData.Instance.rewards.Add(i + 1);
            CGameSystemManager.Instance.writePlayerData();
        }else {
            // If no prefab name matches, nothing is granted or recorded. Each matching prefab
            // grants and records once.
            for (int j = 0; j < CPrefabManager.Instance.weapone.Count; j++){
                if(CPrefabManager.Instance.weapone[j].name.Equals(CGameSystemManager.Instance.getHeroNoteRewardValue(i+1))){
                    string _name = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[j].GetComponent<CPrebfSettingData>().index);
                    int _price = int.Parse(CPrefabManager.Instance.weapone[j].GetComponent<CPrebfSettingData>().price);
                    int _maxSt = CPrefabManager.Instance.weapone[j].GetComponent<CPrebfSettingData>().maxStrength;
                    // Base attack comes from the prefab's WeaponArea child.
                    int _atk = CPrefabManager.Instance.weapone[j].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
                    UserWeapon tmp = new UserWeapon(_name, CGameSystemManager.Instance.getHeroNoteRewardValue(i + 1), _price, _maxSt, 0, _atk, j);
                    CPrefabManager.Instance.userweapons.Add(tmp);
                    CPlayerData.Instance.rewards.Add(i + 1);
                    CGameSystemManager.Instance.writePlayerData();
                }
            }
        }
    }
}
