/*
 * Shows and grants rewards that are open only during set time windows from the daily reward table.
 * setInit runs from Update whenever the manager's redatadaily flag is set. It rebuilds the
 * parallel lists (start and end ticks, value, type, tag and localized message), schedules a
 * notification for each window that has not started yet, and clears the flag. Each frame, Update
 * shows the children and a type icon while any window is open and not yet claimed. OnTriggerStay
 * grants the open, unclaimed rewards on contact, records their tags in the player's tribute list,
 * removes their entries and saves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Globalization;

public class CDailyProb : MonoBehaviour {

	/// <summary>
	/// These lists run in parallel: the same index always refers to the same table row, so every
	/// Add and RemoveAt must be applied to all of them together.
	/// </summary>
	public List<string> tagnum=new List<string>();
	public List<long> stime = new List<long>();
	public List<long> etime = new List<long>();
	public List<int> value = new List<int>();
	public List<int> type = new List<int>();
	public List<string> pmessage=new List<string>();
	public Animation toggle;
	public Text _text;
	string message;
	void Start () {
	
		message = _text.text;

		// Shifts the object sideways by a random amount between -5 and 5 units.
		float rand = UnityEngine.Random.Range (-5f, 5f);
		this.transform.position += Vector3.right * rand;
	}
	
	void Update () {


		// Rebuilding here, before the scan, means the checks below always use freshly loaded table
		// data.
		if(CGameSystemManager.Instance.redatadaily)
		{
			setInit();
		}

		// If several windows are open and unclaimed, cnt ends up as the type of the last matching
		// entry. The start and end values are ticks of local time, so they compare directly with
		// DateTime.Now.Ticks.
		bool istrue = false;
		int cnt = -1;
		for(int i=0;i<stime.Count;i++)
		{
			if(System.DateTime.Now.Ticks >= stime[i])
			{
				if(System.DateTime.Now.Ticks <= etime[i])
				{
					if(!CPlayerData.Instance.tribute.Contains(tagnum[i]))
					{
						istrue = true;
						cnt = type[i];
					}
				}
			}
		}

		if(istrue)
		{
			for(int i=0;i<this.transform.childCount;i++)
			{
				this.transform.GetChild(i).gameObject.SetActive(true);

				// Coin and Rebirth are hidden first, then one icon is shown by type: 0 shows Coin,
				// 1 shows Rebirth and 2 shows Ticket.
				this.transform.FindChild("Icon/Coin").gameObject.SetActive(false);
				this.transform.FindChild("Icon/Rebirth").gameObject.SetActive(false);
				if(cnt==0)
					this.transform.FindChild("Icon/Coin").gameObject.SetActive(true);
				else if(cnt==1)
					this.transform.FindChild("Icon/Rebirth").gameObject.SetActive(true);
				else if(cnt==2)
					this.transform.FindChild("Icon/Ticket").gameObject.SetActive(true);
			}
		}
		else
		{
			// When no window is open and unclaimed, every child is hidden.
			for(int i=0;i<this.transform.childCount;i++)
				this.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	void setInit()
	{
		// Clearing first keeps repeated reloads from piling up duplicate entries.
		stime.Clear();
		etime.Clear();
		value.Clear();
		type.Clear();
		tagnum.Clear();
		pmessage.Clear();
		for (int i =0; i < CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows.Length; i++) {
			
			var item = CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows [i];

			// starttime has the form year/month/day/hour. Month, day and hour are padded to two
			// digits and the minutes are fixed at 00 to match the ParseExact pattern. A missing
			// field or a non-number throws here.
			string[] datess = item.starttime.Split('/');
			string testdate = datess[0]+"-"+int.Parse(datess[1]).ToString("D2")+"-"+int.Parse(datess[2]).ToString("D2")+" "+int.Parse(datess[3]).ToString("D2")+":00";

			DateTime tmpDate=DateTime.ParseExact(testdate,@"yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
			stime.Add(tmpDate.Ticks);
			// A window ends durationhour hours after its start.
			etime.Add(tmpDate.AddHours(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].durationhour).Ticks);
			value.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].value);
			tagnum.Add (CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].item);
			type.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].type);
			// The message comes from the row's column that matches the current language code.
			if(CTransLateSystemManager.Instance.laniso.Equals("ko"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].ko);
			else if(CTransLateSystemManager.Instance.laniso.Equals("ja"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].ja);
			else if(CTransLateSystemManager.Instance.laniso.Equals("en"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].en);
			else if(CTransLateSystemManager.Instance.laniso.Equals("fr"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].fr);
			else if(CTransLateSystemManager.Instance.laniso.Equals("de"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].de);
			else if(CTransLateSystemManager.Instance.laniso.Equals("pt"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].pt);
			else if(CTransLateSystemManager.Instance.laniso.Equals("ru"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].ru);

			else if(CTransLateSystemManager.Instance.laniso.Equals("cs"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].cs);
			else if(CTransLateSystemManager.Instance.laniso.Equals("ct"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].ct);
			else if(CTransLateSystemManager.Instance.laniso.Equals("it"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].it);
			else if(CTransLateSystemManager.Instance.laniso.Equals("es"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].es);
			else if(CTransLateSystemManager.Instance.laniso.Equals("id"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].id);
			else if(CTransLateSystemManager.Instance.laniso.Equals("vi"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].vi);
			else if(CTransLateSystemManager.Instance.laniso.Equals("tr"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].tr);
			else if(CTransLateSystemManager.Instance.laniso.Equals("th"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].th);
			else if(CTransLateSystemManager.Instance.laniso.Equals("hi"))
				pmessage.Add(CGameSystemManager.Instance.DailyRewardtableFile.Table.Rows[i].hi);
		}

		for(int i=0;i<stime.Count;i++)
		{
			// Notifications are scheduled only for windows still in the future. The key is built
			// from the start time's fields plus "/1", and [value] in the message is replaced with
			// the reward amount.
			if(stime[i]>System.DateTime.Now.Ticks)
			{
				DateTime maketime=new DateTime(stime[i]);
				string mmsg = pmessage[i].Replace("[value]",value[i].ToString());
				string key = maketime.Year+"/"+maketime.Month+"/"+maketime.Day+"/"+maketime.Hour+"/"+maketime.Minute+"/"+"1";
				AndroidManager.Instance.requestAlramD(key,"EliteHero",mmsg);
			}
		}
		// Children stay hidden until the next Update decides whether a window is open.
		for(int i=0;i<this.transform.childCount;i++)
			this.transform.GetChild(i).gameObject.SetActive(false);

		// Clearing the flag makes the rebuild run once for each reload request.
		CGameSystemManager.Instance.redatadaily=false;
	}

	void OnTriggerStay(Collider collider)
	{
		if (collider.tag.Equals ("PlayerTrigger")) 
		{
			for(int i=0;i<stime.Count;i++)
			{
				if(System.DateTime.Now.Ticks >= stime[i])
				{
					if(System.DateTime.Now.Ticks <= etime[i] && !CPlayerData.Instance.tribute.Contains(tagnum[i]))
					{
						// Adding the tag to tribute marks the window as claimed, so neither this
						// method nor Update treats it as open again.
						CPlayerData.Instance.tribute.Add(tagnum[i]);
						// Type 0 adds gold, 1 adds to ticektcount and 2 adds raidcoin. The shown
						// text fills the ui_0032 template's [value] and [type] with the amount and
						// the reward's translated name.
						if(type[i]==0)
						{
							CPlayerData.Instance.gold+=value[i];
							_text.text = CTransLateSystemManager.Instance.getTransLation("ui_0032").Replace("[value]",value[i].ToString()).Replace("[type]",CTransLateSystemManager.Instance.getTransLation("popup_0040"));
						}
						else if(type[i]==1)
						{
							CPlayerData.Instance.ticektcount+=value[i];
							_text.text = CTransLateSystemManager.Instance.getTransLation("ui_0032").Replace("[value]",value[i].ToString()).Replace("[type]",CTransLateSystemManager.Instance.getTransLation("ui_0008"));
						}
						else if(type[i]==2)
						{
							CPlayerData.Instance.raidcoin+=value[i];
							_text.text = CTransLateSystemManager.Instance.getTransLation("ui_0032").Replace("[value]",value[i].ToString()).Replace("[type]",CTransLateSystemManager.Instance.getTransLation("raid_001"));
						}
						toggle.Play();
						// The claimed entry is removed from every list at the same index to keep
						// them aligned.
						stime.RemoveAt(i);
						etime.RemoveAt(i);
						type.RemoveAt(i);
						value.RemoveAt(i);
						tagnum.RemoveAt(i);
						pmessage.RemoveAt(i);
						// Player data is saved right after each grant so the claim persists.
						CGameSystemManager.Instance.writePlayerData();
					}
				}
			}

			// After contact, the pickup's children are hidden.
			for(int i=0;i<this.transform.childCount;i++)
				this.transform.GetChild(i).gameObject.SetActive(false);
		}

	}
}
