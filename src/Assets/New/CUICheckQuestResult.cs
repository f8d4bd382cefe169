/*
 * Shows the stage-clear result screen. Start totals the quest reward for the current scene,
 * updates the stored lap time for a matching finished quest, credits the earned gold and saves the
 * player data. Update then reveals the stage gold, the quest reward or time, and the total, about
 * one second apart. Every digit panel has children named 1 through 1000000 for the decimal places,
 * each holding children 0 to 9; a place is either animated to its digit or has all ten children
 * hidden. Whether questIndex is empty chooses between the quest-reward path and the lap-time path
 * in both Start and Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUICheckQuestResult : MonoBehaviour
{
    /// <summary>
    /// time may be left unassigned; Update checks it for null before using it.
    /// </summary>
    public Transform quest, total, stage, time;
    /// <summary>
    /// Reveal step for Update: 0 waits to show the stage gold, 1 the quest reward or time, 2 the
    /// total, and 3 ends the sequence.
    /// </summary>
    int state;
    /// <summary>
    /// Sum of Reward over every quest row whose Scene matches this level.
    /// </summary>
    int reward;
    int _total;
    int cloeargold;
    /// <summary>
    /// Set in Start when the lap filled an empty record or beat the stored one; it turns on the
    /// Best marker in step 1.
    /// </summary>
    bool isbest;
    /// <summary>
    /// Countdown to the next reveal; each step resets it to one second, so the panels appear about
    /// 1, 2 and 3 seconds after start.
    /// </summary>
    float timer = 1f;

    void Start()
    {
        CPlayerData.Instance.prevquest = string.Empty;
        string scriptname = string.Empty;
        // Only the part before the first underscore is used as the scene key, so "Stage 3_B" gives
        // "Stage 3".
        string[] sceanName = Application.loadedLevelName.Split('_');

        // When several rows match, their rewards add up and scriptname keeps the last matching
        // row's Value.
        for (int i = 0; i < CGameSystemManager.Instance.QuestFile.Table.Rows.Length; i++)
        {
            if (CGameSystemManager.Instance.QuestFile.Table.Rows[i].Scene.Equals(sceanName[0]))
            {
                scriptname = CGameSystemManager.Instance.QuestFile.Table.Rows[i].Value;

                reward += int.Parse(CGameSystemManager.Instance.QuestFile.Table.Rows[i].Reward);
            }
        }

        // Kept hidden until step 1 of Update reveals it.
        quest.gameObject.SetActive(false);

        if (CPlayerData.Instance.questIndex.Length <= 0)
        {
            // Seven places cover rewards up to 9999999. A place above the reward's top digit is
            // blanked: a reward of 250 keeps places 1, 10 and 100 and hides 1000 upward.
            for (int i = 1; i < 1000001; i *= 10)
            {
                if (reward / i > 0)
                {
                    continue;
                }

                for (int j = 0; j < 10; j++)
                {
                    quest.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(false);
                }
            }
        }
        else {

            // A stored time of 0 counts as no record. The new time, finishlaptime divided by 1000,
            // replaces it then or when it is shorter.
            for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
            {
                if (CPlayerData.Instance.finishquests[i].Equals(scriptname))
                {
                    if (CPlayerData.Instance.timerecord[i] == 0)
                    {
                        CPlayerData.Instance.timerecord[i] = (int)(CPlayerData.Instance.finishlaptime / 1000);
                        isbest = true;
                    }
                    else if (CPlayerData.Instance.timerecord[i] > (int)(CPlayerData.Instance.finishlaptime / 1000))
                    {
                        CPlayerData.Instance.timerecord[i] = (int)CPlayerData.Instance.finishlaptime / 1000;
                        isbest = true;
                    }
                }
            }
        }

        string[] _Stage = sceanName[0].Split(new string[] { "Stage " }, System.StringSplitOptions.None);
        int _stage = int.Parse(_Stage[1]) - 1;

        cloeargold = CGameSystemManager.Instance.getStageClearGold(sceanName[0]);

        // The quest reward counts toward the gold only when questIndex is empty; otherwise namu
        // stays 0.
        int namu = 0;
        if (CPlayerData.Instance.questIndex.Length <= 0)
        {
            namu = reward;
        }

        // For example, clear gold 300, reward 200 and addgold 50 add 550. addgold is then cleared
        // so it is not paid again.
        _total = cloeargold + namu + CPlayerData.Instance.addgold;
        CPlayerData.Instance.gold += _total;

        CPlayerData.Instance.addgold = 0;

        CGameSystemManager.Instance.writePlayerData();

        // The popup opens only while isreview is false, and the flag is saved at once so later
        // results skip it.
        if ((transform.parent.FindChild("Url_Popup") != null) && (CGameSystemManager.Instance.isreview == false))
        {
            transform.parent.FindChild("Url_Popup").gameObject.SetActive(true);
            CGameSystemManager.Instance.isreview = true;
            CGameSystemManager.Instance.writePlayerData();
        }

        CGameSystemManager.Instance.googleAnalytics.LogEvent("Stage Clear", sceanName[0], SystemInfo.deviceUniqueIdentifier, 2);
        CGameSystemManager.Instance.googleAnalytics.DispatchHits ();
    }

    void Update()
    {
        // Each branch counts the timer down, then on expiry advances state and shows its panel.
        if (state == 0)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                state = 1;
                timer = 1;
                stage.gameObject.SetActive(true);

                string[] sceanName = Application.loadedLevelName.Split('_');
                string[] _Stage = sceanName[0].Split(new string[] { "Stage " }, System.StringSplitOptions.None);
                int _stage = int.Parse(_Stage[1]) - 1;
                cloeargold = CGameSystemManager.Instance.getStageClearGold(sceanName[0]);

                for (int i = 1; i < 1000001; i *= 10)
                {
                    // Inner zeros still show: for 305, place 10 gives 30, which is above 0, so
                    // digit 0 is animated, while place 1000 gives 0 and is hidden.
                    if (cloeargold / i > 0)
                    {
                        stage.FindChild(i.ToString()).GetComponent<CCountingAnimation>().resultcounting(((cloeargold / i) % 10));
                    }
                    else
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            stage.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
        else if (state == 1)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                state = 2;
                timer = 1;

                quest.gameObject.SetActive(true);

                // Same test as in Start, so the reward shown here is the one that was added to the
                // total.
                if (CPlayerData.Instance.questIndex.Length <= 0)
                {
                    for (int i = 1; i < 1000001; i *= 10)
                    {
                        if (reward / i > 0)
                        {
                            quest.FindChild(i.ToString()).GetComponent<CCountingAnimation>().resultcounting(((reward / i) % 10));
                        }
                        else
                        {
                            for (int j = 0; j < 10; j++)
                            {
                                quest.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(false);
                            }
                        }
                    }
                    quest.FindChild("Get").gameObject.SetActive(true);
                    quest.FindChild("Sound").gameObject.SetActive(true);
                }
                else
                {
                    if (time != null)
                    {
                        time.gameObject.SetActive(true);
                        if (isbest)
                        {
                            time.FindChild("Best").gameObject.SetActive(true);
                        }
                    }
                    quest.gameObject.SetActive(false);
                    // Clearing it does not change the gold, because this path left reward out of
                    // _total.
                    reward = 0;
                }
            }
        }
        else if (state == 2)
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
            }
            else
            {
                state = 3;
                timer = 1;
                total.gameObject.SetActive(true);
                for (int i = 1; i < 1000001; i *= 10)
                {
                    if (_total / i > 0)
                    {
                        total.FindChild(i.ToString()).GetComponent<CCountingAnimation>().resultcounting(((_total / i) % 10));
                    }
                    else
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            total.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(false);
                        }
                    }
                }
                // A zero total hid every place in the loop above. Each place's children, named by
                // index up to childCount, are hidden again, then only the 0 of place 1 is turned
                // on to show a single zero.
                if (_total <= 0)
                {
                    for (int i = 1; i < 1000001; i *= 10)
                    {
                        for (int j = 0; j < total.FindChild(i.ToString()).childCount; j++)
                        {
                            total.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(false);
                        }
                    }
                    total.FindChild("1").FindChild("0").gameObject.SetActive(true);
                }
            }
        }
    }
}
