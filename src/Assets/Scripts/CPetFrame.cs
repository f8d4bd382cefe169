/*
 * Keeps a vertical list of pet frames in step with the user's pet list and marks the equipped pet.
 * Each frame, Update instantiates a frame for any pet beyond the current child count and binds it
 * to that pet, pairing child i with pet i. It then relabels every frame's equip button, gives the
 * equipped frame a red label and moves the select marker onto it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class CPetFrame : MonoBehaviour {
	public GameObject prefb;
	public  Transform select;
	private List<GameObject> frames = new List<GameObject>();
	public CUIPopupdatasetting popup;
	/// <summary>
	/// Child position of the frame whose pet matches the default pet; it stays 0 until a match is
	/// found.
	/// </summary>
	public int equipmentidx;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(CPrefabManager.Instance.userpets.Count>transform.childCount)
		{

			for(int i = transform.childCount;i<CPrefabManager.Instance.userpets.Count;i++)
			{

				GameObject tmp = (GameObject)Instantiate(prefb);
				tmp.transform.parent = transform;
				// The frame is parented first, so childCount already counts it: the first frame
				// sits at y = -154, the second at -154 - 218 = -372.
				tmp.transform.localPosition = new Vector3 (-163, -154 - (transform.childCount - 1) * 218, 0);
				tmp.transform.localScale = new Vector3 (107.2738f, 147.7245f, 0);

				transform.GetChild (i).GetComponent<CUIPetData> ().data = CPrefabManager.Instance.userpets [i];
				transform.GetChild (i).GetComponent<CUIPetData> ().setFrame ();
				// Compares the pet's itemindex with the index on the default pet's settings
				// component to find the equipped frame.
				if(CPrefabManager.Instance.userpets[i].itemindex.Equals(CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index))
				{
					equipmentidx = i;
				}
				frames.Add(tmp);
			}

		}
		for(int i=0;i<transform.childCount;i++)
		{
			transform.GetChild(i).FindChild("Button_Reinforce").gameObject.SetActive(true);
		}
		// Every frame gets the plain ui_0015 label on each update, then the equipped frame's label
		// is overwritten with ui_0016 in red.
		for(int i =0;i <transform.childCount;i++)
		{
			transform.GetChild(i).FindChild("02_Button_OFF/Label/Equipment").GetComponent<Text>().text=
				CTransLateSystemManager.Instance.getTransLation("ui_0015");
		}
		transform.GetChild(equipmentidx).FindChild("02_Button_OFF/Label/Equipment").GetComponent<Text>().text="<color=red> "+
			CTransLateSystemManager.Instance.getTransLation("ui_0016") + " </color>";

		// The select marker follows the equipped frame's world position.
		select.position = transform.GetChild(equipmentidx).position;


	}


	public void popupdelete(GameObject g)
	{
	}
}
