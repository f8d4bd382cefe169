/*
 * Each frame, adds one copy of prefb for every owned weapon not yet listed, stacked 218 units
 * apart downward, and records which entry is the default weapon. It then relabels every entry's
 * equipment text, marks the equipped one in red and moves the select marker onto it.
 */
using UnityEngine;
using UnityEngine.UI;
public class CWeaponFrame : MonoBehaviour {
	public GameObject prefb;
	public  Transform select;
	public int type;
	public int equipmentidx;
	// Update is called once per frame
	void Update () {
		if(CPrefabManager.Instance.userweapons.Count>transform.childCount)
		{

			for(int i = transform.childCount;i<CPrefabManager.Instance.userweapons.Count;i++)
			{

				GameObject tmp = (GameObject)Instantiate(prefb);
				tmp.transform.parent = transform;
				// childCount already includes the new copy, so the third copy sits at y = -154 - 2
				// * 218 = -590.
				tmp.transform.localPosition = new Vector3 (-163, -154 - (transform.childCount - 1) * 218, 0);
				tmp.transform.localScale = new Vector3 (107.2738f, 147.7245f, 0);

				transform.GetChild (i).GetComponent<CUIWeaponData> ().setFrame (CPrefabManager.Instance.userweapons [i]);
				// An entry is equipped when its itemindex equals the default weapon object's name.
				if(CPrefabManager.Instance.userweapons[i].itemindex.Equals(CPrefabManager.Instance.default_weapone.name))
				{
					equipmentidx = i;
				}
			}

		}
		for(int i =0;i <transform.childCount;i++)
		{
			transform.GetChild(i).FindChild("02_Button_OFF/Label/Equipment").GetComponent<Text>().text=
				CTransLateSystemManager.Instance.getTransLation("ui_0015");
		}
		transform.GetChild(equipmentidx).FindChild("02_Button_OFF/Label/Equipment").GetComponent<Text>().text="<color=red> "+
			CTransLateSystemManager.Instance.getTransLation("ui_0016") + " </color>";

		select.position = transform.GetChild(equipmentidx).position;


	}
}
