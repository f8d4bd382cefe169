/*
 * Drives a stationary ranged enemy through an integer state machine: 0 idle, 1 attacking, 10
 * staggered, 30 dying, 31 waiting to revive and 32 reviving. OnTriggerStay starts an attack when
 * the player's trigger is in range and the reload timer has run out. It turns the body toward the
 * player and stores dir, which shot reads, together with power, when it launches pooled arrows.
 * hit applies damage and may stagger or kill; on the first death it completes a matching quest and
 * spawns gold. Update advances every timer by real milliseconds measured against starttimer, and
 * returns to Idle once a one-shot clip stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSkelletonArcher :InterfaceNonePlayer {
    /// <summary>
    /// Chooses the pool and motion in shot and the clip in OnTriggerStay: MoveTowards uses bullet1
    /// and Attack, Arc uses bullet2 and Attack2.
    /// </summary>
    public enum WeaponeType: int{ MoveTowards=0, Arc=1 }
    public WeaponeType Type;
    private int hitpoint;
    public float revivetime;
    /// <summary>
    /// Milliseconds left: the reload cooldown while state is below 10, and the revive countdown in
    /// state 31. It is zero at start, so the first attack can begin at once.
    /// </summary>
    private long currenttimer;
    /// <summary>
    /// Wall-clock time in milliseconds (DateTime ticks divided by 10000) at the last Update. Each
    /// frame subtracts the elapsed span from the timers and then refreshes this value.
    /// </summary>
    private long starttimer;
    /// <summary>
    /// Milliseconds of hit immunity left. hit sets it to 200 and ignores further hits until Update
    /// counts it down.
    /// </summary>
    private long hitcurrenttime;
    private Transform body;
    public float reloadtime = 1f;

    private Animation _animation;
    private AnimationState _animationstate;
    private Rigidbody _rigidbody;
    public Transform bullet1;
    public Transform bullet2;
    public List<Transform> startingPoints = new List<Transform>();

    public GameObject effect;

    /// <summary>
    /// Arc launch strength. Zero or less makes OnTriggerStay derive power from the distance to the
    /// player on each attack.
    /// </summary>
    public float arcPower = 1f;
    /// <summary>
    /// Horizontal sign toward the player, -1 or 1, set in OnTriggerStay and hit. It stays 0 until
    /// first set; while it is 0, shot gives arrows a zero direction and adds no Arc force.
    /// </summary>
    private int dir;
    private float power;

    /// <summary>
    /// Set on first death, so the reward and quest completion happen once per object, even across
    /// revives.
    /// </summary>
    private bool isDrop;

    private Transform player;

    private int tempcount;
	// Use this for initialization
	void Start () {
	    body = transform.FindChild("Body");
	    _rigidbody = body.GetComponent<Rigidbody>();
        state = 0;
        _animation = body.GetComponent<Animation>();        
        _animation.Play("Idle");
        _animationstate = _animation["Idle"];
        currenttimer = 0;
        power = arcPower;



        hitpoint = maxhitpoint;
        if (gold.transform.FindChild("1")!=null) gold.transform.FindChild("1").gameObject.SetActive(true);
        hpbar.transform.parent.gameObject.SetActive(false);
        starttimer = System.DateTime.Now.Ticks /10000;

        // Stats are looked up by the GameObject name as hp, damage, protection and gold. An empty
        // result keeps the Inspector values.
        var data = CGameSystemManager.Instance.getMobData(name);
        int hp=-1, damage=-1, protection=-1, selectedgold=-1;
        if (data.Length>0) {
            hp = data[0];
            damage = data[1];
            protection = data[2];
            selectedgold = data[3];
        }
        if (data.Length>0) {
            maxhitpoint = hp;
            hitpoint = maxhitpoint;
            atk = damage;
            regist = protection;

            if (gold.transform.FindChild("1")!=null) gold.transform.FindChild("1").GetComponent<CGoldController>().totalgold = selectedgold;

            var cobjs = GetComponentsInChildren<CObjects>();
            for (int i=0; i<cobjs.Length;i++) {
                cobjs[i].atk = damage;
            }
        }

        // An enemy tied to a quest the player already finished is disabled before it can act.
        if (questIndex.Length>0) {
            for (int i=0;i<CPlayerData.Instance.finishquests.Count;i++) {
                if (CPlayerData.Instance.finishquests[i].Equals(questIndex)) {
                    gameObject.SetActive(false);
                    return;
                }
            }
        }

	}
	
	// Update is called once per frame
	void Update () {
        // Looks up the object named Player until this or OnTriggerStay fills the reference; hit
        // and OnTriggerStay read its position.
        if (player == null) player = GameObject.Find("Player").transform;


        // While paused only the timestamp is refreshed, so the paused span is never subtracted
        // from any timer on resume.
        if (CPlayerData.Instance.ispause) {
            starttimer = System.DateTime.Now.Ticks / 10000;
            return;
        }

        // Resets the bar container's world rotation each frame, so it keeps a fixed orientation
        // however its parents turn.
        hpbar.transform.parent.eulerAngles = Vector3.zero;

        // The reload cooldown only runs in states 0 and 1. It is frozen while staggered, dead or
        // reviving.
        if (state < 10) {
            if (currenttimer>0) {
                currenttimer -= System.DateTime.Now.Ticks / 10000 - starttimer;
            }
        }
 
        if (state == 1) {
                // When the attack clip stops, the archer goes back to idle; it may attack again
                // only once currenttimer reaches zero.
                if (!_animationstate.enabled) {
                state = 0;
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
            }
        }
        else if(state==10) {
            // Damps the knockback from hit by 15% per frame: a speed of 4 becomes 3.4, then 2.89.
            var _velocity = _rigidbody.velocity;
            _velocity.x *= 0.85f;
            _rigidbody.velocity = _velocity;

            if (!_animationstate.enabled)
            {
                state = 0;
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
            }
        }
        else if(state==30) {
            // The Dead clip has finished, so the revive wait starts: revivetime seconds converted
            // to milliseconds.
            if(!_animationstate.enabled) {
                state = 31;
                currenttimer = (long)((revivetime) * 1000f);
            }
        }
        else if(state==31) {
            if(currenttimer>0) {
                currenttimer -= System.DateTime.Now.Ticks / 10000 - starttimer;
            }
            else {
                state = 32;
                _animation.Play("Revive");
                _animationstate = _animation["Revive"];
            }
        }
        else if(state==32) {
            // Revive finished: hit points are restored and the bar hidden. isDrop stays set, so
            // later deaths drop no reward.
            if(!_animationstate.enabled) {
                state = 0;
                hitpoint = maxhitpoint;
                hpbar.transform.parent.gameObject.SetActive(false);
                hpbar.fillAmount = 1f;
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
                var _velocity = _rigidbody.velocity;
                _velocity.x = 0;
                _rigidbody.velocity = _velocity;
            }
        }

        // Counted every frame in every state, including death.
        if (hitcurrenttime>0) {
            hitcurrenttime -= System.DateTime.Now.Ticks / 10000 - starttimer;
        }
        starttimer = System.DateTime.Now.Ticks / 10000;
    }

    public override void reset()
    {
    }

    public override void addBuff(int i) {
    }

    public override void addDeBuff(int i) {
    }

    /// <summary>
    /// a is the damage and r lowers resistance for the stagger roll. A hit while dead or reviving
    /// still leaves hitpoint at or below zero, so it replays Dead and restarts the revive cycle.
    /// </summary>
    public override void hit(int a, float x, float s, float r)
    {
        if(hitcurrenttime>0) {
            return;
        }
        hitcurrenttime = 200;


        hitpoint -= a;

        GameObject font = GameObject.Instantiate<GameObject>(this.font);
        font.transform.position = body.position + Vector3.up*1.6f;


        // Lights one digit object per decimal place of a, under children named 1, 10, 100, 1000
        // and 10000. For example, a = 237 enables 1/7, 10/3 and 100/2. Places above 10000 are not
        // shown, and zero or negative damage shows nothing.
        for (int i = 1; i < 100000; i *= 10) {
            if (a / i > 0) {
                int num = (int)((a / i)%10);
                font.transform.FindChild(i.ToString()).FindChild(num.ToString()).gameObject.SetActive(true);
            }
        }

        hpbar.transform.parent.gameObject.SetActive(true);
        hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;



        var _velocity = _rigidbody.velocity;
        _velocity.x = 0;
        _rigidbody.velocity = _velocity;
        // dir is -1 when the body is right of the player and 1 when left of it; it is unchanged
        // when they are level. The knockback force below uses this sign.
        if (body.position.x - player.position.x > 0f)
        {
            dir = -1;
        }
        if (body.position.x - player.position.x < 0f)
        {
            dir = 1;
        }
        GameObject go = GameObject.Instantiate<GameObject>(effect);
        go.transform.position = body.position;
        go.SetActive(true);
        if (hitpoint > 0)
        {
            // Stagger roll: Range(0,100) gives 0..99, and a stagger needs a roll above regist - r.
            // With regist 30 and r 0, rolls of 31..99 stagger, 69 chances in 100. A difference
            // below 0 always staggers; 99 or more never does.
            int rand = UnityEngine.Random.Range(0, 100);
            if (rand > regist - r) {
                state = 10;
                _animation.Play("Damage");
                _animationstate = _animation["Damage"];

                _rigidbody.AddForce(300 * dir, 0, 0);
            }
        }
        else
        {
            state = 30;
            _animation.Play("Dead");
            _animationstate = _animation["Dead"];

            if(!isDrop) {
                isDrop = true;
                // Only the player's active quest is completed. A finished quest is not added
                // twice, and timerecord gets a 0 entry alongside it.
                if (questIndex.Length>0&&questIndex.Equals(CPlayerData.Instance.questIndex)) {
                    bool isfinished = false;
                    for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++) {
                        if (CPlayerData.Instance.finishquests[i].Equals(questIndex)) {
                            isfinished = true;
                        }
                    }
                    if(!isfinished) {
                        CPlayerData.Instance.finishquests.Add(questIndex);
                        CPlayerData.Instance.timerecord.Add(0);
                    }

                    CPlayerData.Instance.prevquest = questIndex;
                    CPlayerData.Instance.questIndex = string.Empty;
                    CPlayerData.Instance.isonplay = true;

                    var complete = GameObject.Find("UICamera/HUD/Canvas2/Resource_tap/Complete");
                    complete.GetComponent<Animation>().Play();
                }

                // The reward is a copy of the gold template, whose child 1 received the looked-up
                // gold amount in Start.
                GameObject reward = GameObject.Instantiate<GameObject>(gold);
                reward.transform.position = body.transform.position + Vector3.up * 2f;
                reward.transform.localScale = new Vector3(4f, 4f, 4f);
                reward.SetActive(true);
            }
            hpbar.transform.parent.gameObject.SetActive(false);
        }
    }

    public override int getHitPoint() {
        return hitpoint;
    }

    /// <summary>
    /// For each starting point, reuses the first inactive child of the chosen pool; if none is
    /// free, that point fires nothing. Each arrow takes the current dir and atk.
    /// </summary>
    public void shot() {
        if(Type==WeaponeType.MoveTowards) {
            for(int j=0;j<startingPoints.Count;j++) {
                for (int i = 0; i < bullet1.childCount; i++)
                {
                    if (!bullet1.GetChild(i).gameObject.activeInHierarchy)
                    {
                        bullet1.GetChild(i).position = startingPoints[j].position;
                        bullet1.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().direction.x = dir;
                        // Keeps a configured speed, but gives a speed of 4 to arrows left at zero
                        // or below.
                        if(bullet1.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().movespeed<=0f) { 
                            bullet1.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().movespeed = 4f;
                        }
                        bullet1.GetChild(i).gameObject.SetActive(true);
                        // Arrows get a 180 degree yaw when dir is 1 and none when dir is -1,
                        // matching the body's turn in OnTriggerStay.
                        if (dir > 0) bullet1.GetChild(i).eulerAngles = Vector3.up * 180f;
                        if (dir < 0) bullet1.GetChild(i).eulerAngles = Vector3.zero;
                        bullet1.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().atk = atk;

                        break;
                    }
                }
            }

        }
        else if(Type==WeaponeType.Arc) {
            for (int j = 0; j < startingPoints.Count; j++)
            {
                for (int i = 0; i < bullet2.childCount; i++)
                {
                    if (!bullet2.GetChild(i).gameObject.activeInHierarchy)
                    {
                        bullet2.GetChild(i).position = startingPoints[j].position;
                        bullet2.GetChild(i).gameObject.SetActive(true);
                        Vector2 temp;
                        // The launch angle for all points comes from the first starting point's
                        // local z rotation. At 30 degrees and power 1, temp is (0.5, 0.866). With
                        // dir -1 the force is (1200, 346.4, 0); with dir 1 its x part is -1200.
                        temp.x = Mathf.Sin(startingPoints[0].localEulerAngles.z * Mathf.Deg2Rad) * power;
                        temp.y = Mathf.Abs(Mathf.Cos(startingPoints[0].localEulerAngles.z * Mathf.Deg2Rad)) * power;
                        if (dir > 0)
                        {
                            // The x part is scaled six times more than y. Torque and yaw flip sign
                            // with dir.
                            bullet2.GetChild(i).GetComponent<Rigidbody>().AddForce(temp.x * -2400f, temp.y * 400f, 0f);
                            bullet2.GetChild(i).GetComponent<Rigidbody>().AddTorque(0f, 0f, -100f);
                            bullet2.GetChild(i).eulerAngles = new Vector3(0,180,startingPoints[0].localEulerAngles.z);
                        }
                        if (dir < 0)
                        {
                            bullet2.GetChild(i).GetComponent<Rigidbody>().AddForce(temp.x * 2400f, temp.y * 400f, 0f);
                            bullet2.GetChild(i).GetComponent<Rigidbody>().AddTorque(0f, 0f, 100f);
                            bullet2.GetChild(i).eulerAngles = new Vector3(0, 0, startingPoints[0].localEulerAngles.z);
                        }
                        bullet2.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().atk = atk;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// States 0 and 1 both count as ready, so a reload shorter than the attack clip lets a new
    /// attack restart it.
    /// </summary>
    void OnTriggerStay(Collider collider) {
        if (collider.tag.Equals("PlayerTrigger")) {
            if (player == null) player = collider.transform.root;

            if (state < 10 && currenttimer <= 0) {
                currenttimer = (long)(reloadtime * 1000f);
                state = 1;
                if (Type == WeaponeType.MoveTowards) {
                    _animation.Play("Attack");
                    _animationstate = _animation["Attack"];
                }
                else if (Type == WeaponeType.Arc) {
                    _animation.Play("Attack2");
                    _animationstate = _animation["Attack2"];
                }

                // Turns the body and sets dir toward the player; shot reads dir for the arrows it
                // launches.
                if (body.position.x - player.position.x > 0f) {
                    body.eulerAngles = Vector3.zero;
                    dir = -1;
                }
                if (body.position.x - player.position.x < 0f) {
                    body.eulerAngles = Vector3.up * 180f;
                    dir = 1;
                }
                if (arcPower <= 0f) {
                    // A gap of 8 units gives 8 * 0.075 + 0.6 = 1.2. When arcPower is positive,
                    // power keeps the value copied in Start.
                    power = Mathf.Abs(body.position.x - player.position.x) * 0.075f + 0.6f;
                }
            }
        }
    }

    void OnTriggerExit(Collider collider) {
        if (collider.tag.Equals("PlayerTrigger")) {
        }
    }
}
