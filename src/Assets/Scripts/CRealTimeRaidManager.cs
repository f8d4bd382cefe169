/*
 * Runs the raid for up to three opponents on top of CRealTimeRoom. Connecting spends one raid coin
 * and lists the connected participants with no score. The room's start activates each boss with
 * the start tick. Each hit on the boss, local or received, is applied to this client's copy of the
 * boss. Local hits are sent as score lines, and when the boss falls setVic ranks the players by
 * score and pays claws by place.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi.Multiplayer;

// The real-time raid; besides CRealTimeRoom's lines the players send set:score:<damage>:<score so far>.
public class CRealTimeRaidManager : CRealTimeRoom
{
    public enum State
    {
        Playing,
        Resulting,
        Finished,
    }

    public State state;
    public List<RaidPlayer> players = new List<RaidPlayer>();
    public int myScore;
    // the local player's place when the boss fell, from 0
    public int myRank;
    // what the local player got for that place
    public int claws;
    // the claws of each place
    public int[] rankclaws = { 30, 20, 10, 5 };

    private static CRealTimeRaidManager instance;

    public static CRealTimeRaidManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (instance == this)
        {
            instance = null;
        }
    }

    protected override uint maxopponents
    {
        get { return 3; }
    }

    protected override uint variant
    {
        get { return (uint)CGameSystemManager.Instance.raidver1; }
    }

    protected override bool isplaying
    {
        get { return state == State.Playing; }
    }

    protected override Transform skills
    {
        get
        {
            CRealTimeRaidPlayerController player = FindObjectOfType<CRealTimeRaidPlayerController>();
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
        CPlayerData.Instance.raidcoin--;
        myScore = 0;
        // The list is rebuilt from the room, and players seen later are added by player().
        players.Clear();
        foreach (Participant p in room.GetConnectedParticipants())
        {
            players.Add(new RaidPlayer(p.ParticipantId, p.DisplayName));
        }
    }

    protected override void startobjects(long start)
    {
        base.startobjects(start);
        foreach (CRealTimeRaidMonsterController boss in FindObjectsOfType<CRealTimeRaidMonsterController>())
        {
            boss.starttick = start;
            boss.active();
        }
    }

    RaidPlayer player(string id)
    {
        // Unknown ids are added with their display name, or with the id itself when the room does
        // not list them.
        RaidPlayer p = players.Find(x => x.id.Equals(id));
        if (p == null)
        {
            Participant joined = room.GetConnectedParticipants().Find(x => x.ParticipantId.Equals(id));
            p = new RaidPlayer(id, joined != null ? joined.DisplayName : id);
            players.Add(p);
        }
        return p;
    }

    // true when the boss takes the hit (it takes none before the count-down ends)
    bool hitboss(int d)
    {
        CRealTimeRaidMonsterController boss = FindObjectOfType<CRealTimeRaidMonsterController>();
        if (boss == null)
        {
            return false;
        }
        int before = boss.getHitPoint();
        boss.acthit(d);
        // A hit counts only if the boss's hit points changed, which is how a hit during the
        // count-down is refused.
        return boss.getHitPoint() != before;
    }

    // the local player hit the boss for d; counted before the boss takes it, so that its fall ranks the blow that fells it
    public void sendHit(int d)
    {
        if (state != State.Playing)
        {
            return;
        }
        myScore += d;
        if (!hitboss(d))
        {
            // Undone when the boss refused the hit, so the score holds only damage that landed.
            myScore -= d;
            return;
        }
        player(getSelfID()).score = myScore;
        sendAll(true, "set:score:" + d + ":" + myScore);
    }

    protected override void received(string senderid, string[] f)
    {
        base.received(senderid, f);
        if (f[0].Equals("set") && f[1].Equals("score"))
        {
            int d = int.Parse(f[2]);
            int score = int.Parse(f[3]);
            if (state != State.Playing)
            {
                return;
            }
            // The sender's score is set from their running total rather than summed here.
            player(senderid).score = score;
            // Applies the remote damage to this client's boss, so this copy also loses what the
            // others deal.
            hitboss(d);
        }
    }

    // the boss fell
    public void setVic()
    {
        if (state != State.Playing)
        {
            return;
        }
        state = State.Resulting;
        player(getSelfID()).score = myScore;
        // OrderByDescending is stable, so equal scores keep their list order. For example, scores
        // of 900, 500 (self) and 300 put this player at rank 1.
        players = players.OrderByDescending(p => p.score).ToList();
        // The id is always found, since player() above adds it if it was missing.
        myRank = players.FindIndex(p => p.id.Equals(getSelfID()));
        // Places past the table get its last entry, so ranks 0 to 3 pay 30, 20, 10 and 5.
        claws = rankclaws[Mathf.Min(myRank, rankclaws.Length - 1)];
        CPlayerData.Instance.claws += claws;
        CRealTimeRaidPlayerController local = FindObjectOfType<CRealTimeRaidPlayerController>();
        if (local != null)
        {
            local.setVictory();
        }
    }
}
