/*
 * Bridges Unity to the Android activity: public methods forward requests such as purchases,
 * sharing, analytics events, alarms and language or country lookups to Java methods on the
 * activity, only when running on Android. Private single-string handlers record the results,
 * updating purchase flags, granting currency in CPlayerData and setting the language or country
 * code on other managers. On startup it also builds an integrity hash from the app's signing
 * signatures, code and native library. One instance survives scene loads; extra copies destroy
 * themselves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;


public class AndroidManager : MonoBehaviour {
	private static AndroidManager _instance;
	public string androidLog = "No Log";
	public string fps = "No fps";
	public bool character2State = false;
	public bool character3State = false;
	public bool character4State = false;
	public bool character5State = false;
	public bool purchaseOk = false;
	public bool purchaseCancle = false;
	public string purchaseOkItemID = string.Empty;
	public string purchaseCancleItemID = string.Empty;
	private bool isstartiap = false;
	private string packname;
	private string itemid;
	private string token;
	public string hash { get; internal set; }
	public string hashSignature { get; internal set; }
	private string hashDex { get; set; }
	private string hashSo { get; set; }
	public AndroidJavaObject activity;
	private string salt
	{
		get
		{
			string s = "salt";
			return s;
		}
	}

	#region life cycle
	void Awake(){
		// The activity handle is only fetched on Android, so every later activity.Call sits behind
		// the same platform check.
		if (Application.platform == RuntimePlatform.Android) {
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
			Initialize ();
		}
	}

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad (gameObject);

		// The count includes this object, so any second copy destroys itself and the first keeps
		// running.
		if (FindObjectsOfType<AndroidManager>().Length > 1) {
			Destroy (gameObject);
		}
	}
	#endregion

	public void Initialize()
	{
		if (Application.platform == RuntimePlatform.Android) {
			RefreshSignature ();
			RefreshSoHash ();
			RefreshClassDex ();
			
			// The parts are joined in a fixed order with the salt last, MD5-hashed, and written as
			// 32 lowercase hex characters.
			string baseStr = hashSignature + hashDex + hashSo + salt;
			byte[] encodedBaseStr = System.Text.Encoding.UTF8.GetBytes (baseStr);

			// MD5 hash
			MD5 md5 = new MD5CryptoServiceProvider ();
			byte[] md5hash = md5.ComputeHash (encodedBaseStr);
			StringBuilder sb2 = new StringBuilder ();
			for (int i = 0; i < md5hash.Length; i++) {
				sb2.Append (md5hash [i].ToString ("x2"));
			}
			hash = sb2.ToString ();
		}
		// Called on every platform; requestLanCode does its own Android check.
		requestLanCode ();
	}

	void RefreshSignature()
	{
		AndroidJavaObject currentActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaObject PackageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		string packageName = currentActivity.Call<string>("getPackageName");
		// Flag 64 is PackageManager.GET_SIGNATURES, which fills the signatures array read below.
		AndroidJavaObject PInfo = PackageManager.Call<AndroidJavaObject>("getPackageInfo", packageName, 64);
		AndroidJavaObject[] signatures = PInfo.Get<AndroidJavaObject[]>("signatures");
		this.hashSignature = string.Empty;
		foreach (AndroidJavaObject jsign in signatures)
		{
			// Each signature's hashCode is appended as uppercase hex with no separator, so two
			// signatures give one joined string.
			this.hashSignature += jsign.Call<int>("hashCode").ToString("X"); // hex string
		}
	}
	
	IEnumerator RefreshClassDex()
	{
		string urlScheme = "jar:file://";
		string apkPath = Application.dataPath;
		string separator = "!/";
		string entry = "classes.dex";
		// A jar:file URL addresses the classes.dex entry inside the APK at Application.dataPath.
		string url = urlScheme + apkPath + separator + entry;
		
		WWW www = new WWW(url);
		// Yields until the WWW request completes before hashing its bytes.
		yield return www;
		
		MD5 md5 = new MD5CryptoServiceProvider ();
		byte[] md5hash = md5.ComputeHash (www.bytes);
		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < md5hash.Length; i++) {
			sb.Append (md5hash [i].ToString ("x2"));
		}
		this.hashDex = sb.ToString ();
		yield break;    
	}
	
	void RefreshSoHash()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");    
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");    
		AndroidJavaObject applicationInfo = currentActivity.Call<AndroidJavaObject>("getApplicationInfo");
		string nativeLibraryDir = applicationInfo.Get<string>("nativeLibraryDir");
		string native_lib = Path.Combine(nativeLibraryDir, ("libunity.so"));
		FileStream natitive_fs = new FileStream(native_lib, FileMode.Open, FileAccess.Read);
		SHA1CryptoServiceProvider native_cryptoTransformSHA256 = new SHA1CryptoServiceProvider();
		// The digest is SHA-1, so hashSo ends up 40 hex characters.
		byte[] native_hash = native_cryptoTransformSHA256.ComputeHash(natitive_fs);
		natitive_fs.Close();

		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < native_hash.Length; i++) {
			sb.Append (native_hash [i].ToString ("x2"));
		}
		this.hashSo = sb.ToString ();
	}

	void LateUpdate()
	{
		// Once package name, SKU and token have all arrived, they are cleared at the end of the
		// frame, so the next purchase starts with empty fields.
		if(packname != null && itemid != null && token != null)
		{
			packname = null;
			itemid = null;
			token = null;
		}
	}
	public void shareSNS()
	{
		if (Application.platform == RuntimePlatform.Android) {
			activity.Call( "ShareSNS", "https://play.google.com/store/apps/details?id=com.ixdelia.elitehero" );
			// Stores raw DateTime ticks, not the millisecond values used in CPlayerData, then
			// saves the player data.
			CPlayerData.Instance.share = System.DateTime.Now.Ticks;
			CGameSystemManager.Instance.writePlayerData();
		}
	}
	public void getShareDia()
	{
		// Adds one diamond without saving.
		CPlayerData.Instance.dia += 1;
	}

	public void Buy( string ItemID )
	{
		// isstartiap blocks a second purchase request; only a "cancle" result or resetPurchase
		// clears it.
		if(!isstartiap){
			if( Application.platform == RuntimePlatform.Android )
			{
				 isstartiap = true;
		   		 activity.Call( "BuyItem" , "" + ItemID );
			}
		}
	}	
	public void Exit()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
		   activity.Call( "quitApplication" );
		}
	}
	public void LocalyticsEvent(string Event )
	{
		if( Application.platform == RuntimePlatform.Android )
		{
		   activity.Call( "OnEvent" , "" + Event ); 
		}
	}

	/// <summary>
	/// Sends one event name with two extra values to the Java OnEventD method.
	/// </summary>
	public void LocalyticsEvent(string e, string Event1, string Event2)
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			activity.Call( "OnEventD" , e,  Event1, Event2 ); 
		}
	}
	private void PurchaseOk( string ItemID )
	{
		purchaseOkItemID = ItemID;
	}
	
	private void PurchaseCancle( string ItemID )
	{
		purchaseCancleItemID = ItemID;
	}
	private void getSenderID(string strRegId)
	{
	}

	private void PurchaseResult( string result )
	{
		// Results other than "ok" and "cancle" change nothing.
		if(result == "ok")
		{
			purchaseOk = true;
		}
		else if(result == "cancle")
		{
			purchaseCancle = true;
			isstartiap = false;
		}
	}

	private void PurchasePN( string p)
	{
		packname = p;
	}
	private void PurchaseSKU( string sku)
	{
		itemid = sku;

		// Diamond SKUs grant 20, 40, 245 or 594 diamonds; the package SKU grants 60 diamonds, 10
		// tickets and 50000 gold and hides the purchase popup. Any other SKU grants nothing.
		if(sku.Equals("eliteherodiamond0499"))
		{
			CPlayerData.Instance.dia += 20;
		}else if(sku.Equals("eliteherodiamond0999"))
		{
			CPlayerData.Instance.dia += 40;
		}else if(sku.Equals("eliteherodiamond4999"))
		{
			CPlayerData.Instance.dia += 245;
		}else if(sku.Equals("eliteherodiamond9999"))
		{
			CPlayerData.Instance.dia += 594;
		}else if(sku.Equals("adventurerpackage"))
		{
			CPlayerData.Instance.dia += 60;
			CPlayerData.Instance.ticektcount += 10;
			CPlayerData.Instance.gold += 50000;

			GameObject.Find("UICamera").transform.FindChild("PurchasePopup").gameObject.SetActive(false);
		}

		// Runs for every SKU, recognized or not: writes the player data, then the cloud autosave.
		CGameSystemManager.Instance.writePlayerData();
		CGooglePlayController.Instance.AutoSaveToCloud();
	}
	
	private void resetPurchase(string s)
	{
		isstartiap = false;
	}

	private void Purchasetoken( string t)
	{
		token = t;
	}

	private void PurchaseReceipt(string packname, string sku, string token)
	{
	}
	
	private void PurchaseSignature( string signatureData)
	{
	}
	#region push
	
	public void requestpushID()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			activity.Call( "getPushID" ); 
		}
	}

	public void requestLanCode()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			activity.Call( "LanCode" ); 
		}
	}

	public void requestAlramP(string time, string title, string text)
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			activity.Call( "pushAlram" , time, title, text); 
		}
	}

	public void requestAlramD(string time, string title, string text)
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			activity.Call( "pushAlram" , time, title, text); 
		}
	}

	public void requestAlramT()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			activity.Call( "pushAlramT"); 
		}
	}
	
	private void getLanguageCode (string c)
	{
		// Lowercases first, so "KO" matches as "ko"; any code outside these 17 falls back to "en",
		// so "nl" becomes "en".
		string code = c.ToLower();

		bool isTemp = false;
		if(code.Equals("ko"))
			isTemp = true;
		if(code.Equals("ja"))
			isTemp = true;
		if(code.Equals("en"))
			isTemp = true;
		if(code.Equals("zh"))
			isTemp = true;
		if(code.Equals("fr"))
			isTemp = true;
		if(code.Equals("de"))
			isTemp = true;
		if(code.Equals("pt"))
			isTemp = true;
		if(code.Equals("ru"))
			isTemp = true;
		if(code.Equals("cs"))
			isTemp = true;
		if(code.Equals("ct"))
			isTemp = true;
		if(code.Equals("it"))
			isTemp = true;
		if(code.Equals("es"))
			isTemp = true;
		if(code.Equals("id"))
			isTemp = true;
		if(code.Equals("vi"))
			isTemp = true;
		if(code.Equals("tr"))
			isTemp = true;
		if(code.Equals("th"))
			isTemp = true;
		if(code.Equals("hi"))
			isTemp = true;

		if(!isTemp)
		{
			code = "en";
		}

		CTransLateSystemManager.Instance.laniso = code;
	}

	public void requestCountryCode()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			activity.Call( "CountryCode" ); 
		}
	}
	
	private void getContryCode(string code)
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			// The code goes to the real-time manager when it exists and otherwise to the raid
			// manager; with neither, it is dropped.
			if(CRealTimeManager.Instance != null)
			{
				CRealTimeManager.Instance.countrycode = code;
			}else if(CRealTimeRaidManager.Instance != null)
			{
				CRealTimeRaidManager.Instance.countrycode = code;
			}
		}
	}
	#endregion
	private void CharacterPurchaseState(string itemID)
	{
		// Each known character ID sets its flag; other IDs are ignored and flags are never cleared
		// here.
		if("character2".Equals(itemID))
		{
			character2State = true;
		}
		if("character3".Equals(itemID))
		{
			character3State = true;
		}
		if("character4".Equals(itemID))
		{
			character4State = true;
		}
		if("character5".Equals(itemID))
		{
			character5State = true;
		}
	}


	private void ApplicationQuit(string message)
	{
		Application.Quit();
	}
	
	private void LabelLog(string message)
	{
		androidLog = "Log : " + message;
	}
	/// <summary>
	/// Performs the same find-or-create lookup as Instance but returns nothing.
	/// </summary>
	public void init()
	{
		if (_instance == null) {
			_instance = FindObjectOfType (typeof(AndroidManager)) as AndroidManager;
			
			if (_instance == null) {
				var obj = new GameObject ("AndroidManager");
				_instance = obj.AddComponent<AndroidManager> ();
			}
		}
	}
	/// <summary>
	/// Finds an AndroidManager in the scene or creates an AndroidManager object carrying one, and
	/// caches it.
	/// </summary>
	public static AndroidManager Instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(AndroidManager)) as AndroidManager;
				
				if (_instance == null) {
					var obj = new GameObject ("AndroidManager");
					_instance = obj.AddComponent<AndroidManager> ();
				}
			}
			return _instance;
		}
	}
}
