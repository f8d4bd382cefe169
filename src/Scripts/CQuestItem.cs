/*
 * Sets up the current scene's quest pickup and completes it when the player's trigger touches it.
 * Start takes the quest value from the QuestFile row whose Scene matches the part of the level
 * name before the first underscore. It then shows the icon child with that name and hides the
 * pickup if the quest is already finished. Touching records the quest as finished once, marks play
 * as ongoing and plays the HUD completion animation.
 */
using UnityEngine;

public class CQuestItem : MonoBehaviour {
	public GameObject icons;
	public SpriteRenderer sprite;
	public string index;
	// Use this for initialization
	void Start () {
		string[] names = Application.loadedLevelName.Split (new char[]{'_'});
		
		for(int i = 0; i < CGameSystemManager.Instance.QuestFile.Table.Rows.Length; i++)
		{
			// If several rows match, the last one wins; if none match, index keeps its inspector
			// value.
			if(CGameSystemManager.Instance.QuestFile.Table.Rows[i].Scene.Equals(names[0]))
				index = CGameSystemManager.Instance.QuestFile.Table.Rows[i].Value;
		}
		Sprite s = null;
		for (int i = 0; i < icons.transform.childCount; i++) {
			if(icons.transform.GetChild(i).name.Equals(index))
			{
				s = icons.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite;
			}
		}
		sprite.sprite = s;

		CPlayerData.Instance.questIndex = index;
		// The pickup is hidden for a quest that is already finished; when isonplay is set,
		// questIndex is cleared as well.
		for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++) {
			if(CPlayerData.Instance.finishquests[i].Equals(index))
			{
				if(CPlayerData.Instance.isonplay)
					CPlayerData.Instance.questIndex = string.Empty;
				gameObject.SetActive(false);
			}
		}
	}
	void OnTriggerStay(Collider collider)
	{
		if (collider.tag.Equals ("PlayerTrigger")) {
				// A zero entry is appended to timerecord each time a new quest is added to
				// finishquests.
				bool isExist = false;
				for(int i = 0 ; i < CPlayerData.Instance.finishquests.Count; i++)
			  	{
					if(CPlayerData.Instance.finishquests[i].Equals(index))
					isExist = true;
				}
				if(!isExist)
				{
					CPlayerData.Instance.finishquests.Add(index);
					CPlayerData.Instance.timerecord.Add (0);
				}
				CPlayerData.Instance.prevquest = index;
				CPlayerData.Instance.questIndex="";
				GameObject.Find("UICamera/HUD/Canvas2/Resource_tap/Complete").GetComponent<Animation>().Play();
				CPlayerData.Instance.isonplay = true;
				Destroy(gameObject);
				
				System.GC.Collect();

		}
	}
}
