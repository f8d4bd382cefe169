/*
 * Runs an enemy whose Body child follows a rotating path until the player enters its trigger. It
 * then lunges horizontally at the player, stops on striking Ground or MapObject, and swims back to
 * where the lunge began before resuming the path. The Detected child is kept on Body's position
 * and rotation every frame. Its states are 0 following, 9 returning, 10 lunging, 20 damage and 21
 * dead.
 */
using UnityEngine;

public class CPiranhaController : InterfaceNonePlayer {
    private int hitpoint;
    private Rigidbody _rigidbody;
    private Animation _animation;
    private AnimationState _animationstate;
    private Transform body;
    private Transform detected;
    private Vector3 prevpos;
    private Vector3 prevrot;
    private int dir;
    private CPathFallow_Rot path;
    private Vector3 localscale;
    private Vector3 _localscale;
    private Transform player;
    private int tempcount;
    private long hitcurrenttime;

    // Use this for initialization
    void Start () {
        // Physics, animation and path following all sit on Body, so movement, facing and the gold
        // drop use Body rather than the root transform.
        hitpoint = maxhitpoint;
        state = 0;
        body = transform.FindChild ("Body");
        detected = transform.FindChild ("Detected");
        _animation = body.GetComponent<Animation>();
        _animation.Play ("Run");
        _animationstate = _animation ["Run"];
        _rigidbody = body.GetComponent<Rigidbody>();
        _localscale = localscale = body.localScale;
        hpbar.transform.parent.gameObject.SetActive(false);
        path = body.GetComponent<CPathFallow_Rot>();
        path.setIsAbleMove(true);
        
        int hp = -1;
        int a = -1;
        int r = -1;
        int t = -1;
        // When mob data is present, it fills maxhitpoint, atk, regist and gold total from indices
        // 0 to 3; a finished quest deactivates the enemy.
        int[] mData = CGameSystemManager.Instance.getMobData (gameObject.name);
        
        if (mData.Length > 0) {
            hp = mData[0];
            a = mData[1];
            r = mData[2];
            t = mData[3];
            
            maxhitpoint = hp;
            hitpoint = maxhitpoint;
            atk = a;
            regist = r;
            gold.transform.FindChild ("1").GetComponent<CGoldController>().totalgold = t;
            if (gold.transform.FindChild ("2") != null)
                gold.transform.FindChild ("2").GetComponent<CGoldController>().totalgold = t;
            if (gold.transform.FindChild ("3") != null)
                gold.transform.FindChild ("3").GetComponent<CGoldController>().totalgold = t;
            
            CObjects[] c = GetComponentsInChildren<CObjects> ();
            
            for(int i = 0; i < c.Length; i++)
                c[i].atk = a;
        }
        if (questIndex.Length > 0)
        {
            for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
            {
                if (CPlayerData.Instance.finishquests[i].Equals(questIndex))
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
        }
    }
	
    // Update is called once per frame
    void Update () {
        if (player == null) {
            player = GameObject.Find ("Player").transform;
        }
        // Detected is synced before the pause check, so it follows Body even while paused.
        detected.position = body.position;
        detected.localEulerAngles = body.localEulerAngles;
        hpbar.transform.parent.eulerAngles = Vector3.zero;
        // Pause stops Body and path following but does not return, so the state logic below still
        // runs. Outside pause, states below 5 re-enable the path every frame.
        if (CPlayerData.Instance.ispause)
        {
            path.setIsAbleMove(false);
            _rigidbody.velocity = Vector3.zero;
        }
        else if (state < 5)
        {
            path.setIsAbleMove(true);
        }
        if (state == 10) {
            // dir 1 means the player was at lower x, and Vector3.left × 1 lunges toward it at 5 ×
            // movespeed; dir -1 lunges toward positive x.
            _rigidbody.velocity = Vector3.left * dir * 5.0f * movespeed;
        } else if(state == 9) {
            // The piranha returns at 3 × movespeed until Body is within 0.5 units of the lunge
            // start in x. It then snaps to prevpos and prevrot and resumes the path.
            if (Mathf.Abs (prevpos.x - body.position.x) > 0.5f) {
                _rigidbody.velocity = Vector3.left * dir * 3.0f * movespeed;
            } else {
                _rigidbody.velocity = Vector3.zero;
                _animation.Play ("Run");
                _animationstate = _animation ["Run"];
                state = 0;
                body.localEulerAngles = prevrot;
                body.position = prevpos;
                path.setIsAbleMove(true);
            }
        } else if(state >= 20 && !_animationstate.enabled) {
            if (hitpoint > 0) {
                _rigidbody.velocity = Vector3.zero;
                _animation.Play ("Run");
                _animationstate = _animation ["Run"];
                state = 0;
                path.setIsAbleMove(true);
            }
            else
            {
                if(questIndex.Length > 0 && questIndex.Equals(CPlayerData.Instance.questIndex))
                {
                    bool flag = false;
                    for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
                    {
                        if (CPlayerData.Instance.finishquests[i].Equals(questIndex))
                        {
                            flag = true;
                        }
                    }
                    if(!flag)
                    {
                        CPlayerData.Instance.finishquests.Add(questIndex);
                        CPlayerData.Instance.timerecord.Add (0);
                    }
                    CPlayerData.Instance.prevquest = questIndex;
                    CPlayerData.Instance.questIndex = string.Empty;
                    CPlayerData.Instance.isonplay = true;
                    GameObject.Find ("UICamera/HUD/Canvas2/Resource_tap/Complete").GetComponent<Animation>().Play ();
                }
                Destroy (gameObject);
            }
        }
    }

    public override void addBuff(int i)
    {
        // yield nothing
    }
    
    public override void addDeBuff(int i)
    {
        // yield nothing
    }

    public override void reset()
    {
        // yield nothing
    }

    public override void hit(int a, float x, float s, float r)
    {
        // Damage is applied before the state 21 check, so a dying piranha still loses hit points
        // but nothing else happens; there is no hit cooldown.
        hitpoint = hitpoint - a;
        if(state == 21)
        {
            return;
        }
        _rigidbody.velocity = Vector3.zero;
        path.setIsAbleMove(false);
        hpbar.transform.parent.gameObject.SetActive(true);
        hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;
        if (hitpoint > 0)
        {
            state = 20;
            _animation.Play ("Damage");
            _animationstate = _animation ["Damage"];
            GameObject temp = (GameObject)Instantiate(font);
            temp.transform.position = body.position + Vector3.up * 1.6f;
            // a = 7 enables only child 1/7, since 7 / 10 is 0.
            for (int i = 1; i < 100000; i *= 10)
            {
                if (a / i > 0) {
                    int num = (a / i) % 10;
                    temp.transform.FindChild(i.ToString()).FindChild(num.ToString()).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            // The killing hit hides the bar, plays Dead and drops a four-times-scale gold copy at
            // Body; later hits return early at state 21.
            hpbar.transform.parent.gameObject.SetActive(false);
            if (state <= 20)
            {
                state = 21;
                _animation.Play ("Dead");
                _animationstate = _animation ["Dead"];
            }
            GameObject temp = (GameObject)Instantiate(gold);
            temp.transform.position = body.position;
            temp.transform.localScale = new Vector3(4, 4, 4);
            temp.SetActive(true);
        }
    }

    public override int getHitPoint()
    {
        return hitpoint;
    }

    void OnCollisionEnter (Collision coll) {
        // Only a lunge (state 10) is ended here. dir and facing are set to point back toward
        // prevpos, so Update's state 9 moves Body home. If Body stopped exactly at prevpos in x,
        // dir keeps its lunge value.
        if ((coll.transform.tag.Equals ("Ground") || coll.transform.tag.Equals ("MapObject")) && state == 10) {
            state = 9;
            _animation.Play ("Idle");
            _animationstate = _animation ["Idle"];
            if (body.position.x - prevpos.x > 0.0f) {
                body.localEulerAngles = Vector3.zero;
                dir = 1;
            }
            if (body.position.x - prevpos.x < 0.0f) {
                dir = -1;
                body.localEulerAngles = Vector3.up * 180;
            }
        }
    }

    void OnTriggerStay(Collider collider)
    {
        // States below 10 include 9, so the player can restart a lunge in mid-return, and prevpos
        // then becomes that mid-return position. This callback has no pause check.
        if (collider.tag.Equals ("PlayerTrigger") && state < 10) {
            state = 10;
            _animation.Play ("Attack");
            _animationstate = _animation ["Attack"];
            path.setIsAbleMove(false);
            prevpos = body.position;
            prevrot = body.localEulerAngles;
            _rigidbody.velocity = Vector3.zero;
            // When the player is at lower x, Body faces rotation 0 with dir 1; at higher x it
            // turns 180° about y with dir -1. At equal x both keep their previous values.
            if (body.position.x - collider.transform.root.position.x > 0.0f) {
                dir = 1;
                body.localEulerAngles = Vector3.zero;
            }
            if (body.position.x - collider.transform.root.position.x < 0.0f) {
                dir = -1;
                body.localEulerAngles = Vector3.up * 180;
            }
        }
    }
}
