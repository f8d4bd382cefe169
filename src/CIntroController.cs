/*
 * Plays five intro panels, each with an IntroAnimation clip, advancing on a mouse release or when
 * a clip ends. After the last panel, or as soon as a VolatileData.dat save exists, the intro hides
 * itself, turns on the objects list and starts loading the first stage unless the save's tuto flag
 * is true. The intro is skipped when the game system manager marks it as viewed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class CIntroController : MonoBehaviour {

	public List<GameObject> objects = new List<GameObject>();
	public List<Animation> _animation = new List<Animation>();

	private AnimationState _animationstate;
	/// <summary>
	/// Index of the current panel; panels 0 to 4 are used, so _animation needs at least five
	/// entries.
	/// </summary>
	private int i=0;
	private bool init;
	// Use this for initialization
	void Start () {
		_animationstate =_animation[0]["IntroAnimation"];
		// Skip path: shows the objects and disables this intro without playing any panel.
		if(CGameSystemManager.Instance!=null && CGameSystemManager.Instance.isviewintro)
		{
			for(int i=0;i<objects.Count;i++)
			{
				objects[i].SetActive(true);
			}
			this.gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The first clip waits until CTransLateSystemManager's laniso is non-empty; after that
		// init stays true.
		if (CTransLateSystemManager.Instance.laniso.Length>0 && i == 0 && !init) {
			if(!_animationstate.enabled){

				_animation[0].Play();
				init=true;
			}
		}

		if (!init)
			return;
		// A click hides the current panel and shows the next one at once, without waiting for its
		// clip.
		if (Input.GetMouseButtonUp (0)) {
			_animation [i].gameObject.SetActive (false);
				i++;
				if (i >4) {
					this.gameObject.SetActive (false);

					// This loop's i is a local that hides the panel index field.
					for(int i=0;i<objects.Count;i++)
					{
						objects[i].SetActive(true);
					}
				// No save file means the first stage always loads; with a save, it loads only when
				// tuto is false.
				if(readStringFromFile("VolatileData.dat")==null)
				{	
					if(CPlayerData.Instance.nextlevelprogress ==null){
						
						// Starts only if no load is pending: activation is held back while the
						// loading overlay shows, the HUD hides and play pauses, then activation is
						// allowed so the scene switches when loaded.
						CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync("Chapter0 Stage 1_0");
						CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
						
						GameObject.Find("UICamera").transform.FindChild("NextSeneLoading").gameObject.SetActive(true);
						GameObject.Find("UICamera/HUD").gameObject.SetActive(false);
						CPlayerData.Instance.ispause=true;
						CPrefabManager.Instance.isSetting = false;
						CPlayerData.Instance.nextlevelprogress.allowSceneActivation =true;
					}
				}
				else{
					Dictionary<string,object> str = JsonParser.jsonReader(readStringFromFile("VolatileData.dat"));
					// The save is parsed as JSON and must hold a boolean under tuto.
					bool tuto = (bool)str["tuto"];
					
					if(!tuto)
					{
						if(CPlayerData.Instance.nextlevelprogress ==null){
							
							CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync("Chapter0 Stage 1_0");
							CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
							
							GameObject.Find("UICamera").transform.FindChild("NextSeneLoading").gameObject.SetActive(true);
							GameObject.Find("UICamera/HUD").gameObject.SetActive(false);
							CPlayerData.Instance.ispause=true;
							CPrefabManager.Instance.isSetting = false;
							CPlayerData.Instance.nextlevelprogress.allowSceneActivation =true;
						}
					}
				}
					return;
				}
				_animation [i].gameObject.SetActive (true);
				_animationstate = _animation [i]["IntroAnimation"];
				return;
		}
		// Reached the frame after the last clip ended on its own; the intro closes once that state
		// is no longer enabled.
		if (i > 4) 
		{
			if (!_animationstate.enabled) {

				this.gameObject.SetActive (false);
				
				for(int i=0;i<objects.Count;i++)
				{
					objects[i].SetActive(true);
				}
			if(readStringFromFile("VolatileData.dat")==null)
			{	
				if(CPlayerData.Instance.nextlevelprogress ==null){
					
					CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync("Chapter0 Stage 1_0");
					CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
					
					GameObject.Find("UICamera").transform.FindChild("NextSeneLoading").gameObject.SetActive(true);
					GameObject.Find("UICamera/HUD").gameObject.SetActive(false);
					CPlayerData.Instance.ispause=true;
					CPrefabManager.Instance.isSetting = false;
					CPlayerData.Instance.nextlevelprogress.allowSceneActivation =true;
				}}
			else{
				Dictionary<string,object> str = JsonParser.jsonReader(readStringFromFile("VolatileData.dat"));
				bool tuto = (bool)str["tuto"];
				
				if(!tuto)
				{
					if(CPlayerData.Instance.nextlevelprogress ==null){
						
						CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync("Chapter0 Stage 1_0");
						CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
						
						GameObject.Find("UICamera").transform.FindChild("NextSeneLoading").gameObject.SetActive(true);
						GameObject.Find("UICamera/HUD").gameObject.SetActive(false);
						CPlayerData.Instance.ispause=true;
						CPrefabManager.Instance.isSetting = false;
						CPlayerData.Instance.nextlevelprogress.allowSceneActivation =true;
					}
				}}
				return;
			}
		}
		else{
			// Without a click, the next panel starts only after the current clip finishes.
			if (!_animationstate.enabled) {
				_animation [i].gameObject.SetActive (false);
				i++;
				if (i > 4) {
					return;
				}
				_animation [i].gameObject.SetActive (true);
				_animationstate = _animation [i]["IntroAnimation"];
			}
		}
		//tuto
		if(readStringFromFile("VolatileData.dat")!=null)
		{
			// An existing save ends the intro on the first frame after the first clip starts,
			// unless a click already returned.
			this.gameObject.SetActive (false);
			
			for(int i=0;i<objects.Count;i++)
			{
				objects[i].SetActive(true);
			}

			Dictionary<string,object> str = JsonParser.jsonReader(readStringFromFile("VolatileData.dat"));
			bool tuto = (bool)str["tuto"];

			if(!tuto)
			{
				if(CPlayerData.Instance.nextlevelprogress ==null){
					
					CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync("Chapter0 Stage 1_0");
					CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
					
					GameObject.Find("UICamera").transform.FindChild("NextSeneLoading").gameObject.SetActive(true);
					GameObject.Find("UICamera/HUD").gameObject.SetActive(false);
					CPlayerData.Instance.ispause=true;
					CPrefabManager.Instance.isSetting = false;
					CPlayerData.Instance.nextlevelprogress.allowSceneActivation =true;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Builds the save path next to the app data: on desktop, dataPath C:/Game/Game_Data gives
	/// C:/Game/VolatileData.dat.
	/// </summary>
	string pathForDocumentsFile( string fileName )
	{		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			// iOS: drops the last five characters of dataPath and its last folder, then uses the
			// Documents folder there.
			string path = Application.dataPath.Substring( 0, Application.dataPath.Length - 5);
			
			path = path.Substring(0, path.LastIndexOf( '/' ) );
			return Path.Combine(Path.Combine(path, "Documents"), fileName);
		}
		else if( Application.platform == RuntimePlatform.Android)
		{
			string path = Application.persistentDataPath;
			// Android: uses the parent folder of persistentDataPath.
			path = path.Substring(0, path.LastIndexOf( '/' ) );
			return Path.Combine (path, fileName);
		}
		else 
		{
			string path = Application.dataPath;
			path = path.Substring(0, path.LastIndexOf( '/' ) );
			return Path.Combine(path, fileName);
		}
	}
	
	/// <summary>
	/// Returns the whole file text, or null when the file does not exist, which callers take as no
	/// save.
	/// </summary>
	string readStringFromFile( string fileName )
	{
		string path = pathForDocumentsFile (fileName);
		if(File.Exists (path))
		{
			FileStream file = new FileStream(path,FileMode.Open, FileAccess.Read);
			StreamReader sw = new StreamReader(file);
			string result=null;
			result = sw.ReadToEnd();
			sw.Close();
			file.Close();
			return result;
		}
		return null;
	}
	
	void writeStringToFile (string str,string fileName)
	{
		string path = pathForDocumentsFile (fileName);
		
		// FileMode.Create overwrites any existing file; WriteLine adds a trailing newline.
		FileStream file = new FileStream(path,FileMode.Create, FileAccess.Write);
		StreamWriter sw = new StreamWriter(file);		
		sw.WriteLine(str);
		sw.Close();
		file.Close();
	}
}
