/*
 * Runs the in-game UI layer: it resets or reads shared player state held in the CPlayerData and
 * CGameSystemManager singletons, redraws health bars and popups every frame, and starts scene
 * changes. Scene loads begin with LoadLevelAsync with activation held off, and the handle is
 * stored in CPlayerData.Instance.nextlevelprogress. Update later releases activation once the
 * loading animation has played far enough. Scene index 0 is treated as the lobby, where option
 * toggles, arena and raid entry checks and popup visibility are handled, while higher indices are
 * stages. Mission entry first asks an NTP server for the current UTC time and refuses to start
 * when no time comes back or the competitive deadline has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Net.Sockets;
using System.Net;

public class CUIController : MonoBehaviour {
	/// <summary>
	/// When set, a player death in setPlayerHitPoint also hides the HUD and shows the PlayerDeath
	/// object.
	/// </summary>
	public bool istestmode;
	private int playerHP;
	private GameObject lastheart;
	public GameObject objects;
	public Image pethpbar;
	public Image hpbar;
	/// <summary>
	/// Hit points the trailing back bar drops per frame, set in setPlayerHitPoint to one percent of
	/// max HP and never below 1; e.g. max HP 250 gives 2, so a drop from 250 to 200 is caught up in
	/// 25 frames.
	/// </summary>
	private int hpoffset = 1;
	/// <summary>
	/// Set to 1 by setAniPlay and setAniPlay2, and put back to 0 in Update once either strength
	/// animation is no longer enabled.
	/// </summary>
	private int state= 0;
	/// <summary>
	/// Trailing bar that shows playerPrevHitPoint, so damage appears as a shrinking band behind
	/// hpbar; it may be unassigned, and every write to it checks for null first.
	/// </summary>
	public Image hpbar_back;
	public GameObject block;
	public RectTransform toggle;
	public GameObject retrybutton;
	public GameObject great;
	public GameObject success;
	// Use this for initialization
	void Start () {


		// Any scene above index 0 is a stage whose name must contain an underscore: the part
		// before it names the stage and the part after it the sub-stage, e.g. "Level2 Stage 1_0"
		// splits into "Level2 Stage 1" and "0".
		if(Application.loadedLevel > 0){
			transform.FindChild("HUD/Canvas2/StageName").gameObject.SetActive(true);
			string[] strarry = Application.loadedLevelName.Split('_');

			// Only sub-stage "0" logs the analytics entry event, so later parts of the same stage
			// are not counted again.
			if(strarry[1].Equals("0")){
				CGameSystemManager.Instance.googleAnalytics.LogEvent("Stage Enter", strarry[0], SystemInfo.deviceUniqueIdentifier, 1);
				CGameSystemManager.Instance.googleAnalytics.DispatchHits();
			}
		}else{
			// Back in the lobby, per-run state is cleared: the pending load handle, previous scene
			// and quest, retry count and play flag; the pet's HP is refilled to its maximum.
			CPlayerData.Instance.nextlevelprogress = null;
			CPlayerData.Instance.prevscene = string.Empty;
			CPlayerData.Instance.isre = false;
			CPlayerData.Instance.pos_y = 0;
			CPlayerData.Instance.isonplay = false;
			CPlayerData.Instance.prevquest = string.Empty;
			CGameSystemManager.Instance.retrycount = 0;
			CPlayerData.Instance.petHitPoint = CPlayerData.Instance.petMaxHitPoint;
			Screen.sleepTimeout = SleepTimeout.SystemSetting; 
		}

		CPlayerData.Instance.prevgold = 0;
		// Starting the back bar equal to current HP means it has nothing to catch up when the
		// scene opens.
		CPlayerData.Instance.playerPrevHitPoint = CPlayerData.Instance.playerHitPoint;

		// Ratio of previous HP to max gives the fill amount, e.g. 75 of 100 gives 0.75.
		float prevHP = (float)CPlayerData.Instance.playerPrevHitPoint / (float)CPlayerData.Instance.playerMaxHitPoint;
		if(hpbar_back != null){
			hpbar_back.fillAmount = prevHP;
		}
		if(Application.loadedLevel == 0)
		CGooglePlayController.Instance.Init();
		// Draws the front bar and sets hpoffset; if HP is already 0 or less it opens the game-over
		// popup at once.
		setPlayerHitPoint();
		CGameSystemManager.Instance.nowPopup.Clear();
		// Cleared again after both branches so a stage also starts with no pending scene load.
		CPlayerData.Instance.nextlevelprogress = null;
	}

	//default Windows time server
	public string ntpServer = "time.windows.com";
	/// <summary>
	/// Sends a 48-byte NTP request over UDP and reuses the same buffer for the reply. Returns
	/// DateTime.MinValue when the host name cannot be resolved or the send or receive throws a
	/// SocketException, including the receive timeout; callers detect that through Ticks &lt;= 0.
	/// </summary>
	public DateTime GetNetworkTime()
	{

		
		// NTP message size
		var ntpData = new byte[48];
		
		//Setting the Leap Indicator, Version Number and Mode values
		ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode);
		
		IPAddress[] addresses=null;
		
		try
		{
			// Only the first resolved address is used.
			addresses = Dns.GetHostEntry(ntpServer).AddressList;
		}
		catch
		{
			return DateTime.MinValue;
		}
		
		//The UDP port number assigned to NTP is 123
		var ipEndPoint = new IPEndPoint(addresses[0], 123);
		//NTP uses UDP
		
		var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
		
		try
		{
			socket.Connect(ipEndPoint);
			// Timeout is in milliseconds and is set before Send and Receive so a missing reply
			// ends in a SocketException.
			socket.ReceiveTimeout = 3000;
			//Stops code hang if NTP is blocked
			socket.Send(ntpData);
			socket.Receive(ntpData);
		}
		catch (SocketException)
		{
			return DateTime.MinValue;
		}
		finally
		{
			// Runs on success and on the caught failure, so the socket is closed either way.
			socket.Close();
		}
		
		// The server's transmit timestamp starts at byte 40: 32 bits of whole seconds since the
		// epoch built below, then 32 bits of fraction, both big-endian.
		byte offsetTransmitTime = 40;
		// BitConverter reads in the machine's byte order; the unconditional swap below assumes a
		// little-endian machine.
		ulong intPart = BitConverter.ToUInt32(ntpData, offsetTransmitTime);
		ulong fractPart = BitConverter.ToUInt32(ntpData, offsetTransmitTime + 4);
		
		//Converting NTP time format to milliseconds
		intPart = SwapEndianness(intPart);
		fractPart = SwapEndianness(fractPart);
		
		// Whole seconds times 1000 plus the fraction scaled by 1000 / 2^32; e.g. a fraction of
		// 0x80000000 (half a second) adds 500 ms.
		var milliseconds = (intPart*1000) + ((fractPart*1000)/0x100000000L);
		
		//**UTC** time
		var networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);
		
		// The DateTime was built with DateTimeKind.Utc, so ToUniversalTime returns it unchanged.
		return networkDateTime.ToUniversalTime();
	}
	public void joinCompetive(){
		// Marks the player as joined in the vd record held by CUILoadingFromCDN, then persists
		// that record with write.
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.isjoin = true;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();
	}
	/// <summary>
	/// Reverses the order of the four low bytes, e.g. 0x11223344 becomes 0x44332211; any bits above
	/// 32 are dropped.
	/// </summary>
	static UInt32 SwapEndianness(ulong x)
	{
		return (uint)(((x & 0x000000ff) << 24) +
		              ((x & 0x0000ff00) << 8) +
		              ((x & 0x00ff0000) >> 8) +
		              ((x & 0xff000000) >> 24));
	}

	// Update is called once per frame
	void Update () {
		// A map request flagged in CPlayerData opens the map popup once in the lobby, and the flag
		// is cleared so it does not reopen next frame.
		if (CPlayerData.Instance.isMap && Application.loadedLevel == 0) 
		{
			transform.FindChild ("PopUpUI").gameObject.SetActive (true);
			transform.FindChild ("PopUpUI").FindChild ("Map").gameObject.SetActive (true);
			CPlayerData.Instance.isMap = false;
		}

		if (Application.loadedLevel == 0) {
			// Clearing any chapter or stage removes the lock over the training button.
			if (CPlayerData.Instance.clearchapter > 0 || CPlayerData.Instance.clearstage > 0) {
				transform.FindChild ("HUD/Canvas/Traing/lock").gameObject.SetActive (false);
			}
		}
		// While paused, the block object is shown over the screen; it is hidden whenever ispause
		// is false.
		if(CPlayerData.Instance.ispause){
			block.SetActive(true);
			
			if(CPlayerData.Instance.playerHitPoint <= 0)
			{
				CPlayerData.Instance.ispause=true;
			}
			if(Application.loadedLevel > 0){
				if(transform.FindChild("PopUpUI/Result").gameObject.activeInHierarchy){
					GetComponent<AudioSource>().Stop();
					CPlayerData.Instance.ispause=true;
				}
				if(GameObject.Find("Main Camera/Canvas/Lock")!=null && GameObject.Find("Main Camera/Canvas/Lock").gameObject.activeInHierarchy){
					CPlayerData.Instance.ispause=true;
				}
			}
		}
		else
		{
			block.SetActive(false);
		}
		// While a scene load is pending, the joystick is hidden and activation is released once
		// the loading animation is far enough along: 95% of LoadingAnimation or 50% of
		// LoadingAnimation2. The new scene therefore appears only after the animation has mostly
		// played.
		if(CPlayerData.Instance.nextlevelprogress != null){
			transform.FindChild("HUD").FindChild("Joystick").gameObject.SetActive(false);
			if(!CPlayerData.Instance.nextlevelprogress.allowSceneActivation){
				Animation ani = transform.FindChild("NextSeneLoading").FindChild("PlayerForLoading").GetComponent<Animation>();
				if(ani["LoadingAnimation"].enabled){
	                if (ani["LoadingAnimation"].normalizedTime >= 0.95f)
	                {
	                    CPlayerData.Instance.nextlevelprogress.allowSceneActivation = true;
	                }
				}else if(ani["LoadingAnimation2"].enabled){
	                if (ani["LoadingAnimation2"].normalizedTime >= 0.5f)
	                {
	                    CPlayerData.Instance.nextlevelprogress.allowSceneActivation = true;
	                }
				}
			}
		}
		// Only drops are animated: the back bar moves down by hpoffset per frame, e.g. from 100 to
		// 90 with offset 1 takes 10 frames. When HP rises above the previous value, the back value
		// is not raised.
		if(CPlayerData.Instance.playerPrevHitPoint != CPlayerData.Instance.playerHitPoint){
			if(CPlayerData.Instance.playerPrevHitPoint > CPlayerData.Instance.playerHitPoint)
				CPlayerData.Instance.playerPrevHitPoint-=hpoffset;
			float prevHP = (float)CPlayerData.Instance.playerPrevHitPoint / (float)CPlayerData.Instance.playerMaxHitPoint;
			if(hpbar_back != null)
				hpbar_back.fillAmount = prevHP;
		}

		// Only the off state of sound and vibration is pushed to the option popup each frame.
		if(!CPlayerData.Instance.isSound){
			transform.FindChild("PopUpUI/OptionPopup/Option/Sound/On").gameObject.SetActive(false);
			transform.FindChild("PopUpUI/OptionPopup/Option/Sound/Off").gameObject.SetActive(true);
		}
		if(!CPlayerData.Instance.isVibe){
			transform.FindChild("PopUpUI/OptionPopup/Option/Vibe/On").gameObject.SetActive(false);
			transform.FindChild("PopUpUI/OptionPopup/Option/Vibe/Off").gameObject.SetActive(true);
		}
		
	    if(Application.loadedLevel == 0){
			if(state == 1){
				Animation a = GetComponent<Animation>();
				if (!a["strength"].enabled) {
					state = 0;
				}
				if (!a["strength_pet"].enabled) {
					state = 0;
				}
			}

			// In the lobby, objects is hidden while the Shop, Info, Map or Dragon popup is open.
			// It is shown again only when none of them is open and no scene load is pending.
			if (objects.activeInHierarchy) {
				if (transform.FindChild("PopUpUI/Shop").gameObject.activeInHierarchy) {
					objects.SetActive(false);
				}else if (transform.FindChild("PopUpUI/Info").gameObject.activeInHierarchy) {
					objects.SetActive(false);
				}else if (transform.FindChild("PopUpUI/Map").gameObject.activeInHierarchy) {
					objects.SetActive(false);
				}else if (transform.FindChild("PopUpUI/Dragon").gameObject.activeInHierarchy) {
					objects.SetActive(false);
				}
			}else{
				if (transform.FindChild("PopUpUI/Shop").gameObject.activeInHierarchy) {
					objects.SetActive(false);
				}else if (transform.FindChild("PopUpUI/Info").gameObject.activeInHierarchy) {
					objects.SetActive(false);
				}else if (transform.FindChild("PopUpUI/Map").gameObject.activeInHierarchy) {
					objects.SetActive(false);
				}else if (transform.FindChild("PopUpUI/Dragon").gameObject.activeInHierarchy) {
					objects.SetActive(false);
				}else if (CPlayerData.Instance.nextlevelprogress == null) {
					objects.SetActive(true);
				}
			}
		}	

	}
	public void share(){
		CPublicPopup.Instance.setTextshare(AndroidManager.Instance,"shareSNS");
	}
	public void setpause(){
		CPlayerData.Instance.ispause=true;
	}
	/// <summary>
	/// Unpauses only while the player is alive, then pauses again if the charge, shop or info popup
	/// is still open, so closing one popup does not resume play behind another.
	/// </summary>
	public void setunPause(){
		if(CPlayerData.Instance.playerHitPoint > 0)
		{
			CPlayerData.Instance.ispause=false;
		}
		if(transform.root.FindChild("PopUpUI/Charge/Back").gameObject.activeInHierarchy)
		{
			CPlayerData.Instance.ispause=true;
		}
		else if(transform.root.FindChild("PopUpUI/Shop").gameObject.activeInHierarchy)
		{
			CPlayerData.Instance.ispause=true;
		}else if(transform.root.FindChild("PopUpUI/Info").gameObject.activeInHierarchy)
		{
			CPlayerData.Instance.ispause=true;
		}
	}
	/// <summary>
	/// The first network time read only checks that time is reachable; the deadline check below
	/// reads it again.
	/// </summary>
	public void missionStart(string scene){
		DateTime dt = transform.root.GetComponent<CUIController>().GetNetworkTime();
		if(dt.Ticks <= 0){
			CPublicPopup.Instance.setTextDissConnect();
			return;
		}
		// The first competitive table row holds the deadline as "year/month/day/hour" in UTC; a
		// current time later than that shows the mission-ended popup instead of loading.
		string[] tim = CGameSystemManager.Instance.CompetiveTableFile.Table.Rows[0].time.Split('/');
		DateTime dt1 = transform.root.GetComponent<CUIController>().GetNetworkTime();
		long lon = dt1.Ticks;
		DateTime dt2 = new DateTime(int.Parse(tim[0]),int.Parse(tim[1]),int.Parse(tim[2]),int.Parse(tim[3]),0,0,DateTimeKind.Utc);
		if(lon > dt2.Ticks){
			CPublicPopup.Instance.setTextEndMission();
			return;
		}
		transform.root.FindChild("HUD").gameObject.SetActive(false);
		transform.root.FindChild("HUD/TreasureBox").gameObject.SetActive(false);
		transform.root.FindChild("PopUpUI/Map").gameObject.SetActive(false);
		transform.root.FindChild("NextSeneLoading").gameObject.SetActive(true);
		// Player data is saved before the scene change starts.
		CGameSystemManager.Instance.writePlayerData();
		// Only one load may be pending; a repeat tap while nextlevelprogress is set only repeats
		// the UI changes above.
		if(CPlayerData.Instance.nextlevelprogress == null){
			System.GC.Collect();
			CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync(scene);
			// Activation stays off here; Update turns it on when the loading animation is far
			// enough along.
			CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
			CPrefabManager.Instance.isSetting=false;
			transform.root.GetComponent<CUIController>().closeAllPopup();
			transform.root.FindChild("Sound/StartButtonSound").GetComponent<AudioSource>().Play();
		}
		// Pet HP for the run is base HP plus strength times the per-strength bonus, e.g. base 100,
		// strength 3 and bonus 20 give 160. If several owned pets match the default pet's index,
		// the last one found is used.
		if(CPrefabManager.Instance.default_pet!= null){
			UserPet us = null;
			for(int i=0;i< CPrefabManager.Instance.userpets.Count;i++){
				if(CPrefabManager.Instance.userpets[i].itemindex.Equals(CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index)){
					us = CPrefabManager.Instance.userpets[i];
				}
			}
			CPlayerData.Instance.petHitPoint = CPlayerData.Instance.petMaxHitPoint = CGameSystemManager.Instance.getPetHp(us.itemindex)+ us.strength * CGameSystemManager.Instance.getPetUpHp(us.itemindex);
		}
	}
	/// <summary>
	/// Hides every PopUpUI child except the three item popups and plays the close sound. PopUpUI
	/// itself is hidden only in the lobby; play is unpaused and tutorial step 4 is shown again if
	/// it exists.
	/// </summary>
	public void closeAllPopup(){
		for(int i = 0;i<transform.FindChild("PopUpUI").childCount;i++){
			if(transform.FindChild("PopUpUI").GetChild(i).name.Equals("Popup_Item_L")){
				continue;
			}
			if(transform.FindChild("PopUpUI").GetChild(i).name.Equals("Popup_Item_R")){
				continue;
			}
			if(transform.FindChild("PopUpUI").GetChild(i).name.Equals("Popup_Item_P")){
				continue;
			}
			transform.FindChild("PopUpUI").GetChild(i).gameObject.SetActive(false);
		}
		transform.FindChild("Sound/CloseSound").GetComponent<AudioSource>().Play();
		if(Application.loadedLevel == 0)
			transform.FindChild("PopUpUI").gameObject.SetActive(false);
		CPlayerData.Instance.ispause = false;
		if(GameObject.Find("Tutorial")!=null && GameObject.Find("Tutorial").transform.FindChild("4"))
		GameObject.Find("Tutorial").transform.FindChild("4").gameObject.SetActive(true);

		System.GC.Collect();

	}
	public void touchscreenkeyboardopen(){
		TouchScreenKeyboardType t;
		t = TouchScreenKeyboardType.Default;
		// Opens the system on-screen keyboard with empty starting text and the default layout.
		TouchScreenKeyboard.Open("",t , false, false, false);
	}
	public void openURL(string s){
		Application.OpenURL(s);
	}
	/// <summary>
	/// Adds i and clamps at max HP, e.g. 90 + 30 with max 100 gives 100; only the data changes
	/// here, and the bars are not redrawn.
	/// </summary>
	public void restoreHealth(int i){
		CPlayerData.Instance.playerHitPoint +=i;
		if(CPlayerData.Instance.playerHitPoint>CPlayerData.Instance.playerMaxHitPoint){
			CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
		}
	}
	public void showLeaderBoard(){
		CGooglePlayController.Instance.showLeaderBoard();
	}
	
	public void showAchievement(){
		CGooglePlayController.Instance.ShowAchievement();
	}
	/// <summary>
	/// A tap is ignored while a cloud save or load is already running, so saves never overlap.
	/// </summary>
	public void saveCloud(){
		if(CGooglePlayController.Instance.mSaving){
			return;
		}
		if(CGooglePlayController.Instance.isloading){
			return;
		}
		transform.FindChild("HUD/Toggle/Toggle_Save").GetComponent<Animation>().Play();
		CGooglePlayController.Instance.SaveToCloud();
	}
	public void LoadCloud(){
		CGooglePlayController.Instance.LoadFromCloud();
	}
	public void deletesave(){
		CGooglePlayController.Instance.ShowSelectUI();
	}
	public void viberationOn(){
		// Each option toggle is kept in both CPlayerData and the vd record, and write persists it
		// at once.
		CPlayerData.Instance.isVibe = true;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.vibe=true;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();
	}
	public void viberationOff(){
		CPlayerData.Instance.isVibe = false;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.vibe=false;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();

	}
	public void soundOn(){
		CPlayerData.Instance.isSound = true;
		// Sound settings also pause or resume all audio through AudioListener, not just the flag.
		AudioListener.pause = false;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.sound=true;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();
	}
	public void soundOff(){
		CPlayerData.Instance.isSound = false;
		AudioListener.pause = true;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.sound=false;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();
	}
	public void popupgacha(){
		string s0 = CTransLateSystemManager.Instance.getTransLation("ui_0006");
		// With 19 or more weapons owned, the inventory-full popup is shown, this object is hidden
		// and nothing is offered.
		if(CPrefabManager.Instance.userweapons.Count >= 19){
			CPublicPopup.Instance.transform.parent.gameObject.SetActive(true);
			CPublicPopup.Instance.gameObject.SetActive(true);
			CPublicPopup.Instance.setTextInvenFull();
			gameObject.SetActive(false);
			return;
		}
		int cost = 12;
		CPublicPopup.Instance.transform.parent.gameObject.SetActive(true);
		// Offers the draw for 12 dia, passing this and the name "gacha1" to the confirm popup;
		// with too little dia the shortage popup is shown instead.
		if(CPlayerData.Instance.dia >= cost){
			CPublicPopup.Instance.setTextDia(this,"gacha1",s0,cost.ToString(),CTransLateSystemManager.Instance.getTransLation("popup_0035"));
		}else{
			CPublicPopup.Instance.setTextDia();	
		}
	}
	public void gacha1(){
		transform.FindChild("DepthGacha").gameObject.SetActive(false);
		transform.FindChild("gacha").gameObject.SetActive(true);
	}
	public void popuppet(){
		string s0 = CTransLateSystemManager.Instance.getTransLation("ui_0038");
		int cost = 20;
		CPublicPopup.Instance.transform.parent.gameObject.SetActive(true);
		if(CPlayerData.Instance.dia >= cost){
			// Same flow as popupgacha, at 20 dia with "pet1" as the name passed on.
			CPublicPopup.Instance.setTextDia(this,"pet1",s0,cost.ToString(),CTransLateSystemManager.Instance.getTransLation("popup_0035"));
		}else{
			CPublicPopup.Instance.setTextDia();	
		}
	}
	public void pet1(){
		transform.FindChild("DepthGacha").gameObject.SetActive(false);
		transform.FindChild("PetGacha").gameObject.SetActive(true);
	}
	public void enterArena(){
		// Lobby entry requires Google Play sign-in and is refused with popup 0074 when any of
		// these holds: gold over 10,000,000, dia 700 or more, ticket count 1000 or more, HP 2500
		// or more, pet max HP 1100 or more, or any pet strength above 25.
		if(Application.loadedLevel == 0){
			if(!CGooglePlayController.Instance.isLogin()){
				transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0080").GetComponent<CTargetPlayAnimation>().playanimation();
				CGooglePlayController.Instance.Init();
				return;
			}else{
				if((CPlayerData.Instance.gold) > 10000000){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else if((CPlayerData.Instance.dia) >= 700){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else if((CPlayerData.Instance.ticektcount) >= 1000){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else if((CPlayerData.Instance.playerHitPoint) >= 2500){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else if((CPlayerData.Instance.petMaxHitPoint) >= 1100){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else{
					for(int i=0;i<CPrefabManager.Instance.userpets.Count;i++){
						if(CPrefabManager.Instance.userpets[i].strength > 25){
							transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
							return;
						}
					}
				}
			}
		}
		int cost = 500;
		string s = "Level1 Stage 1_0";

		// The number before the first underscore of body_idx picks stage and fee: below 8 gives
		// Level2 at 500 gold, 8 and up gives Level3 at 2000; e.g. "9_2" gives 2000.
		string[] strarry = CPrefabManager.Instance.body_idx.Split('_');
		int idx = int.Parse(strarry[0]);

		if(idx < 8){
			cost = 500;
			s = "Level2 Stage 1_0";
		}else if(idx >= 8){
			cost = 2000;
			s = "Level3 Stage 1_0";
		}

		// Gold must be strictly above the fee; gold equal to the fee also opens the gold charge
		// popup.
		if((CPlayerData.Instance.gold) <= cost){
			transform.FindChild("PopUpUI").gameObject.SetActive(true);
			transform.FindChild("PopUpUI/Charge").GetComponent<CUICharge>().onGoldTap();
			return;
		}
		if(Application.loadedLevel > 0){
			// From inside a stage, the real-time session is disconnected before the new load
			// starts.
			CRealTimeManager.Instance.disconnected();
		}
		CPrefabManager.Instance.isSetting=false;
		transform.root.FindChild("HUD").gameObject.SetActive(false);
		if(Application.loadedLevel == 0){
			transform.root.FindChild("HUD/TreasureBox").gameObject.SetActive(false);
			transform.root.FindChild("PopUpUI/Map").gameObject.SetActive(false);
			transform.root.FindChild("MissionPopup").gameObject.SetActive(false);
		}
		transform.root.FindChild("NextSeneLoading").gameObject.SetActive(true);
		
		if(CPlayerData.Instance.nextlevelprogress == null){
			System.GC.Collect();
			CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync(s);
			CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
			CPrefabManager.Instance.isSetting=false;
			transform.root.GetComponent<CUIController>().closeAllPopup();
			transform.root.FindChild("Sound/StartButtonSound").GetComponent<AudioSource>().Play();
		}
		
		if(CPrefabManager.Instance.default_pet!= null){
			UserPet p = null;
			for(int i=0;i< CPrefabManager.Instance.userpets.Count;i++){
				if(CPrefabManager.Instance.userpets[i].itemindex.Equals(CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index)){
					p = CPrefabManager.Instance.userpets[i];
				}
			}
			CPlayerData.Instance.petHitPoint = CPlayerData.Instance.petMaxHitPoint = CGameSystemManager.Instance.getPetHp(p.itemindex)+ p.strength * CGameSystemManager.Instance.getPetUpHp(p.itemindex);
		}

		

	}
	public void enterRaid(){
		
		// With no raid coin left, the charge popup is opened on its extra tab and nothing is
		// loaded.
		if(CPlayerData.Instance.raidcoin<=0){
			transform.FindChild("PopUpUI").gameObject.SetActive(true);
			transform.FindChild("PopUpUI/Charge").GetComponent<CUICharge>().onExTap();
			return;
		}


		if(Application.loadedLevel == 0){
			if(!CGooglePlayController.Instance.isLogin()){
				transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0080").GetComponent<CTargetPlayAnimation>().playanimation();
				CGooglePlayController.Instance.Init();
				return;
			}else{
				// Same refusal checks as enterArena but with lower limits: gold over 5,000,000,
				// dia 567 or more and ticket count 300 or more.
				if((CPlayerData.Instance.gold) > 5000000){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else if((CPlayerData.Instance.dia) >= 567){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else if((CPlayerData.Instance.ticektcount) >= 300){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else if((CPlayerData.Instance.playerHitPoint) >= 2500){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else if((CPlayerData.Instance.petMaxHitPoint) >= 1100){
					transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
					return;
				}else{
					for(int i=0;i<CPrefabManager.Instance.userpets.Count;i++){

						if(CPrefabManager.Instance.userpets[i].strength > 25){
							transform.FindChild("HUD/Canvas/Arena/Toggle_popup_0074").GetComponent<CTargetPlayAnimation>().playanimation();
							return;
						}
					}
				}
			}
		}

		if(Application.loadedLevel > 0){
			CRealTimeRaidManager.Instance.disconnected();
		}
		CPrefabManager.Instance.isSetting=false;
		transform.root.FindChild("HUD").gameObject.SetActive(false);
		if(Application.loadedLevel == 0){
			transform.root.FindChild("HUD/TreasureBox").gameObject.SetActive(false);
			transform.root.FindChild("PopUpUI/Map").gameObject.SetActive(false);
			transform.root.FindChild("MissionPopup").gameObject.SetActive(false);
		}
		transform.root.FindChild("NextSeneLoading").gameObject.SetActive(true);

		if(CPlayerData.Instance.nextlevelprogress == null){
			System.GC.Collect();
			CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync("Raid1 Stage 1_0");
			CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
			CPrefabManager.Instance.isSetting=false;
			transform.root.GetComponent<CUIController>().closeAllPopup();
			transform.root.FindChild("Sound/StartButtonSound").GetComponent<AudioSource>().Play();
		}
		if(CPrefabManager.Instance.default_pet!= null){
			UserPet p = null;
			for(int i=0;i< CPrefabManager.Instance.userpets.Count;i++){
				if(CPrefabManager.Instance.userpets[i].itemindex.Equals(CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index)){
					p = CPrefabManager.Instance.userpets[i];
				}
			}
			CPlayerData.Instance.petHitPoint = CPlayerData.Instance.petMaxHitPoint = CGameSystemManager.Instance.getPetHp(p.itemindex)+ p.strength * CGameSystemManager.Instance.getPetUpHp(p.itemindex);
		}
	}
	public void setPlayerHitPoint(){
		// One percent of max HP by integer division, so any max under 100 gives 0 and falls back
		// to 1.
		hpoffset =  CPlayerData.Instance.playerMaxHitPoint / 100;
		
		if(hpoffset <= 0){
			hpoffset = 1;
		}


		if(CPlayerData.Instance.playerHitPoint <= 0){
			// Each death adds one to retrycount, clamps HP to 0, pauses play and opens the
			// game-over popup.
			CGameSystemManager.Instance.retrycount++;
			CPlayerData.Instance.playerHitPoint = 0;
			CPlayerData.Instance.ispause=true;
			transform.FindChild("PopUpUI").gameObject.SetActive(true);	
			if(CRealTimeManager.Instance!=null && transform.FindChild("PopUpUI/Gameover").GetComponent<CRealTimeSetResult>()!=null)
					transform.FindChild("PopUpUI/Gameover").GetComponent<CRealTimeSetResult>()._total = CRealTimeManager.Instance.usegold *-1;
				transform.FindChild("PopUpUI/Gameover").gameObject.SetActive(true);
			transform.FindChild("AmbientSound/Forest").gameObject.SetActive(false);
			if(istestmode){
				CPlayerData.Instance.ispause=true;
				transform.FindChild("HUD").gameObject.SetActive(false);
				transform.FindChild("PlayerDeath").gameObject.SetActive(true);
			}
			GetComponent<AudioSource>().Stop();
			hpbar.fillAmount =0;
			System.GC.Collect();
		}
		else{
			// Fill is current over max HP, e.g. 30 of 120 gives 0.25; background audio restarts if
			// it had stopped.
			float hp = (float)CPlayerData.Instance.playerHitPoint / (float)CPlayerData.Instance.playerMaxHitPoint;
			hpbar.fillAmount = hp;

			
			if(!GetComponent<AudioSource>().isPlaying){
				GetComponent<AudioSource>().Play();
			}
		}
		
	}
	public void setPetHitPoint(){
		pethpbar.transform.parent.gameObject.SetActive(true);
		// The bar's parent is hidden at zero or less pet HP, but the fill is still computed and
		// set.
		if(CPlayerData.Instance.petHitPoint <= 0){
			pethpbar.transform.parent.gameObject.SetActive(false);
		}
			float hp = (float)CPlayerData.Instance.petHitPoint / (float)CPlayerData.Instance.petMaxHitPoint;
			pethpbar.fillAmount = hp;
			
			if(!GetComponent<AudioSource>().isPlaying){
				GetComponent<AudioSource>().Play();
			}
	}
	public void setAniPlay(){
		GetComponent<Animation>().Play();
		state = 1;
	}
	public void setAniPlay2(){
		// Unlike setAniPlay, which plays the default clip, this plays the pet strength clip; both
		// set state to 1 for Update to watch.
		GetComponent<Animation>().Play("strength_pet");
		state = 1;
	}
	public void setSuccess(){
		// Spawns the success effect when addatk equals addmin and the great effect otherwise, both
		// at the success template's position. The three values are then zeroed so the next attempt
		// starts fresh.
		if(CPlayerData.Instance.addatk == CPlayerData.Instance.addmin){
			GameObject go = (GameObject)Instantiate(success);
			go.transform.position = success.transform.position;
			go.SetActive(true);	
		}else{
			GameObject go = (GameObject)Instantiate(great);
			go.transform.position = success.transform.position;
			go.SetActive(true);	
		}
		CPlayerData.Instance.addatk = 0;
		CPlayerData.Instance.addmin = 0;
		CPlayerData.Instance.addmax = 0;
	}
}
