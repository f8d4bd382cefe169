/*
 * Runs a pet gacha popup: each time the object is enabled it rolls 0–99, asks CGameSystemManager
 * which pet that roll gives, and shows a flying clone of that pet under body. A pet whose
 * itemindex is not yet in the shared CPrefabManager list is added there and to the town, and the
 * OK button appears. A pet already owned shows the strengthen button instead. strength() and
 * setData() read the upet field set in OnEnable, and close() hides the object so the next enable
 * rolls again.
 */
using UnityEngine;

public class CUIPetGacha : MonoBehaviour {

    public GameObject petbody;
    public Transform body;
    public GameObject okbutton;
    public GameObject strengthbutton;
    public GameObject success;
    public CTownPetDirection townpet;
    private UserPet upet;
    
    private void Update()
    {
                       
    }

    void OnEnable()
    {
        // The integer overload excludes the upper bound, so the roll is 0 to 99.
        int random = UnityEngine.Random.Range(0, 100);

        string name = CGameSystemManager.Instance.getPetGachaItem(random);

        // The rolled name must match a direct child of petbody, which is cloned here.
        GameObject obj = (GameObject)Instantiate(petbody.transform.FindChild(name).gameObject);

        CSortLayerOder[] su = obj.transform.GetComponentsInChildren<CSortLayerOder>();

        for (int i = 0; i < su.Length; i++)
        {
            // Every CSortLayerOder in the clone is shifted by 40, for example 3 becomes 43.
            su[i].oderlayer += 40;
        }
        obj.transform.parent = body;
        obj.transform.localPosition = new Vector3(-97, -142, -224);
        obj.transform.localScale = new Vector3(5, 5, 5);

        // Pets with type above 0 get a different position and scale 100 instead of 5.
        if(obj.GetComponent<CPetFollowplayer>().type > 0)
        {
            obj.transform.localPosition = new Vector3(-143, -51, -224);
            obj.transform.localScale = new Vector3(100, 100, 100);
        }


        obj.SetActive(true);

        obj.GetComponent<Animation>().Play("fly");


        bool isgacha = false;
        // upet is built before the ownership check, with strength 0, so it is set in both
        // branches.
        upet = new UserPet(CTransLateSystemManager.Instance.getTransLation(name), name, CGameSystemManager.Instance.getPetMaxStrength(name), 0);

        // The loop has no break, so the flag ends true if any entry matches.
        for (int i = 0; i < CPrefabManager.Instance.userpets.Count; i++)
        {
            if(CPrefabManager.Instance.userpets[i].itemindex.Equals(name))
            {
                isgacha = true;
            }
        }

        if (!isgacha)
        {
            CPrefabManager.Instance.userpets.Add(upet);
            townpet.addPet(upet);

            okbutton.SetActive(true);
            // default_pet is set to the template child under petbody, not to the clone.
            CPrefabManager.Instance.default_pet = petbody.transform.FindChild(name).gameObject;
        }
        else
        {
            strengthbutton.SetActive(true);
        }


        

		// Saving runs whether or not a new pet was added.
		CGameSystemManager.Instance.writePlayerData();

		CGooglePlayController.Instance.AutoSaveToCloud();
    }

    public void strength()
    {
        GameObject o = (GameObject)Instantiate(success);
        o.SetActive(true);

        for (int i = 0; i < CPrefabManager.Instance.userpets.Count;i++ )
        {
            // Only the first owned entry with the same itemindex is raised, because of the break
            // below.
            if (CPrefabManager.Instance.userpets[i].itemindex.Equals(upet.itemindex))
            {
                Transform tr = transform.FindChild("gachapopup_r/Item/Labels");
                CPrefabManager.Instance.userpets[i].strength += 1;
                // addatk is replaced with the per-level attack, not added to.
                CPlayerData.Instance.addatk = CGameSystemManager.Instance.getPetUpAtt(upet.itemindex);

                // Shown attack is base plus strength times per-level gain, for example 10 + 3 × 2
                // = 16.
                tr.FindChild("DisplayAtk").GetComponent<TextMesh>().text = "ATK + " + (CGameSystemManager.Instance.getPetAtt(upet.itemindex) + (CPrefabManager.Instance.userpets[i].strength * CGameSystemManager.Instance.getPetUpAtt(upet.itemindex)));

                tr.FindChild("DisplayHp").GetComponent<TextMesh>().text = "Hp + " + (CGameSystemManager.Instance.getPetHp(upet.itemindex) + (CPrefabManager.Instance.userpets[i].strength * CGameSystemManager.Instance.getPetUpHp(upet.itemindex)));

                Transform three = transform.FindChild("gachapopup_r");
                three.gameObject.SetActive(true);

                three.FindChild("Item").GetComponent<CUIPopupdatasetting>().setPetData(CPrefabManager.Instance.userpets[i]);
                three.FindChild("Item/Labels/AddAtk").GetComponent<TextMesh>().text = "<color=lime>( +" + CGameSystemManager.Instance.getPetUpAtt(upet.itemindex) + " ) </color>";
                three.FindChild("Item/Labels/AddHP").GetComponent<TextMesh>().text = "<color=lime>( +" + CGameSystemManager.Instance.getPetUpHp(upet.itemindex) + " ) </color>";
                // The shown level is strength + 1, so strength 0 reads as Lv 1.
                tr.FindChild("Name").GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation(CPrefabManager.Instance.userpets[i].itemindex) + "Lv " + (CPrefabManager.Instance.userpets[i].strength + 1);
                transform.FindChild("gachapopup_r/Item/OKButton").gameObject.SetActive(true);

                break;
            }
        }    
    }
    public void close()
    {

        // Destroy takes effect at the end of the frame, so childCount and the indices stay the
        // same during this loop.
        for (int i = 0; i < body.childCount; i++)
        {
            Destroy(body.GetChild(i).gameObject);
        }

        body.gameObject.SetActive(false);

        gameObject.SetActive(false);

        Transform three = transform.FindChild("gachapopup_r");
        three.FindChild("Item/Labels/AddAtk").GetComponent<TextMesh>().text = string.Empty;
        three.FindChild("Item/Labels/AddHP").GetComponent<TextMesh>().text = string.Empty;

        System.GC.Collect();
    }

    public void setData()
    {
        body.gameObject.SetActive(true);
        transform.FindChild("gachapopup_r").gameObject.SetActive(true);
        // This shows upet itself; for an owned pet that is the new copy with strength 0, not the
        // stored entry.
        transform.FindChild("gachapopup_r/Item").GetComponent<CUIPopupdatasetting>().setPetData(upet);
    }

}
