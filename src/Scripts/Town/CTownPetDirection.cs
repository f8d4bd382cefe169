/*
 * Registers itself as the town's pet holder and places a copy of each owned pet's prefab under
 * itself, playing idle. Each copy is named by its itemindex, so a pet already shown is not added
 * twice.
 */
using UnityEngine;

public class CTownPetDirection : MonoBehaviour {

	void Start()
	{
		CGameSystemManager.Instance.townpet = this;

		for(int i = 0;i < CPrefabManager.Instance.userpets.Count;i++)
		{
			addPet(CPrefabManager.Instance.userpets[i]);
		}
	}

	public void addPet(UserPet pet)
	{
		if(transform.FindChild(pet.itemindex) != null)
		{
			return;
		}

		// A pet whose itemindex matches no prefab in petlist is skipped silently.
		for(int i = 0;i <CPrefabManager.Instance.petlist.transform.childCount;i++)
		{
			if(CPrefabManager.Instance.petlist.transform.GetChild(i).GetComponent<CPetPrebfSettingData>().index.Equals(pet.itemindex))
			{
				GameObject obj = (GameObject)Instantiate(CPrefabManager.Instance.petlist.transform.GetChild(i).gameObject);
				obj.name = pet.itemindex;
				obj.transform.parent = transform;
				obj.transform.localPosition = Vector3.zero;
				obj.SetActive(true);
				obj.GetComponent<Animation>().Play("idle");
				return;
			}
		}
	}
}
