/*
 * Keeps a local JSON settings file in step with a remote table list. Start loads or creates the
 * file into a VolatileData, then downloads CDNTable.xml from url[0]. For each known table whose
 * version differs from the stored one, it starts downloadXML to fetch and save that table. The new
 * version is recorded at once and saved at the end of Start. If a fetch fails, downloadXML resets
 * that version to "0" and rewrites the file through write, so the next launch retries. All file
 * access goes through pathForDocumentsFile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;

public class CUILoadingFromCDN : MonoBehaviour {
	public string[] url;
	public UnityEngine.UI.Text _text;
    public CDNTableFile CDNTable;
	public VolatileData vd;

    private IEnumerator Start()
    {
		
		// Defaults used on first run; the loaded branch below overwrites fields from the file.
		vd = new VolatileData("0","0","0","0",true,true);
        // A null result means the file does not exist yet, so the defaults are written out with
        // join set to false and an empty push list.
        if(readStringFromFile ("VolatileData.dat") == null){
			string s = string.Empty;
			Dictionary<string,object> dic = new Dictionary<string,object>();
            dic.Add("prinver",vd.prinver);
			dic.Add("dailyver",vd.dailyver);
			dic.Add("noticever",vd.noticever);
			dic.Add ("Indemnification",vd.Indemnification);
            dic.Add("sound",vd.sound);
            dic.Add("vibe",vd.vibe);
			dic.Add("tuto",vd.istutorial);
			dic.Add("saved",vd.savedtime);
			dic.Add("savedes",vd.savefiledescry);
			dic.Add("step",vd.tutorialstep);
			dic.Add("join",false);
			dic.Add("iso",CTransLateSystemManager.Instance.laniso);
			dic.Add ("langague",CTransLateSystemManager.Instance.langauge);
			dic.Add ("push",new ArrayList());
			s = JsonParser.jsonWriter(dic);
			writeStringToFile (s, "VolatileData.dat");
		}else{
			Dictionary<string,object> data = JsonParser.jsonReader(readStringFromFile ("VolatileData.dat"));
            // These six keys are read with the indexer and casts, so a file missing any of them
            // throws; the later keys are optional and checked with ContainsKey.
            vd.prinver = data["prinver"].ToString();
			vd.dailyver = data["dailyver"].ToString();
			vd.noticever = data["noticever"].ToString();
			if (data.ContainsKey ("Indemnification")) {
				vd.Indemnification = data ["Indemnification"].ToString ();
			}
			// The sound setting is applied at once to the player data and the global audio
			// listener, not just stored.
			CPlayerData.Instance.isSound = vd.sound = (bool)data["sound"];
			AudioListener.pause = !vd.sound;
            vd.vibe = (bool)data["vibe"];
			vd.istutorial = (bool)data["tuto"];
			if (data.ContainsKey ("saved")) {
				vd.savedtime = data ["saved"].ToString ();
			}
			if (data.ContainsKey ("savedes")) {
				vd.savefiledescry = data ["savedes"].ToString ();
			}
			if (data.ContainsKey ("step")) {
				vd.tutorialstep = (int)data ["step"];
			}
			if (data.ContainsKey ("join")) {
				vd.isjoin = (bool)data ["join"];
			}
			if (data.ContainsKey ("iso")) {
				CTransLateSystemManager.Instance.laniso = data ["iso"].ToString ();
			}
			if (data.ContainsKey ("langague")) {
				CTransLateSystemManager.Instance.langauge = data ["langague"].ToString ();
			}
			// When the tutorial flag is off but a step past 1 was saved, the step goes back to 0
			// and the language falls back to English, overriding any iso and language just loaded.
			if (!vd.istutorial && vd.tutorialstep > 1) {
				vd.tutorialstep = 0;
				CTransLateSystemManager.Instance.laniso = "en";
				CTransLateSystemManager.Instance.langauge = "English";
			}
			if (data.ContainsKey ("push")) {
				// A value whose ToString is System.Object[] leaves the existing push list
				// untouched; any other non-null value is cast to string[].
				if (data ["push"] !=null && data ["push"].ToString()!="System.Object[]"){
					vd.push.Clear ();
					string[] tmp = (string[])data ["push"];
					for (int i = 0; i < tmp.Length;i++) {
						bool check = false;
						// Each entry is split on '/' and its first three parts are compared with
						// today's year, month and day; entries from any other day are dropped, so
						// only today's entries survive a reload.
						string[] s = tmp [i].Split ('/');
						if (int.Parse (s [0]) != System.DateTime.Now.Year || int.Parse (s [1]) != System.DateTime.Now.Month || int.Parse (s [2]) != System.DateTime.Now.Day) {
							check = true;
						}
						if (!check) {
							vd.push.Add (tmp [i]);
						}
            		}
				}
			}
		}
		//web上のXMLファイルをダウンロードしてローカルに保存する
        WWW myWWW = new WWW(url[0] + "CDNTable.xml");
        // Start waits here until the table list arrives; nothing below, including
        // DontDestroyOnLoad, runs before that.
        yield return myWWW;
        string jsonData = string.Empty;
        XmlDocument xmlDoc = new XmlDocument();
        // On a failed request the stored versions stay as they are and are written back unchanged.
        if (string.IsNullOrEmpty(myWWW.error))
        {
            jsonData = myWWW.text;
			//読み込んだテキストをクラス化する
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(jsonData);
            MemoryStream stream = new MemoryStream(byteArray);
            XmlReader xmlReader = XmlReader.Create(stream);
            xmlDoc.Load(xmlReader);
            XmlElement rootNode = xmlDoc.DocumentElement;
            XmlNodeList contentNodes = rootNode.ChildNodes;
            // One row per child element of the root; within each, the name and ver children are
            // picked out by tag and other children are ignored.
            CDNTable.Table.Rows = new CDNContent[contentNodes.Count];
            for (int i = 0; i < contentNodes.Count; i++)
            {
                XmlNodeList contents = contentNodes[i].ChildNodes;
                for (int j = 0; j < contents.Count; j++)
                {
					if (contents[j].Name.Equals("name"))
					{
						CDNTable.Table.Rows[i].name = contents[j].InnerText;
					}
					else if (contents[j].Name.Equals("ver"))
                    {
						CDNTable.Table.Rows[i].ver = contents[j].InnerText;
                    }
                }
				// A version mismatch fetches name_ver.xml. For example, PrincessTable with ver 3
				// and a stored "0" starts downloadXML("PrincessTable_3.xml"). The stored version
				// is updated before that download finishes. Rows with other names are skipped.
				if (CDNTable.Table.Rows[i].name.Equals("PrincessTable")) {
					if (vd.prinver != CDNTable.Table.Rows[i].ver) {
						StartCoroutine ("downloadXML", CDNTable.Table.Rows [i].name + "_" + CDNTable.Table.Rows [i].ver + ".xml");
						vd.prinver = CDNTable.Table.Rows[i].ver;
					}
				} else if (CDNTable.Table.Rows[i].name.Equals("DailyRewardTable")) {
					if (vd.dailyver != CDNTable.Table.Rows[i].ver) {
						StartCoroutine ("downloadXML", CDNTable.Table.Rows [i].name + "_" + CDNTable.Table.Rows [i].ver + ".xml");
						vd.dailyver=CDNTable.Table.Rows[i].ver;
					}
				} else if (CDNTable.Table.Rows[i].name.Equals("NoticeTable")) {
					if (vd.noticever != CDNTable.Table.Rows[i].ver) {
						StartCoroutine ("downloadXML", CDNTable.Table.Rows [i].name + "_" + CDNTable.Table.Rows [i].ver + ".xml");
						vd.noticever=CDNTable.Table.Rows[i].ver;
					}
				} else if (CDNTable.Table.Rows[i].name.Equals("IndemnificationTableFile")) {
					if (!vd.Indemnification.Equals(CDNTable.Table.Rows[i].ver)) {
						StartCoroutine ("downloadXML", CDNTable.Table.Rows [i].name + "_" + CDNTable.Table.Rows [i].ver + ".xml");
						vd.Indemnification=CDNTable.Table.Rows[i].ver;
					}
				}
            }
			stream.Close();
        }
		// Saves whether or not the table list was fetched. The keys match write and the first-run
		// branch, so a key added here must be added in both places too.
		string ssss = string.Empty;
		Dictionary<string,object> dic2 = new Dictionary<string,object>();
		dic2.Add("prinver",vd.prinver);
		dic2.Add("dailyver",vd.dailyver);
		dic2.Add("noticever",vd.noticever);
		dic2.Add ("Indemnification",vd.Indemnification);
		dic2.Add("sound",vd.sound);
		dic2.Add("vibe",vd.vibe);
		dic2.Add("tuto",vd.istutorial);
		dic2.Add("saved",vd.savedtime);
		dic2.Add("savedes",vd.savefiledescry);
		dic2.Add("join",vd.isjoin);
		dic2.Add("step",vd.tutorialstep);
		dic2.Add("iso",CTransLateSystemManager.Instance.laniso);
		dic2.Add ("langague",CTransLateSystemManager.Instance.langauge);
		dic2.Add("push",vd.push);
		ssss = JsonParser.jsonWriter(dic2);

		writeStringToFile (ssss, "VolatileData.dat");
		// The object survives scene loads only from here on; the downloadXML coroutines started
		// above run on it.
		DontDestroyOnLoad (this.gameObject);
    }
    /// <summary>
    /// Rewrites the whole settings file from vd and the translation manager's current language;
    /// downloadXML calls it after resetting a version.
    /// </summary>
    public void write(){
		string ssss = string.Empty;
		Dictionary<string,object> dic2 = new Dictionary<string,object>();
		dic2.Add("prinver",vd.prinver);
		dic2.Add("dailyver",vd.dailyver);
		dic2.Add("noticever",vd.noticever);
		dic2.Add ("Indemnification",vd.Indemnification);
		dic2.Add("sound",vd.sound);
		dic2.Add("vibe",vd.vibe);
		dic2.Add("tuto",vd.istutorial);
		dic2.Add("saved",vd.savedtime);
		dic2.Add("savedes",vd.savefiledescry);
		dic2.Add("join",vd.isjoin);
		dic2.Add("step",vd.tutorialstep);
		dic2.Add("iso",CTransLateSystemManager.Instance.laniso);
		dic2.Add ("langague",CTransLateSystemManager.Instance.langauge);
		dic2.Add("push",vd.push);
		ssss = JsonParser.jsonWriter(dic2);

		writeStringToFile (ssss, "VolatileData.dat");
    }

    /// <summary>
    /// Fetches one table from url[0] and saves it under the part of its name before the first
    /// underscore, so PrincessTable_3.xml is stored as PrincessTable.xml. It then asks
    /// CGameSystemManager to load that file. Because of this split, table names must not contain
    /// underscores.
    /// </summary>
    private IEnumerator downloadXML(string path)
    {
        WWW myWWW = new WWW(url[0] + path);
        yield return myWWW;
        string jsonData = string.Empty;
        XmlDocument xmlDoc = new XmlDocument();
        if (string.IsNullOrEmpty(myWWW.error))
        {
			jsonData = myWWW.text;
			string[] s = path.Split ('_');
			writeStringToFile (jsonData, s[0]+".xml");
			Debug.Log (s[0]);
			if (s[0].Equals("PrincessTable")) {
				CGameSystemManager.Instance.getDataFromPrincessFile (s[0]+".xml");
			} else if (s[0].Equals("NoticeTable")) {
				CGameSystemManager.Instance.getDataFromNoticeFile (s[0]+".xml");
			}  else if (s[0].Equals("DailyRewardTable")) {
				CGameSystemManager.Instance.getDataFromDailyFile (s[0]+".xml");
			} else if (s[0].Equals("IndemnificationTableFile")) {
				CGameSystemManager.Instance.getDataFromIndemnificationTableFile (s[0]+".xml");
			}
        }
        else
        {
			// A failed fetch resets that table's version to "0" and saves, undoing the update
			// Start made, so the next launch downloads it again.
			string[] s = path.Split ('_');
			if (s[0].Equals("PrincessTable")) {
				vd.prinver = "0";
			} else if (s[0].Equals("NoticeTable")) {
				vd.noticever = "0";
			} else if (s[0].Equals("DailyRewardTable")) {
				vd.dailyver = "0";
			} else if (s[0].Equals("IndemnificationTableFile")) {
				vd.Indemnification = "0";
			}
			write();
        }
    }

    /// <summary>
    /// Builds a path in a folder above the app data. On iOS, dataPath loses its last five
    /// characters and then its last segment, so /x/App.app/Data becomes /x and the file goes in
    /// /x/Documents. On Android and other platforms the file goes in the parent of
    /// persistentDataPath or dataPath.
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

	/** テキストファイルをstringで読み込む */
    private string readStringFromFile(string fileName)
    {
        // Returns null when the file is absent, which Start treats as a first run.
        string filePath = pathForDocumentsFile(fileName);
        if (File.Exists(filePath))
        {
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            StreamReader streamReader = new StreamReader(fileStream);
            string text = null;
            text = streamReader.ReadToEnd();
            streamReader.Close();
            fileStream.Close();
            return text;
        }

        return null;
    }

	/** 対象パスにテキストファイルを書き込む */
    private void writeStringToFile(string str, string fileName)
    {
        // FileMode.Create replaces any existing file, and WriteLine adds a line break after the
        // text.
        string filePath = pathForDocumentsFile(fileName);
        FileStream fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        StreamWriter streamWriter = new StreamWriter(fileStream);
        streamWriter.WriteLine(str);
        streamWriter.Close();
        fileStream.Close();
    }
}

/// <summary>
/// Holds the saved settings and table versions. The constructor sets only six fields; the rest keep
/// the defaults below.
/// </summary>
public class VolatileData{
	public string prinver = "0";
	public string dailyver = "0";
	public string noticever = "0";
	public string Indemnification = "0";
    public bool sound = true;
    public bool vibe = true;
	public bool istutorial = false;
	public string savedtime =string.Empty;
	public string savefiledescry = string.Empty;
	public bool isjoin =false;
	public List<string> push = new List<string>();
	public int tutorialstep = 0;
	public VolatileData(string p, string d, string n,string i, bool s, bool v){
		prinver = p;
		dailyver = d;
		noticever = n;
		Indemnification = i;
        sound = s;
        vibe = v;
	}
}
