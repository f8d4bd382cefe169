/*
 * Loads game data and the player's saved progress, and answers lookups against the game's data
 * tables. It stays alive across scene loads. At start it parses four XML tables into table
 * objects, then waits in Update until a "Player" object exists and runs setting once. setting
 * either writes a fresh Playerdata.dat from DefaultFile or rebuilds CPlayerData and CPrefabManager
 * from it, including body sprites, weapon, pets and quest lists, and then starts the wait
 * coroutine so setEquipment re-equips the saved weapon. writePlayerData writes the same JSON keys
 * back, and every file path is built by pathForDocumentsFile.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using System;
using System.Collections.Generic;
using System.Security;
using System.Xml;
using JsonFx.Json;
using UnityEngine.UI;
using System.Text;
using System.Security.Cryptography;

public class CGameSystemManager : MonoBehaviour
{
    public List<int> cleargold = new List<int>();
    /// <summary>
    /// Table objects queried by the lookup methods further down. Each exposes Table.Rows, and the
    /// lookups scan those rows linearly, comparing a key field as a string or int.
    /// </summary>
    public QuestTableFile QuestFile;
    
    public PlayerStatusTableFile StatusFile;
    public WeaponTableFile WeaponFile;
    public StageShopTableFile ShopFile;
    public DefaultTableFile DefaultFile;
    public GachaTable GachaFile;
    /// <summary>
    /// Shares the GachaTable type with GachaFile and is read only by getPetGachaItem, which uses
    /// the same cumulative-chance selection as getGachaItem.
    /// </summary>
    public GachaTable PetGachaFile;
    public StageTableFile StageFile;
    public TrainningTableFile TrainningFile;
    public MonsterTableFile MonsterFile;
    public StrengthTableFile StrengthFile;
    public HeroNoteTableFile HeroNoteFile;
    public QuestItemTextFile QuestItemFile;
    public TimeTableFile TimetableFile;
    /// <summary>
    /// getDataFromPrincessFile replaces the Rows array of this table each time the downloaded XML
    /// is parsed.
    /// </summary>
    public PrincessTableFile PrincesstableFile;
    public DailyRewardTableFile DailyRewardtableFile;
    /// <summary>
    /// getDataFromNoticeFile fills the Rows array of this table from NoticeTable.xml.
    /// </summary>
    public NoticeTableFile NoticeTableFile;
    public LeaderBoardTableFile LeaderBoardFile;
    public PrincessLeaderBoardTableFile PrincessLeaderBoardFile;
	public PetTableFile PetTableFile;
    public CompetiveTableFile CompetiveTableFile;
    public CompetiveReward CompetiveReward;
    /// <summary>
    /// getDataFromIndemnificationTableFile fills the Rows array of this table from
    /// IndemnificationTableFile.xml.
    /// </summary>
    public CIndemnificationTableFile IndemnificationTableFile;

    /// <summary>
    /// setEquipment writes equipmentidx here, which is the position of the equipped weapon in the
    /// saved arrayItems list, or -1 when no item matches.
    /// </summary>
    public CWeaponFrame frame;
    /// <summary>
    /// When assigned, setting passes each pet it loads from the save to addPet, so the town scene
    /// shows them as they are restored.
    /// </summary>
    public CTownPetDirection townpet;

    public string nextscene;
    public float gamespeed = 1.0f;

	/// <summary>
	/// These flags are raised after the matching table is reloaded. redatadaily is raised by both
	/// the daily loader and the indemnification loader, and setting raises redataprincess as well.
	/// </summary>
	public bool redataprincess = true;
    public bool redatadaily = true;
    public bool redatanotice = true;
    public bool isviewintro = true;

    /// <summary>
    /// Holds Time.timeScale from the moment focus was lost, so OnApplicationFocus can restore it
    /// when focus returns.
    /// </summary>
    public float systemtime = 1.0f;

    /// <summary>
    /// Escape-key handling in Update only acts while this list is empty, so an open popup takes
    /// priority over the exit prompts.
    /// </summary>
    public List<UIPopupLayer> nowPopup = new List<UIPopupLayer>();

    /// <summary>
    /// Cached by the Instance getter after its first successful lookup.
    /// </summary>
    private static CGameSystemManager _instance;

    public List<string> JobList = new List<string>();
    public List<string> skillname = new List<string>();
    /// <summary>
    /// False until setting has run once after a "Player" object appeared. writeFileData resets it
    /// so the save is applied again.
    /// </summary>
    private bool isset = false;
    /// <summary>
    /// Persisted under the "review" key by both save paths and read back by setting when the key is
    /// present.
    /// </summary>
    public bool isreview = false;
    public string addstatus = null;
    /// <summary>
    /// Remembers CPlayerData.ispause across a focus loss, so regaining focus restores the pause
    /// state the game had before.
    /// </summary>
    private bool systempause = false;
	public GoogleAnalyticsV4 googleAnalytics;
	public int retrycount = 0;
    public int pvpver1 = 1001;
    public int pvpver2 = 1002;
    public int raidver1 = 1005;
	// Use this for initialization
	void Start ()
    {
        // The object is marked persistent before the duplicate check, so the first manager
        // survives scene loads and any later copy found in a new scene destroys itself.
        DontDestroyOnLoad(this.gameObject);

        if(FindObjectsOfType<CGameSystemManager>().Length>1)
        {
            Destroy(this.gameObject);
        }
        // Tables are parsed here, before Update triggers setting, so localized princess, daily and
        // notice data are in place once the player setup runs.
        getData();
        isviewintro = true;
		// googleAnalytics must be assigned in the scene; the screen is logged before the session
		// is started.
		googleAnalytics.LogScreen ("Start");
		googleAnalytics.StartSession ();
    }

    /// <summary>
    /// Each loader returns early when its file is absent, so a missing download leaves that table's
    /// existing rows untouched. Sound and vibration flags are then copied from the vd data of the
    /// CUILoadingFromCDN component on the same GameObject.
    /// </summary>
    public void getData()
    {
		getDataFromPrincessFile ("PrincessTable.xml");
        getDataFromDailyFile("DailyRewardTable.xml");
        getDataFromNoticeFile("NoticeTable.xml");
        getDataFromIndemnificationTableFile("IndemnificationTableFile.xml");
        // CUILoadingFromCDN has to sit on this same GameObject, because GetComponent looks only
        // here.
        CPlayerData.Instance.isVibe = GetComponent<CUILoadingFromCDN>().vd.vibe;
        CPlayerData.Instance.isSound = GetComponent<CUILoadingFromCDN>().vd.sound;
        
    }
	
	// Update is called once per frame
	void Update ()
    {
        // One-time setup runs on the first frame in which an object named "Player" exists. Until
        // then the method returns before the Escape handling, so Escape does nothing during that
        // wait.
        if(!isset)
        {
            if(GameObject.Find("Player")==null)
            {
                return;
            }
            // setting must run before the hit-point lookup, because it sets default_b_idx and the
            // level that the lookup key is built from.
            setting();
            isset = true;
            string weaponindex = null;
            // Builds the StatusFile key from the body base name for default_b_idx, an underscore
            // and the level padded to two digits. For example, base "B" at level 7 gives "B_07".
            weaponindex = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx]+"_";
            weaponindex += CPlayerData.Instance.lv.ToString("D2");
            // Current and maximum hit points both come from the same row. getHitPoint returns 0
            // when no row has this key, which would leave the player at 0 HP.
            CPlayerData.Instance.playerHitPoint = getHitPoint(weaponindex);
            CPlayerData.Instance.playerMaxHitPoint = getHitPoint(weaponindex);

            // insetcoupon ignores coupons whose first dash-separated part is already in
            // usedcoupon, so repeating this call on each setup run grants the reward only once per
            // save.
            Instance.insetcoupon("raid-abcd-cpon");
        }

        if(Input.GetKeyDown(KeyCode.Escape) && Instance.nowPopup.Count<=0)
        {
            // Scene index 0 gets the quit prompt. Any later scene gets either a tab animation or
            // an exit prompt, depending on its name.
            if(Application.loadedLevel>0)
            {
                // In this one scene, Escape plays the Toggle animation on the resource tab instead
                // of opening an exit prompt.
                if(Application.loadedLevelName.Equals("Chapter0 Stage 1_0"))
                {
                    GameObject.Find("UICamera/HUD/Canvas2/Resource_tap/Toggle").GetComponent<Animation>().Play();
                }
                else
                {
                    // Scene names containing an underscore are treated as in-game stages. For
                    // example, "Chapter1 Stage 2_0" splits into two parts and opens the in-game
                    // exit prompt, while a name with no underscore opens the plain exit text.
                    string[] splitstring = Application.loadedLevelName.Split('_');
                    if(splitstring.Length>1)
                    {
                        CPublicPopup.Instance.setExitIngame();
                    }
                    else
                    {
                        CPublicPopup.Instance.setExitText();
                    }

                    // If the option popup is open, it is closed through its Next button's close
                    // animation so it does not stay stacked under the exit prompt.
                    if(GameObject.Find("UICamera/PopUpUI/OptionPopup").activeInHierarchy)
                    {
                        GameObject.Find("UICamera/PopUpUI/OptionPopup/Option/Button_Next").GetComponent<CCloseAnimation>().close();
                    }
                }
            }
            else if(Application.loadedLevel==0)
            {
                // The first scene shows the quit prompt, and the option popup there is closed
                // through a different button path than in later scenes.
                CPublicPopup.Instance.setquite();

                if(GameObject.Find("UICamera/PopUpUI/OptionPopup").activeInHierarchy)
                {
                    GameObject.Find("UICamera/PopUpUI/OptionPopup/Option/Button_Close/Button").GetComponent<CCloseAnimation>().close();
                }
            }
        }
    }

	/// <summary>
	/// Parses PrincessTable.xml into PrincesstableFile. Each child of the root element becomes one
	/// row, and each grandchild element is matched by tag name to a row field.
	/// </summary>
	public void getDataFromPrincessFile(string file)
	{
		// A null result means the file does not exist in the documents folder. Returning here
		// keeps whatever rows the table already held.
		if (readStringFromFileAll(file) == null)
		{
			return;
		}
		
		// The text is read in full again and re-encoded to UTF-8 bytes so XmlReader can parse it
		// from an in-memory stream.
		string xmlContent = readStringFromFileAll(file);
		byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(xmlContent);
		MemoryStream mStream = new MemoryStream(byteArray);
		
		XmlReader r = XmlReader.Create(mStream);
		
		XmlDocument doc = new XmlDocument();
		doc.Load(r);
		
		XmlElement root = doc.DocumentElement;
		
		XmlNodeList nodes = root.ChildNodes;
		
		// The Rows array is sized to the number of child nodes under the root, so the row count
		// follows the XML exactly and replaces the previous array.
		PrincesstableFile.Table.Rows = new PrincessContent[nodes.Count];
		
		// Within a row, tags in any order are accepted. Unknown tag names are ignored, and a tag
		// that is missing leaves that field at its default value.
		for (int i=0; i<nodes.Count; i++)
		{
			XmlNodeList cNodes = nodes[i].ChildNodes;
			
			string itemtype = string.Empty;
			string upgrade = string.Empty;
			
			for (int n=0; n<cNodes.Count; n++)
			{
				// The language-code tags (ko, ja, en, ct, cs and so on) each fill the field of the
				// same name, one localized text per language.
				if (cNodes[n].Name.Equals("index"))
				{
					PrincesstableFile.Table.Rows[i].index = cNodes[n].InnerText;
				}
                else if (cNodes[n].Name.Equals("item"))
				{
					PrincesstableFile.Table.Rows[i].item = cNodes[n].InnerText;
				}
                else if (cNodes[n].Name.Equals("starttime"))
				{
					PrincesstableFile.Table.Rows[i].starttime = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("ko"))
				{
					PrincesstableFile.Table.Rows[i].ko = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("ja"))
				{
					PrincesstableFile.Table.Rows[i].ja = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("en"))
				{
					PrincesstableFile.Table.Rows[i].en = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("ct"))
				{
					PrincesstableFile.Table.Rows[i].ct = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("cs"))
				{
					PrincesstableFile.Table.Rows[i].cs = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("fr"))
				{
					PrincesstableFile.Table.Rows[i].fr = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("de"))
				{
					PrincesstableFile.Table.Rows[i].de = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("es"))
				{
					PrincesstableFile.Table.Rows[i].es = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("hi"))
				{
					PrincesstableFile.Table.Rows[i].hi = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("id"))
				{
					PrincesstableFile.Table.Rows[i].id = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("it"))
				{
					PrincesstableFile.Table.Rows[i].it = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("pt"))
				{
					PrincesstableFile.Table.Rows[i].pt = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("ru"))
				{
					PrincesstableFile.Table.Rows[i].ru = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("th"))
				{
					PrincesstableFile.Table.Rows[i].th = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("tr"))
				{
					PrincesstableFile.Table.Rows[i].tr = cNodes[n].InnerText;
				}
				else if (cNodes[n].Name.Equals("vi"))
				{
					PrincesstableFile.Table.Rows[i].vi = cNodes[n].InnerText;
				}
                else if (cNodes[n].Name.Equals("durationhour"))
				{
                    // durationhour, type and value are parsed with int.Parse. Non-numeric or empty
                    // text throws a FormatException that ends the load partway, after the Rows
                    // array has already been replaced.
                    PrincesstableFile.Table.Rows[i].durationhour = int.Parse(cNodes[n].InnerText);
				}
                else if (cNodes[n].Name.Equals("type"))
				{
                    PrincesstableFile.Table.Rows[i].type = int.Parse(cNodes[n].InnerText);
				}
                else if (cNodes[n].Name.Equals("value"))
                {
                    PrincesstableFile.Table.Rows[i].value = int.Parse(cNodes[n].InnerText);
                }
			}
		}
		mStream.Close();
		
		// Raising this flag marks the princess data as freshly reloaded.
		redataprincess = true;
	}

    /// <summary>
    /// Follows the same XML-to-rows pipeline as getDataFromPrincessFile, but reads
    /// DailyRewardTable.xml into DailyRewardtableFile and has no index tag.
    /// </summary>
    public void getDataFromDailyFile(string file)
    {
        if(readStringFromFileAll(file)==null)
        {
            return;
        }
        
        string xmlContent = readStringFromFileAll(file);
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(xmlContent);
        MemoryStream mStream = new MemoryStream(byteArray);
        
        XmlReader r = XmlReader.Create(mStream);
        
        XmlDocument doc = new XmlDocument();
        doc.Load(r);
        
        XmlElement root = doc.DocumentElement;
        
        XmlNodeList nodes = root.ChildNodes;
        
        // One row per child node of the root element; the previous rows are discarded.
        DailyRewardtableFile.Table.Rows = new DailyRewardContent[nodes.Count];
        
        for (int i=0; i<nodes.Count; i++)
        {
            XmlNodeList cNodes = nodes[i].ChildNodes;
            
            string itemtype = string.Empty;
            string upgrade = string.Empty;
            
            for (int n=0; n<cNodes.Count; n++)
            {
                if (cNodes[n].Name.Equals("item"))
                {
                    DailyRewardtableFile.Table.Rows[i].item = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("starttime"))
                {
                    DailyRewardtableFile.Table.Rows[i].starttime = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("ko"))
                {
                    DailyRewardtableFile.Table.Rows[i].ko = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("ja"))
                {
                    DailyRewardtableFile.Table.Rows[i].ja = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("en"))
                {
                    DailyRewardtableFile.Table.Rows[i].en = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("ct"))
                {
                    DailyRewardtableFile.Table.Rows[i].ct = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("cs"))
                {
                    DailyRewardtableFile.Table.Rows[i].cs = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("fr"))
                {
                    DailyRewardtableFile.Table.Rows[i].fr = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("de"))
                {
                    DailyRewardtableFile.Table.Rows[i].de = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("es"))
                {
                    DailyRewardtableFile.Table.Rows[i].es = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("hi"))
                {
                    DailyRewardtableFile.Table.Rows[i].hi = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("id"))
                {
                    DailyRewardtableFile.Table.Rows[i].id = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("it"))
                {
                    DailyRewardtableFile.Table.Rows[i].it = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("pt"))
                {
                    DailyRewardtableFile.Table.Rows[i].pt = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("ru"))
                {
                    DailyRewardtableFile.Table.Rows[i].ru = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("th"))
                {
                    DailyRewardtableFile.Table.Rows[i].th = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("tr"))
                {
                    DailyRewardtableFile.Table.Rows[i].tr = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("vi"))
                {
                    DailyRewardtableFile.Table.Rows[i].vi = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("durationhour"))
                {
                    // As in the princess loader, the three numeric tags must hold integer text or
                    // int.Parse throws and stops the load.
                    DailyRewardtableFile.Table.Rows[i].durationhour = int.Parse (cNodes[n].InnerText);
                }
                else if (cNodes[n].Name.Equals("type"))
                {
                    DailyRewardtableFile.Table.Rows[i].type = int.Parse (cNodes[n].InnerText);
                }
                else if (cNodes[n].Name.Equals("value"))
                {
                    DailyRewardtableFile.Table.Rows[i].value = int.Parse (cNodes[n].InnerText);
                }
            }
        }
        mStream.Close();

        redatadaily = true;
    }

    /// <summary>
    /// Parses IndemnificationTableFile.xml. Each row carries coupon, email and type, which is
    /// parsed as an int, plus value, which is kept as raw text.
    /// </summary>
    public void getDataFromIndemnificationTableFile(string file)
    {
        if (readStringFromFileAll(file) == null)
        {
            return;
        }
        
        string xmlContent = readStringFromFileAll(file);
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(xmlContent);
        MemoryStream mStream = new MemoryStream(byteArray);
        
        XmlReader r = XmlReader.Create(mStream);
        
        XmlDocument doc = new XmlDocument();
        doc.Load(r);
        
        XmlElement root = doc.DocumentElement;
        
        XmlNodeList nodes = root.ChildNodes;
        
        // The row count equals the number of child nodes under the root, and the array replaces
        // any earlier rows.
        IndemnificationTableFile.Table.Rows = new IndemnificationContent[nodes.Count];
        
        for (int i=0; i<nodes.Count; i++)
        {
            XmlNodeList cNodes = nodes[i].ChildNodes;

            for (int n=0; n<cNodes.Count; n++)
            {
                if (cNodes[n].Name.Equals("coupon"))
                {
                    IndemnificationTableFile.Table.Rows[i].coupon = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("email"))
                {
                    IndemnificationTableFile.Table.Rows[i].email = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("type"))
                {
                    // type is the only numeric field here, so it is the only tag whose bad text
                    // can throw during this load.
                    IndemnificationTableFile.Table.Rows[i].type = int.Parse (cNodes[n].InnerText);
                }
                else if (cNodes[n].Name.Equals("value"))
                {
                    IndemnificationTableFile.Table.Rows[i].value = cNodes[n].InnerText;
                }
            }
        }
        mStream.Close();
        
        // Raises redatadaily, the same flag the daily reward loader sets, rather than a flag of
        // its own.
        redatadaily = true;
    }

    /// <summary>
    /// Parses NoticeTable.xml into NoticeTableFile. Each row has a date and one text per language
    /// code, and every value is kept as a string, so no tag can fail to parse.
    /// </summary>
    public void getDataFromNoticeFile(string file)
    {
        if(readStringFromFileAll(file)==null)
        {
            return;
        }
        
        string xmlContent = readStringFromFileAll(file);
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(xmlContent);
        MemoryStream mStream = new MemoryStream(byteArray);
        
        XmlReader r = XmlReader.Create(mStream);
        
        XmlDocument doc = new XmlDocument();
        doc.Load(r);
        
        XmlElement root = doc.DocumentElement;
        
        XmlNodeList nodes = root.ChildNodes;
        
        // One row per child node of the root element, replacing the previous rows.
        NoticeTableFile.Table.Rows = new NoticeContent[nodes.Count];
        
        for (int i=0; i<nodes.Count; i++)
        {
            XmlNodeList cNodes = nodes[i].ChildNodes;
            
            string itemtype = string.Empty;
            string upgrade = string.Empty;
            
            for (int n=0; n<cNodes.Count; n++)
            {
                if (cNodes[n].Name.Equals("date"))
                {
                    NoticeTableFile.Table.Rows[i].date = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("ko"))
                {
                    NoticeTableFile.Table.Rows[i].ko = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("ja"))
                {
                    NoticeTableFile.Table.Rows[i].ja = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("en"))
                {
                    NoticeTableFile.Table.Rows[i].en = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("ct"))
                {
                    NoticeTableFile.Table.Rows[i].ct = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("cs"))
                {
                    NoticeTableFile.Table.Rows[i].cs = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("fr"))
                {
                    NoticeTableFile.Table.Rows[i].fr = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("de"))
                {
                    NoticeTableFile.Table.Rows[i].de = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("es"))
                {
                    NoticeTableFile.Table.Rows[i].es = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("hi"))
                {
                    NoticeTableFile.Table.Rows[i].hi = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("id"))
                {
                    NoticeTableFile.Table.Rows[i].id = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("it"))
                {
                    NoticeTableFile.Table.Rows[i].it = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("pt"))
                {
                    NoticeTableFile.Table.Rows[i].pt = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("ru"))
                {
                    NoticeTableFile.Table.Rows[i].ru = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("th"))
                {
                    NoticeTableFile.Table.Rows[i].th = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("tr"))
                {
                    NoticeTableFile.Table.Rows[i].tr = cNodes[n].InnerText;
                }
                else if (cNodes[n].Name.Equals("vi"))
                {
                    NoticeTableFile.Table.Rows[i].vi = cNodes[n].InnerText;
                }
            }
        }
        mStream.Close();
        
        // Raising this flag marks the notice data as freshly reloaded.
        redatanotice = true;
    }
    
    /// <summary>
    /// Coroutine that waits f seconds of scaled time and then re-equips the saved weapon. setting
    /// starts it by name with 0.1 seconds, so setEquipment runs shortly after the new Body and
    /// starting weapon have been instantiated. Because WaitForSeconds follows Time.timeScale, the
    /// wait stalls while OnApplicationFocus has set the time scale to 0.
    /// </summary>
    public IEnumerator wait(float f)
    {
        yield return new WaitForSeconds(f);
        setEquipment();
    }

    /// <summary>
    /// Reads the save again and finds the saved item whose itemindex equals strEquipWindex. It
    /// records that item's list position as itemidx and its atk as equipidx. It then swaps the
    /// weapon under the player's hand for a fresh instance of the matching prefab, pushes the saved
    /// atk onto both the prefab and the instance, and rebuilds the skill buttons.
    /// </summary>
    public void setEquipment()
    {
        Dictionary<string, object> dic = JsonParser.jsonReader(readStringFromFile("Playerdata.dat"));
        int itemidx = -1;
        int equipidx = 0;

        // A value whose ToString is "System.Object[]" is a plain object array rather than the
        // typed array the rest of the code casts to, so it is skipped and itemidx stays -1.
        if (dic["arrayItems"] != null)
        {
            if (dic["arrayItems"].ToString() != "System.Object[]")
            {
                // The sub-value is written back to JSON and parsed again as an array of
                // dictionaries, which gives per-item key access.
                string str = JsonParser.jsonWriter(dic["arrayItems"]);
                Dictionary<string, object>[] itemdic = JsonParser.jsonArrayReader(str);

                // Every item is compared, so if several share the equipped itemindex, the last one
                // sets itemidx and equipidx.
                for (int i = 0; i < itemdic.Length; i++)
                {
                    string itemindex = itemdic[i]["itemindex"].ToString();
                    int index =  (int)itemdic[i]["tableindex"];
                    if (itemindex.Equals(dic["strEquipWindex"]))
                    {
                        itemidx = i;
                        equipidx = (int)itemdic[i]["atk"];
                    }
                }
            }
        }

        int weaponidx = -1;
        // The prefab list is matched on GameObject name, so the saved strEquipWindex must equal a
        // prefab name. If nothing matches, weaponidx stays -1 and the weapone[weaponidx] lookup
        // below throws.
        for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
        {
            if ((CPrefabManager.Instance.weapone[i]).name.Equals(dic["strEquipWindex"]))
            {
                weaponidx = i;
            }
        }

        CPlayerController pc = GameObject.Find("Player").GetComponent<CPlayerController>();

        // Destroys the parent of the current WeaponArea, meaning the whole weapon instance, before
        // a new one is attached. The player's references are cleared so nothing keeps pointing at
        // the destroyed object.
        Destroy(pc.weapon.parent.gameObject);

        pc.weapon = null;
        pc.weaponecollision = null;

        GameObject obj = (GameObject)GameObject.Instantiate(CPrefabManager.Instance.weapone[weaponidx]);
        // CPrebfSettingData is removed from the live copy only; the prefab keeps it, and price is
        // read from the prefab below.
        Destroy(obj.GetComponent<CPrebfSettingData>());
        // The new weapon is parented under Body/Body/Weapon and reset to identity local position,
        // rotation and unit scale so it sits exactly at the hand mount.
        obj.transform.parent = pc.transform.FindChild("Body").FindChild("Body").FindChild("Weapon");
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = new Vector3(1f, 1f, 1f);
        pc.weapon = obj.transform.FindChild("WeaponArea");
        pc.weaponecollision = obj.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>();

        // Before default_weapone changes, the previous prefab's atk is reset to its WeaponFile
        // value, because the saved, upgraded atk is written onto the prefab itself two steps
        // later.
        CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = getWeaponAttack(CPrefabManager.Instance.default_weapone.name);

        CPrefabManager.Instance.default_w_idx = weaponidx;
        CPrefabManager.Instance.default_weapone = CPrefabManager.Instance.weapone[weaponidx];
        int gold = int.Parse(CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData>().price);
        // The saved attack goes onto both the prefab and the live instance, so later code reading
        // atk from either one sees the same upgraded value.
        CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = equipidx;
        obj.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = equipidx;


        // Both skill buttons are hidden first and then re-shown by the new weapon's skillbullet
        // count. One entry shows Skill, and two or more show Skill and Skill2, each refreshed with
        // setSkill.
        GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill").SetActive(false);
        GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill2").SetActive(false);

  

        if ( obj.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length>0)
        {
            GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill").SetActive(true);
            GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight>().setSkill();
        }

        if (obj.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length > 1)
        {
            GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill2").SetActive(true);
            GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill2").GetComponent<CButtonGetEventRight>().setSkill();
        }

        // setSkill runs on the Skill button again whenever it has the component, which includes
        // the case where the button was just hidden.
        if (GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight>()!=null)
        {
            GameObject.Find("UICamera/HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight>().setSkill();
        }

        // -1 here means no saved item matched the equipped weapon index.
        frame.equipmentidx = itemidx;
    }

    /// <summary>
    /// Splits the code on '-'. The first part is the key recorded in usedcoupon, so any two codes
    /// with the same first part count as the same coupon. A code with fewer than three parts throws
    /// when its third part is read, unless its first part was already used.
    /// </summary>
    public void insetcoupon(string insert)
    {
        string[] splitstring = insert.Split('-');

        if (CPlayerData.Instance.usedcoupon.Contains(splitstring[0]))
        {
            return;
        }

        // Tracing "raid-abcd-cpon": the parts are ["raid", "abcd", "cpon"], so the first is "raid"
        // and the third is "cpon". That grants 10 raid coins and records "raid" as used. Any other
        // shape returns without effect.
        if (splitstring[0].Equals("raid")&&splitstring[2].Equals("cpon"))
        {
            CPlayerData.Instance.raidcoin += 10;
            CPlayerData.Instance.usedcoupon.Add(splitstring[0]);
            return;
        }
    }

    /// <summary>
    /// When no save exists, this builds one from DefaultFile row 0 and the default weapon prefab
    /// and writes it, without touching the scene. Otherwise it restores currencies, progress, body
    /// appearance, weapon, inventory, pets, mail, quest lists and daily timestamps from
    /// Playerdata.dat, then schedules setEquipment.
    /// </summary>
    public void setting()
    {
        if (readStringFromFile("Playerdata.dat") == null)
        {
            // DefaultFile must have at least one row; the starting gold, progress, tickets and
            // cash all come from row 0.
            CPlayerData.Instance.gold = DefaultFile.Table.Rows[0].Gold;
            CPlayerData.Instance.clearchapter = DefaultFile.Table.Rows[0].ClearChapter;
            CPlayerData.Instance.clearstage = DefaultFile.Table.Rows[0].ClearStage;
			CPlayerData.Instance.ticektcount = DefaultFile.Table.Rows[0].ticket;
            CPlayerData.Instance.lv = 1;
            CPlayerData.Instance.dia = DefaultFile.Table.Rows[0].Cash;
            ArrayList weaponitem = new ArrayList();
            ArrayList princess = new ArrayList();
            //퀘스트번호
            ArrayList finq = new ArrayList();
            // The new save starts with four placeholder quest entries and four matching lap times,
            // so finishquests and timerecord begin at equal length and stay aligned by index.
            finq.Add("dummy");
            finq.Add("dummy1");
            finq.Add("dummy2");
            finq.Add("dummy3");

            ArrayList laptime = new ArrayList();
            laptime.Add(0);
            laptime.Add(1);
            laptime.Add(2);
            laptime.Add(3);

            ArrayList rewards = new ArrayList();

            ArrayList timestamp = new ArrayList();
            // The starting weapon's price is parsed from the prefab's string price, so it must be
            // integer text, and its atk is read from the prefab's WeaponArea component.
            int weaponprice = int.Parse(CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData>().price);
            int weaponatk = (CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk);
            weaponitem.Add(new UserWeapon(CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData>().itemname, CPrefabManager.Instance.default_weapone.name, weaponprice, CPrefabManager.Instance.default_weapone.GetComponent<CPrebfSettingData>().maxStrength, 0, weaponatk, 47));
            // The starting weapon is added to CPrefabManager.userweapons as well as to the list
            // written to the file.
            CPrefabManager.Instance.userweapons.Add((UserWeapon)weaponitem[0]);
            string writestring = string.Empty;
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("strPlayerName", string.Empty);
            dic.Add("strEquipWindex", "sw_9999");
            dic.Add("strEquipPet", string.Empty);
            // iBodyIndex uses the "base_eyes" form that the load branch splits on '_'.
            dic.Add("iBodyIndex", "1_0");
            dic.Add("iLevel", 1);
            dic.Add("iGold", DefaultFile.Table.Rows[0].Gold);
            dic.Add("iDia", DefaultFile.Table.Rows[0].Cash);
            dic.Add("iClaws", 0);
            dic.Add("iCoin", 0);
            dic.Add("iClearChapter", DefaultFile.Table.Rows[0].ClearChapter);
            dic.Add("iClearStage", DefaultFile.Table.Rows[0].ClearStage);
            dic.Add("iTicket", DefaultFile.Table.Rows[0].ticket);
            dic.Add("iGacha", 0);
            dic.Add("iPetGacha", 0);
            dic.Add("arrayItems", weaponitem);
            dic.Add("rescuePrincess", princess);
            dic.Add("arrFinishQuests", finq);
            dic.Add("arrLapTime", laptime);
            dic.Add("review", isreview);
            dic.Add("share", 0);
            dic.Add("rewards", rewards);
            // DateTime ticks divided by 10000 give milliseconds since year 1. The load branch
            // multiplies by 10000 to turn the stored string back into ticks.
            timestamp.Add((System.DateTime.Now.Ticks / 10000).ToString());
            dic.Add("tribute", timestamp);
            dic.Add("usedcoupon", new ArrayList());
            dic.Add("userpet", new ArrayList());
            dic.Add("mail", new ArrayList());
            dic.Add("rewardlist", new ArrayList());
            dic.Add("package", false);
            dic.Add("wincount", 0);

            // Only the file is written here. The body, weapon and list restoration in the load
            // branch happens only when a later setting call finds the file.
            writestring = JsonParser.jsonWriter(dic);

            writeStringToFile(writestring, "Playerdata.dat");
        }
        else
        {
            CPlayerData.Instance.isSound = GetComponent<CUILoadingFromCDN>().vd.sound;
            CPlayerData.Instance.isVibe = GetComponent<CUILoadingFromCDN>().vd.vibe;
            
            // readStringFromFile returns only the first line. This works because writeStringToFile
            // stores the whole JSON on a single line.
            Dictionary<string, object> dic = JsonParser.jsonReader(readStringFromFile("Playerdata.dat"));
            CPlayerData.Instance.playername = dic["strPlayerName"].ToString();

            // Currencies added to the save format later are read only when their key is present,
            // and negative stored values are clamped to 0.
            if (dic.ContainsKey("iDia"))
            {
                CPlayerData.Instance.dia = (int)dic["iDia"];

                if ((int)dic["iDia"] < 0)
                {
                    CPlayerData.Instance.dia = 0;
                }
            }

            if (dic.ContainsKey("iClaws"))
            {
                CPlayerData.Instance.claws = (int)dic["iClaws"];

                if ((int)dic["iClaws"] < 0)
                {
                    CPlayerData.Instance.claws = 0;
                }
            }

            if (dic.ContainsKey("iCoin"))
            {
                CPlayerData.Instance.raidcoin = (int)dic["iCoin"];

                if ((int)dic["iCoin"] < 0)
                {
                    CPlayerData.Instance.raidcoin = 0;
                }
            }

            // These keys are read without ContainsKey, so a save that lacks any of them throws
            // KeyNotFoundException and stops the rest of the load.
            CPlayerData.Instance.gold = (int)dic["iGold"];
            CPlayerData.Instance.ticektcount = (int)dic["iTicket"];
            CPlayerData.Instance.gachaticket = (int)dic["iGacha"];

            if (dic.ContainsKey("iPetGacha"))
            {
                CPlayerData.Instance.petgachaticket = (int)dic["iPetGacha"];
            }

            CPlayerData.Instance.clearchapter = (int)dic["iClearChapter"];
            CPlayerData.Instance.clearstage = (int)dic["iClearStage"];
            CPlayerData.Instance.lv = (int)dic["iLevel"];
            CPrefabManager.Instance.body_idx = dic["iBodyIndex"].ToString();

            if (dic.ContainsKey("review"))
            {
                isreview = (bool)dic["review"];
            }

            if (dic.ContainsKey("package"))
            {
                CPlayerData.Instance.ispackage = (bool)dic["package"];
            }

            if (dic.ContainsKey("wincount"))
            {
                CPlayerData.Instance.wincount =  (int)dic["wincount"];
            }

            // iBodyIndex "B_E" gives the body base B and the eye variant E. For example, "3_2"
            // gives base 3 and variant 2. Both parts must be integer text.
            string[] storechange = dic["iBodyIndex"].ToString().Split('_');
            int defaultbid = int.Parse(storechange[0]);
            int defaulteyes = int.Parse(storechange[1]);

            // default_b_idx keeps the saved base even if defaultbid is decremented below, and
            // Update uses it for the hit-point key.
            CPrefabManager.Instance.default_b_idx = defaultbid;
            Transform tt = CPrefabManager.Instance.default_body_clone.transform;
            // t is the body template for the saved base. t2 below is the template used to override
            // parts when the eye variant is above 0.
            Transform t = CPrefabManager.Instance.body_contains.transform.FindChild(CPrefabManager.Instance.bodybaseidx[defaultbid]);
            
            // t2 reads the base after defaultbid, so for the last base defaultbid is moved back
            // one and t2 becomes the saved base itself. With 4 bases and base 3, 4 <= 4 makes
            // defaultbid 2, so t2 is bodybaseidx[3]. With 5 bases, t2 would be bodybaseidx[4].
            if (CPrefabManager.Instance.bodybaseidx.Count <= defaultbid + 1)
            {
                defaultbid--;
            }

            Transform t2 = CPrefabManager.Instance.body_contains.transform.FindChild(CPrefabManager.Instance.bodybaseidx[defaultbid + 1]);
            // Each sprite on the clone is copied from the matching part of the template. The
            // clone's "L" children take the template's L_-prefixed sprites, such as L_Body and
            // LR_Arm, and the "L_Arm " path includes the trailing space that the hierarchy uses.
            tt.FindChild("Body").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/L").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/L_Body").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/R_Arm/L").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/R_Arm/LR_Arm").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/R_Arm/R_Shoulder/L").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/R_Arm/R_Shoulder/LR_Shoulder").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/L_Arm /L").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/L_Arm /LL_Arm").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/L_Arm /L_Shoulder/L").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/L_Arm /L_Shoulder/LL_Shoulder").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/Deco/L").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/Deco/L_Deco").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild ("R_Leg").GetComponent<SpriteRenderer>().sprite = t.FindChild ("R_Leg").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild ("R_Leg/L").GetComponent<SpriteRenderer>().sprite = t.FindChild ("R_Leg/LR_Leg").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild ("L_Leg").GetComponent<SpriteRenderer>().sprite = t.FindChild ("L_Leg").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild ("L_Leg/L").GetComponent<SpriteRenderer>().sprite = t.FindChild ("L_Leg/LL_Leg").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Dead_Weapon").GetComponent<SpriteRenderer>().sprite = t.FindChild("Dead_Weapon").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Dead_Shield").GetComponent<SpriteRenderer>().sprite = t.FindChild("Dead_Shield").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/Head/L").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/Head/L_Head").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/Head/Eyes").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/Head/Eyes").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/Head/Eyes/L").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/Head/Eyes/Damage_Eyes").GetComponent<SpriteRenderer>().sprite;
            tt.FindChild("Body/Head/Mouth").GetComponent<SpriteRenderer>().sprite = t.FindChild("Body/Head/Mouth").GetComponent<SpriteRenderer>().sprite;

            // A variant above 0 replaces the body, arm, shoulder, shield, decoration and leg
            // sprites with t2's. Head, eyes, mouth and the Dead_ sprites stay as copied from t.
            if (defaulteyes > 0)
            {
                tt.FindChild("Body").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/L").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/L_Body").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/R_Arm/L").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/R_Arm/LR_Arm").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/R_Arm/R_Shoulder/L").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/R_Arm/R_Shoulder/LR_Shoulder").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/L_Arm /L").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/L_Arm /LL_Arm").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/L_Arm /L_Shoulder/L").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/L_Arm /L_Shoulder/LL_Shoulder").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild("Body/Deco/L").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/Deco/L_Deco").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild ("R_Leg").GetComponent<SpriteRenderer>().sprite = t2.FindChild ("R_Leg").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild ("R_Leg/L").GetComponent<SpriteRenderer>().sprite = t2.FindChild ("R_Leg/LR_Leg").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild ("L_Leg").GetComponent<SpriteRenderer>().sprite = t2.FindChild ("L_Leg").GetComponent<SpriteRenderer>().sprite;
                tt.FindChild ("L_Leg/L").GetComponent<SpriteRenderer>().sprite = t2.FindChild ("L_Leg/LL_Leg").GetComponent<SpriteRenderer>().sprite;

                // Variant 2 takes the head sprite from t2's Body/Head/Mid, and variant 3 from t2's
                // Body/Head. Variant 1 keeps the head from t.
                if (defaulteyes == 2)
                {
                    tt.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/Head/Mid").GetComponent<SpriteRenderer>().sprite;
                }
                else if (defaulteyes == 3)
                {
                    tt.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite = t2.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite;
                }
            }

            // clearsrs runs before the old Body is destroyed. The clone then becomes the new child
            // named "Body", at a fixed local offset with identity rotation.
            CPlayerController pc = GameObject.Find("Player").GetComponent<CPlayerController>();

            pc.clearsrs();

            Destroy(pc.transform.FindChild("Body").gameObject);
            GameObject g = (GameObject)GameObject.Instantiate(CPrefabManager.Instance.default_body_clone);
            g.transform.parent = pc.transform;
            g.name = "Body";
            g.transform.parent = pc.transform;
            g.transform.localRotation = Quaternion.identity;
            g.transform.localPosition = new Vector3(-4.060f, 1.770f+0.006f, 0f);

            // The weapon attached here comes from default_w_idx. The saved weapon replaces it when
            // the wait coroutine runs setEquipment.
            GameObject obj = (GameObject)GameObject.Instantiate(CPrefabManager.Instance.weapone[CPrefabManager.Instance.default_w_idx]);
            obj.transform.parent = g.transform.FindChild("Body").FindChild("Weapon");
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            pc.weapon = obj.transform.FindChild("WeaponArea");
            pc.weaponecollision = obj.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>();

            //아이템 박스
            if (dic["arrayItems"] != null)
            {
                if (dic["arrayItems"].ToString() != "System.Object[]")
                {
                    // userweapons is cleared only when a usable typed array is present, so an
                    // object-array value leaves the current list in place.
                    CPrefabManager.Instance.userweapons.Clear();
                    string str = JsonParser.jsonWriter(dic["arrayItems"]);
                    Dictionary<string, object>[] itemdic = JsonParser.jsonArrayReader(str);

                    for (int i = 0; i < itemdic.Length; i++)
                    {
                        // Each saved item needs price, atk, maxstrength, strength, tableindex,
                        // name and itemindex, and the numeric ones are cast straight to int.
                        int price = (int)itemdic[i]["price"];
                        int atk = (int)itemdic[i]["atk"];
                        int maxstrength = (int)itemdic[i]["maxstrength"];
                        int strength = (int)itemdic[i]["strength"];
                        int index = (int)itemdic[i]["tableindex"];
                        string name = itemdic[i]["name"].ToString();
                        string itemindex = itemdic[i]["itemindex"].ToString();
                        // Two item indexes are overridden on load. Their price is forced to 6000,
                        // and when strength is 0 or less, atk is reset to 70 or 80 respectively.
                        if (itemindex.Equals("sw_0049"))
                        {
                            if (strength <= 0)
                            {
                                atk = 70;
                            }
                            price = 6000;
                        }
                        else if (itemindex.Equals("sw_0050"))
                        {
                            if (strength <= 0)
                            {
                                atk = 80;
                            }
                            price = 6000;
                        }
                        CPrefabManager.Instance.userweapons.Add(new UserWeapon(name, itemindex, price, maxstrength, strength, atk, index));
                    }
                }
            }

            if (dic.ContainsKey("userpet"))
            {
                if (dic["arrayItems"] != null)
                {
                    if (dic["arrayItems"].ToString() != "System.Object[]")
                    {


                        // userpets is rebuilt from the "userpet" array, and each pet is created
                        // from its name, itemindex, maxstrength and strength.
                        CPrefabManager.Instance.userpets.Clear();
                        string str = JsonParser.jsonWriter(dic["userpet"]);
                        Dictionary<string, object>[] itemdic = JsonParser.jsonArrayReader(str);

                        for (int i = 0; i < itemdic.Length; i++)
                        {

                            int maxstrength = (int)itemdic[i]["maxstrength"];
                            int strength = (int)itemdic[i]["strength"];
                            string name = itemdic[i]["name"].ToString();
                            string itemindex = itemdic[i]["itemindex"].ToString();

                            CPrefabManager.Instance.userpets.Add(new UserPet(name, itemindex, maxstrength, strength));
                            if (townpet!=null)
                            {
                                townpet.addPet(CPrefabManager.Instance.userpets[CPrefabManager.Instance.userpets.Count - 1]);    
                            }
                            
                        }
                        // The equipped pet is restored only when strEquipPet is longer than one
                        // character. It is matched against the index on each petlist child's
                        // CPetPrebfSettingData, and the last match wins.
                        if (dic["strEquipPet"].ToString().Length>1)
                        {
                            for (int i = 0; i < CPrefabManager.Instance.petlist.transform.childCount; i++)
                            {
                                if (CPrefabManager.Instance.petlist.transform.GetChild(i).GetComponent<CPetPrebfSettingData>().index.Equals(dic["strEquipPet"].ToString()))
                                {
                                    CPrefabManager.Instance.default_pet = CPrefabManager.Instance.petlist.transform.GetChild(i).gameObject;
                                }

                            }    
                        }
                        
                        
                    }
                }
            }

            // Mail entries become CRewardMission objects. Any entry whose value is "sw_0039" has
            // its type forced to 3 regardless of the saved type.
            if (dic.ContainsKey("mail"))
            {
                if (dic["mail"] != null)
                {
                    if (dic["mail"].ToString() != "System.Object[]")
                    {
                        CPlayerData.Instance.missionreward.Clear();
                        string str = JsonParser.jsonWriter(dic["mail"]);
                        Dictionary<string, object>[] itemdic = JsonParser.jsonArrayReader(str);
                        
                        for (int i = 0; i < itemdic.Length; i++)
                        {
                            
                            int index = (int)itemdic[i]["index"];
                            string board = itemdic[i]["board"].ToString();
                            int type = (int)itemdic[i]["type"];
                            string value = itemdic[i]["value"].ToString();
                            if(value.Equals("sw_0039"))
                            {
                                type = 3;
                            }
                            CPlayerData.Instance.missionreward.Add(new CRewardMission(index, board, type, value));   
                        }
                    }
                }
            }

            if (dic["rescuePrincess"] != null)
            {
                if (dic["rescuePrincess"].ToString() != "System.Object[]")
                {
                    CPlayerData.Instance.princess.Clear();
                    // The reader yields string arrays for these lists, so the value is cast
                    // directly to string[].
                    string[] parray = (string[])dic["rescuePrincess"];
                    for (int i = 0; i < parray.Length; i++)
                    {
                        CPlayerData.Instance.princess.Add(parray[i]);
                    }
                }
            }
			redataprincess = true;

            // When present and typed, lap times replace timerecord. The quest block below depends
            // on whether this key existed.
            if (dic.ContainsKey("arrLapTime"))
            {
                if (dic["arrLapTime"] != null)
                {
                    if (dic["arrLapTime"].ToString() != "System.Object[]")
                    {
                        CPlayerData.Instance.timerecord.Clear();
                        int[] larray = (int[])dic["arrLapTime"];
                        for (int i = 0; i < larray.Length; i++)
                        {
                            CPlayerData.Instance.timerecord.Add(larray[i]);
                        }
                    }
                }
            }   

            // Restores finished quests and keeps the placeholders "dummy" to "dummy3" present,
            // adding a 0 lap time for each placeholder it appends so finishquests and timerecord
            // keep the same length.
            if (dic["arrFinishQuests"] != null)
            {
                if (dic["arrFinishQuests"].ToString() != "System.Object[]")
                {
                    CPlayerData.Instance.finishquests.Clear();
                    string[] farray = (string[])dic["arrFinishQuests"];
                    bool isc = false;
                    bool isc2 = false;
                    for (int i = 0; i < farray.Length; i++)
                    {
                        if (farray[i].Equals("dummy"))
                        {
                            isc = true;
                        }

                        if (farray[i].Equals("dummy1"))
                        {
                            isc2 = true;
                        }

                        CPlayerData.Instance.finishquests.Add(farray[i]);
                    }

                    // Older saves without arrLapTime get one 0 lap time per loaded quest, which
                    // keeps both lists aligned.
                    if (!dic.ContainsKey("arrLapTime"))
                    {
                        for(int i=0;i<farray.Length;i++)
                        {
                            CPlayerData.Instance.timerecord.Add(0);
                        }
                    }

                    if (!isc)
                    {
                        CPlayerData.Instance.finishquests.Add("dummy");
                        CPlayerData.Instance.timerecord.Add(0);
                    }

                    // Only "dummy1" is checked, but its absence adds "dummy2" and "dummy3" as
                    // well, each with a 0 lap time.
                    if (!isc2)
                    {
                        CPlayerData.Instance.finishquests.Add("dummy1");
                        CPlayerData.Instance.timerecord.Add(0);

                        CPlayerData.Instance.finishquests.Add("dummy2");
                        CPlayerData.Instance.timerecord.Add(0);

                        CPlayerData.Instance.finishquests.Add("dummy3");
                        CPlayerData.Instance.timerecord.Add(0);
                    }
                }
                else
                {
                    CPlayerData.Instance.finishquests.Add("dummy");
                    CPlayerData.Instance.timerecord.Add(0);

                    CPlayerData.Instance.finishquests.Add("dummy1");
                    CPlayerData.Instance.timerecord.Add(0);

                    CPlayerData.Instance.finishquests.Add("dummy2");
                    CPlayerData.Instance.timerecord.Add(0);

                    CPlayerData.Instance.finishquests.Add("dummy3");
                    CPlayerData.Instance.timerecord.Add(0);
                }
            }

            if (dic.ContainsKey("rewards"))
            {
                if (dic["rewards"] != null)
                {
                    if (dic["rewards"].ToString() != "System.Object[]")
                    {
                        CPlayerData.Instance.rewards.Clear();
                        
                        // rewards is read as int[], and rewardlist and usedcoupon below as
                        // string[]; each replaces its list only when that typed array is present.
                        int[] larray = (int[])dic["rewards"];
                        for (int i = 0; i < larray.Length; i++)
                        {
                            CPlayerData.Instance.rewards.Add(larray[i]);
                        }
                    }
                }
            }

            if (dic.ContainsKey("rewardlist"))
            {
                if (dic["rewardlist"] != null)
                {
                    if (dic["rewardlist"].ToString() != "System.Object[]")
                    {
                        CPlayerData.Instance.missionrewardList.Clear();
                        
                        string[] farray = (string[])dic["rewardlist"];

                        for (int i = 0; i < farray.Length; i++)
                        {
                            CPlayerData.Instance.missionrewardList.Add(farray[i]);
                        }
                    }
                }
            }

            if (dic.ContainsKey("usedcoupon"))
            {
                if (dic["usedcoupon"] != null)
                {
                    if (dic["usedcoupon"].ToString() != "System.Object[]")
                    {
                        CPlayerData.Instance.usedcoupon.Clear();
                        
                        string[] farray = (string[])dic["usedcoupon"];
                        
                        for (int i = 0; i < farray.Length; i++)
                        {
                            CPlayerData.Instance.usedcoupon.Add(farray[i]);
                        }
                    }
                }
            }

            // share holds DateTime ticks and is reset to 0 unless those ticks fall on today's
            // date. For example, a value from yesterday becomes 0 on load.
            if (dic.ContainsKey("share"))
            {
                CPlayerData.Instance.share = long.Parse(dic["share"].ToString());


                System.DateTime checknow = new System.DateTime(CPlayerData.Instance.share);
                if (checknow.Year != System.DateTime.Now.Year || checknow.Month != System.DateTime.Now.Month || checknow.Date != System.DateTime.Now.Date)
                {
                    CPlayerData.Instance.share = 0;
                }
            }

            // tribute holds millisecond timestamps as strings. A missing key adds a stamp for now
            // to the existing list.
            if (!dic.ContainsKey("tribute"))
            {
                CPlayerData.Instance.tribute.Add((System.DateTime.Now.Ticks/10000).ToString());
            }
            else
            {
                if (dic["tribute"] != null)
                {
                    if (dic["tribute"].ToString() != "System.Object[]")
                    {
                        CPlayerData.Instance.tribute.Clear();
                        
                        string[] farray = (string[])dic["tribute"];

                        // Only the first stamp's date is checked. If it is not today, the list
                        // becomes a single fresh stamp; if it is today, every saved stamp is kept.
                        // An empty array would throw here.
                        long checktime = long.Parse(farray[0]);
                        System.DateTime checknow = new System.DateTime(checktime*10000);

                        if (checknow.Year != System.DateTime.Now.Year || checknow.Month != System.DateTime.Now.Month || checknow.Date != System.DateTime.Now.Date)
                        {
                            CPlayerData.Instance.tribute.Add((System.DateTime.Now.Ticks / 10000).ToString());
                        }
                        else
                        {
                            for (int i = 0; i < farray.Length; i++)
                            {
                                CPlayerData.Instance.tribute.Add(farray[i]);
                            }
                        }
                    }
                }
            }

            // VolatileData.dat must exist and contain an "iso" key; its value becomes the
            // translation manager's language code.
            Dictionary<string, object> dic2 = JsonParser.jsonReader(readStringFromFile("VolatileData.dat"));
            CTransLateSystemManager.Instance.laniso = dic2["iso"].ToString();
            // Equipping is deferred 0.1 seconds through the wait coroutine, after the new Body and
            // weapon above are in place.
            StartCoroutine("wait", 0.1f);
        }
    }

    /// <summary>
    /// Writes the same keys that setting reads back, taken from the live CPlayerData and
    /// CPrefabManager state. Lists are handed to the JSON writer as they are, so their current
    /// contents are what gets written.
    /// </summary>
    public void writePlayerData()
    {
        string writestring = string.Empty;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("strPlayerName", CPlayerData.Instance.playername);
        // The equipped weapon is stored by prefab name, which is the key setEquipment later
        // matches against prefab names.
        dic.Add("strEquipWindex", (CPrefabManager.Instance.default_weapone).name);
        if (CPrefabManager.Instance.default_pet == null)
        {
            dic.Add("strEquipPet", string.Empty);
        }
        else
        {
            dic.Add("strEquipPet", CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index);
        }
        
        dic.Add("iBodyIndex", CPrefabManager.Instance.body_idx);
        dic.Add("iLevel", CPlayerData.Instance.lv);
        dic.Add("iDia", CPlayerData.Instance.dia);
        dic.Add("iClaws", CPlayerData.Instance.claws);
        dic.Add("iCoin", CPlayerData.Instance.raidcoin);
        dic.Add("iGold", CPlayerData.Instance.gold);
        dic.Add("iClearChapter", CPlayerData.Instance.clearchapter);
        dic.Add("iClearStage", CPlayerData.Instance.clearstage);
        dic.Add("iTicket", CPlayerData.Instance.ticektcount);
        dic.Add("iGacha", CPlayerData.Instance.gachaticket);
        dic.Add("iPetGacha", CPlayerData.Instance.petgachaticket);
        dic.Add("arrayItems", CPrefabManager.Instance.userweapons);
        dic.Add("rescuePrincess", CPlayerData.Instance.princess);
        dic.Add("arrFinishQuests", CPlayerData.Instance.finishquests);
        dic.Add("arrLapTime", CPlayerData.Instance.timerecord);
        dic.Add("review", isreview);
        dic.Add("package", CPlayerData.Instance.ispackage);
        dic.Add("share", CPlayerData.Instance.share);
        dic.Add("rewards", CPlayerData.Instance.rewards);

        // setting reads the first tribute entry when the key is present, so an empty list is given
        // a current stamp before saving.
        if (CPlayerData.Instance.tribute.Count <= 0)
        {
            CPlayerData.Instance.tribute.Add((System.DateTime.Now.Ticks / 10000).ToString());
        }

        dic.Add("tribute", CPlayerData.Instance.tribute);
        dic.Add("usedcoupon", CPlayerData.Instance.usedcoupon);
        dic.Add("userpet", CPrefabManager.Instance.userpets);
        dic.Add("mail", CPlayerData.Instance.missionreward);
        dic.Add("rewardlist", CPlayerData.Instance.missionrewardList);
        dic.Add("wincount", CPlayerData.Instance.wincount);
        
        writestring = JsonParser.jsonWriter(dic);
        
        // The whole file is overwritten with a single JSON line.
        writeStringToFile(writestring, "Playerdata.dat");
    }
    
    /// <summary>
    /// Clears every entry from the mailbox list, overwrites the named file with data, and resets
    /// isset. The next Update that finds the player then runs setting again against the new
    /// contents.
    /// </summary>
    public void writeFileData(string file, string data)
    {
        GameObject.Find("UICamera").transform.FindChild("MailBox/Frame/Scroll View/Viewport/Content").GetComponent<CUIMailScroll>().removeall();
        writeStringToFile(data, file);
        isset = false;
    }

    void OnApplicationQuit()
    {
        // Resets the equipped weapon prefab's atk to its WeaponFile value, undoing the saved atk
        // that setEquipment wrote onto the prefab.
        CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk = getWeaponAttack(CPrefabManager.Instance.default_weapone.name);

        // If prevquest is among the finished quests, it is removed together with one lap-time
        // entry that equals the last recorded time. prevquest is then cleared.
        for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
        {
            if (CPlayerData.Instance.finishquests[i].Equals(CPlayerData.Instance.prevquest))
            {
                CPlayerData.Instance.finishquests.Remove(CPlayerData.Instance.prevquest);
                CPlayerData.Instance.timerecord.Remove(CPlayerData.Instance.timerecord[CPlayerData.Instance.timerecord.Count-1]);
            }
        }

        CPlayerData.Instance.prevquest = string.Empty;
    }
    
    /// <summary>
    /// Losing focus freezes time, forces the pause flag and sends pending analytics hits, and an
    /// event is logged first when the scene index is above 0. Regaining focus restores the time
    /// scale and pause state saved at that moment.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if(!focusStatus)
        {
            systemtime = Time.timeScale;
            Time.timeScale = 0;
            systempause = CPlayerData.Instance.ispause;
            CPlayerData.Instance.ispause = true;

            if(Application.loadedLevel>0)
            {
				googleAnalytics.LogEvent("Stage Focus Out", Application.loadedLevelName, SystemInfo.deviceUniqueIdentifier, 3);
				googleAnalytics.DispatchHits ();
            }
			googleAnalytics.DispatchHits ();
            
            // Do things for lost focus
        }
        else
        {
            CPlayerData.Instance.ispause = systempause;
            Time.timeScale = systemtime;
            // Do things for gained focus
        }
    }

    public int getHeroNoteLength()
    {
        return HeroNoteFile.Table.Rows.Length;
    }

    /// <summary>
    /// Returns seven quest indexes for chapter c, matched by comparing strChapter with c as text.
    /// The last matching row wins, and slots stay null when no row matches.
    /// </summary>
    public string[] getHeroNoteIndexs(int c)
    {
        string[] indecs = new string[7];
        
        for (int i = 0; i < HeroNoteFile.Table.Rows.Length; i++)
        {
            if (HeroNoteFile.Table.Rows[i].strChapter == c.ToString())
            {
                indecs[0] = HeroNoteFile.Table.Rows[i].strIndex1;
                indecs[1] = HeroNoteFile.Table.Rows[i].strIndex2;
                indecs[2] = HeroNoteFile.Table.Rows[i].strIndex3;
                indecs[3] = HeroNoteFile.Table.Rows[i].strIndex4;
                indecs[4] = HeroNoteFile.Table.Rows[i].strIndex5;
                indecs[5] = HeroNoteFile.Table.Rows[i].strIndex6;
                indecs[6] = HeroNoteFile.Table.Rows[i].strIndex7;
            }
        }
        
        return indecs;
    }

	/// <summary>
	/// The pet getters scan every row and return the field from the last row whose strIndex equals
	/// s, or 0 when none matches.
	/// </summary>
	public int getPetHp(string s)
	{
		int temp = 0;
		
		for (int i=0; i<PetTableFile.Table.Rows.Length; i++)
		{
			if (PetTableFile.Table.Rows[i].strIndex.Equals(s))
			{
				temp = PetTableFile.Table.Rows[i].iHp;
			}
		}
		
		return temp;
	}

	public int getPetAtt(string s)
	{
		int temp = 0;
		
		for (int i=0; i<PetTableFile.Table.Rows.Length; i++)
		{
			if (PetTableFile.Table.Rows[i].strIndex.Equals(s))
			{
				temp = PetTableFile.Table.Rows[i].iAtt;
			}
		}
		
		return temp;
	}
	
	public int getPetGrade(string s)
	{
		int temp = 0;
		
		for (int i=0; i<PetTableFile.Table.Rows.Length; i++)
		{
			if (PetTableFile.Table.Rows[i].strIndex.Equals(s))
			{
				temp = PetTableFile.Table.Rows[i].iGrade;
			}
		}
		
		return temp;
	}
	
	public int getPetMaxStrength(string s)
	{
		int temp = 0;
		
		for (int i=0; i<PetTableFile.Table.Rows.Length; i++)
		{
			if (PetTableFile.Table.Rows[i].strIndex.Equals(s))
			{
				temp = PetTableFile.Table.Rows[i].iMaxstength;
			}
		}
		
		return temp;
	}

	public int getPetUpHp(string s)
	{
		int temp = 0;
		
		for (int i=0; i<PetTableFile.Table.Rows.Length; i++)
		{
			if (PetTableFile.Table.Rows[i].strIndex.Equals(s))
			{
				temp = PetTableFile.Table.Rows[i].iUpHp;
			}
		}
		
		return temp;
	}
	
	public int getPetUpAtt(string s)
	{
		int temp = 0;
		
		for (int i=0; i<PetTableFile.Table.Rows.Length; i++)
		{
			if (PetTableFile.Table.Rows[i].strIndex.Equals(s))
			{
				temp = PetTableFile.Table.Rows[i].iUpAtt;
			}
		}
		
		return temp;
	}

    /// <summary>
    /// Returns the reward type of the last row for chapter c, or 0 if no row matches;
    /// getHeroNoteRewardValue returns that row's value text, or an empty string.
    /// </summary>
    public int getHeroNoteRewardTye(int c)
    {
        int temp = 0;
        
        for (int i = 0; i < HeroNoteFile.Table.Rows.Length; i++)
        {
            if (HeroNoteFile.Table.Rows[i].strChapter == c.ToString())
            {
                temp = HeroNoteFile.Table.Rows[i].iReward;
            }
        }
        
        return temp;
    }
    
    public string getHeroNoteRewardValue(int c)
    {
        string temp = string.Empty;
        
        for (int i = 0; i < HeroNoteFile.Table.Rows.Length; i++)
        {
            if (HeroNoteFile.Table.Rows[i].strChapter == c.ToString())
            {
                temp = HeroNoteFile.Table.Rows[i].strValue;
            }
        }
        
        return temp;
    }

    /// <summary>
    /// Item name and text lookups return an empty string when no QuestItemFile row has the given
    /// index.
    /// </summary>
    public string getItemName(string idx)
    {
        string temp = string.Empty;
        
        for (int i = 0; i < QuestItemFile.Table.Rows.Length; i++)
        {
            if (QuestItemFile.Table.Rows[i].strIndex.Equals(idx))
            {
                temp = QuestItemFile.Table.Rows[i].strName;
            }
        }
        
        return temp;
    }
    
    public string getItemText(string idx)
    {
        string temp = string.Empty;
        
        for (int i = 0; i < QuestItemFile.Table.Rows.Length; i++)
        {
            if (QuestItemFile.Table.Rows[i].strIndex.Equals(idx))
            {
                temp = QuestItemFile.Table.Rows[i].strText;
            }
        }
        
        return temp;
    }

    /// <summary>
    /// s is a zero-based strength level, matched against iStrengthLevel minus 1, and the first
    /// match is used. The result is a times fSuccessIncreaseValue rounded with Mathf.Round, which
    /// sends halves to the even integer. For example, a=50, s=0 and a factor of 0.1 give 5. No
    /// matching level gives 0.
    /// </summary>
    public int getStrengthMinValue(int a, int s)
    {
        int temp = 0;

        for (int i = 0; i < StrengthFile.Table.Rows.Length; i++)
        {
            if (StrengthFile.Table.Rows[i].iStrengthLevel - 1 == s)
            {
                temp = (int)Mathf.Round(a * StrengthFile.Table.Rows[i].fSuccessIncreaseValue);
                break;
            }
        }

        return temp;
    }
    
    /// <summary>
    /// Uses the same level match as getStrengthMinValue but multiplies by fGreateIncreaseValue.
    /// </summary>
    public int getStrengthMaxValue(int a, int s)
    {
        int temp = 0;
        
        for (int i = 0; i < StrengthFile.Table.Rows.Length; i++)
        {
            if (StrengthFile.Table.Rows[i].iStrengthLevel - 1 == s)
            {
                temp = (int)Mathf.Round(a * StrengthFile.Table.Rows[i].fGreateIncreaseValue);
                break;
            }
        }
        
        return temp;
    }

    /// <summary>
    /// Draws a value in [0, 1]. If it is below the level's fShopGreatChance, the great factor is
    /// used; otherwise the success factor. With a chance of 0.2, a draw of 0.15 picks the great
    /// factor. The product is rounded.
    /// </summary>
    public int getGreatShopStrength(int a, int s)
    {
        int temp = 0;
        float ran = UnityEngine.Random.Range(0.0f, 1.0f);

        for (int i = 0; i < StrengthFile.Table.Rows.Length; i++)
        {
            if (StrengthFile.Table.Rows[i].iStrengthLevel - 1 == s)
            {
                if (ran < StrengthFile.Table.Rows[i].fShopGreatChance)
                {
                    temp = (int)Mathf.Round(a * StrengthFile.Table.Rows[i].fGreateIncreaseValue);
                }
                else
                {
                    temp = (int)Mathf.Round(a * StrengthFile.Table.Rows[i].fSuccessIncreaseValue);
                }
                break;
            }
        }

        return temp;
    }

    /// <summary>
    /// Follows the getGreatShopStrength logic but uses fGachaGreatChance and truncates with an int
    /// cast instead of rounding. For example, 27 times 0.1 gives 2 here, where Mathf.Round would
    /// give 3.
    /// </summary>
    public int getGreatGachaStrength(int a, int s)
    {
        int temp = 0;
        float ran = UnityEngine.Random.Range(0.0f, 1.0f);
        
        for (int i = 0; i < StrengthFile.Table.Rows.Length; i++)
        {
            if (StrengthFile.Table.Rows[i].iStrengthLevel - 1 == s)
            {
                if (ran < StrengthFile.Table.Rows[i].fGachaGreatChance)
                {
                    temp = (int)(a * StrengthFile.Table.Rows[i].fGreateIncreaseValue);
                }
                else
                {
                    temp = (int)(a * StrengthFile.Table.Rows[i].fSuccessIncreaseValue);
                }
                break;
            }
        }
        
        return temp;
    }

    /// <summary>
    /// Follows the gacha version but uses fTrainningGreatChance, and it also truncates.
    /// </summary>
    public int getGreatTrainningStrength(int a, int s)
    {
        int temp = 0;
        float ran = UnityEngine.Random.Range(0.0f, 1.0f);
        
        for (int i = 0; i < StrengthFile.Table.Rows.Length; i++)
        {
            if (StrengthFile.Table.Rows[i].iStrengthLevel - 1 == s)
            {
                if (ran < StrengthFile.Table.Rows[i].fTrainningGreatChance)
                {
                    temp = (int)(a * StrengthFile.Table.Rows[i].fGreateIncreaseValue);
                }
                else
                {
                    temp = (int)(a * StrengthFile.Table.Rows[i].fSuccessIncreaseValue);
                }
                break;
            }
        }

        return temp;
    }

    /// <summary>
    /// Returns three item indexes for the current scene. A row with -1 in either clear field always
    /// applies. Otherwise both clearstage and clearchapter must be at least the row's values, each
    /// compared on its own. Later matching rows overwrite earlier ones, and the slots are null if
    /// nothing matches.
    /// </summary>
    public string[] getShopIndex()
    {
        string[] shopindex = new string[3];
        
        for (int i = 0; i < ShopFile.Table.Rows.Length; i++)
        {
            if (Application.loadedLevelName.Equals(ShopFile.Table.Rows[i].strSceneName))
            {
                if (ShopFile.Table.Rows[i].iClearChapter != -1 && ShopFile.Table.Rows[i].iClearStage != -1)
                {
                    if (CPlayerData.Instance.clearstage >= ShopFile.Table.Rows[i].iClearStage && CPlayerData.Instance.clearchapter >= ShopFile.Table.Rows[i].iClearChapter)
                    {
                        shopindex[0] = ShopFile.Table.Rows[i].strIndex1;
                        shopindex[1] = ShopFile.Table.Rows[i].strIndex2;
                        shopindex[2] = ShopFile.Table.Rows[i].strIndex3;
                    }
                }
                else if (ShopFile.Table.Rows[i].iClearChapter == -1 || ShopFile.Table.Rows[i].iClearStage == -1)
                {                    
                    shopindex[0] = ShopFile.Table.Rows[i].strIndex1;
                    shopindex[1] = ShopFile.Table.Rows[i].strIndex2;
                    shopindex[2] = ShopFile.Table.Rows[i].strIndex3;
                }
            }
        }
        
        return shopindex;
    }
    
    /// <summary>
    /// The stage getters match Scene exactly and return the last matching row's field, or an empty
    /// string or 0 when none matches.
    /// </summary>
    public string getStageName(string scene)
    {
        string temp = string.Empty;
        
        for (int i = 0; i < StageFile.Table.Rows.Length; i++)
        {
            if (StageFile.Table.Rows[i].Scene.Equals(scene))
            {
                temp = StageFile.Table.Rows[i].StageName;
            }
        }
        
        return temp;
    }

    public int getStageState(string scene)
    {
        int temp = 0;
        
        for (int i = 0; i < StageFile.Table.Rows.Length; i++)
        {
            if (StageFile.Table.Rows[i].Scene.Equals(scene))
            {
                temp = StageFile.Table.Rows[i].StageState;
            }
        }
        
        return temp;
    }
    
    public int getStageClearGold(string scene)
    {
        int temp = 0;
        
        for (int i = 0; i < StageFile.Table.Rows.Length; i++)
        {
            if (StageFile.Table.Rows[i].Scene.Equals(scene))
            {
                temp = StageFile.Table.Rows[i].ClearGold;
            }
        }
        
        return temp;
    }

    /// <summary>
    /// The weapon getters return the field of the first row whose strIndex equals idx, or 0 when
    /// none matches.
    /// </summary>
    public int getWeaponPrice(string idx)
    {
        for (int i = 0; i < WeaponFile.Table.Rows.Length; i++)
        {
            if (WeaponFile.Table.Rows[i].strIndex.Equals(idx))
            {
                    return WeaponFile.Table.Rows[i].iGoldcost;
            }
        }

        return 0;
    }

    public int getWeaponDiaPrice(string idx)
    {
        for (int i = 0; i < WeaponFile.Table.Rows.Length; i++)
        {
            if (WeaponFile.Table.Rows[i].strIndex.Equals(idx))
            {
                return WeaponFile.Table.Rows[i].iDiacost;
            }
        }
        
        return 0;
    }

    public int getWeaponStrength(string idx)
    {
        for (int i = 0; i < WeaponFile.Table.Rows.Length; i++)
        {
            if (WeaponFile.Table.Rows[i].strIndex.Equals(idx))
            {
                return WeaponFile.Table.Rows[i].iMaxstength;
            }
        }
        
        return 0;
    }

    public int getWeaponGrade(string idx)
    {
        for (int i = 0; i < WeaponFile.Table.Rows.Length; i++)
        {
            if (WeaponFile.Table.Rows[i].strIndex.Equals(idx))
            {
                return WeaponFile.Table.Rows[i].iGrade;
            }
        }
        
        return 0;
    }

    public int getWeaponAttack(string idx)
    {
        for (int i = 0; i < WeaponFile.Table.Rows.Length; i++)
        {
            if (WeaponFile.Table.Rows[i].strIndex.Equals(idx))
            {
                return WeaponFile.Table.Rows[i].iAtt;
            }
        }
        
        return 0;
    }

    /// <summary>
    /// The quest's Reward text is parsed as an integer, so non-numeric reward text throws here,
    /// while getReward returns it unparsed.
    /// </summary>
    public int getQuestCompleteGold(string idx)
    {
        for (int i = 0; i < QuestFile.Table.Rows.Length; i++)
        {
            if (QuestFile.Table.Rows[i].Scene.Equals(idx))
            {
                return int.Parse(QuestFile.Table.Rows[i].Reward);
            }
        }
        
        return 0;
    }

    /// <summary>
    /// The player-status getters return the first row whose strIndex equals idx. Keys have the
    /// "base_level" form built in Update, and 0 is returned when nothing matches.
    /// </summary>
    public int getUpgradeCost(string idx)
    {
        for (int i = 0; i < StatusFile.Table.Rows.Length; i++)
        {
            if (StatusFile.Table.Rows[i].strIndex.Equals(idx))
            {
                return StatusFile.Table.Rows[i].iUpgradegold;
            }
        }
        
        return 0;
    }
    
    public int getHitPoint(string idx)
    {
        for (int i = 0; i < StatusFile.Table.Rows.Length; i++)
        {
            if (StatusFile.Table.Rows[i].strIndex.Equals(idx))
            {
                return StatusFile.Table.Rows[i].iHp;
            }
        }

        return 0;
    }

    public int getAttack(string idx)
    {
        for (int i = 0; i < StatusFile.Table.Rows.Length; i++)
        {
            if (StatusFile.Table.Rows[i].strIndex.Equals(idx))
            {
                return StatusFile.Table.Rows[i].iAtt;
            }
        }
        
        return 0;
    }

	/// <summary>
	/// Returns the leaderboard index for the last row whose princess index equals p, or an empty
	/// string.
	/// </summary>
	public string getPrincessLeadeBoardIdx(string p)
	{
		string temp = string.Empty;
        
		for (int i = 0; i < PrincessLeaderBoardFile.Table.Rows.Length; i++)
		{
			if (PrincessLeaderBoardFile.Table.Rows[i].princessidx.Equals(p))
			{
				temp = PrincessLeaderBoardFile.Table.Rows[i].leadeboardidx;
			}
		}
		
		return temp;
	}

    /// <summary>
    /// Returns the first matching quest's Reward text, or null when no quest row has this scene.
    /// </summary>
    public string getReward(string idx)
    { 
        for (int i = 0; i < QuestFile.Table.Rows.Length; i++)
        {
            if (QuestFile.Table.Rows[i].Scene.Equals(idx))
            {
                return QuestFile.Table.Rows[i].Reward;
            }
        }
        
        return null;
    }

    public float getJump(string idx)
    {
        for (int i = 0; i < StatusFile.Table.Rows.Length; i++)
        {
            if (StatusFile.Table.Rows[i].strIndex.Equals(idx))
            {
                return StatusFile.Table.Rows[i].fJump;
            }
        }

        return 0;
    }

    public float getSpeed(string idx)
    {
        for (int i = 0; i < StatusFile.Table.Rows.Length; i++)
        {
            if (StatusFile.Table.Rows[i].strIndex.Equals(idx))
            {
                return StatusFile.Table.Rows[i].fSpeed;
            }
        }
        
        return 0;
    }

    /// <summary>
    /// idx chooses time1, time2 or time3 from the last row for scene s; any other idx, or no
    /// matching row, gives 0.
    /// </summary>
    public int getTimeSheet(string s, int idx)
    {
        int temp = 0;
        
        for (int i = 0; i < TimetableFile.Table.Rows.Length; i++)
        {
            if (TimetableFile.Table.Rows[i].Scene.Equals(s))
            {
                if(idx==1)
                {
                    temp = TimetableFile.Table.Rows[i].time1;
                }
                else if(idx==2)
                {
                    temp = TimetableFile.Table.Rows[i].time2;
                }
                else if(idx==3)
                {
                    temp = TimetableFile.Table.Rows[i].time3;
                }
            }
        }
        
        return temp;
    }

    public string getLeaderBoardIndex(string scene)
    {
        string temp = string.Empty;
        
        for (int i = 0; i < LeaderBoardFile.Table.Rows.Length; i++)
        {
            if (LeaderBoardFile.Table.Rows[i].scene.Equals(scene))
            {
                temp = LeaderBoardFile.Table.Rows[i].index;
            }
        }
        
        return temp;
    }

    /// <summary>
    /// Only the part of the current scene name before the first '_' is compared. For example,
    /// "Chapter1 Stage 2_0" is looked up as "Chapter1 Stage 2", and true is returned if any quest
    /// there targets index.
    /// </summary>
    public bool bgetMonsterQuest(string index)
    {
        string[] splitchange = Application.loadedLevelName.Split('_');
        
        for (int i = 0; i < QuestFile.Table.Rows.Length; i++)
        {
            if (QuestFile.Table.Rows[i].Scene.Equals(splitchange[0]) && QuestFile.Table.Rows[i].Value.Equals(index))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rows take consecutive slices of width chance, starting at 0. With chances 0.5, 0.3 and 0.2,
    /// f=0.65 falls in [0.5, 0.8) and picks the second row. An f at or beyond the total, or below
    /// 0, returns an empty string.
    /// </summary>
    public string getGachaItem(float f)
    {
        string tempidx = string.Empty;
        float tempgacha = 0;

        for (int i = 0; i < GachaFile.Table.Rows.Length; i++)
        {
            if (f >= tempgacha && f < tempgacha + GachaFile.Table.Rows[i].chance)
            {
                tempidx = GachaFile.Table.Rows[i].Index;
            }
            
            tempgacha += GachaFile.Table.Rows[i].chance;
        }

        return tempidx;
    }

	public string getPetGachaItem(float f)
	{
		string tempidx = string.Empty;
		float tempgacha = 0;
		
		for (int i = 0; i < PetGachaFile.Table.Rows.Length; i++)
		{
			if (f >= tempgacha && f < tempgacha + PetGachaFile.Table.Rows[i].chance)
			{
				tempidx = PetGachaFile.Table.Rows[i].Index;
			}
			
			tempgacha += PetGachaFile.Table.Rows[i].chance;
		}
		
		return tempidx;
	}

    /// <summary>
    /// Returns the Count of the last quest row that matches both scene and target value, or 0.
    /// </summary>
    public int getMonsterQuest(string scene, string value)
    {
        int temp = 0;
        
        for (int i = 0; i < QuestFile.Table.Rows.Length; i++)
        {
            if (QuestFile.Table.Rows[i].Scene.Equals(scene) && QuestFile.Table.Rows[i].Value.Equals(value))
            {
                temp = QuestFile.Table.Rows[i].Count;
            }
        }
        
        return temp;
    }

    /// <summary>
    /// The four training getters return six per-slot values from the last row whose Index equals
    /// list. Slots stay null or 0 when no row matches.
    /// </summary>
    public string[] getMobTrainning(int list)
    {
        string[] str = new string[6];
        
        for(int i=0;i<TrainningFile.Table.Rows.Length;i++)
        {
            if(TrainningFile.Table.Rows[i].Index==list)
            {
                str[0] = TrainningFile.Table.Rows[i].strMob0;
                str[1] = TrainningFile.Table.Rows[i].strMob1;
                str[2] = TrainningFile.Table.Rows[i].strMob2;
                str[3] = TrainningFile.Table.Rows[i].strMob3;
                str[4] = TrainningFile.Table.Rows[i].strMob4;
                str[5] = TrainningFile.Table.Rows[i].strMob5;
            }
        }
        return str;
    }

    public int[] getMobTrainningHp(int list)
    {
        int[] str = new int[6];
        
        for(int i=0;i<TrainningFile.Table.Rows.Length;i++)
        {
            if(TrainningFile.Table.Rows[i].Index==list)
            {
                str[0] = TrainningFile.Table.Rows[i].iHitpoint0;
                str[1] = TrainningFile.Table.Rows[i].iHitpoint1;
                str[2] = TrainningFile.Table.Rows[i].iHitpoint2;
                str[3] = TrainningFile.Table.Rows[i].iHitpoint3;
                str[4] = TrainningFile.Table.Rows[i].iHitpoint4;
                str[5] = TrainningFile.Table.Rows[i].iHitpoint5;
            }
        }
        return str;
    }
    
    public int[] getMobTrainningAtk(int list)
    {
        int[] str = new int[6];
        
        for(int i=0;i<TrainningFile.Table.Rows.Length;i++)
        {
            if(TrainningFile.Table.Rows[i].Index==list)
            {
                str[0] = TrainningFile.Table.Rows[i].iHitAtk0;
                str[1] = TrainningFile.Table.Rows[i].iHitAtk1;
                str[2] = TrainningFile.Table.Rows[i].iHitAtk2;
                str[3] = TrainningFile.Table.Rows[i].iHitAtk3;
                str[4] = TrainningFile.Table.Rows[i].iHitAtk4;
                str[5] = TrainningFile.Table.Rows[i].iHitAtk5;
            }
        }
        return str;
    }

    public int[] getMobTrainningGold(int list)
    {
        int[] str = new int[6];
        
        for(int i=0;i<TrainningFile.Table.Rows.Length;i++)
        {
            if(TrainningFile.Table.Rows[i].Index==list)
            {
                str[0] = TrainningFile.Table.Rows[i].iGold0;
                str[1] = TrainningFile.Table.Rows[i].iGold1;
                str[2] = TrainningFile.Table.Rows[i].iGold2;
                str[3] = TrainningFile.Table.Rows[i].iGold3;
                str[4] = TrainningFile.Table.Rows[i].iGold4;
                str[5] = TrainningFile.Table.Rows[i].iGold5;
            }
        }
        return str;
    }

    /// <summary>
    /// Returns max HP, attack, resist and gold, in that order, from the first matching monster, or
    /// null when none matches, so callers must check for null.
    /// </summary>
    public int[] getMobData(string index)
    {
        int[] str = new int[4];
        
        for(int i=0;i<MonsterFile.Table.Rows.Length;i++)
        {
            if(MonsterFile.Table.Rows[i].strIndex==index)
            {
                str[0] = MonsterFile.Table.Rows[i].iMaxHitPoint;
                str[1] = MonsterFile.Table.Rows[i].iAttack;
                str[2] = MonsterFile.Table.Rows[i].iRegist;
                str[3] = MonsterFile.Table.Rows[i].iGold;
                return str;
            }
        }
        return null;
    }

    /// <summary>
    /// On iOS it drops the last five characters of dataPath and then the last path segment, and
    /// appends Documents. On Android it uses the parent of persistentDataPath, and elsewhere the
    /// parent of dataPath.
    /// </summary>
    private string pathForDocumentsFile(string fileName)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(Path.Combine(path, "Documents"), fileName);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            string path = Application.persistentDataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, fileName);
        }
        else
        {
            string path = Application.dataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, fileName);
        }
    }
    
    /// <summary>
    /// Returns only the first line of the file, or null when it does not exist. setting and
    /// setEquipment use this for the single-line JSON saves.
    /// </summary>
    public string readStringFromFile(string fileName)
    {
        string path = pathForDocumentsFile(fileName);

        if (File.Exists(path))
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader reader = new StreamReader(fs);           
            string s = null;

            s = reader.ReadLine();
            
            reader.Close();
            fs.Close();

            return s; 
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the whole file, or null when it is missing; the XML loaders need every line.
    /// </summary>
    private string readStringFromFileAll(string fileName)
    {
        string path = pathForDocumentsFile(fileName);
        
        if (File.Exists(path))
        {
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader reader = new StreamReader(fs);           
            string s = null;         
            s = reader.ReadToEnd();
            
            reader.Close();
            fs.Close();
            
            return s; 
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// FileMode.Create creates the file or truncates an existing one. WriteLine adds a trailing
    /// newline, which readStringFromFile drops when it reads the first line.
    /// </summary>
    private void writeStringToFile(string str, string fileName)
    {
        string path = pathForDocumentsFile(fileName);
        FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
        StreamWriter writer = new StreamWriter(fs);         
        writer.WriteLine(str);
        
        writer.Close();
        fs.Close();
    }

    /// <summary>
    /// Finds a manager in the scene on first use and caches it. If none is found and a GameObject
    /// named "GameSystemManager" exists, a new GameObject with that name is created and given the
    /// component; otherwise null is returned.
    /// </summary>
    public static CGameSystemManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(CGameSystemManager)) as CGameSystemManager;

                if (_instance == null && GameObject.Find("GameSystemManager") != null)
                {
                    _instance = new GameObject("GameSystemManager").AddComponent<CGameSystemManager>();
                }
            }
            
            return _instance;
        }
    }
}
