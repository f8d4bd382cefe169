/*
 * Runs the local player's side of a real-time room. Start either joins an accepted invitation or
 * opens a quick game. The platform's callbacks then mark the room connected and restamp tick, and
 * the first Update after that starts the scene's moving objects at tick + countdown. Incoming
 * messages are UTF-8 text split on ':'. received hands each one to the CPlayer_Other whose pid
 * matches the sender, or to a copied skill bullet. Subclasses supply the room size, the variant,
 * the playing state, the skills holder and finish, and may hook connected and peerleft.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

// The room listener of the real-time match and raid; a line is ':'-separated, e.g. set:pos:<rotation y>:<x>:<y>:<playerstate>:<act>:<hit points>.
public abstract class CRealTimeRoom : MonoBehaviour, RealTimeMultiplayerListener
{
    // the count-down (ms) from the room's connection to the start of the fight
    public const long countdown = 10000;

    /// <summary>
    /// Searched by uidx when an "sb" message arrives; null entries are skipped.
    /// </summary>
    public List<CRealTimePlayerSkillBullet> bullets = new List<CRealTimePlayerSkillBullet>();
    public string countrycode = string.Empty;
    // when the room connected, in ms (DateTime.Now.Ticks / 10000)
    public long tick;

    /// <summary>
    /// Set only by a successful OnRoomConnected and cleared by leaving; while false, Update does
    /// nothing and sendAll drops every message.
    /// </summary>
    protected bool isconnected;
    /// <summary>
    /// Makes startobjects run once, on the first Update after the room connects.
    /// </summary>
    private bool isstarted;
    /// <summary>
    /// Last y received per sender. A pos message whose y differs from the stored one marks that
    /// player as jumping; a sender's first pos message sets no jump state.
    /// </summary>
    private Dictionary<string, float> heights = new Dictionary<string, float>();

    /// <summary>
    /// Fetched from the platform on every access rather than held.
    /// </summary>
    protected RealTimeMultiplayerClient room
    {
        get { return PlayGamesPlatform.Instance.RealTime; }
    }

    protected abstract uint maxopponents { get; }
    protected abstract uint variant { get; }
    protected abstract bool isplaying { get; }
    // where the local player keeps the skills its bullets are made from
    protected abstract Transform skills { get; }
    protected abstract void finish();

    protected virtual void Start()
    {
        // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds; OnRoomConnected
        // overwrites this value.
        tick = System.DateTime.Now.Ticks / 10000;
        // the match of an invitation the player said yes to, else a quick game
        if (!CGooglePlayController.Instance.joinInvitation(this))
        {
            // At least one opponent and at most maxopponents; this object receives the room's
            // callbacks.
            room.CreateQuickGame(1, maxopponents, variant, this);
        }
    }

    protected virtual void Update()
    {
        if (!isconnected)
        {
            return;
        }
        if (!isstarted)
        {
            isstarted = true;
            // For example, a room connected at tick 5,000,000 starts its objects at 5,010,000, ten
            // seconds later.
            startobjects(tick + countdown);
        }
        // Checked on every frame while connected, so finish runs again on each frame in which both
        // conditions still hold.
        if (isplaying && CPlayerData.Instance.playerHitPoint <= 0)
        {
            finish();
        }
    }

    protected virtual void OnDestroy()
    {
        // Only a connected room is left here, so a room that never connected, or one already left,
        // is not left again.
        if (isconnected)
        {
            isconnected = false;
            room.LeaveRoom();
        }
    }

    public string getSelfID()
    {
        Participant self = room.GetSelf();
        // Empty string when the client reports no self participant.
        return self != null ? self.ParticipantId : string.Empty;
    }

    public void sendAll(bool reliable, string message)
    {
        if (!isconnected)
        {
            return;
        }
        // Receivers split on ':', so no field of the message may itself contain ':'.
        room.SendMessageToAll(reliable, Encoding.UTF8.GetBytes(message));
    }

    // the local player leaves the match
    public void disconnected()
    {
        // finish runs before the flag is cleared; LeaveRoom is called whether or not the room was
        // connected.
        if (isplaying)
        {
            finish();
        }
        isconnected = false;
        room.LeaveRoom();
    }

    // the room's moving objects start together when the count-down ends
    protected virtual void startobjects(long start)
    {
        // Every trap, press and platform gets the same start time before it is activated.
        foreach (CRealTimeRotationTrap trap in FindObjectsOfType<CRealTimeRotationTrap>())
        {
            trap.startticks = start;
            trap.active();
        }
        foreach (CRealTimePressController press in FindObjectsOfType<CRealTimePressController>())
        {
            press.startticks = start;
            press.active();
        }
        foreach (CRealTimeMovePlatform platform in FindObjectsOfType<CRealTimeMovePlatform>())
        {
            platform.startticks = start;
            platform.active();
        }
    }

    protected virtual void connected()
    {
    }

    protected virtual void peerleft(string id)
    {
    }

    protected int rating()
    {
        // The long rating is cast to int, so a value above int.MaxValue wraps.
        return (int)CGooglePlayController.Instance.totalrating;
    }

    void sendsetting()
    {
        // The message reads set:setting:<body idx>:<weapon idx>:<pet name or empty>:<rating>.
        // received reads f[2] to f[4], and this base class leaves the rating in f[5] unread.
        string pet = CPrefabManager.Instance.default_pet != null ? CPrefabManager.Instance.default_pet.name : string.Empty;
        sendAll(true, "set:setting:" + CPrefabManager.Instance.body_idx + ":" + CPrefabManager.Instance.default_w_idx + ":" + pet + ":" + rating());
    }

    protected CPlayer_Other other(string id)
    {
        // Each call searches every CPlayer_Other in the scene and returns null if no pid matches.
        foreach (CPlayer_Other o in FindObjectsOfType<CPlayer_Other>())
        {
            if (o.pid.Equals(id))
            {
                return o;
            }
        }
        return null;
    }

    /// <summary>
    /// Fields are indexed and parsed without length or format checks, so a short or malformed
    /// message throws here.
    /// </summary>
    protected virtual void received(string senderid, string[] f)
    {
        if (f[0].Equals("use"))
        {
            CPlayer_Other o = other(senderid);
            if (o != null)
            {
                o.setUserSkill(f[1], float.Parse(f[2]));
            }
            return;
        }
        if (!f[0].Equals("set"))
        {
            return;
        }
        if (f[1].Equals("setting"))
        {
            // A repeat setting from an already bound sender is ignored, for example one resent
            // through OnPeersConnected.
            if (other(senderid) != null)
            {
                return;
            }
            foreach (CPlayer_Other o in FindObjectsOfType<CPlayer_Other>())
            {
                // Binds the first unbound CPlayer_Other; when none is free, the message is
                // dropped.
                if (o.pid.Length == 0)
                {
                    o.setting(senderid, f[2], int.Parse(f[3]), f[4]);
                    return;
                }
            }
        }
        else if (f[1].Equals("pos"))
        {
            CPlayer_Other o = other(senderid);
            if (o == null)
            {
                return;
            }
            // Fields: f[2] rotation, f[3] x, f[4] y, f[5] player state, f[6] act, f[7] hit points.
            float y = float.Parse(f[4]);
            float prevy;
            // A previous y of 1.5 and a new y of 2.0 gives setJump(true); an equal y gives false.
            if (heights.TryGetValue(senderid, out prevy))
            {
                o.setJump(y != prevy);
            }
            heights[senderid] = y;
            o.setPos(float.Parse(f[2]), float.Parse(f[3]), y);
            o.setAni(int.Parse(f[5]), f[6], int.Parse(f[7]));
        }
        else if (f[1].Equals("damage"))
        {
            // With five or more fields the target is f[3], otherwise f[2], and the amount is
            // always the last field. "set:damage:a:b:30" damages b by 30, and "set:damage:b:30"
            // does the same.
            CPlayer_Other o = other(f.Length > 4 ? f[3] : f[2]);
            if (o != null)
            {
                o.damage(int.Parse(f[f.Length - 1]));
            }
        }
        else if (f[1].Equals("sb"))
        {
            // Fields: skill name, bullet uidx, rotation, x, y, sx.
            bullet(f[2], f[3], float.Parse(f[4]), float.Parse(f[5]), float.Parse(f[6]), float.Parse(f[7]));
        }
    }

    // moves the other player's bullet, made from the same skill the first time it is heard of
    void bullet(string skillname, string uidx, float rot, float x, float y, float sx)
    {
        CRealTimePlayerSkillBullet b = null;
        // If several entries share the uidx, the last one found is used.
        for (int i = 0; i < bullets.Count; i++)
        {
            if (bullets[i] != null && bullets[i].uidx.Equals(uidx))
            {
                b = bullets[i];
            }
        }
        if (b == null)
        {
            if (skills == null)
            {
                return;
            }
            // Stops at the first child whose skillname matches. Its copy is marked as not the
            // origin and tagged with the uidx.
            for (int i = 0; i < skills.childCount && b == null; i++)
            {
                CRealTimePlayerSkillBullet skill = skills.GetChild(i).GetComponent<CRealTimePlayerSkillBullet>();
                if (skill != null && skill.skillname.Equals(skillname))
                {
                    GameObject go = (GameObject)Instantiate(skill.gameObject);
                    b = go.GetComponent<CRealTimePlayerSkillBullet>();
                    b.isorigin = false;
                    b.uidx = uidx;
                    go.SetActive(true);
                }
            }
            // No skill with that name means the message is dropped.
            if (b == null)
            {
                return;
            }
        }
        b.setPos(rot, x, y, sx);
    }

    #region RealTimeMultiplayerListener

    public void OnRoomSetupProgress(float percent)
    {
    }

    public void OnRoomConnected(bool success)
    {
        // A failed setup ends the match without marking the room connected.
        if (!success)
        {
            finish();
            return;
        }
        isconnected = true;
        // Restamped so the count-down runs from the moment of connection, not from Start.
        tick = System.DateTime.Now.Ticks / 10000;
        connected();
        // Sent after the connected hook, so peers learn this player's body, weapon, pet and
        // rating.
        sendsetting();
    }

    public void OnLeftRoom()
    {
        // Cleared before finish, so sendAll stops at once.
        isconnected = false;
        if (isplaying)
        {
            finish();
        }
    }

    public void OnParticipantLeft(Participant participant)
    {
        // Both this callback and OnPeersDisconnected call peerleft, so it can receive the same id
        // twice.
        peerleft(participant.ParticipantId);
    }

    public void OnPeersConnected(string[] participantIds)
    {
        // players who join after the start learn who the local player is
        if (isconnected)
        {
            sendsetting();
        }
    }

    public void OnPeersDisconnected(string[] participantIds)
    {
        for (int i = 0; i < participantIds.Length; i++)
        {
            peerleft(participantIds[i]);
        }
    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        // Every message, reliable or not, goes through the same split and dispatch.
        received(senderId, Encoding.UTF8.GetString(data).Split(':'));
    }

    #endregion
}
