/*
 * Player state kept on one object across scene loads and reached through the lazy Instance
 * property, which finds or creates it. Start seeds gold and progress from the first row of
 * CGameSystemManager's default table and finds the camera's Blind sprite. Each frame Update
 * measures milliseconds since the previous frame and uses them to tick the DeBuff list, where type
 * 0 fades the blind overlay in and type 1 locks player control, and to accumulate laptime, then
 * resets its clocks. addDeBuff feeds that list with at most one entry per type.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPlayerData : MonoBehaviour {
	public bool ispause = false;
	public int dia = 0;
	public int gold = 0;
	public int claws = 0;
	public int lv = 1;
	public int playerMaxHitPoint = 150;
	public int playerHitPoint = 150;
	public int playerPrevHitPoint = 150;

	public int petMaxHitPoint = 50;
	public int petHitPoint = 50;
	public int petPrevHitPoint = 50;
	
	public int raidcoin = 0;
	public int prevgold = 0;
	public int addgold = 0;
	public int remaingold = 0;
	public int clearchapter =0;
	public int clearstage = 0;
	public int trainningcount = 1;
	public int ticektcount = 0;
	public int gachaticket =0;
	public int petgachaticket = 0;
	public int addatk = 0;
	public int addmin = 0;
	public int addmax = 0;
	public int wincount = 0;
	public bool istrainning = false;
	public bool isSound = false;
	public bool isMap = false;
	public bool isre = false;
	public bool ispackage = false;
	public bool isVibe = true;
	public int cchapter = 0;
	public long share = 0;
	public long lastchargetime = 0;
	public float pos_y = 0.0f;
	public string prevscene;
	public Vector3 prevpos ;
	public string questIndex = string.Empty;
	public string playername = string.Empty;
	public List<string> princess = new List<string>();
	public List<string> finishquests = new List<string>();
	public List<int> rewards = new List<int>();
	public List<int> timerecord = new List<int>();
	public List<string> tribute = new List<string>();
	public List<string> usedcoupon = new List<string>();
	public List<UserBuff> buff = new List<UserBuff>();
	public List<CRewardMission> missionreward = new List<CRewardMission>();
	public List<string> missionrewardList = new List<string>();
	public string prevquest = string.Empty;
	private static CPlayerData instance;

	private GameObject blind;
	private SpriteRenderer sr;

	private float blindalpha;
	public bool issturn = false;
	private long currenttime;
	private long starttime;

	public bool isonplay = false;

	public long laptime = 0;
	public long finishlaptime = 0;

	public AsyncOperation nextlevelprogress;

	private List<DeBuff> debuff = new List<DeBuff>();
	// Use this for initialization
	void Start () {
		prevscene = string.Empty;
		gold = CGameSystemManager.Instance.DefaultFile.Table.Rows[0].Gold;
		clearchapter = CGameSystemManager.Instance.DefaultFile.Table.Rows[0].ClearChapter;
		clearstage = CGameSystemManager.Instance.DefaultFile.Table.Rows[0].ClearStage;
		// Placeholder entries so finishquests and timerecord never start empty.
		finishquests.Add("dummy");
		timerecord.Add( 0 );
		prevpos = new Vector3( 0.0f, 0.0f, -80000 );
		DontDestroyOnLoad (gameObject);
		// Ticks divided by 10000 give milliseconds; both clocks start together so the first
		// frame's elapsed time is near zero.
		currenttime = System.DateTime.Now.Ticks / 10000;
		starttime = System.DateTime.Now.Ticks / 10000;
		if(blind == null)
		{
			blind = Camera.main.transform.FindChild("Blind").gameObject;
			sr = Camera.main.transform.FindChild("Blind").GetComponent<SpriteRenderer>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// On scene 0, while an object named Camera exists, all per-frame work is skipped, so
		// debuffs and laptime don't advance there.
		if(Application.loadedLevel == 0 && GameObject.Find("Camera") != null)
			return;

		// After a scene load the cached Blind reference compares equal to null, so it is found
		// again on the new main camera and fading waits until the next frame.
		if(blind == null)
		{
			blind = Camera.main.transform.FindChild("Blind").gameObject;
			sr = Camera.main.transform.FindChild("Blind").GetComponent<SpriteRenderer>();
		}else
		{
			if(blindalpha > 0)
			{
				bool check = false;
				for(int k=0;k<debuff.Count;k++)
				{
					if(debuff[k].getType() == 0)
						check= true;
				}
				
				if(!check)
				{
					// Fade-out runs only while no type 0 debuff is active, at 0.0004 alpha per
					// elapsed ms, so a full overlay of 1.0 clears in 2500 ms before the object is
					// hidden.
					blindalpha -= ((System.DateTime.Now.Ticks / 10000) - currenttime) * 0.0004f;
					if(blindalpha <= 0)
					{
						blindalpha = 0;
						blind.SetActive(false);
					}
					sr.color = new Color(1,1,1,blindalpha);
				}
			}
		}
				
		if(ispause)
		{
			// Resetting starttime while paused keeps paused frames out of laptime.
			starttime =  System.DateTime.Now.Ticks / 10000;
			return;
		}
		for(int i=0;i<debuff.Count;i++)
		{
			if(debuff[i].checkTime())
			{
				// An expiring type 1 entry gives control back to the player before the entry is
				// removed.
				if(debuff[i].getType() == 1)
				{
					issturn = false;
					GameObject.Find("Player").GetComponent<CPlayerController>().isnonecontroll = false;
				}
				
				debuff.Remove(debuff[i]);
			}else
			{
				if(debuff[i].getType() == 0)
				{
					
					// Fade-in runs at 0.003 alpha per ms and is clamped to 1, so a 100 ms frame
					// adds 0.3.
					blindalpha += ((System.DateTime.Now.Ticks / 10000) - currenttime) * 0.003f;
					if(blindalpha > 1)
						blindalpha = 1;
					sr.color = new Color(1,1,1,blindalpha);
				}else if(debuff[i].getType() == 1)
				{
					issturn = true;
					GameObject.Find("Player").GetComponent<CPlayerController>().isnonecontroll = true;
				}
				// Subtracts this frame's elapsed milliseconds from the debuff's remaining time.
				debuff[i].checkTime ((System.DateTime.Now.Ticks / 10000) - currenttime);
			}
		}


		if(Application.loadedLevel == 0)
		{
			laptime = 0;
		}
		// laptime grows by real milliseconds outside scene 0 and is clamped at 5,400,000 ms (90
		// minutes); on scene 0 it is zeroed.
		if(laptime < 5400000 && Application.loadedLevel > 0)
			laptime += ((System.DateTime.Now.Ticks / 10000) - starttime);

		if(laptime > 5400000)
		{
			laptime = 5400000;
		}

		// Both clocks are reset last because every elapsed value above is measured from them.
		starttime = System.DateTime.Now.Ticks / 10000;
		currenttime = System.DateTime.Now.Ticks / 10000;

		

	}

	/// <summary>
	/// A debuff whose type is already in the list is dropped, not stacked or refreshed. Type 0
	/// shows the blind object at once, which relies on Start having found it.
	/// </summary>
	public void addDeBuff(DeBuff d)
	{
		bool check = false;
		for(int i=0;i<debuff.Count;i++)
		{
			if(d.getType() == debuff[i].getType())
				check = true;
		}
		if(!check)
		{
			if(d.getType() == 0)
				blind.SetActive(true);
			debuff.Add(d);
		}

	}

	/// <summary>
	/// Unpauses and sets both maximum and current player hit points to 20.
	/// </summary>
	public void reset()
	{
		ispause = false;
		playerMaxHitPoint = 20;
		playerHitPoint = 20;
	}

	public void vibe()
	{
		if(isVibe)
			Handheld.Vibrate();
	}
	/// <summary>
	/// Returns the CPlayerData already in the scene, or creates a PlayerData object carrying one
	/// when none is found.
	/// </summary>
	public static CPlayerData Instance{
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(CPlayerData)) as CPlayerData;
				
				if (instance == null) {
					var obj = new GameObject ("PlayerData");
					instance = obj.AddComponent<CPlayerData> ();
				}
			}
			return instance;
		}
	}
}

/// <summary>
/// Plain record of four values set by its constructor; CPlayerData keeps a list of them in
/// missionreward.
/// </summary>
public class CRewardMission
{
	public int index = 0;
	public string board = string.Empty;
	public int type = 0;
	public string value = string.Empty;
	public CRewardMission(int i, string b, int t, string v)
	{
		this.index = i;
		this.board = b;
		this.type = t;
		this.value = v;
	}
}
