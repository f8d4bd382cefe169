/*
 * Shows time-limited notices on a UI Text, one at a time, drawn from the shared notice table in
 * the current language. Start and setInit fill two parallel lists with the notices whose end date
 * has not passed: one list holds end-of-day tick values and the other holds the matching text.
 * Each frame, Update drops expired entries, adds newly valid rows, and then shows the current
 * notice. A short notice is held still until a countdown ends. Any other notice is scrolled left
 * until its end is in view, held for a while, and then replaced by the next one. Setting
 * CGameSystemManager.Instance.redatanotice to true makes the next Update rebuild both lists
 * through setInit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// The lists must stay aligned by index, so that containertext[i] expires at containerticks[i].
/// When there is nothing to show, the component deactivates its own GameObject, which also stops
/// its Update calls.
/// </summary>
public class CUIScrollText : MonoBehaviour {

    /// <summary>
    /// 0 means the text is scrolling in from the right and 1 means it is holding in place while
    /// currenttime counts down.
    /// </summary>
    private int state = 0;
    /// <summary>
    /// Multiplier on the per-frame scroll step used in state 0.
    /// </summary>
    public float speed = 1.0f;
    /// <summary>
    /// Hold time in seconds; it is multiplied by 1000 when loaded into currenttime, which counts
    /// milliseconds.
    /// </summary>
    public float waittime = 5.0f;

    /// <summary>
    /// Milliseconds left in the current hold. Each frame subtracts the time that has passed since
    /// starttime, so the value can go below zero before the switch to the next notice.
    /// </summary>
    long currenttime;
    /// <summary>
    /// Millisecond timestamp (DateTime ticks divided by 10000) of the previous frame. It is
    /// refreshed at the end of every Update path, so the next frame's subtraction measures only one
    /// frame's duration.
    /// </summary>
    long starttime;

    private RectTransform _transform;
    /// <summary>
    /// End-of-day DateTime.Ticks for each notice, compared against DateTime.Now.Ticks to decide
    /// whether the notice has expired.
    /// </summary>
    private List<long> containerticks = new List<long>();
    /// <summary>
    /// Localized notice text, at the same index as its tick value.
    /// </summary>
    private List<string> containertext = new List<string>();
    /// <summary>
    /// Index of the notice now on screen. It is chosen at random in Start and then advanced by one,
    /// wrapping around, after each hold.
    /// </summary>
    private int rand;

	// Use this for initialization
	void Start () {

        // Seeds the frame clock so the first Update's elapsed time is measured from Start rather
        // than from zero.
        this.starttime = System.DateTime.Now.Ticks/10000;

        this._transform = this.GetComponent<RectTransform>();
        // Same collection pass as setInit. Only rows whose end date is still in the future are
        // kept, and the text column is picked by the current language code.
        for (int i = 0; i < CGameSystemManager.Instance.NoticeTableFile.Table.Rows.Length; i++)
        {
            // The date column is split on '/' into year, month and day. It must have at least
            // three parts, each numeric, or the indexing or int.Parse below throws.
            string[] newdate = CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].date.Split('/');
            // Month and day are zero-padded to two digits to match the exact format, so a month of
            // 3 becomes 03. Fixing the time at 23:59 keeps the notice valid through the whole of
            // its last day.
            string datetext = newdate[0] + "-" + int.Parse(newdate[1]).ToString("D2") + "-" + int.Parse(newdate[2]).ToString("D2") + " 23:59";
            DateTime date = DateTime.ParseExact(datetext, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            // The comparison uses raw ticks against local DateTime.Now, so a notice lasts until
            // 23:59 local time on its date.
            if(date.Ticks > System.DateTime.Now.Ticks)
            {
                // The tick value is added before the text so that both lists grow together.
                this.containerticks.Add(date.Ticks);
                if (CTransLateSystemManager.Instance.laniso.Equals("ko"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ko);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("ja"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ja);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("en"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].en);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("fr"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].fr);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("de"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].de);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("pt"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].pt);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("ru"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ru);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("cs"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].cs);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("ct"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ct);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("it"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].it);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("es"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].es);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("id"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].id);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("vi"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].vi);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("tr"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].tr);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("th"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].th);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("hi"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].hi);
                }
            }
            
        }

        // With no current notices, the object hides itself at once and skips picking an index.
        if(this.containertext.Count <= 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // Random.Range with int arguments excludes the upper bound, so rand always falls within
        // the list.
        rand =UnityEngine.Random.Range(0, this.containertext.Count);
        this.GetComponent<Text>().text = this.containertext[this.rand];
        // Notices under 30 characters start with a full hold timer. For longer ones currenttime
        // stays at its default of 0 until state 0 reloads it after scrolling.
        if (this.containertext[this.rand].Length < 30)
            this.currenttime = (int)(this.waittime * 1000f);

    }

    /// <summary>
    /// Rebuilds both lists from the notice table without touching rand, state or the displayed
    /// text. Update clamps rand afterwards if the lists have shrunk.
    /// </summary>
    private void setInit()
    {
        // The flag is cleared first, so one request causes exactly one rebuild.
        CGameSystemManager.Instance.redatanotice = false;
        this.containerticks.Clear();
        this.containertext.Clear();

        // The loop body matches the one in Start: parse the row's end date, keep it only if it is
        // still in the future, and add the text column for the current language.
        for (int i = 0; i < CGameSystemManager.Instance.NoticeTableFile.Table.Rows.Length; i++)
        {
            string[] newdate = CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].date.Split('/');
            string datetext = newdate[0] + "-" + int.Parse(newdate[1]).ToString("D2") + "-" + int.Parse(newdate[2]).ToString("D2") + " 23:59";
            DateTime date = DateTime.ParseExact(datetext, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            if (date.Ticks > System.DateTime.Now.Ticks)
            {
                this.containerticks.Add(date.Ticks);
                if (CTransLateSystemManager.Instance.laniso.Equals("ko"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ko);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("ja"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ja);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("en"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].en);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("fr"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].fr);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("de"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].de);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("pt"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].pt);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("ru"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ru);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("cs"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].cs);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("ct"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ct);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("it"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].it);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("es"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].es);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("id"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].id);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("vi"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].vi);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("tr"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].tr);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("th"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].th);
                }
                else if (CTransLateSystemManager.Instance.laniso.Equals("hi"))
                {
                    this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].hi);
                }
            }

        }

        // If nothing is left after the rebuild, the object deactivates. Update checks the count
        // again in any case.
        if (this.containertext.Count <= 0)
        {
            this.gameObject.SetActive(false);
            return;
        }
    }

    // Update is called once per frame
    void Update () {

        // Lets other code request a full reload of the lists by setting this shared flag.
        if (CGameSystemManager.Instance.redatanotice)
        {
            this.setInit();
        }

        // Guards the indexing further down. An empty list hides the object before any removal or
        // display work is done.
        if (this.containertext.Count <= 0)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // Drops notices whose end-of-day ticks have passed, so an entry disappears during the
        // frame after its deadline.
        for (int i = 0; i < this.containerticks.Count; i++)
        {
            if (this.containerticks[i] < System.DateTime.Now.Ticks)
            {
                // List.Remove deletes the first element equal to the given value, working on each
                // list separately.
                this.containerticks.Remove(this.containerticks[i]);
                this.containertext.Remove(this.containertext[i]);
            }
        }


        // Re-scans the table every frame and appends rows that are valid but missing. A row is
        // added only if neither its tick value nor its text is already present, so notices that
        // share the same end date or the same text are added just once.
        for (int i = 0; i < CGameSystemManager.Instance.NoticeTableFile.Table.Rows.Length; i++)
        {
            string[] newdate = CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].date.Split('/');
            string datetext = newdate[0] + "-" + int.Parse(newdate[1]).ToString("D2") + "-" + int.Parse(newdate[2]).ToString("D2") + " 23:59";
            DateTime date = DateTime.ParseExact(datetext, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
            if (CTransLateSystemManager.Instance.laniso.Equals("ko"))
            {
                // The three nested conditions mean a row is appended only when it is unexpired,
                // its tick value is new and its text is new.
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ko))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ko);
                        }
            }
            else if(CTransLateSystemManager.Instance.laniso.Equals("en"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].en))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].en);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("ja"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ja))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ja);
                        }
            }
            else if(CTransLateSystemManager.Instance.laniso.Equals("cs"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].cs))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].cs);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("ct"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ct))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ct);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("de"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].de))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].de);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("es"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].es))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].es);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("fr"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].fr))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].fr);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("hi"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].hi))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].hi);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("id"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].id))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].id);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("it"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].it))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].it);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("pt"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].pt))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].pt);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("ru"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ru))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].ru);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("th"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].th))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].th);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("tr"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].tr))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].tr);
                        }
            }
            else if (CTransLateSystemManager.Instance.laniso.Equals("vi"))
            {
                if (date.Ticks > System.DateTime.Now.Ticks)
                    if (!this.containerticks.Contains(date.Ticks))
                        if (!this.containertext.Contains(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].vi))
                        {
                            this.containerticks.Add(date.Ticks);
                            this.containertext.Add(CGameSystemManager.Instance.NoticeTableFile.Table.Rows[i].vi);
                        }
            }
        }

        // The removal pass can empty the lists, so the count is checked once more before indexing
        // by rand.
        if (this.containertext.Count <= 0)
        {
            this.gameObject.SetActive(false);
            return;
        }
        // After removals rand can point past the end. For example, with rand 3 and two notices
        // left, display resumes at index 0.
        if (this.rand >= this.containertext.Count)
            this.rand = 0;

        // A null text skips the static-display checks and falls through to the scrolling logic.
        if (this.containertext[this.rand] != null)
        {
            // Korean notices under 25 characters, and empty texts in any language, are shown
            // without scrolling. They take the static branch and return before the state machine
            // runs.
            if (CTransLateSystemManager.Instance.laniso.Equals("ko") && this.containertext[this.rand].Length < 25)
            {
                // A static notice is pinned at x 60, y 114 every frame while its timer runs.
                this._transform.anchoredPosition = new Vector2(60, 114);
                if (currenttime > 0)
                {
                    // Elapsed milliseconds since the previous frame are subtracted from the timer.
                    // At about 16 ms per frame, a 5-second waittime (5000 ms) lasts roughly 313
                    // frames.
                    currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
                }
                else
                {
                    // When the hold ends, the text is reset to the scroll start at x 400 in state
                    // 0, and the next notice in order is shown with a fresh timer.
                    this.state = 0;
                    this._transform.anchoredPosition = new Vector2(400, 114);
                    // The modulo wraps the index: with 3 notices, index 2 advances to 0.
                    this.rand = ((this.rand + 1) % this.containertext.Count);
                    this.GetComponent<Text>().text = this.containertext[this.rand];
                    this.currenttime = (int)(this.waittime * 1000f);
                }

                // Both static branches refresh the frame clock before returning early, so the next
                // frame's elapsed time stays correct.
                this.starttime = System.DateTime.Now.Ticks / 10000;
                return;
            }
            else if (this.containertext[this.rand].Length < 1)
            {
                // Same pinned display and countdown as the Korean branch, used here for empty
                // text.
                this._transform.anchoredPosition = new Vector2(60, 114);
                if (currenttime > 0)
                {
                    currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
                }
                else
                {
                    this.state = 0;
                    this._transform.anchoredPosition = new Vector2(400, 114);
                    this.rand = ((this.rand + 1) % this.containertext.Count);
                    this.GetComponent<Text>().text = this.containertext[this.rand];
                    this.currenttime = (int)(this.waittime * 1000f);
                }

                this.starttime = System.DateTime.Now.Ticks / 10000;
                return;
            }
        }

        // In state 0 the text moves left until its end is in view, then switches to state 1 to
        // hold.
        if (this.state == 0)
        {
            // Per-character width factor in the stop threshold. It is 0.6 by default, 1 for
            // Korean, and 1.2 for Japanese and for the ct and cs codes.
            float val = 0.6f;
            
            if (CTransLateSystemManager.Instance.laniso.Equals("ko"))
            {
                val = 1;
            }
            if (CTransLateSystemManager.Instance.laniso.Equals("ja"))
            {
                val = 1.2f;
            }
            if (CTransLateSystemManager.Instance.laniso.Equals("ct") || CTransLateSystemManager.Instance.laniso.Equals("cs"))
            {
                val = 1.2f;
            }


            // The stop position is 400 minus length times 15 times val. For example, a
            // 40-character English text stops once x reaches 400 - 40*15*0.6 = 40, while a
            // 30-character Korean text stops at 400 - 450 = -50.
            if (this._transform.anchoredPosition.x > 400 - this.GetComponent<Text>().text.Length*15 * val)
            {
                // The step uses fixedDeltaTime instead of the frame's real duration, so each frame
                // moves the same distance whatever the frame rate. With speed 1 and a
                // fixedDeltaTime of 0.02, that is 1 unit per frame.
                this.transform.localPosition += Vector3.left * speed * Time.fixedDeltaTime * 50;
            }
            else
            {
                // Once the text has stopped, a full hold timer is loaded before the state changes
                // to 1.
                this.state = 1;
                this.currenttime = (int)(this.waittime * 1000f);
            }

            

            
        }
        else if (this.state == 1)
        {
            // The hold counts down by each frame's elapsed milliseconds, as in the static
            // branches.
            if (currenttime > 0)
            {
                currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
            }
            else
            {
                // When the hold ends, the text returns to x 400 to scroll in again, and the next
                // notice replaces the current one with a fresh timer.
                this.state = 0;
                this._transform.anchoredPosition = new Vector2(400, 114);
                this.rand = ((this.rand + 1) % this.containertext.Count);
                this.GetComponent<Text>().text = this.containertext[this.rand];
                this.currenttime = (int)(this.waittime * 1000f);
            }
        }



        // The frame clock is refreshed for the scrolling path too. Without this, the next
        // subtraction would include every earlier frame as well.
        this.starttime = System.DateTime.Now.Ticks / 10000;
    }
}
