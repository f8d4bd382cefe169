/*
 * Scene exit trigger: on player contact it loads scenename directly, kills an assigned boss, or,
 * when scenename has a different stage prefix, saves progress and opens a result popup. Start
 * picks the mode and the popup. The trigger stores the current scene, the exit position and the
 * camera height in CPlayerData, so a "Prev" exit can come back here. next() and setclear() are
 * public entry points that repeat the popup and clear bookkeeping without a contact.
 * CPlayerData.Instance, CGameSystemManager.Instance and the UICamera hierarchy must exist before
 * any of this runs.
 */
using UnityEngine;

public class CNextScene : MonoBehaviour
{
    /// <summary>
    /// Target scene; the value "Prev" is replaced in Update by CPlayerData.prevscene.
    /// </summary>
    public string scenename;

    /// <summary>
    /// True when the target's prefix before '_' differs from the current scene's, which sends
    /// contact to the result popup instead of an immediate load.
    /// </summary>
    private bool isonpopup = false;

    /// <summary>
    /// Popup cached once: "Result" while the scene's quest is not finished, "Result_T" once it is.
    /// </summary>
    GameObject result = null;

    /// <summary>
    /// When set, contact calls setDead on its CBossFirst and nothing else happens.
    /// </summary>
    public GameObject boos;

    /// <summary>
    /// Training exits load scenename at once and skip all saving and bookkeeping.
    /// </summary>
    public bool istraining = false;

    /// <summary>
    /// Mission exits post to the competitive board and skip the per-stage leaderboard.
    /// </summary>
    public bool isMission = false;

    void Start () {
		// Only the part before the first '_' is compared, so "Chapter1Stage 2_a" and
		// "Chapter1Stage 2_b" count as the same stage.
		string[] splitedString = scenename.Split ('_');
		string[] currentscene = Application.loadedLevelName.Split ('_');
		// A "Prev" exit leaves isonpopup false, so it always loads directly, and isre keeps the
		// trigger from overwriting the stored return point.
		if (scenename.Equals ("Prev")) {
			CPlayerData.Instance.isre = true;
			return;
		}
        if ( !splitedString[0].Equals(currentscene[0]) )
        {
            isonpopup = true;
            string stringb = string.Empty;
            // The last row whose Scene matches wins; stringb stays empty when no row matches.
            for (int i = 0; i < CGameSystemManager.Instance.QuestFile.Table.Rows.Length; i++)
            {
                if (CGameSystemManager.Instance.QuestFile.Table.Rows[i].Scene.Equals(currentscene[0]))
                {
                    stringb = CGameSystemManager.Instance.QuestFile.Table.Rows[i].Value;
                    
                }
            }
            bool isfinish = false;
            for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
            {
                // In Start the quest counts as finished only while prevquest is empty.
                if (CPlayerData.Instance.finishquests[i].Equals(stringb) && CPlayerData.Instance.prevquest.Length < 1)
                {
                    isfinish = true;
                }
            }
            if (result == null)
            {
                if (!isfinish)
                {
                    result = GameObject.Find("UICamera/PopUpUI/Result");
                }
                else
                {
                    result = GameObject.Find("UICamera/PopUpUI/Result_T");
                }
            }
        }
        // Ordinary exits clear isre so that contact records this scene as the return point.
        CPlayerData.Instance.isre = false;
	}
	
	// Update is called once per frame
	void Update () {
		// The substitution happens on the first frame, after Start has already fixed the mode
		// using the literal "Prev".
		if (scenename.Equals ("Prev")) {
			scenename = CPlayerData.Instance.prevscene;
			CPlayerData.Instance.isre = true;
			return;
		}
	}

	void OnTriggerEnter(Collider collider){
        
        if (collider.tag.Equals("Player"))
        {
            // Keeps the player data object alive through the scene change.
            DontDestroyOnLoad(CPlayerData.Instance);
			if(istraining){
				Application.LoadLevel(scenename);
				this.gameObject.SetActive(false);
				return;
			}
            if (boos != null)
            {
                boos.GetComponent<CBossFirst>().setDead();
                this.gameObject.SetActive(false);
                return;
            }

			if(!isonpopup){
	            // nextlevelprogress is shared, so once a load has started, further contacts (Stay
	            // repeats every frame) do not start another.
	            if (CPlayerData.Instance.nextlevelprogress == null)
	            {
	                CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync(scenename);
	                CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
					// Shows the loading screen and pauses play. Activation is switched back on
					// right away, so the new scene takes over as soon as loading finishes.
					GameObject.Find ("UICamera").transform.FindChild ("NextSeneLoading").gameObject.SetActive (true);
					CPlayerData.Instance.ispause = true;
					CPrefabManager.Instance.isSetting = false;
	                CPlayerData.Instance.nextlevelprogress.allowSceneActivation = true;
	                

	                
	            }
			}
			else
			{
				// Popup path: the target is stored in CGameSystemManager.nextscene and the game is
				// paused.
				CGameSystemManager.Instance.nextscene = scenename;
				CPlayerData.Instance.ispause = true;
				string[] split = scenename.Split('_');
				// For "Chapter2Stage 3_x", split[0] is "Chapter2Stage 3", tmp is {"Chapter2", "3"}
				// and chapter is {"", "2"}. The prefix therefore needs both "Chapter" and "Stage "
				// or the parse below fails.
				string[] tmp = split[0].Split(new string[] { "Stage " }, System.StringSplitOptions.None);
				string[] chapter = tmp[0].Split(new string[] { "Chapter" }, System.StringSplitOptions.None);
				string stringb = string.Empty;
				for (int i = 0; i < CGameSystemManager.Instance.QuestFile.Table.Rows.Length; i++)
				{
					if (CGameSystemManager.Instance.QuestFile.Table.Rows[i].Scene.Equals(split[0]))
					{
						stringb = CGameSystemManager.Instance.QuestFile.Table.Rows[i].Value;

					}
				}
				bool isfinish = false;
				for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
				{
					if (CPlayerData.Instance.finishquests[i].Equals(stringb))
					{
						isfinish = true;
					}
				}
				
				if (result == null)
				{
					if (!isfinish)
					{
						result = GameObject.Find("UICamera/PopUpUI/Result");
					}
					else
					{
						result = GameObject.Find("UICamera/PopUpUI/Result_T");
					}
				}
				// With that example, clearchapter 0 and clearstage 1 give 0 < 1 and 1 < 2, so
				// clearstage becomes 2. It is raised only while clearchapter is below the chapter
				// number minus one.
				if(CPlayerData.Instance.clearchapter < int.Parse(chapter[1]) -1 &&
					CPlayerData.Instance.clearstage < int.Parse(tmp[1])-1){
					CPlayerData.Instance.clearstage = int.Parse(tmp[1])-1;
				}
				// Progress is saved before the popup and its parent panel are shown.
				CGameSystemManager.Instance.writePlayerData();
				result.transform.parent.gameObject.SetActive(true);
				result.SetActive(true);
				
			}
			// Stores the return point for a later "Prev" exit: this scene, the child "Pos"
			// position and the camera's pos_y.
			if(!CPlayerData.Instance.isre){
				CPlayerData.Instance.prevscene = Application.loadedLevelName;
				CPlayerData.Instance.prevpos = this.transform.FindChild("Pos").position;
				CPlayerData.Instance.pos_y = Camera.main.GetComponent<CPlayerCamera>().pos_y;
			}
			// Disabling the exit stops further Enter/Stay calls. Buffs are cleared on every
			// contact that reaches this point.
			this.gameObject.SetActive(false);
            CPlayerData.Instance.buff.Clear();
        }
	}

    /// <summary>
    /// Same steps as OnTriggerEnter for a player already inside; the popup path also turns off the
    /// Forest ambient sound.
    /// </summary>
    void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            DontDestroyOnLoad(CPlayerData.Instance);
			if(istraining){
				Application.LoadLevel(scenename);
				this.gameObject.SetActive(false);
				return;
			}
            if (boos != null)
            {
                boos.GetComponent<CBossFirst>().setDead();
                this.gameObject.SetActive(false);
                return;
            }
			
			if(!isonpopup){
	            if (CPlayerData.Instance.nextlevelprogress == null)
	            {
	                CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync(scenename);
	                CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
					GameObject.Find ("UICamera").transform.FindChild ("NextSeneLoading").gameObject.SetActive (true);
					CPlayerData.Instance.ispause = true;
					CPrefabManager.Instance.isSetting = false;
	                CPlayerData.Instance.nextlevelprogress.allowSceneActivation = true;
	                

	                
	            }
			}
			else
			{
				CGameSystemManager.Instance.nextscene = scenename;
				CPlayerData.Instance.ispause = true;
				string[] split = scenename.Split('_');
				string[] tmp = split[0].Split(new string[] { "Stage " }, System.StringSplitOptions.None);
				string[] chapter = tmp[0].Split(new string[] { "Chapter" }, System.StringSplitOptions.None);
				string stringb = string.Empty;
				for (int i = 0; i < CGameSystemManager.Instance.QuestFile.Table.Rows.Length; i++)
				{
					if (CGameSystemManager.Instance.QuestFile.Table.Rows[i].Scene.Equals(split[0]))
					{
						stringb = CGameSystemManager.Instance.QuestFile.Table.Rows[i].Value;

					}
				}
				bool isfinish = false;
				for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
				{
					if (CPlayerData.Instance.finishquests[i].Equals(stringb))
					{
						isfinish = true;
					}
				}
				
				if (result == null)
				{
					if (!isfinish)
					{
						result = GameObject.Find("UICamera/PopUpUI/Result");
					}
					else
					{
						result = GameObject.Find("UICamera/PopUpUI/Result_T");
					}
				}
				if(CPlayerData.Instance.clearchapter < int.Parse(chapter[1]) -1 &&
					CPlayerData.Instance.clearstage < int.Parse(tmp[1])-1){
					CPlayerData.Instance.clearstage = int.Parse(tmp[1])-1;
				}
				CGameSystemManager.Instance.writePlayerData();
				GameObject.Find("UICamera/AmbientSound/Forest").SetActive(false);
				result.transform.parent.gameObject.SetActive(true);
				result.SetActive(true);
				
			}
			if(!CPlayerData.Instance.isre){
				CPlayerData.Instance.prevscene = Application.loadedLevelName;
				CPlayerData.Instance.prevpos = this.transform.FindChild("Pos").position;
				CPlayerData.Instance.pos_y = Camera.main.GetComponent<CPlayerCamera>().pos_y;
			}
			this.gameObject.SetActive(false);
            CPlayerData.Instance.buff.Clear();
        }
    }

	/// <summary>
	/// Records a clear of the current scene: raises clearstage, adds the CPrincessInGame index and
	/// unlocks its achievement when isState() is true, posts lap times, then saves locally and to
	/// the cloud.
	/// </summary>
	public void setclear()
	{
		CGameSystemManager.Instance.nextscene = scenename;
		
		string[] split = scenename.Split('_');
		string[] tmp = split[0].Split(new string[] { "Stage " }, System.StringSplitOptions.None);
		string[] chapter = tmp[0].Split(new string[] { "Chapter" }, System.StringSplitOptions.None);
		// This test uses <=, so clearstage can also rise while clearchapter equals the chapter
		// number minus one.
		if(CPlayerData.Instance.clearchapter <= int.Parse(chapter[1]) -1 &&
			CPlayerData.Instance.clearstage < int.Parse(tmp[1])-1){
			CPlayerData.Instance.clearstage = int.Parse(tmp[1])-1;
		}
		
		string stringb = string.Empty;
		// The quest looked up here belongs to the scene being left, not to the target.
		string[] current = Application.loadedLevelName.Split('_');
		for (int i = 0; i < CGameSystemManager.Instance.QuestFile.Table.Rows.Length; i++)
		{
			if (CGameSystemManager.Instance.QuestFile.Table.Rows[i].Scene.Equals(current[0]))
			{
				stringb = CGameSystemManager.Instance.QuestFile.Table.Rows[i].Value;
				
			}
		}
		if(CPrincessInGame.Instance != null)
		{
			if(CPrincessInGame.Instance.isState()){
				CPlayerData.Instance.princess.Add(CPrincessInGame.Instance.index);
				CGooglePlayController.Instance.unLockAchievement(CGameSystemManager.Instance.getPrincessLeadeBoardIdx(CPrincessInGame.Instance.index));
			}
		}
        // Times are posted only while a quest index is pending and the current scene's quest is in
        // finishquests.
        if (CPlayerData.Instance.questIndex.Length > 0)
        {
		for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
		{
			if (CPlayerData.Instance.finishquests[i].Equals(stringb)){
				// timerecord is indexed in step with finishquests. A zero record always posts;
				// otherwise it is compared with finishlaptime / 1000, so 65400 gives 65: a stored
				// 70 posts and a stored 60 does not.
				if(CPlayerData.Instance.timerecord[i] == 0)
				{
					if(!isMission)
						CGooglePlayController.Instance.posLeaderBoardT((long)(CPlayerData.Instance.finishlaptime),
																CGameSystemManager.Instance.getLeaderBoardIndex(current[0]));
				}
				else if(CPlayerData.Instance.timerecord[i] > (int)(CPlayerData.Instance.finishlaptime/1000))
				{
					if(!isMission)
						CGooglePlayController.Instance.posLeaderBoardT((long)(CPlayerData.Instance.finishlaptime),
					                                               CGameSystemManager.Instance.getLeaderBoardIndex(current[0]));
				}
			}
		}
        }
		
		if(isMission){
			// Ticks of 0 means no network time was obtained, so nothing is posted.
			if(GameObject.Find("UICamera").GetComponent<CUIController>().GetNetworkTime().Ticks > 0){
				// Row 0 holds the deadline as "year/month/day/hour" in UTC; the time goes to that
				// row's board only before the deadline.
				string[] time = CGameSystemManager.Instance.CompetiveTableFile.Table.Rows[0].time.Split('/');
				if(GameObject.Find("UICamera").GetComponent<CUIController>().GetNetworkTime().Ticks
				   < new System.DateTime(int.Parse(time[0]), int.Parse(time[1]), int.Parse(time[2]), int.Parse(time[3]), 0, 0,  System.DateTimeKind.Utc).Ticks)
				{
					CGooglePlayController.Instance.posLeaderBoardT((long)(CPlayerData.Instance.finishlaptime),CGameSystemManager.Instance.CompetiveTableFile.Table.Rows[0].board);
				}
			}
		}
		
		
		CGameSystemManager.Instance.writePlayerData();
		CGooglePlayController.Instance.AutoSaveToCloud();
	}

	/// <summary>
	/// Opens the result popup for scenename and saves progress without a contact. It uses the same
	/// parsing, quest lookup and clearstage rule as setclear, and also shows the competitive
	/// leaderboard for missions.
	/// </summary>
	public void next(){
		CGameSystemManager.Instance.nextscene = scenename;
		string[] split = scenename.Split('_');
		string[] tmp = split[0].Split(new string[] { "Stage " }, System.StringSplitOptions.None);
		string[] chapter = tmp[0].Split(new string[] { "Chapter" }, System.StringSplitOptions.None);
		
		string stringb = string.Empty;
		for (int i = 0; i < CGameSystemManager.Instance.QuestFile.Table.Rows.Length; i++)
		{
			if (CGameSystemManager.Instance.QuestFile.Table.Rows[i].Scene.Equals(split[0]))
			{
				stringb = CGameSystemManager.Instance.QuestFile.Table.Rows[i].Value;
				
			}
		}
		bool isfinish = false;
		for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
		{
			if (CPlayerData.Instance.finishquests[i].Equals(stringb))
			{
				isfinish = true;
			}
		}
		
		if (result == null)
		{
			if (!isfinish)
			{
				result = GameObject.Find("UICamera/PopUpUI/Result");
			}
			else
			{
				result = GameObject.Find("UICamera/PopUpUI/Result_T");
			}
		}
		if(CPlayerData.Instance.clearchapter <= int.Parse(chapter[1]) -1 &&
			CPlayerData.Instance.clearstage < int.Parse(tmp[1])-1){
			CPlayerData.Instance.clearstage = int.Parse(tmp[1])-1;
		}
		CGameSystemManager.Instance.writePlayerData();
		GameObject.Find("UICamera/AmbientSound/Forest").SetActive(false);
		result.transform.parent.gameObject.SetActive(true);
		result.SetActive(true);
		if(isMission){
			CGooglePlayController.Instance.showCompetiveLeaderBoard();
		}

        CPlayerData.Instance.buff.Clear();
	}
}
