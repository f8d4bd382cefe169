/*
 * Shows one owned pet's level, attack, HP, grade, icon, skills and reinforce price, and raises its
 * strength for diamonds. setFrame fills the fixed parts once data is set, and Update recomputes
 * the stat labels and the price every frame. popupstrength checks diamonds against the price and
 * opens a confirmation popup that is given this component and "stength". stength raises the level,
 * refreshes the labels and the pet popup, and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIPetData : MonoBehaviour {
	
	public Transform label;
	public Transform strengthprice;
	public Transform sellhprice;
	public Transform _icon;
	public UserPet data;
	public Sprite onStrengthImage;
	
	public Image skill1;
	public Image skill2;
	
	/// <summary>
	/// type is not read by any method here.
	/// </summary>
	int type = 0;
	
	// Use this for initialization
	void Start () {
	
	
	}
	
	// Update is called once per frame
	void Update () {
	// Each stat is base + strength × per-level gain: strength 2, base 10 and gain 3 show "ATK +
	// 16". The level shown is strength + 1.
	label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + "  + (CGameSystemManager.Instance.getPetAtt(data.itemindex) + data.strength * CGameSystemManager.Instance.getPetUpAtt(data.itemindex));
		label.FindChild("DisplayHP").GetComponent<Text>().text = "Hp + "  + (( CGameSystemManager.Instance.getPetHp(data.itemindex) + data.strength * CGameSystemManager.Instance.getPetUpHp(data.itemindex) )).ToString();
		label.FindChild("Name").GetComponent<Text>().text =  CTransLateSystemManager.Instance.getTransLation(data.itemindex) + "Lv " + (data.strength + 1);
		
		
		// The price is 20 + 5 × strength, so strength 0 costs 20 and strength 4 costs 40. From
		// strength 5 the reinforce button is hidden and the "2" marker shown.
		if(data.strength < 5){
			transform.FindChild("Button_Reinforce/DisplayPrice").GetComponent<Text>().text = ((20 + data.strength * 5)).ToString();
		}else{
			transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
			transform.FindChild("2").gameObject.SetActive(true);
		}
	}
	
	public void setFrame(){
		int price = 25;
		
		CPetPrebfSettingData dd = null;
		// The pet's settings are the petlist child whose index equals data.itemindex; if several
		// match, the last is used. A match must exist, because dd is read below.
		for(int i = 0;i <CPrefabManager.Instance.petlist.transform.childCount;i++){
			
			if(CPrefabManager.Instance.petlist.transform.GetChild(i).GetComponent<CPetPrebfSettingData>().index.Equals(data.itemindex)){
				dd = CPrefabManager.Instance.petlist.transform.GetChild(i).GetComponent<CPetPrebfSettingData>();
			}
			
			
			
		}
		
		label.FindChild("Name").GetComponent<Text>().text =  CTransLateSystemManager.Instance.getTransLation(data.itemindex)  + "Lv " + (data.strength + 1);
		label.FindChild("Grade").GetComponent<Text>().text = "x " + dd.grade;
		strengthprice.GetComponent<Text>().text = price.ToString();
		_icon.GetComponent<Image>().sprite = dd._icon;
		
		// Skill icons are only switched on here and are not hidden again, so a reused frame keeps
		// icons that were shown before.
		if(dd.skills.Length > 0){
			skill1.gameObject.SetActive(true);
			skill1.sprite = dd.skills[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
		}
		
		if(dd.skills.Length > 1){
			skill2.gameObject.SetActive(true);
			skill2.sprite = dd.skills[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
		}
	}
	
	public void popupstrength() {
		// This uses the same 20 + 5 × strength formula as Update, so the popup price matches the
		// button.
		int price = 20 + data.strength * 5;	
		 
		string name = transform.FindChild("Labels/Name").GetComponent<Text>().text;
		int test1 = int.Parse(price.ToString());
		


		if(CPlayerData.Instance.dia >= test1){
				CPublicPopup.Instance.setTextDia(this,"stength",name,price.ToString(),CTransLateSystemManager.Instance.getTransLation("popup_0037"));
		}else{

			CPublicPopup.Instance.setTextDia();
		}
	}
	
	public void stength() {

		data.strength++;
		
		label.FindChild("Name").GetComponent<Text>().text =  CTransLateSystemManager.Instance.getTransLation(data.itemindex) + "Lv " + (data.strength + 1);
		
		label.FindChild("DisplayAtk").GetComponent<Text>().text = "ATK + "  + (CGameSystemManager.Instance.getPetAtt(data.itemindex) + data.strength * CGameSystemManager.Instance.getPetUpAtt(data.itemindex));
		label.FindChild("DisplayHP").GetComponent<Text>().text = "Hp + "  + ( CGameSystemManager.Instance.getPetHp(data.itemindex) +  data.strength * CGameSystemManager.Instance.getPetUpHp(data.itemindex) ).ToString();
		
		
		// The reinforce button is hidden once strength reaches the pet's maxstrength.
		if(data.strength >= data.maxstrength){
			transform.FindChild("Button_Reinforce").gameObject.SetActive(false);
			transform.FindChild("2").gameObject.SetActive(true);
		}
			transform.root.GetComponent<CUIController>().setAniPlay2();
		// The updated pet data is passed to the parent CPetFrame's popup so that its view matches
		// this row.
		transform.parent.GetComponent<CPetFrame>().popup.setPetDataUI(data);
		transform.parent.GetComponent<CPetFrame>().popup.setPetDataAdd(data);
		
		
		int cost = 5;
		strengthprice.GetComponent<Text>().text = cost.ToString();
		
		// The raised strength is saved right after the UI is updated.
		CGameSystemManager.Instance.writePlayerData();
	}
	
	
	void OnEnable(){
		if(data == null){
			return;
		}
	}
	

}
