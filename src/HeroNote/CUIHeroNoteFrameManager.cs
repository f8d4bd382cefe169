/*
 * Builds the hero note page when enabled and keeps its tab markers in step with scrolling. Each
 * child is note i+1, with up to seven quest slots filled from getHeroNoteIndexs. Slots whose quest
 * is in finishquests get the default material. When every filled slot is finished, the reward
 * button becomes claimable, or switches to Button01 once the note number is in rewards.
 * checkScroll clamps the parent's scroll offset and toggles TapA and TapB (2), showing or hiding
 * the select marker with the tab it sits on.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Effects;
public class CUIHeroNoteFrameManager : MonoBehaviour
{
    public GameObject typeA;
    public GameObject typeB;
    /// <summary>
    /// Marker placed on a selected icon by CUIHeroNoteIcon and hidden with its tab in checkScroll.
    /// </summary>
    public GameObject select;
    /// <summary>
    /// Its children are named by quest id and supply each slot's sprite.
    /// </summary>
    public GameObject icons;
    /// <summary>
    /// Description text that CUIHeroNoteIcon fills in.
    /// </summary>
    public TextMesh _text;
    /// <summary>
    /// Material that marks a finished quest slot.
    /// </summary>
    public Material _default;
    void OnEnable(){
        GameObject tmp=null;
        for(int i =0;i<transform.childCount;i++){
            tmp = transform.GetChild(i).gameObject;
            // The array must hold at least seven entries, since slots 0 to 6 are read by index.
            string[] str = CGameSystemManager.Instance.getHeroNoteIndexs(i+1);
            int max = 0;
            int excute = 0;
            for(int j =0;j<7;j++){
                //シーンに表示する
                if(str[j].Length>0){
                    max++;
                    tmp.transform.FindChild(j+"/Icon").GetComponent<SpriteRenderer>().sprite = icons.transform.FindChild(str[j]).GetComponent<SpriteRenderer>().sprite;
                    // Tells the claim button which note it claims, as the zero-based index i.
                    tmp.transform.FindChild("Button02/GButton02/Button").GetComponent<CUIHeroNoteGetReward>().i = i;
                    // Each match in finishquests adds one to excute.
                    for (int k = 0; k < CPlayerData.Instance.finishquests.Count;k++){
                        if(CPlayerData.Instance.finishquests[k].Equals(str[j])){
                            tmp.transform.FindChild(j + "/Icon").GetComponent<SpriteRenderer>().material = _default;
                            excute++;
                        }
                    }
                    tmp.transform.FindChild(j.ToString()).GetComponent<CUIHeroNoteIcon>().idx = str[j];
                }else{
                    tmp.transform.FindChild(j.ToString()).gameObject.SetActive(false);
                }
            }
            // Grey is the default; a completed note rewrites the label in white below.
            tmp.transform.FindChild("Button02/Label/Reward").GetComponent<Text>().text = "<color=grey>"+ CTransLateSystemManager.Instance.getTransLation("Note_0001")+"</color>";
            // Example: three filled slots, all finished, gives 3 == 3. A note with no filled slots
            // has 0 == 0 and counts as complete.
            if(max==excute){
                tmp.transform.FindChild("Button02/GButton01").gameObject.SetActive(false);
                tmp.transform.FindChild("Button02/GButton02").gameObject.SetActive(true);
                tmp.transform.FindChild("Button02/Label/Reward").GetComponent<Text>().text = "<color=white>" + CTransLateSystemManager.Instance.getTransLation("Note_0001"  )+ "</color>";
                // Once the note number is in rewards, the claim button is replaced by Button01.
                for (int k = 0; k < CPlayerData.Instance.rewards.Count; k++){
                    if(CPlayerData.Instance.rewards[k]==i+1){
                        tmp.transform.FindChild("Button02").gameObject.SetActive(false);
                        tmp.transform.FindChild("Button01").gameObject.SetActive(true);
                    }
                }
            }
            // For any type other than 1, the reward value is shown as is. For type 1 it is a
            // weapon prefab name.
            if(CGameSystemManager.Instance.getHeroNoteRewardTye(i+1)!=1){
                tmp.transform.FindChild("Button02/Label/Value").GetComponent<TextMesh>().text = CGameSystemManager.Instance.getHeroNoteRewardValue(i+1);
            }else{
                string str_it = string.Empty;
                for(int j = 0; j <CPrefabManager.Instance.weapone.Count;j++){
                    if(CPrefabManager.Instance.weapone[j].name.Equals(CGameSystemManager.Instance.getHeroNoteRewardValue(i+1))){
                        str_it = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.weapone[j].GetComponent<CPrebfSettingData>().index);
                    }
                }
                // Keeps the text before the first " (", so "Sword (Rare)" shows as "Sword". If no
                // prefab matched, str_it stays empty and the label is blank.
                string[] str_itz = str_it.Split(new string[] { " (" }, StringSplitOptions.None);
                tmp.transform.FindChild("Button02/Label/Value").GetComponent<TextMesh>().text = str_itz[0];
                tmp.transform.FindChild("Button02/Reward/Coin/0").gameObject.SetActive(false);
                tmp.transform.FindChild("Button02/Reward/Coin/1").gameObject.SetActive(true);
            }
        }
    }
    public void checkScroll(){
        RectTransform tmp = transform.parent.GetComponent<RectTransform>();
        // anchoredPosition is a Vector2, so these assignments also reset x to 0 while clamping y
        // to 0–200.
        if (tmp.anchoredPosition.y < 0){
            tmp.anchoredPosition =Vector3.zero;
        }else if(tmp.anchoredPosition.y > 200){
            tmp.anchoredPosition =Vector3.up*200f;
        }
        // Below 100 the tab is shown and above 110 it is hidden. Between them, nothing changes, so
        // the tab does not flicker near one threshold.
        if(tmp.anchoredPosition.y<100f&&!transform.FindChild("TapA").gameObject.activeInHierarchy){
            transform.FindChild("TapA").gameObject.SetActive(true);
            // The marker is only toggled if it lies within 1.6 units vertically of this tab,
            // meaning it sits on it.
            if(Mathf.Abs(select.transform.position.y - transform.FindChild("TapA").position.y)<=1.6f){
                select.SetActive(true);
            }
        }else if(tmp.anchoredPosition.y>110f&&transform.FindChild("TapA").gameObject.activeInHierarchy){
            transform.FindChild("TapA").gameObject.SetActive(false);
            if(Mathf.Abs(select.transform.position.y - transform.FindChild("TapA").position.y)<=1.6f){
                select.SetActive(false);
            }
        }if(tmp.anchoredPosition.y<100f&& transform.FindChild("TapB (2)").gameObject.activeInHierarchy){
            transform.FindChild("TapB (2)").gameObject.SetActive(false);
            if (Mathf.Abs(select.transform.position.y - transform.FindChild("TapB (2)").position.y)<=1.6f){
                select.SetActive(false);
            }
        }else if(tmp.anchoredPosition.y>110&&!transform.FindChild("TapB (2)").gameObject.activeInHierarchy){
            transform.FindChild("TapB (2)").gameObject.SetActive(true);
            if(Mathf.Abs(select.transform.position.y - transform.FindChild("TapB (2)").position.y)<=1.6f){
                select.SetActive(true);
            }
        }
    }
}
