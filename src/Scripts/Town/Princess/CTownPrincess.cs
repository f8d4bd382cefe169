/*
 * Runs one town princess's stand/run wander cycle and hands out timed tributes to the player.
 * setInit builds six parallel lists (tags, start and end ticks, messages, reward types and
 * amounts) from the princess table rows that match index and are not yet claimed. It also
 * schedules device alarms for windows that have not started. Update alternates between standing
 * and running on millisecond countdowns and picks the standing clip from the active tribute
 * window. When the player's trigger stays in range while she stands, OnTriggerStay grants each
 * active reward, removes it, saves player data and sets her running.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTownPrincess : MonoBehaviour {
	int state=0;
	
    public float cycle;
	Animation _animation;
	AnimationState _animationstate;
	Rigidbody _rigidbody;
	/// <summary>
	/// Milliseconds left in the current standing or running phase; Update subtracts the real time
	/// elapsed since its previous call.
	/// </summary>
	long currenttime;
	/// <summary>
	/// Wall-clock time of the last Update in milliseconds; DateTime ticks are 100 ns, so ticks /
	/// 10000.
	/// </summary>
	long starttime;
	Transform body;
	CPathFallow path;
	Ray ray;
	RaycastHit hit;
	int prevstate;
	public Animation toggle;
	public UnityEngine.UI.Text _text;
    public string index;
	string message;

    
	/// <summary>
	/// These six lists are parallel: entry i of each describes the same tribute, so any removal
	/// must hit all of them at the same index.
	/// </summary>
	public List<string> tagnum = new List<string>();
	public List<long> stime = new List<long>();
	public List<long> etime = new List<long>();
	public List<string> pmessage = new List<string>();
	public List<int> type = new List<int>();
	public List<int> value = new List<int>();
	/// <summary>
	/// Reward type of the currently active tribute window, or -1 when none is active; Update
	/// recomputes it every frame.
	/// </summary>
	int tribute = -1;
	// Use this for initialization
	void Start () {
		body = transform.FindChild ("Body");
		_animation = body.GetChild(0).GetComponent<Animation>();
		_animation.Play("PrinIdle");
		_animationstate = _animation["PrinIdle"];
        // The first standing phase lasts cycle seconds, converted to milliseconds.
        currenttime = (long)(cycle * 1000);
		path = body.GetComponent<CPathFallow> ();
		_rigidbody = body.GetComponent<Rigidbody> ();
		message = _text.text;
		starttime = System.DateTime.Now.Ticks/10000;
	}
	
	/// <summary>
	/// Rebuilds the tribute lists from scratch; rows whose item is already in the player's tribute
	/// list are skipped.
	/// </summary>
	public void setInit()
	{
		stime.Clear ();
		etime.Clear ();
		type.Clear ();
		value.Clear ();
		tagnum.Clear ();
		pmessage.Clear ();
		for (int i = 0; i < CGameSystemManager.Instance.PrincesstableFile.Table.Rows.Length; i++) {
						if (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].index.Equals (index) && !CPlayerData.Instance.tribute.Contains (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].item)) {
								// starttime holds four slash-separated fields: year, month, day
								// and hour. Month, day and hour are zero-padded to two digits and
								// minutes are fixed at 00 so the exact-format parse accepts them;
								// for example, fields 3, 5 and 9 become 03, 05 and 09.
								string[] timesp = CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].starttime.Split ('/');
								string times = timesp [0] + "-" + int.Parse (timesp [1]).ToString ("D2") + "-" + int.Parse (timesp [2]).ToString ("D2") + " " + int.Parse (timesp [3]).ToString ("D2") + ":00";
								System.DateTime tdt = System.DateTime.ParseExact (times, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
								
								stime.Add (tdt.Ticks);
								// The window ends durationhour hours after it starts.
								etime.Add (tdt.AddHours (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].durationhour).Ticks);
								type.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].type);
								value.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].value);
								tagnum.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].item);
								// The message column is chosen by the current language code.
								if (CTransLateSystemManager.Instance.laniso.Equals ("ko")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].ko);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("ja")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].ja);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("en")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].en);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("fr")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].fr);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("de")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].de);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("pt")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].pt);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("ru")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].ru);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("cs")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].cs);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("ct")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].ct);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("it")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].it);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("es")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].es);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("id")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].id);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("vi")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].vi);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("tr")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].tr);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("th")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].th);
								} else if (CTransLateSystemManager.Instance.laniso.Equals ("hi")) {
										pmessage.Add (CGameSystemManager.Instance.PrincesstableFile.Table.Rows [i].hi);
								}
						}
				}

				for (int i = 0; i < stime.Count; i++) {
						// Only windows that have not started yet get a reminder. The alarm time
						// string is year/month/day/hour/minute/0, without padding.
						if (stime [i] > System.DateTime.Now.Ticks) {
								System.DateTime tmptime = new System.DateTime (stime [i]);
								string tmpmessage = pmessage [i].Replace ("[value]", value [i].ToString ());
								tmpmessage = tmpmessage.Replace ("[type]", CTransLateSystemManager.Instance.getTransLation ("popup_0040"));
								string datetime = tmptime.Year + "/" + tmptime.Month + "/" + tmptime.Day + "/" + tmptime.Hour + "/" + tmptime.Minute + "/" + "0";
								
								AndroidManager.Instance.requestAlramP (datetime, "EliteHero", tmpmessage);
						}
				}
	}
	// Update is called once per frame
	void Update () {
		if (CPlayerData.Instance.ispause == true) {
			_rigidbody.velocity = Vector3.zero;
		}
		// If several windows overlap, the last one in list order sets tribute.
		tribute = -1;
		for(int i = 0; i < stime.Count; i++)
		{
			if(System.DateTime.Now.Ticks >= stime[i]) {
				if(System.DateTime.Now.Ticks <= etime[i])	{
					tribute = type[i];
				}
			}
		}
		// State 0 is standing. When the countdown runs out, she starts running for cycle times
		// 2000 ms; integer Random.Range excludes the upper bound, so cycle is 4 to 9 and the run
		// lasts 8 to 18 seconds.
		if (state == 0) {
						if (currenttime > 0) {					
							currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
						}else {
								state = 1;
								_animation.Play ("PrinRun");
								_animationstate = _animation ["PrinRun"];
								cycle = Random.Range (4, 10);
								currenttime = (long)(cycle * 2000);
								path.setIsAbleMove (true);
						}
				} else if (state == 1) {
						if (currenttime > 0) {						
							currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
						}else {
								// State 1 is running. When it ends, she stops and plays the idle,
								// gold or reb clip for tribute -1, 0 or 1. She then stands for 1
								// to 4 seconds, or 6 to 9 seconds while a tribute is active.
								state = 0;
								if(tribute == -1 )
								{
									_animation.Play ("PrinIdle");
									_animationstate = _animation ["PrinIdle"];
								}
								else if(tribute == 0 )
								{
						            _animation.Play ("PrinGold");
									_animationstate = _animation ["PrinGold"];
								}
								else if(tribute == 1 )
								{
									_animation.Play ("PrinReb");
									_animationstate = _animation ["PrinReb"];
						
								}
								_rigidbody.velocity = Vector3.zero;
								cycle = Random.Range (1, 5);
								if(tribute >= 0)
								   cycle += 5;
								currenttime = (long)(cycle * 1000);
								path.setIsAbleMove (false);
						}
				} else if (state == 2 && _animationstate.enabled == false) {
					if(prevstate == 0)
					{
								if(tribute == -1)
								{
									_animation.Play("PrinIdle");
									_animationstate = _animation["PrinIdle"];
								}
								else if(tribute == 0)
								{
								_animation.Play("PrinGold");
								_animationstate = _animation["PrinGold"];
								}
								else if(tribute == 1)
								{
									_animation.Play("PrinReb");
									_animationstate = _animation["PrinReb"];
								}
					}
					else
					{
						_animation.Play("PrinRun");
						_animationstate = _animation["PrinRun"];
						path.setIsAbleMove(true);
					}
					state = prevstate;
				}
		// Resetting the reference here makes each countdown step equal the time since the previous
		// frame.
		starttime = System.DateTime.Now.Ticks / 10000;
	}

	void OnTriggerExit(Collider collider)
	{
	}

    void OnTriggerStay(Collider collider) {
        // Claims happen only while she is standing (state 0).
        if (collider.tag.Equals("PlayerTrigger") && state == 0) {
            for (int i = 0; i < stime.Count; i++) {

                if (System.DateTime.Now.Ticks >= stime[i]) {
                    if (System.DateTime.Now.Ticks <= etime[i]) {
                        CPlayerData.Instance.tribute.Add(tagnum[i]);
                        if (type[i] == 0) {
                            CPlayerData.Instance.gold += value[i];
                            _text.text = CTransLateSystemManager.Instance.getTransLation("ui_0031").Replace("[value]", value[i].ToString()).Replace("[type]", CTransLateSystemManager.Instance.getTransLation("popup_0040"));
                        }
                        else if (type[i] == 1) {
                            CPlayerData.Instance.ticektcount += value[i];
                            _text.text = CTransLateSystemManager.Instance.getTransLation("ui_0031").Replace("[value]", value[i].ToString()).Replace("[type]", CTransLateSystemManager.Instance.getTransLation("ui_0008"));
                        }
                        toggle.Play();
                        // Removing the entry from every list and stepping i back keeps the
                        // parallel lists aligned and moves the loop onto the next entry, so one
                        // stay cannot grant the same reward twice.
                        stime.RemoveAt(i);
                        etime.RemoveAt(i);
                        type.RemoveAt(i);
                        value.RemoveAt(i);
                        tagnum.RemoveAt(i);
						pmessage.RemoveAt(i);
                        i--;
                        // Saves after the gold or ticket change and the tribute tag are recorded.
                        CGameSystemManager.Instance.writePlayerData();

                        // Starts running at once, with the same 8 to 18 second duration as after a
                        // standing timeout.
                        state = 1;
                        _animation.Play("PrinRun");
                        _animationstate = _animation["PrinRun"];
                        cycle = Random.Range(4, 10);
                        currenttime = (long)(cycle * 2000);
                        path.setIsAbleMove(true);
                    }
                }
            }
        }
    }
}
