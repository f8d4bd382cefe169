/*
 * Mirrors game state held in singletons (player data, prefab selections, raid and match managers,
 * system tables) into the Image, Text, TextMesh, child objects or sound attached to this
 * GameObject, choosing one behaviour by the exact string in prompt. Update polls every frame,
 * while OnEnable runs once each time the object activates and handles an overlapping set of keys
 * plus several of its own (the "class*" stats, "bodynext", "wskillicon", "questreward",
 * "raidclaw", "nextjob", "jobiconnext"). Most branches keep the last value they rendered in idx
 * (or check, or n) and return early while it is unchanged, so components are rewritten only on
 * change. The cache is shared by both methods, so a value drawn in OnEnable is not redrawn by the
 * next Update. Stat branches build a sheet id from the selected body's bodybaseidx entry plus a
 * two-digit level and look it up through CGameSystemManager.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CGetDataFromTable : MonoBehaviour {

	/// <summary>
	/// Selects which branch runs; matched case-sensitively with Equals in both Update and OnEnable,
	/// and a key that matches no branch does nothing. It must be non-null or the first comparison
	/// throws.
	/// </summary>
	public string prompt;

	/// <summary>
	/// Last seen join flag for "joinCompetive". Starting at false means nothing happens until the
	/// flag first reads true.
	/// </summary>
	bool check = false;

	/// <summary>
	/// Last value rendered by the active branch. It starts at -1 so the first pass renders any
	/// non-negative value, and because each instance has one prompt, a single slot serves every
	/// branch.
	/// </summary>
	int idx = -1;
	
	/// <summary>
	/// Last string rendered by the "lastsave" and "stagename" branches, the string counterpart of
	/// idx.
	/// </summary>
	string n = string.Empty;	

	/// <summary>
	/// Called once per rendered frame while the component is enabled; the if-else chain is walked
	/// from the top each time, so later keys pay for more string comparisons.
	/// </summary>
	void  Update (){
		
		// Sprite comes from playericon at the selected body index, switching to the following slot
		// at level 3. Example: default_b_idx 4 and lv 3 shows playericon[5]; any other level shows
		// playericon[4].
		if(prompt.Equals("playericon")){
			if(idx==CPlayerData.Instance.lv)
				return;		
			
			GetComponent<Image>().sprite = 
				CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx];	
			if(CPlayerData.Instance.lv==3)
				GetComponent<Image>().sprite = 
					CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx+1];					
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("playernextlevelicon")){
			// Same sprite rule applied to lv+1, so at lv 2 this already shows the level-3 slot;
			// the cache holds lv+1 to match the guard.
			if(idx==CPlayerData.Instance.lv+1)
				return;		
			
			GetComponent<Image>().sprite = 
				CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx];
			if(CPlayerData.Instance.lv+1==3)
				GetComponent<Image>().sprite = 
					CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx+1];				
			idx = CPlayerData.Instance.lv+1;
		}else if(prompt.Equals("playernexticon")){
			// Shows the slot after the current body but caches the body index itself; while that
			// slot is null the branch returns before caching, so it is retried every frame until a
			// sprite exists.
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;			
			if(CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx+1]==null)
				return;
			GetComponent<Image>().sprite = 
				CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx+1];
			idx = CPrefabManager.Instance.default_b_idx;
		}else if(prompt.Equals("mailbox")){
			// No cache here: the "New" child is toggled every frame, on when at least one mission
			// reward is pending.
			if(CPlayerData.Instance.missionreward.Count>0)
				transform.FindChild("New").gameObject.SetActive(true);
			else
				transform.FindChild("New").gameObject.SetActive(false);			
		}else if(prompt.Equals("raiddamage")){
			if(idx==CRealTimeRaidManager.Instance.myScore)
				return;
			GetComponent<TextMesh>().text = CRealTimeRaidManager.Instance.myScore.ToString();
			idx = CRealTimeRaidManager.Instance.myScore;
		}else if(prompt.Equals("raidrank")){
			if(idx==CRealTimeRaidManager.Instance.myRank)
				return;
			// myRank is displayed one higher, so a stored rank of 0 shows as "1"; the cache keeps
			// the raw rank.
			GetComponent<TextMesh>().text = (CRealTimeRaidManager.Instance.myRank+1).ToString();
			idx = CRealTimeRaidManager.Instance.myRank;
		}else if(prompt.Equals("equipmentpet")){
			// Runs every frame with no cache: all children are shown while a pet is selected and
			// all hidden otherwise.
			if(CPrefabManager.Instance.default_pet==null){
				for(int i = 0; i<transform.childCount;++i){
					transform.GetChild(i).gameObject.SetActive(false);
				}
			}else{
				for(int i = 0; i<transform.childCount;++i){
					transform.GetChild(i).gameObject.SetActive(true);
				}
			}			
		}else if(prompt.Equals("joinCompetive")){
			// Acts only when the join flag changes. A change to true enables the Image, the Button
			// and every child; a change back to false only updates check and hides nothing.
			if(check == CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.isjoin)
				return;
			if(CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.isjoin){
				GetComponent<Image>().enabled = true;
				GetComponent<Button>().enabled = true;
				for(int i = 0; i<transform.childCount;++i){
					transform.GetChild(i).gameObject.SetActive(true);
				}
			}
			check = CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.isjoin;
		}else if(prompt.Equals("playeruiicon")){
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;
			
			// Cached on default_b_idx only, so a change of lv to 3 while the body stays the same
			// does not re-run this branch; when playeruiicon is null the index is still cached.
			if(CPrefabManager.Instance.playeruiicon!=null){
				GetComponent<Image>().sprite = 
					CPrefabManager.Instance.playeruiicon[CPrefabManager.Instance.default_b_idx];
				if(CPlayerData.Instance.lv==3)
					GetComponent<Image>().sprite = 
						CPrefabManager.Instance.playeruiicon [CPrefabManager.Instance.default_b_idx+1];					

			}
			idx = CPrefabManager.Instance.default_b_idx;
		}else if(prompt.Equals("ratingpoint")){
			// idx is an int while totalrating is cast at the end, so the comparison is numeric; a
			// change in uprating alone does not refresh the text.
			if(idx==CGooglePlayController.Instance.totalrating)
				return;
			GetComponent<TextMesh>().text = CGooglePlayController.Instance.totalrating.ToString();
			// A positive uprating appends a green rich-text suffix, e.g. totalrating 1500 and
			// uprating 25 give "1500   <color=green>( 25 )</color>".
			if(CRealTimeManager.Instance.uprating>0){
				GetComponent<TextMesh>().text += "   <color=green>( " + CRealTimeManager.Instance.uprating + " )</color>";
			}
			idx = (int)CGooglePlayController.Instance.totalrating;
		}else if(prompt.Equals("remainclaw")){
			if(idx==CPlayerData.Instance.claws)
				return;
			// The label is a translated string looked up by key, followed by " : " and the claw
			// count.
			GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("popup_0093") + " : " + CPlayerData.Instance.claws;
			idx = CPlayerData.Instance.claws;
		}else if(prompt.Equals("claws")){
			if(idx==CPlayerData.Instance.claws)
				return;
			GetComponent<Text>().text = CPlayerData.Instance.claws.ToString();
			idx = CPlayerData.Instance.claws;
		}else if(prompt.Equals("coincount")){
			if(idx==CPlayerData.Instance.raidcoin)
				return;
			GetComponent<Text>().text = CPlayerData.Instance.raidcoin.ToString();
			idx = CPlayerData.Instance.raidcoin;
		}else if(prompt.Equals("sellclawprice")){
			if(idx==CPlayerData.Instance.claws)
				return;
			// Price is 200 per claw, e.g. 7 claws shows "1400"; the product is int arithmetic, so
			// counts above about 10.7 million would wrap.
			GetComponent<Text>().text = (CPlayerData.Instance.claws*200).ToString();
			idx = CPlayerData.Instance.claws;			
		}else if(prompt.Equals("clawsitem01")){
			if(idx==CPlayerData.Instance.claws)
				return;
			// The four clawsitem branches differ only in their threshold (200, 400, 40, 20):
			// counts below it are drawn red, others white. Example: 150 claws is red under
			// clawsitem01 but white under clawsitem03.
			if(CPlayerData.Instance.claws<200){
				GetComponent<TextMesh>().text = 
					"<color=red>"+CPlayerData.Instance.claws+"</color>";
			}else{
				GetComponent<TextMesh>().text = 
						"<color=white>"+CPlayerData.Instance.claws+"</color>";
			}
			idx = CPlayerData.Instance.claws;						
		}else if(prompt.Equals("clawsitem02")){
			if(idx==CPlayerData.Instance.claws)
				return;
			if(CPlayerData.Instance.claws<400){
				GetComponent<TextMesh>().text = 
					"<color=red>"+CPlayerData.Instance.claws+"</color>";
			}else{
				GetComponent<TextMesh>().text = 
						"<color=white>"+CPlayerData.Instance.claws+"</color>";
			}
			idx = CPlayerData.Instance.claws;						
		}else if(prompt.Equals("clawsitem03")){
			if(idx==CPlayerData.Instance.claws)
				return;
			if(CPlayerData.Instance.claws<40){
				GetComponent<TextMesh>().text = 
					"<color=red>"+CPlayerData.Instance.claws+"</color>";
			}else{
				GetComponent<TextMesh>().text = 
						"<color=white>"+CPlayerData.Instance.claws+"</color>";
			}
			idx = CPlayerData.Instance.claws;						
		}else if(prompt.Equals("clawsitem04")){
			if(idx==CPlayerData.Instance.claws)
				return;
			if(CPlayerData.Instance.claws<20){
				GetComponent<TextMesh>().text = 
					"<color=red>"+CPlayerData.Instance.claws+"</color>";
			}else{
				GetComponent<TextMesh>().text = 
						"<color=white>"+CPlayerData.Instance.claws+"</color>";
			}
			idx = CPlayerData.Instance.claws;						
		}else if(prompt.Equals("fightmoney")){
			if(idx==CRealTimeManager.Instance.totalgold)
				return;
			// Shows 80% of totalgold truncated toward zero, e.g. 1234 gives 987; the cache holds
			// the raw total so the guard compares like with like.
			GetComponent<TextMesh>().text = ((int)(CRealTimeManager.Instance.totalgold*0.8f)).ToString();
			idx = CRealTimeManager.Instance.totalgold;		
		}else if(prompt.Equals("wincount")){
			if(idx==CPlayerData.Instance.wincount)
				return;
			GetComponent<TextMesh>().text = CPlayerData.Instance.wincount.ToString();
			idx = CPlayerData.Instance.wincount;		
		}else if(prompt.Equals("playergold")){
			if(idx==CPlayerData.Instance.gold)
				return;
			
			// power counts digits that start an animation in this pass and sets each one's delay;
			// isplay records whether the change sound should fire.
			int power = 0;
			bool isplay = false;
			// Walks place values 1, 10, ... 10,000,000 (eight positions); each has a child under
			// "Fonts" named by the place value, whose own children are named "0" to "9". Digits
			// above the eighth position are never shown.
			for(int i= 1; i<10000001;i*=10){
				// A place value larger than the whole amount is a leading zero, so that position
				// and all its digit children are hidden.
				if(CPlayerData.Instance.gold/i<=0){
					for(int j = 0; j<transform.FindChild("Fonts").FindChild(i.ToString()).childCount;++j){
						transform.FindChild("Fonts").FindChild(i.ToString()).GetChild(j).gameObject.SetActive(false);
					}		
					transform.FindChild("Fonts").FindChild(i.ToString()).gameObject.SetActive(false);
				}else{
					// Only digits that differ from prevgold animate. Example: gold 1203 after 1193
					// keeps "3" and "1" static, animates the tens (0) with delay 0 and the
					// hundreds (2) with delay 0.1, and hides the ten-thousands and above.
					if(CPlayerData.Instance.gold/i%10 != CPlayerData.Instance.prevgold/i%10){
						// The delay is power*0.1, so changed digits start 0.1 apart from the ones
						// place upward.
						transform.FindChild("Fonts").FindChild(i.ToString()).GetComponent<CCountingAnimation>().resultcounting(CPlayerData.Instance.gold/i%10,power*0.1f);
						power++;
						isplay = true;
					}else{	
						// Unchanged digits are drawn statically: every digit child is hidden, then
						// only the one matching this place's digit is shown.
						for(int j = 0; j<transform.FindChild("Fonts").FindChild(i.ToString()).childCount;++j){
							transform.FindChild("Fonts").FindChild(i.ToString()).GetChild(j).gameObject.SetActive(false);
						}		
						transform.FindChild("Fonts").FindChild(i.ToString())
							.FindChild((CPlayerData.Instance.gold/i%10).ToString()).gameObject.SetActive(true);
					}
					transform.FindChild("Fonts").FindChild(i.ToString()).gameObject.SetActive(true);
				}
			}
			// With zero or negative gold the loop above hid every position, so a single "0" under
			// the ones place is forced visible, which also counts as a change for the sound.
			if(CPlayerData.Instance.gold<=0){
				for(int i= 1; i<10000001;i*=10){
					for(int j = 0; j<transform.FindChild("Fonts").FindChild(i.ToString()).childCount;++j){
						transform.FindChild("Fonts").FindChild(i.ToString()).GetChild(j).gameObject.SetActive(false);
					}		
				}
				transform.FindChild("Fonts").FindChild("1").gameObject.SetActive(true);
				transform.FindChild("Fonts").FindChild("1").FindChild("0").gameObject.SetActive(true);
				isplay = true;
			}
			// A muted source is unmuted instead of played, so the first qualifying change after
			// muting is silent and later changes play.
			if(isplay){
				if(!transform.FindChild("Sound").GetComponent<AudioSource>().mute){
					transform.FindChild("Sound").GetComponent<AudioSource>().Play();
				}else{
					transform.FindChild("Sound").GetComponent<AudioSource>().mute =false;
				}
			}
			// prevgold lives in CPlayerData, so the next diff here, and any other reader of
			// prevgold, compares against the amount just drawn.
			CPlayerData.Instance.prevgold = CPlayerData.Instance.gold;
			idx = CPlayerData.Instance.gold;
		}else if(prompt.Equals("multicount")){
		    if(CRealTimeManager.Instance.state != CRealTimeManager.State.Playing)
				return;
			// DateTime.Now.Ticks are 100-nanosecond units, so dividing by 10000 gives
			// milliseconds; tick is compared on that scale and the object hides once more than
			// 10,000 ms have passed since tick. The text below is still written in that same
			// frame.
			if(CRealTimeManager.Instance.tick+10000<System.DateTime.Now.Ticks/10000)
				this.gameObject.SetActive(false);
			if(GetComponent<TextMesh>()!=null){
					
				// Remaining whole seconds, truncated: 4,500 ms left shows "4", and anything under
				// 1,000 ms shows "0".
				int v = (int)((CRealTimeManager.Instance.tick+10000 - (System.DateTime.Now.Ticks)/10000 )/1000);

				GetComponent<TextMesh>().text = v.ToString();
			}	
		}else if(prompt.Equals("multicount_raid")){
		    if(CRealTimeRaidManager.Instance.state != CRealTimeRaidManager.State.Playing)
				return;
			// Same 10-second countdown as "multicount", driven by the raid manager's state and
			// tick.
			if(CRealTimeRaidManager.Instance.tick+10000<System.DateTime.Now.Ticks/10000)
				this.gameObject.SetActive(false);
			if(GetComponent<TextMesh>()!=null){
					
				int v = (int)((CRealTimeRaidManager.Instance.tick+10000 - (System.DateTime.Now.Ticks)/10000 )/1000);

				GetComponent<TextMesh>().text = v.ToString();
			}	
		}else if(prompt.Equals("Dia")){
			if(idx==CPlayerData.Instance.dia)
				return;
			GetComponent<Text>().text = CPlayerData.Instance.dia.ToString();
			idx = CPlayerData.Instance.dia;
		}else if(prompt.Equals("lastsave")){
			// String cache: the Text is rewritten only when the saved-time string differs from the
			// last one drawn.
			if(n.Equals(CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.savedtime))
				return;
			GetComponent<Text>().text = CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.savedtime;
			n = CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.savedtime;
		}else if(prompt.Equals("jobicon")){
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;
			// The sprite is assigned only when jobicon has an entry at the body index; the index
			// is cached either way, so a short list is not rechecked until default_b_idx changes.
			if(CPrefabManager.Instance.jobicon.Count>CPrefabManager.Instance.default_b_idx)
				GetComponent<Image>().sprite = CPrefabManager.Instance.jobicon[CPrefabManager.Instance.default_b_idx];

			idx = CPrefabManager.Instance.default_b_idx;
		}else if(prompt.Equals("nextLevel")){
			if(idx == CPlayerData.Instance.lv)
				return;
			GetComponent<Text>().text = (CPlayerData.Instance.lv+1).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("TrainningCount")){
			if(idx == CPlayerData.Instance.trainningcount)
				return;
			GetComponent<Text>().text = "B - " + CPlayerData.Instance.trainningcount ;
			idx = CPlayerData.Instance.trainningcount;
		}else if(prompt.Equals("TicketCount")){
			if(idx == CPlayerData.Instance.ticektcount)
				return;
			GetComponent<Text>().text = CPlayerData.Instance.ticektcount.ToString();
			idx = CPlayerData.Instance.ticektcount;
		}else if(prompt.Equals("TicketCountMax")){
			// The maximum comes from the ticket column of the first row in the default table.
			if(idx == CGameSystemManager.Instance.DefaultFile.Table.Rows[0].ticket)
				return;
			GetComponent<Text>().text = CGameSystemManager.Instance.DefaultFile.Table.Rows[0].ticket.ToString();
			idx = CPlayerData.Instance.ticektcount;
		}else if(prompt.Equals("TicketTime")){
			// Hides itself once the ticket count reaches the table maximum, and returns so no text
			// is written that frame.
			if(CPlayerData.Instance.ticektcount>=CGameSystemManager.Instance.DefaultFile.Table.Rows[0].ticket){
				gameObject.SetActive(false);
				return;
			}
			// lastchargetime is read in milliseconds and the time until it is shown as mm:ss every
			// frame, e.g. 125,000 ms left gives "02:05". A time already past yields negative
			// parts, which "D2" renders with a minus sign.
			GetComponent<Text>().text = ((CPlayerData.Instance.lastchargetime-System.DateTime.Now.Ticks/10000)/60000).ToString("D2") + ":" +((CPlayerData.Instance.lastchargetime-System.DateTime.Now.Ticks/10000)/1000%60).ToString("D2");
		}else if(prompt.Equals("playername")){
			// The object hides as soon as a player name exists; with no name nothing changes.
			if(CPlayerData.Instance.playername.Length>0)
				gameObject.SetActive(false);
		}else if(prompt.Equals("langauge")){
			// Written every frame with no cache.
			GetComponent<Text>().text = CTransLateSystemManager.Instance.langauge;
		}else if(prompt.Equals("Laptime")){
			// Milliseconds to mm:ss, e.g. 83,000 gives "01:23"; the "D2" format only accepts
			// integral types, so laptime must be one.
			GetComponent<Text>().text = (CPlayerData.Instance.laptime/60000).ToString("D2") + ":" +(CPlayerData.Instance.laptime/1000%60).ToString("D2");
		}else if(prompt.Equals("timesheet1")){			
			// The stage key is the part of the loaded scene name before the first underscore
			// ("A_B" gives "A"). getTimeSheet is asked for column 1, 2 or 3 by the three timesheet
			// keys.
			string[] temps = Application.loadedLevelName.Split(new char[]{'_'});
			int v = CGameSystemManager.Instance.getTimeSheet( temps[0],1);
			// v is split as seconds into mm:ss, e.g. 135 gives "02:15".
			GetComponent<Text>().text = (v/60).ToString("D2") + ":" +(v%60).ToString("D2");		
		}else if(prompt.Equals("timesheet2")){			
			string[] temps = Application.loadedLevelName.Split(new char[]{'_'});
			int v = CGameSystemManager.Instance.getTimeSheet( temps[0],2);
			GetComponent<Text>().text = (v/60).ToString("D2") + ":" +(v%60).ToString("D2");		
		}else if(prompt.Equals("timesheet3")){			
			string[] temps = Application.loadedLevelName.Split(new char[]{'_'});
			int v = CGameSystemManager.Instance.getTimeSheet( temps[0],3);
			GetComponent<Text>().text = (v/60).ToString("D2") + ":" +(v%60).ToString("D2");				
		}else if(prompt.Equals("Finishlap")){
			// Same millisecond to mm:ss conversion as "Laptime".
			GetComponent<Text>().text = (CPlayerData.Instance.finishlaptime/60000).ToString("D2") + ":" +(CPlayerData.Instance.finishlaptime/1000%60).ToString("D2");
		}else if(prompt.Equals("skillname")){
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;
			// skillname is indexed by the selected body, and only a body change refreshes it.
			GetComponent<Text>().text = CGameSystemManager.Instance.skillname[CPrefabManager.Instance.default_b_idx];
			idx = CPrefabManager.Instance.default_b_idx;
		}else if(prompt.Equals("pName")){
			
			if(idx == CPlayerData.Instance.lv)
				return;
			
			// Writes the translated job name into whichever of Text and TextMesh is attached, or
			// both; at level 3 the next JobList entry is used, as for the icons.
			if(GetComponent<Text>()!=null){
				 
				GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx]);				
				if(CPlayerData.Instance.lv==3)
					GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx+1]);
				
			}
			
			if(GetComponent<TextMesh>()!=null){
				GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx]);
				if(CPlayerData.Instance.lv==3)
					GetComponent<TextMesh>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx+1]);				
			}			
			
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("pNextLevelName")){
			
			// Level-ahead version of the job name: at lv 2 it already shows the level-3 entry.
			if(idx == CPlayerData.Instance.lv+1)
				return;
			GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx]);
			if(CPlayerData.Instance.lv+1==3)
				GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx+1]);
			idx = CPlayerData.Instance.lv+1;
		}else if(prompt.Equals("pNamenext")){
			// The next job index is clamped back to the current body when it would run past
			// JobList, e.g. with 6 jobs and body 5, temp_idx stays 5. This branch has no cache and
			// runs every frame.
			int temp_idx = CPrefabManager.Instance.default_b_idx + 1;
			if(temp_idx>=CGameSystemManager.Instance.JobList.Count)
				temp_idx = CPrefabManager.Instance.default_b_idx;
			GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[temp_idx]);
			// At level 2 the entry one beyond temp_idx is shown instead.
			if(CPlayerData.Instance.lv==2)
				GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[temp_idx+1]);
		}else if(prompt.Equals("playerhp")){
			if(idx == CPlayerData.Instance.playerHitPoint)
				return;
			// Fill is current over maximum HP as a float, e.g. 30 of 120 gives 0.25.
			GetComponent<Image>().fillAmount = CPlayerData.Instance.playerHitPoint/(float)CPlayerData.Instance.playerMaxHitPoint;
			// Requires a CUIController on the root object; it is notified on each HP change after
			// the bar is updated.
			transform.root.GetComponent<CUIController>().setPlayerHitPoint();
			idx = CPlayerData.Instance.playerHitPoint;
		}else if(prompt.Equals("MaxHitpoint")){
			if(idx == CPlayerData.Instance.playerMaxHitPoint)
				return;
			
			GetComponent<Text>().text =  CPlayerData.Instance.playerMaxHitPoint.ToString();
			idx = CPlayerData.Instance.playerMaxHitPoint;
		}else if(prompt.Equals("PetMaxHitpoint")){
			if(idx == CPlayerData.Instance.petMaxHitPoint)
				return;
			
			GetComponent<Text>().text =  CPlayerData.Instance.petMaxHitPoint.ToString();
			idx = CPlayerData.Instance.petMaxHitPoint;			
		}else if(prompt.Equals("Hitpoint")){
			if(idx == CPlayerData.Instance.playerHitPoint)
				return;
			
			GetComponent<Text>().text =  CPlayerData.Instance.playerHitPoint.ToString();
			idx = CPlayerData.Instance.playerHitPoint;
		}else if(prompt.Equals("PetHitpoint")){
			if(idx == CPlayerData.Instance.petHitPoint)
				return;

			GetComponent<Text>().text = CPlayerData.Instance.petHitPoint.ToString();
			idx = CPlayerData.Instance.petHitPoint;	
		}else if(prompt.Equals("weaponicon")){
			if(idx == CPrefabManager.Instance.default_w_idx)
				return;
			// Sprite chosen by the selected weapon index; only a weapon change refreshes it.
			GetComponent<Image>().sprite = CPrefabManager.Instance.weaponicon[CPrefabManager.Instance.default_w_idx];
			idx = CPrefabManager.Instance.default_w_idx;
		}else if(prompt.Equals("peticon")){			
			// No cache: the sprite is reassigned every frame while a pet is selected and left as
			// it was when none is.
			if(CPrefabManager.Instance.default_pet !=null)
				GetComponent<Image>().sprite = 
					CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>()._icon;
		}else if(prompt.Equals("ticekt")){
			// Refreshed every frame; at zero tickets the sibling "Image" is hidden, the sibling
			// "Box" shown and this object deactivated, which stops these Update calls.
			GetComponent<Text>().text = CPlayerData.Instance.ticektcount.ToString();
			if(CPlayerData.Instance.ticektcount<=0){
				transform.parent.FindChild("Image").gameObject.SetActive(false);
				transform.parent.FindChild("Box").gameObject.SetActive(true);
				gameObject.SetActive(false);				
			}
		}else if(prompt.Equals("gacha")){
			if(idx == CPlayerData.Instance.gachaticket)
				return;
			GetComponent<Text>().text = CPlayerData.Instance.gachaticket.ToString();
			// At zero or fewer tickets the parent is hidden, which also stops this component's
			// Update.
			if(CPlayerData.Instance.gachaticket<=0){
				transform.parent.gameObject.SetActive(false);				
			}
			
			idx = CPlayerData.Instance.gachaticket;
		}else if(prompt.Equals("petgachaticket")){
			if(idx == CPlayerData.Instance.petgachaticket)
				return;
			GetComponent<Text>().text = "X " + CPlayerData.Instance.petgachaticket;
			idx = CPlayerData.Instance.petgachaticket;
		}else if(prompt.Equals("level")){
			if(idx == CPlayerData.Instance.lv)
				return;
			GetComponent<Text>().text = CPlayerData.Instance.lv.ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("upgrade")){
			if(idx == CPlayerData.Instance.lv)
				return;
			// Sheet id for the next level: the body's bodybaseidx entry, "_", then lv+1 as two
			// digits. Example: entry 12 and lv 4 give "12_05".
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");	
			GetComponent<Text>().text = CGameSystemManager.Instance.getUpgradeCost(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
			// The cost is displayed first, then a cost of 0 shows "ClassChangeFrame" three levels
			// up and hides the grandparent, while a negative cost shows the parent's sibling "2"
			// and hides the parent.
			if(CGameSystemManager.Instance.getUpgradeCost(sheetID)==0){
				transform.parent.parent.parent.FindChild("ClassChangeFrame").gameObject.SetActive(true);
				transform.parent.parent.gameObject.SetActive(false);
				
			}else if(CGameSystemManager.Instance.getUpgradeCost(sheetID)<0){
				transform.parent.parent.FindChild("2").gameObject.SetActive(true);
				transform.parent.gameObject.SetActive(false);
			}			
		}else if(prompt.Equals("job")){
			if(idx == CPlayerData.Instance.lv)
				return;
			GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx]);
			if(CPlayerData.Instance.lv==3)
				GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx+1]);				
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("stagename")){
			// Only CGameSystemManager is null-checked; the stage key is taken from the scene name
			// as in the timesheet branches.
			if(CGameSystemManager.Instance == null)
				return;
			string[] temps = Application.loadedLevelName.Split(new char[]{'_'});
			if(n.Equals(temps[0]))
				return;
			string stagename = CTransLateSystemManager.Instance.getTransLation(CGameSystemManager.Instance.getStageName(temps[0]));
			GetComponent<Text>().text = stagename;		
			n = temps[0];
		}else if(prompt.Equals("hp")){
			
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + CPlayerData.Instance.lv.ToString("D2");			
			// Has side effects: every frame it overwrites playerMaxHitPoint from the sheet for the
			// current level, which the "MaxHitpoint" and "playerhp" branches then read.
			CPlayerData.Instance.playerMaxHitPoint = CGameSystemManager.Instance.getHitPoint(sheetID);
			// In scene index 0, current HP is also reset to that maximum every frame this runs.
			if(Application.loadedLevel==0)
				CPlayerData.Instance.playerHitPoint = CGameSystemManager.Instance.getHitPoint(sheetID);
			GetComponent<Text>().text = CGameSystemManager.Instance.getHitPoint(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("levelhp")){
			
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");
			// A next-level value of zero or less returns early, leaving the previous text in
			// place.
			if(CGameSystemManager.Instance.getHitPoint(sheetID)<=0)
				return;
			GetComponent<Text>().text = CGameSystemManager.Instance.getHitPoint(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("atk")){
		string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + CPlayerData.Instance.lv.ToString("D2");
			// Pet bonus stays 0 when no pet is selected or when no owned pet matches its index.
			int atk = 0;
			if(CPrefabManager.Instance.default_pet !=null){
				for(int i = 0; i < CPrefabManager.Instance.userpets.Count; ++i){
					if(CPrefabManager.Instance.userpets[i].itemindex.Equals(CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index)){
						// Pet attack is the base value plus strength times the per-level increase;
						// if several owned entries match, the last one wins. Example: base 10,
						// strength 3 and increase 2 give 16.
						atk = CGameSystemManager.Instance.getPetAtt(CPrefabManager.Instance.userpets[i].itemindex) + CPrefabManager.Instance.userpets[i].strength * CGameSystemManager.Instance.getPetUpAtt(CPrefabManager.Instance.userpets[i].itemindex);
					}
				}				
			}
			// Total is sheet attack plus pet bonus plus the weapon's atk, e.g. 50 + 16 + 8 shows
			// "74". It needs the selected weapon to have a "WeaponArea" child with
			// CCheckWeapontoMob, and it is recomputed every frame.
			GetComponent<Text>().text = (CGameSystemManager.Instance.getAttack(sheetID) + atk + CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk).ToString();
		}else if(prompt.Equals("sheetatk")){
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + CPlayerData.Instance.lv.ToString("D2");
			// Sheet attack alone, without pet or weapon bonuses.
			GetComponent<Text>().text = CGameSystemManager.Instance.getAttack(sheetID).ToString();			
		}else if(prompt.Equals("levelatk")){
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");
			// Next-level attack adds only the weapon bonus, not the pet, and is skipped when the
			// sheet value is zero or less.
			if(CGameSystemManager.Instance.getAttack(sheetID)<=0)
				return;
			GetComponent<Text>().text = (CGameSystemManager.Instance.getAttack(sheetID) + CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk).ToString();
		}else if(prompt.Equals("spd")){
			// The speed and jump branches cache on lv only, so a body change at the same level
			// does not refresh them.
			if(idx == CPlayerData.Instance.lv)
				return;
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + CPlayerData.Instance.lv.ToString("D2");
			GetComponent<Text>().text = CGameSystemManager.Instance.getSpeed(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("levelspd")){
			if(idx == CPlayerData.Instance.lv)
				return;
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");
			if(CGameSystemManager.Instance.getSpeed(sheetID)<=0)
				return;
			GetComponent<Text>().text = CGameSystemManager.Instance.getSpeed(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("jmp")){
			if(idx == CPlayerData.Instance.lv)
				return;
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + CPlayerData.Instance.lv.ToString("D2");
			GetComponent<Text>().text = CGameSystemManager.Instance.getJump(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("leveljmp")){
			if(idx == CPlayerData.Instance.lv)
				return;
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");
			if(CGameSystemManager.Instance.getJump(sheetID)<=0)
				return;
			
			GetComponent<Text>().text = CGameSystemManager.Instance.getJump(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("body")){
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;
			
			// Every child is hidden first so exactly one body is visible; a child named by the
			// body index must exist or FindChild returns null and the call throws.
			for(int i = 0; i<transform.childCount;++i){
				transform.GetChild(i).gameObject.SetActive(false);
			}
			transform.FindChild(CPrefabManager.Instance.default_b_idx.ToString()).gameObject.SetActive(true);			
			idx = CPrefabManager.Instance.default_b_idx;
		}
		
		
	}
	
	
	
	/// <summary>
	/// Called each time the object becomes active, before its next Update. Branches that match the
	/// cache return without work, and keys handled only here refresh only on re-activation.
	/// </summary>
	void OnEnable(){
		if(prompt.Equals("playericon")){
			if(idx==CPlayerData.Instance.lv)
				return;		
			
			GetComponent<Image>().sprite = 
				CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx];	
			if(CPlayerData.Instance.lv==3)
				GetComponent<Image>().sprite = 
					CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx+1];					
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("playernextlevelicon")){
			if(idx==CPlayerData.Instance.lv+1)
				return;		
			
			GetComponent<Image>().sprite = 
				CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx];
			if(CPlayerData.Instance.lv+1==3)
				GetComponent<Image>().sprite = 
					CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx+1];				
			idx = CPlayerData.Instance.lv+1;
		}else if(prompt.Equals("playernexticon")){
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;			
			if(CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx+1]==null)
				return;
			GetComponent<Image>().sprite = 
				CPrefabManager.Instance.playericon[CPrefabManager.Instance.default_b_idx+1];
			idx = CPrefabManager.Instance.default_b_idx;
		}else if(prompt.Equals("jobicon")){
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;
			if(CPrefabManager.Instance.jobicon.Count>CPrefabManager.Instance.default_b_idx)
				GetComponent<Image>().sprite = CPrefabManager.Instance.jobicon[CPrefabManager.Instance.default_b_idx];

			idx = CPrefabManager.Instance.default_b_idx;
		}else if(prompt.Equals("playername")){
			if(CPlayerData.Instance.playername.Length>0)
				gameObject.SetActive(false);
		}else if(prompt.Equals("jobiconnext")){			
			// Shows the job icon after the current body, cached by the current body index.
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;
			GetComponent<Image>().sprite = CPrefabManager.Instance.jobicon[CPrefabManager.Instance.default_b_idx+1];			
			idx = CPrefabManager.Instance.default_b_idx;		
		}else if(prompt.Equals("weaponicon")){
			if(idx == CPrefabManager.Instance.default_w_idx)
				return;
			GetComponent<Image>().sprite = CPrefabManager.Instance.weaponicon[CPrefabManager.Instance.default_w_idx];
			idx = CPrefabManager.Instance.default_w_idx;
		}else if(prompt.Equals("peticon")){			
			if(CPrefabManager.Instance.default_pet !=null)
				GetComponent<Image>().sprite = 
					CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>()._icon;
		}else if(prompt.Equals("wskillicon")){
			if(idx == CPrefabManager.Instance.default_w_idx)
				return;
			// The Image is shown only when the selected weapon has at least one skill bullet, and
			// then takes the first bullet's icon. idx is not updated in this branch, so the guard
			// does not stop later activations from re-running it.
			GetComponent<Image>().enabled = CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length>0;
			if(CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length>0)
			GetComponent<Image>().sprite = CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			
		}else if(prompt.Equals("wskillicon2")){
		    if(idx == CPrefabManager.Instance.default_w_idx)
				return;
			// Same as above for the second skill bullet, index 1.
			GetComponent<Image>().enabled = CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length>1;
			if(CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet.Length>1)
			GetComponent<Image>().sprite = CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
		}else if(prompt.Equals("questreward")){			
			// Reward text looked up by the stage key from the scene name, with no cache.
			string[] temps = Application.loadedLevelName.Split(new char[]{'_'});			
			GetComponent<Text>().text = CGameSystemManager.Instance.getReward(temps[0]);	
		}else if(prompt.Equals("body")){
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;
			
			for(int i = 0; i<transform.childCount;++i){
				transform.GetChild(i).gameObject.SetActive(false);
			}
			transform.FindChild(CPrefabManager.Instance.default_b_idx.ToString()).gameObject.SetActive(true);			
			idx = CPrefabManager.Instance.default_b_idx;
		}else if(prompt.Equals("bodynext")){
			if(idx == CPrefabManager.Instance.default_b_idx)
				return;
			
			for(int i = 0; i<transform.childCount;++i){
				transform.GetChild(i).gameObject.SetActive(false);
			}
			// Shows the child named one past the body index while caching the body index itself.
			transform.FindChild((CPrefabManager.Instance.default_b_idx+1).ToString()).gameObject.SetActive(true);			
			idx = CPrefabManager.Instance.default_b_idx;
		}else if(prompt.Equals("level")){
			if(idx == CPlayerData.Instance.lv)
				return;
			GetComponent<Text>().text = CPlayerData.Instance.lv.ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("raiddamage")){
			if(idx==CRealTimeRaidManager.Instance.myScore)
				return;
			GetComponent<TextMesh>().text = CRealTimeRaidManager.Instance.myScore.ToString();
			idx = CRealTimeRaidManager.Instance.myScore;	
		}else if(prompt.Equals("raidrank")){
			if(idx==CRealTimeRaidManager.Instance.myRank)
				return;
			GetComponent<TextMesh>().text = (CRealTimeRaidManager.Instance.myRank+1).ToString();
			idx = CRealTimeRaidManager.Instance.myRank;		
		}else if(prompt.Equals("raidclaw")){
			if(idx==CRealTimeRaidManager.Instance.claws)
				return;
			GetComponent<TextMesh>().text = "X " + CRealTimeRaidManager.Instance.claws;
			idx = CRealTimeRaidManager.Instance.myRank;		
		}else if(prompt.Equals("job")){
			if(idx == CPlayerData.Instance.lv)
				return;
			GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx]);
			if(CPlayerData.Instance.lv==3)
				GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation( CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx+1]);				
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("nextjob")){
			if(idx == CPlayerData.Instance.lv)
				return;
			// Unlike "job", the next JobList entry is shown as stored, without translation.
			GetComponent<Text>().text = CGameSystemManager.Instance.JobList[CPrefabManager.Instance.default_b_idx+1];
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("MaxHitpoint")){
			if(idx == CPlayerData.Instance.playerMaxHitPoint)
				return;
			
			GetComponent<Text>().text =  CPlayerData.Instance.playerMaxHitPoint.ToString();
			idx = CPlayerData.Instance.playerMaxHitPoint;
		}else if(prompt.Equals("PetMaxHitpoint")){
			if(idx == CPlayerData.Instance.petMaxHitPoint)
				return;
			
			GetComponent<Text>().text =  CPlayerData.Instance.petMaxHitPoint.ToString();
			idx = CPlayerData.Instance.petMaxHitPoint;			
		}else if(prompt.Equals("Hitpoint")){
			if(idx == CPlayerData.Instance.playerHitPoint)
				return;
			
			GetComponent<Text>().text =  CPlayerData.Instance.playerHitPoint.ToString();
			idx = CPlayerData.Instance.playerHitPoint;
		}else if(prompt.Equals("PetHitpoint")){
			if(idx == CPlayerData.Instance.petHitPoint)
				return;

			GetComponent<Text>().text = CPlayerData.Instance.petHitPoint.ToString();
			idx = CPlayerData.Instance.petHitPoint;	
		}else if(prompt.Equals("upgrade")){
			if(idx == CPlayerData.Instance.lv)
				return;
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");	
			GetComponent<Text>().text = CGameSystemManager.Instance.getUpgradeCost(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
			if(CGameSystemManager.Instance.getUpgradeCost(sheetID)==0){
				transform.parent.parent.parent.FindChild("ClassChangeFrame").gameObject.SetActive(true);
				transform.parent.parent.gameObject.SetActive(false);
				
			}else if(CGameSystemManager.Instance.getUpgradeCost(sheetID)<0){
				transform.parent.parent.FindChild("2").gameObject.SetActive(true);
				transform.parent.gameObject.SetActive(false);
			}			
		}else if(prompt.Equals("classupgrade")){			
			// Sheet id for level "01" of the next body entry, so it shows the cost at the start of
			// the next class; idx is set but not checked, so this runs on every activation.
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx+1] + "_01";	
			GetComponent<Text>().text = CGameSystemManager.Instance.getUpgradeCost(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("hp")){
			// Unlike the Update branch of the same key, this only displays the sheet HP and does
			// not write the player's HP values.
			if(idx == CPlayerData.Instance.lv)
				return;
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + CPlayerData.Instance.lv.ToString("D2");
			GetComponent<Text>().text = CGameSystemManager.Instance.getHitPoint(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("levelhp")){
			if(idx == CPlayerData.Instance.lv)
				return;
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");
			if(CGameSystemManager.Instance.getHitPoint(sheetID)<=0)
				return;
			GetComponent<Text>().text = CGameSystemManager.Instance.getHitPoint(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("classhp")){
			// First-level HP of the next body entry, recomputed on every activation.
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx+1] + "_01";
			GetComponent<Text>().text = CGameSystemManager.Instance.getHitPoint(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("atk")){
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + CPlayerData.Instance.lv.ToString("D2");
			int atk = 0;
			if(CPrefabManager.Instance.default_pet !=null){
				for(int i = 0; i < CPrefabManager.Instance.userpets.Count; ++i){
					if(CPrefabManager.Instance.userpets[i].itemindex.Equals(CPrefabManager.Instance.default_pet.GetComponent<CPetPrebfSettingData>().index)){
						atk = CGameSystemManager.Instance.getPetAtt(CPrefabManager.Instance.userpets[i].itemindex) + CPrefabManager.Instance.userpets[i].strength * CGameSystemManager.Instance.getPetUpAtt(CPrefabManager.Instance.userpets[i].itemindex);
					}
				}				
			}
			// Same attack total as in Update: sheet attack plus the matched pet bonus plus the
			// weapon's atk.
			GetComponent<Text>().text = (CGameSystemManager.Instance.getAttack(sheetID) + atk + CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk).ToString();
		}else if(prompt.Equals("levelatk")){
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");
			if(CGameSystemManager.Instance.getAttack(sheetID)<=0)
				return;
			GetComponent<Text>().text = (CGameSystemManager.Instance.getAttack(sheetID) + CPrefabManager.Instance.default_weapone.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("classatk")){
			// First-level attack of the next body entry, from the sheet alone without weapon or
			// pet bonuses.
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx+1] + "_01";	
			GetComponent<Text>().text = CGameSystemManager.Instance.getAttack(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("spd")){
			if(idx == CPlayerData.Instance.lv)
				return;
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + CPlayerData.Instance.lv.ToString("D2");
			GetComponent<Text>().text = CGameSystemManager.Instance.getSpeed(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("levelspd")){
			if(idx == CPlayerData.Instance.lv)
				return;
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");
			if(CGameSystemManager.Instance.getSpeed(sheetID)<=0)
				return;
			GetComponent<Text>().text = CGameSystemManager.Instance.getSpeed(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("classspd")){
			if(idx == CPlayerData.Instance.lv)
				return;

			// First-level speed of the next body entry; cached on lv, so a body change alone does
			// not refresh it on re-activation.
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx+1] + "_01";	
			GetComponent<Text>().text = CGameSystemManager.Instance.getSpeed(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("jmp")){
			if(idx == CPlayerData.Instance.lv)
				return;
			
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + CPlayerData.Instance.lv.ToString("D2");
			GetComponent<Text>().text = CGameSystemManager.Instance.getJump(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("leveljmp")){
			if(idx == CPlayerData.Instance.lv)
				return;
			
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx] + "_";
			sheetID = sheetID + (CPlayerData.Instance.lv+1).ToString("D2");
			if(CGameSystemManager.Instance.getJump(sheetID)<=0)
				return;
			GetComponent<Text>().text = CGameSystemManager.Instance.getJump(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}else if(prompt.Equals("classjmp")){
			if(idx == CPlayerData.Instance.lv)
				return;
			// First-level jump of the next body entry, cached on lv like the speed value.
			string sheetID = CPrefabManager.Instance.bodybaseidx[CPrefabManager.Instance.default_b_idx+1] + "_01";	
			GetComponent<Text>().text = CGameSystemManager.Instance.getJump(sheetID).ToString();
			idx = CPlayerData.Instance.lv;
		}
	}
	
	
}
