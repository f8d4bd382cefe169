using UnityEngine;
public class CUIShopSetting : MonoBehaviour {

    // Use this for initialization
    void Start () {

        string[] weaponIndex = CGameSystemManager.Instance.getShopIndex();

	    for(int i = 0; i < 3; i++)
        {
            this.transform.FindChild("Shop_Buy_Frame" + (i + 1)).GetComponent<CUIShopFrame>().index = weaponIndex[i];
            this.transform.FindChild("Shop_Buy_Frame" + (i+1)).GetComponent<CUIShopFrame>().setting();
        }



    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
