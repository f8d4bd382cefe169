/*
 * Runs the two-player arena on top of CRealTimeRoom. On connection it takes the stake from the
 * player's gold and totals the pot. It turns local hits into hit lines carrying the damage,
 * applies received hits aimed at this player, and scores a win with the Elo formula. Level3 scenes
 * use the higher stake and pvpver2 as the match variant, and other scenes use pvpver1.
 */
using UnityEngine;

// The real-time match of two players; besides CRealTimeRoom's lines they send hit:<id of the one hit>:<direction>:<damage>.
public class CRealTimeManager : CRealTimeRoom
{
    public enum State
    {
        Playing,
        Finished,
    }

    public State state;
    // the stake, and what both players put in
    public int usegold;
    public int totalgold;
    // what the rating went up by a win
    public int uprating;

    private int atk;
    private float atkrate = 1f;
    private int otherrating;

    private static CRealTimeManager instance;

    public static CRealTimeManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // OnDestroy clears the static instance only if it still points at this component.
        instance = this;
        // the cost CUIController.enterArena asked for the arena it loaded
        usegold = islevel3 ? 2000 : 500;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (instance == this)
        {
            instance = null;
        }
    }

    bool islevel3
    {
        get { return Application.loadedLevelName.StartsWith("Level3"); }
    }

    protected override uint maxopponents
    {
        get { return 1; }
    }

    protected override uint variant
    {
        get { return (uint)(islevel3 ? CGameSystemManager.Instance.pvpver2 : CGameSystemManager.Instance.pvpver1); }
    }

    protected override bool isplaying
    {
        get { return state == State.Playing; }
    }

    protected override Transform skills
    {
        get
        {
            CRealTimePlayerController player = FindObjectOfType<CRealTimePlayerController>();
            return player != null ? player.skills : null;
        }
    }

    protected override void finish()
    {
        state = State.Finished;
    }

    protected override void connected()
    {
        state = State.Playing;
        CPlayerData.Instance.gold -= usegold;
        // The pot is the stake times the connected participants, for example 500 * 2 = 1000.
        totalgold = usegold * room.GetConnectedParticipants().Count;
    }

    // the other player left: they forfeit
    protected override void peerleft(string id)
    {
        win();
    }

    public void setaAtk(int a)
    {
        atk = a;
    }

    public void setaAtkSkill(int a, float rate)
    {
        atk = a;
        atkrate = rate;
    }

    // the local player's weapon or bullet touched the other player: s is "hit:<id>:<direction>:"
    public void hitPlayer(string s)
    {
        if (state != State.Playing)
        {
            return;
        }
        // The damage is atk scaled by atkrate and truncated, so atk 100 at rate 1.5 sends 150.
        sendAll(true, s + (int)(atk * atkrate));
    }

    protected override void received(string senderid, string[] f)
    {
        if (f[0].Equals("hit"))
        {
            // Hits aimed at another id are dropped. f[2] is parsed as the direction and f[3] as
            // the damage.
            if (state == State.Playing && f[1].Equals(getSelfID()))
            {
                CRealTimePlayerController player = FindObjectOfType<CRealTimePlayerController>();
                if (player != null)
                {
                    player.damage(senderid, int.Parse(f[3]), float.Parse(f[2]));
                }
            }
            // hit lines end here and never reach the base class.
            return;
        }
        base.received(senderid, f);
        if (f[0].Equals("set") && f[1].Equals("setting") && f.Length > 5)
        {
            // The sixth field of a setting line is the opponent's rating, which win uses.
            otherrating = int.Parse(f[5]);
        }
        else if (f[0].Equals("set") && f[1].Equals("pos") && f[6].Equals("DD"))
        {
            // A pos line whose seventh field is DD makes this player the winner.
            win();
        }
    }

    void win()
    {
        // Keeps a win from counting twice, for example when the peer leaves after its DD line.
        if (!isconnected || state != State.Playing)
        {
            return;
        }
        state = State.Finished;
        // Elo, K = 32: an even match is worth 16
        int myrating = rating();
        float expected = 1f / (1f + Mathf.Pow(10f, (otherrating - myrating) / 400f));
        // At rating 1400 against 1600, expected is 0.24, so 32 * 0.76 rounds to 24. A win is worth
        // at least 1.
        uprating = Mathf.Max(1, Mathf.RoundToInt(32f * (1f - expected)));
        CGooglePlayController.Instance.totalrating += uprating;
        CGooglePlayController.Instance.posLeaderBoardT(CGooglePlayController.Instance.totalrating, CGooglePlayController.RATINGBOARD);
        CPlayerData.Instance.wincount++;
        CRealTimePlayerController player = FindObjectOfType<CRealTimePlayerController>();
        if (player != null)
        {
            player.setVictory();
        }
    }
}
