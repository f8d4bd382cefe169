/*
 * Handles taps on 3D button objects by raycasting from the root camera, and hosts the click
 * handlers for menu and result screens. While the game is paused, a press shrinks the button to
 * 80% and a release over it runs Rebirth, Retry or Start. While playing, a press runs Jump or
 * MeleeAttack and a release runs Regame or Start. Mouse input is used in the Windows editor and
 * touches on Android. The public handlers reset shared CPlayerData and CPrefabManager state and
 * load scenes, and some park an async load in nextlevelprogress.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class CInGameButtons : CButtons { 

	/// <summary>
	/// True from a press that hit this object until the release, or until the pointer leaves it; it
	/// drives the scale and the fade.
	/// </summary>
	bool touched;
	Color imagecolor;

	/// <summary>
	/// Wall-clock milliseconds (100 ns ticks divided by 10000) at the previous Update; the fade
	/// uses it as the frame delta.
	/// </summary>
	long starttime;
	/// <summary>
	/// Alpha of the Image child, kept between 0.5 and 1 by the fade.
	/// </summary>
	float alpha = 0.5f;


	/// <summary>
	/// Resting scale captured in Start; a press sets 0.8 of it and every release restores it.
	/// </summary>
	Vector3 localscale;
	new void Start () {
		uiCamera = transform.root.GetComponent<Camera> ();
		if (!CPlayerData.Instance.ispause) {
			// The Image color is captured only when not paused; the fade that writes it back also
			// runs only outside pause.
			imagecolor = transform.FindChild ("Image").gameObject.GetComponent<MeshRenderer> ().material.color;
		}
		localscale = transform.localScale;

		// Seeds the delta timer so the first Update measures from here.
		starttime = DateTime.Now.Ticks / 10000;
	}
	
	// Update is called once per frame
	new void Update () {

		// Paused branch: buttons on the death or result overlay. It returns before the fade code,
		// so starttime is not refreshed while paused, and the first delta after a pause spans the
		// whole pause, which pushes alpha straight to its limit.
		if (CPlayerData.Instance.ispause) {
			if (Application.platform == RuntimePlatform.WindowsEditor) {


				if (Input.GetMouseButtonDown (0)) {
					ray = uiCamera.ScreenPointToRay (Input.mousePosition);
					if (Physics.Raycast (ray, out hit)) {
						// A press counts only when the nearest collider hit is this object.
						if ((hit.transform.gameObject) == gameObject)  {
							touched = true;
							transform.localScale = localscale * 0.8f;
						}
					}
				}
				if (Input.GetMouseButtonUp (0)) {
					ray = uiCamera.ScreenPointToRay (Input.mousePosition);
					if (Physics.Raycast (ray, out hit)) {
						if ((hit.transform.gameObject) == gameObject) {

							// Rebirth trades 2 max HP for a full heal: max 10 becomes 8 with HP 8,
							// and at max 2 or less nothing happens. It then restores the HUD,
							// hides the death screen and TomeStone, and unpauses.
							if (properties.Equals ("Rebirth")) {
								if (CPlayerData.Instance.playerMaxHitPoint > 2) {
									CPlayerData.Instance.playerMaxHitPoint -= 2;
									CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
									uiCamera.GetComponent<CUIController> ().setPlayerHitPoint ();
									uiCamera.transform.FindChild ("HUD").gameObject.SetActive (true);
									uiCamera.transform.FindChild ("PlayerDeath").gameObject.SetActive (false);
									GameObject.Find ("Player").transform.FindChild ("TomeStone").gameObject.SetActive (false);

									CPlayerData.Instance.ispause = false;
								}
							} else if (properties.Equals ("Retry")) {
 
								// Reloads the current scene index.
								Application.LoadLevel (Application.loadedLevel);
								CPrefabManager.Instance.isSetting = false;
							} else if (properties.Equals ("Start") && CPlayerData.Instance.nextlevelprogress == null) {
								CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync (1);
								CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
								CPrefabManager.Instance.isSetting = false;
								transform.root.FindChild ("NextSeneLoading").gameObject.SetActive (true);
							}
							// Scale and touched reset on any release over the button, whether or
							// not an action ran.
							transform.localScale = localscale;
							touched = false;
						}
					}
				}

				// Dragging off the button, or onto empty space, cancels the press, so a later
				// release does nothing.
				if (touched) {
					ray = uiCamera.ScreenPointToRay (Input.mousePosition);
					if (Physics.Raycast (ray, out hit)) {
						if ((hit.transform.gameObject) != gameObject) {
							touched = false;
							transform.localScale = localscale;
						}
					} else {
						touched = false;
						transform.localScale = localscale;
					}
				}



			} else if (Application.platform == RuntimePlatform.Android) {

				// Each touch is handled on its own by phase; Began and Ended follow the mouse path
				// above.
				Touch[] t = Input.touches;
				for (int i = 0; i < Input.touchCount; ++i) {
					switch (t [i].phase) {
					default:
						break;
					case TouchPhase.Began:
						ray = uiCamera.ScreenPointToRay (t [i].position);
						if (Physics.Raycast (ray, out hit)) { 
							if ((hit.transform.gameObject) == gameObject)  {
								if ((hit.transform.gameObject) == gameObject) {
									touched = true; 
									transform.localScale = localscale * 0.8f;
								}
							}
						}
						break;
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
						if (touched) {
							// Moved and Stationary test the mouse position, not the touch
							// position, to decide whether the press has left the button.
							ray = uiCamera.ScreenPointToRay (Input.mousePosition);
							if (Physics.Raycast (ray, out hit)) {
								if ((hit.transform.gameObject) != gameObject) {
									touched = false;
									transform.localScale = localscale;
								}
							} else {
								touched = false;
								transform.localScale = localscale;
							}
						}
						break;
					case TouchPhase.Ended :
						ray = uiCamera.ScreenPointToRay (t [i].position);
						if (Physics.Raycast (ray, out hit)) { 
							if ((hit.transform.gameObject) == gameObject) { 
								// Same Rebirth, Retry and Start handling as the editor mouse-up
								// path.
								if (properties.Equals ("Rebirth")) {
									if (CPlayerData.Instance.playerMaxHitPoint > 2) {
										CPlayerData.Instance.playerMaxHitPoint -= 2;
										CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
										uiCamera.GetComponent<CUIController> ().setPlayerHitPoint ();
										uiCamera.transform.FindChild ("HUD").gameObject.SetActive (true);
										uiCamera.transform.FindChild ("PlayerDeath").gameObject.SetActive (false);
										GameObject.Find ("Player").transform.FindChild ("TomeStone").gameObject.SetActive (false);

										CPlayerData.Instance.ispause = false;
									}
								} else if (properties.Equals ("Retry")) {

									Application.LoadLevel (Application.loadedLevel);
									CPrefabManager.Instance.isSetting = false;
								} else if (properties.Equals ("Start") && CPlayerData.Instance.nextlevelprogress == null) {
									CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync (1);
									CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
									CPrefabManager.Instance.isSetting = false;
									transform.root.FindChild ("NextSeneLoading").gameObject.SetActive (true);
								}
								transform.localScale = localscale;
								touched = false;
							}
						}



						break;

					}
				}

			}
			return;
		}
		// Gameplay branch: Jump and MeleeAttack fire on press rather than on release, so one touch
		// gives one action however long it is held.
		if (Application.platform == RuntimePlatform.Android) {
			Touch[] t = Input.touches;
			for (int i = 0; i < Input.touchCount; ++i) {
				switch (t [i].phase) {
				default:
					break;
				case TouchPhase.Began:
					ray = uiCamera.ScreenPointToRay (t [i].position);
					if (Physics.Raycast (ray, out hit)) { 
						if ((hit.transform.gameObject) == gameObject)  {
							touched = true;
							if (properties.Equals ("Jump")) {
								if (CPlayerData.Instance.ispause)
									return;
								GameObject.Find ("Player").GetComponent<CPlayerController> ().Jump ();
							} else if (properties.Equals ("MeleeAttack")) {
								if (CPlayerData.Instance.ispause)
									return;
								GameObject.Find ("Player").GetComponent<CPlayerController> ().MeleeAttack ();
							}
						}
					}
					break;

				case TouchPhase.Ended :
					
					ray = uiCamera.ScreenPointToRay (t [i].position);
					if (Physics.Raycast (ray, out hit)) {
						if ((hit.transform.gameObject) == gameObject) {



							if (properties.Equals ("Regame")) {

								// Regame reloads the quest's first sub-level: "Chapter0 Stage 1_3"
								// splits at '_' into "Chapter0 Stage 1", giving "Chapter0 Stage
								// 1_0". A name with more underscores keeps only the part before
								// the first one.
								string[] qeustname = Application.loadedLevelName.Split ('_');
								Application.LoadLevel (qeustname [0] + "_0");
								CPrefabManager.Instance.isSetting = false;
							} else if (properties.Equals ("Start") && CPlayerData.Instance.nextlevelprogress == null) {
								CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync (1);
								CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
								CPrefabManager.Instance.isSetting = false;
								transform.root.FindChild ("NextSeneLoading").gameObject.SetActive (true);
							}
							touched = false;
						}
					}



					break;

				}
			}
		} else if (Application.platform == RuntimePlatform.WindowsEditor) {
			// Editor mouse path. Jump and MeleeAttack are separate ifs here, but properties holds
			// one value, so at most one fires.
			if (Input.GetMouseButtonDown (0)) {
				ray = uiCamera.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (ray, out hit)) {
					if ((hit.transform.gameObject) == gameObject)  {
						touched = true;
						if (properties.Equals ("Jump")) {
							if (CPlayerData.Instance.ispause)
								return;
							GameObject.Find ("Player").GetComponent<CPlayerController> ().Jump ();
						}
						if (properties.Equals ("MeleeAttack")) {
							if (CPlayerData.Instance.ispause)
								return;
							GameObject.Find ("Player").GetComponent<CPlayerController> ().MeleeAttack ();
						}
					}
				}
			}
			if (Input.GetMouseButtonUp (0)) {
				ray = uiCamera.ScreenPointToRay (Input.mousePosition);
				if (Physics.Raycast (ray, out hit)) {
					if ((hit.transform.gameObject) == gameObject) {



						if (properties.Equals ("Regame")) {

							string[] qeustname = Application.loadedLevelName.Split ('_');
							Application.LoadLevel (qeustname [0] + "_0");
							CPrefabManager.Instance.isSetting = false;
						} else if (properties.Equals ("Start") && CPlayerData.Instance.nextlevelprogress == null) {
							CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync (1);
							CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
							CPrefabManager.Instance.isSetting = false;
							transform.root.FindChild ("NextSeneLoading").gameObject.SetActive (true);
						}
						touched = false;
					}
				}
			}
		}
		// The fade uses the milliseconds since the last frame. Holding adds 0.01 per ms, so a 16
		// ms frame moves alpha from 0.5 to 0.66 and it reaches 1 in about 50 ms. Released, it
		// subtracts 0.001 per ms, so going from 1 to 0.5 takes about 500 ms.
		if (touched) {
			if (alpha < 1) {
				alpha += ((DateTime.Now.Ticks / 10000) - starttime) * 0.01f;
				if (alpha > 1) {
					alpha = 1;
				}
				imagecolor.a = alpha;
				// The material color is written only while alpha is still moving, not every frame.
				transform.FindChild("Image").gameObject.GetComponent<MeshRenderer> ().material.color = imagecolor;
			}
		} else {
			if (alpha > 0.5f) {
				alpha -= ((DateTime.Now.Ticks / 10000) - starttime) * 0.001f;
				if (alpha < 0.5f) {
					alpha = 0.5f;
				}
				imagecolor.a = alpha;
				transform.FindChild("Image").gameObject.GetComponent<MeshRenderer> ().material.color = imagecolor;
			}
		}
		// Refreshed last so that the next frame's delta covers exactly one frame.
		starttime = DateTime.Now.Ticks / 10000;
	}



	public override void Action(){

	}


	/// <summary>
	/// Restarts the current quest from its _0 sub-level with full HP. It clears in-run flags,
	/// counts a retry and removes the quest's finish record.
	/// </summary>
	public void regame(){
		GC.Collect ();
		CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
		string[] qeustname = Application.loadedLevelName.Split('_');
		Application.LoadLevel (qeustname [0] + "_0");

		CPrefabManager.Instance.isSetting = false;
		CPlayerData.Instance.isre = false;
		CPlayerData.Instance.isonplay = false;
		CPlayerData.Instance.pos_y = 0;

		CPlayerData.Instance.laptime = 0;
		CGameSystemManager.Instance.retrycount ++;
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}

		// Each match removes prevquest from finishquests and also removes the last timerecord
		// entry.
		for(int i= 0;i< CPlayerData.Instance.finishquests.Count;i++){
			if(CPlayerData.Instance.finishquests[i].Equals(CPlayerData.Instance.prevquest)){
				CPlayerData.Instance.finishquests.Remove(CPlayerData.Instance.prevquest);
				CPlayerData.Instance.timerecord.Remove(CPlayerData.Instance.timerecord[CPlayerData.Instance.timerecord.Count-1]);
			}
		}


		// The princess object is destroyed so the reloaded scene starts without it.
		if (CPrincessInGame.Instance != null) {
			Destroy (CPrincessInGame.Instance.gameObject);
		}


		// Pet HP is recomputed from the equipped pet's record as base HP plus strength times
		// per-level gain, for example 100 + 3 × 10 = 130, and both current and max are set to it.
		// When several records match, the last one wins.
		if (CPrefabManager.Instance.default_pet != null) {
			UserPet userPet = null;
			for (int i = 0; i < CPrefabManager.Instance.userpets.Count; i++) {
				if (CPrefabManager.Instance.userpets [i].itemindex.Equals (CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData> ().index)) {
					userPet = CPrefabManager.Instance.userpets [i];
				}
			}
			CPlayerData.Instance.petHitPoint = CPlayerData.Instance.petMaxHitPoint = CGameSystemManager.Instance.getPetHp (userPet.itemindex) + userPet.strength * CGameSystemManager.Instance.getPetUpHp (userPet.itemindex);
		}
			// prevquest is cleared only after both of its uses above.
			CPlayerData.Instance.prevquest = string.Empty;

	}

	/// <summary>
	/// Returns to scene 0 after leaving any realtime session, removing the quest record and
	/// restoring HP.
	/// </summary>
	public void main(){

		if (CRealTimeManager.Instance != null) {
			CRealTimeManager.Instance.disconnected ();
		}
		if (CRealTimeRaidManager.Instance != null) {
			CRealTimeRaidManager.Instance.disconnected ();
		}




		for(int i= 0;i< CPlayerData.Instance.finishquests.Count;i++){
			if(CPlayerData.Instance.finishquests[i].Equals(CPlayerData.Instance.prevquest)){
				CPlayerData.Instance.finishquests.Remove(CPlayerData.Instance.prevquest);
				CPlayerData.Instance.timerecord.Remove(CPlayerData.Instance.timerecord[CPlayerData.Instance.timerecord.Count-1]);
			}
		}
		CPlayerData.Instance.prevquest = string.Empty;

		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}
		GC.Collect ();
		CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
		Application.LoadLevel (0);
		CPrefabManager.Instance.isSetting = false;


		// A stage failure is logged only if the player retried at least once. The label is the
		// quest prefix before '_' and the value is the retry count.
		if (CGameSystemManager.Instance.retrycount > 0) {
			string[] qeustname = Application.loadedLevelName.Split('_');

			CGameSystemManager.Instance.googleAnalytics.LogEvent ("Stage Fail", qeustname [0], CGameSystemManager.Instance.retrycount.ToString (), 1);
			CGameSystemManager.Instance.googleAnalytics.DispatchHits();


		}
	}

	/// <summary>
	/// With no tickets, opens the gold charge popup instead. Otherwise it spends one ticket, saves
	/// player data so the spend persists, restores HP and revives the player in place.
	/// </summary>
	public void revive(){
		if (CPlayerData.Instance.ticektcount <= 0) {
			transform.root.FindChild("PopUpUI/Charge").GetComponent<CUICharge>().onGoldTap();
			return;
		}
		CPlayerData.Instance.ticektcount -= 1;
		CGameSystemManager.Instance.writePlayerData ();
		GC.Collect ();
		CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
		GameObject.Find("Player").GetComponent<CPlayerController>().revive();
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}

	}

	/// <summary>
	/// Starts loading the scene named by properties behind the loading screen; the "Chapter7 Stage
	/// 1_0" button does nothing.
	/// </summary>
	public void mainStart(){
		if (properties.Equals ("Chapter7 Stage 1_0"))
			return;

		// UI is hidden and player data saved before the pending-load check, so a repeated tap
		// still hides menus but starts no second load.
		transform.root.FindChild ("HUD").gameObject.SetActive (false);
		transform.root.FindChild ("HUD/TreasureBox").gameObject.SetActive (false);
		transform.root.FindChild ("PopUpUI/Map").gameObject.SetActive (false);
		transform.root.FindChild ("MissionPopup").gameObject.SetActive (false);
		transform.root.FindChild ("NextSeneLoading").gameObject.SetActive (true);


		CGameSystemManager.Instance.writePlayerData ();
		if (CPlayerData.Instance.nextlevelprogress == null) {
			
			GC.Collect ();
			CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync (properties);
			CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
			CPrefabManager.Instance.isSetting = false;
			transform.root.GetComponent<CUIController>().closeAllPopup();
			transform.root.FindChild ("Sound/StartButtonSound").GetComponent<AudioSource> ().Play();
		}


		// Same pet HP recompute as in regame, so the stage starts with a fully healed pet.
		if (CPrefabManager.Instance.default_pet != null) {
			UserPet userPet = null;
			for (int i = 0; i < CPrefabManager.Instance.userpets.Count; i++) {
				if (CPrefabManager.Instance.userpets [i].itemindex.Equals (CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData> ().index)) {
					userPet = CPrefabManager.Instance.userpets [i];
				}
			}
			CPlayerData.Instance.petHitPoint = CPlayerData.Instance.petMaxHitPoint = CGameSystemManager.Instance.getPetHp (userPet.itemindex) + userPet.strength * CGameSystemManager.Instance.getPetUpHp (userPet.itemindex);
		}





	}

	/// <summary>
	/// Like mainStart, but it loads "TrainingRoom" and hides only the treasure box and the HUD
	/// canvas.
	/// </summary>
	public void trainning(){

		transform.root.FindChild ("HUD/TreasureBox").gameObject.SetActive (false);
		transform.root.FindChild ("HUD/Canvas").gameObject.SetActive (false);

		if (CPlayerData.Instance.nextlevelprogress == null) {

			GC.Collect ();
			CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync ("TrainingRoom");
			CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
			CPrefabManager.Instance.isSetting = false;
			transform.root.GetComponent<CUIController>().closeAllPopup();
			transform.root.FindChild ("NextSeneLoading").gameObject.SetActive (true);

			transform.root.FindChild ("Sound/TrainButtonSound").GetComponent<AudioSource> ().Play();
		}

	}

	public void playername(){

		// The name is read from the sibling "Text (1)"; the parent panel is then closed and the
		// name saved at once.
		CPlayerData.Instance.playername = transform.parent.FindChild("Text (1)").GetComponent<Text>().text;
		transform.parent.gameObject.SetActive (false);

		CGameSystemManager.Instance.writePlayerData ();
	}

	public void showAchievementUI(){
	}

	/// <summary>
	/// Goes back to scene 0 with full HP and isMap set.
	/// </summary>
	public void nextstage(){
		CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
		Application.LoadLevel (0);
		CPrefabManager.Instance.isSetting = false;
		CPlayerData.Instance.isMap = true;
		if (transform.FindChild ("Sound").GetComponent<AudioSource> () != null) {
			transform.FindChild ("Sound").GetComponent<AudioSource> ().Play ();
		}
	}


	public void mainMap() 
	{
		// The PopUpUI parent is activated first, because a child popup stays hidden while its
		// parent is inactive.
		transform.root.FindChild("PopUpUI").gameObject.SetActive(true);
		transform.root.FindChild("PopUpUI").FindChild("Map").gameObject.SetActive(true);
		transform.root.FindChild ("Sound/MapButtonSound").GetComponent<AudioSource> ().Play();

	}

	public void mainCraft() 
	{
		transform.root.FindChild("PopUpUI").gameObject.SetActive(true);
		transform.root.FindChild("PopUpUI").FindChild("Dragon").gameObject.SetActive(true);
		transform.root.FindChild ("Sound/InfoButtonSound").GetComponent<AudioSource> ().Play();
	}

	public void mainInfo() 
	{
		transform.root.FindChild("PopUpUI").gameObject.SetActive(true);
		transform.root.FindChild("PopUpUI").FindChild("Info").gameObject.SetActive(true);
		transform.root.FindChild ("Sound/InfoButtonSound").GetComponent<AudioSource> ().Play();
	}

	public void mainShop() 
	{
		transform.root.FindChild("PopUpUI").gameObject.SetActive(true);
		transform.root.FindChild("PopUpUI").FindChild("Shop").gameObject.SetActive(true);
		transform.root.FindChild ("Sound/ShopButtonSound").GetComponent<AudioSource> ().Play();

	}

	/// <summary>
	/// Opens the Hospital popup with the shop button sound.
	/// </summary>
	public void mainHospital(){
		transform.root.FindChild("PopUpUI").gameObject.SetActive(true);
		transform.root.FindChild("PopUpUI").FindChild("Hospital").gameObject.SetActive(true);
		transform.root.FindChild ("Sound/ShopButtonSound").GetComponent<AudioSource> ().Play();
	}
}
