/*
 * Shows raid results as a timed reveal. Start fills one rank row per raid player with their score
 * and name, and marks the local player's row. Update then reveals one row every 500 ms, and after
 * the last row it shows the Main and Arena frames and stops. The ranks list must hold at least as
 * many entries as there are players.
 */
using UnityEngine;

public class CUIRaidResult : MonoBehaviour {


    public System.Collections.Generic.List<Transform> ranks;

    int state = 0;
    long currenttime;
    long starttime;

    int maxcount;
    int currentcount;

    // Use this for initialization
    void Start () {
        this.maxcount = CRealTimeRaidManager.Instance.players.Count;
        for (int i = 0; i < CRealTimeRaidManager.Instance.players.Count; i++) {
            this.ranks[i].FindChild("Label/damage").GetComponent<TextMesh>().text = CRealTimeRaidManager.Instance.players[i].score.ToString();
            this.ranks[i].FindChild("Label/name").GetComponent<TextMesh>().text = CRealTimeRaidManager.Instance.players[i].name;
            if (CRealTimeRaidManager.Instance.players[i].id.Equals(CRealTimeRaidManager.Instance.getSelfID())) {
                this.ranks[i].FindChild("me").gameObject.SetActive(true);
            }
        }
        this.currenttime = 500;
        // Ticks divided by 10000 gives milliseconds. Each frame Update subtracts the time since
        // this stamp from the countdown and then restamps, so currenttime is the wait left before
        // the next reveal.
        this.starttime = System.DateTime.Now.Ticks / 10000;
    }
	
	// Update is called once per frame
	void Update () {
        if (this.state == 0) {
            if (this.currenttime > 0) {
                this.currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
            } else {

                // The timer restarts after the last row too. With 3 players, rows appear at about
                // 0.5, 1.0 and 1.5 s, and the frames appear at about 2.0 s.
                if (currentcount >= maxcount) {
                    this.transform.FindChild("Result/Frame/Main").gameObject.SetActive(true);
                    this.transform.FindChild("Result/Frame/Arena").gameObject.SetActive(true);
                    this.state = 1;
                    return;
                } else {
                    this.ranks[currentcount].gameObject.SetActive(true);
                    this.currenttime = 500;
                    this.currentcount++;
                }
                
            }

        }

        this.starttime = System.DateTime.Now.Ticks / 10000;



    }

}
