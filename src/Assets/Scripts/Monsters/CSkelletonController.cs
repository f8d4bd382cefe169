/*
 * Drives a melee enemy that patrols a CPathFallow path, chases and strikes the player, and walks
 * back home when led too far. The integer states are 0 waiting, 1 patrolling, 10 chasing, 11
 * attacking, 12 returning, 20 staggered, 30 dying, 31 waiting to revive and 32 reviving.
 * OnTriggerStay switches waiting or patrol into a chase. OnTriggerExit and the leash check in
 * Update send a chase home, and hit may stagger or kill. Update steps the current state each frame
 * and counts timers in real milliseconds against starttime; facing comes from negating the saved
 * local x scale.
 */
using System;
using UnityEngine;

public class CSkelletonController : InterfaceNonePlayer {
    private int hitpoint;
    
    private int dir;

    private Animation _animation;
    private AnimationState _animationstate;
    private Rigidbody _rigidbody;

    /// <summary>
    /// Path mover on the body. The state machine turns it on for patrol and off when waiting,
    /// chasing, hit or paused.
    /// </summary>
    private CPathFallow path;
    private Transform body;
    private Transform player;

    public float revivetime;
    /// <summary>
    /// waittime and runningtime are the seconds spent standing in state 0 and walking the path in
    /// state 1, loaded into currenttime as milliseconds.
    /// </summary>
    public float waittime;
    public float runningtime;
    /// <summary>
    /// Leash range on the body's local x. Beyond it a chase turns into a return, which ends within
    /// half of it.
    /// </summary>
    public float activedistance;
    /// <summary>
    /// The body's local y rotation, saved each patrol frame and restored when a return or revive
    /// ends.
    /// </summary>
    public float prevrot;
    public GameObject effect;

    /// <summary>
    /// Milliseconds left in the current wait, patrol or revive countdown.
    /// </summary>
    private long currenttime;
    /// <summary>
    /// Wall-clock milliseconds at the last Update. Each frame subtracts the elapsed span from the
    /// timers and then refreshes this value.
    /// </summary>
    private long starttime;
    /// <summary>
    /// Milliseconds of hit immunity left; hit sets it to 200.
    /// </summary>
    private long hitcurrenttime;

    private bool isDrop;

    /// <summary>
    /// localscale is the body's starting scale. _localscale is a scratch copy whose x is negated to
    /// face the other way.
    /// </summary>
    private Vector3 localscale;
    private Vector3 _localscale;

    // Use this for initialization
    void Start () {
        hitpoint = maxhitpoint;
        body = transform.FindChild("Body");
        _animation = body.GetComponent<Animation>();
        path = body.GetComponent<CPathFallow>();
	    _rigidbody = body.GetComponent<Rigidbody>();
        state = 0;
        hpbar.transform.parent.gameObject.SetActive(false);
        _animation.Play("Idle");
        _animationstate = _animation["Idle"];
        // The first patrol starts after waittime seconds.
        currenttime = (long)(waittime * 1000);
        path.setIsAbleMove(false);
        _localscale = localscale = body.localScale;
        starttime = System.DateTime.Now.Ticks / 10000;

        // Stats are looked up by the GameObject name as hp, damage, protection and gold. An empty
        // result keeps the Inspector values.
        var data = CGameSystemManager.Instance.getMobData(name);
        int hp = -1, damage = -1, protection = -1, selectedgold=-1;
        if (data.Length > 0) {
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

            // Child CObjects get the looked-up damage and start disabled; this happens only when
            // stats were found.
            var cobjs = GetComponentsInChildren<CObjects>();
            for(int i = 0; i < cobjs.Length; i++) {
                cobjs[i].atk = damage;
                cobjs[i].gameObject.SetActive(false);
            }
        }

        // An enemy tied to an already finished quest is disabled at once.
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
        // While paused the body stops and the timestamp is refreshed, so the pause neither moves
        // it nor drains timers.
        if (CPlayerData.Instance.ispause) {
            path.setIsAbleMove(false);
            _rigidbody.velocity = Vector3.zero;
            starttime = System.DateTime.Now.Ticks / 10000;
            return;
        }

        // Re-enables the path each patrol frame, because a hit without stagger stops the path but
        // leaves the state at 1.
        if(state==1) {
            path.setIsAbleMove(true);
        }
        if(state==0) {
            // A waittime of 2 loads 2000 ms. At about 16 ms per frame this reaches zero after
            // roughly 125 frames, and then the patrol runs for runningtime seconds.
            if (currenttime>0) {
                currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;

            }
            else {
                state = 1;
                currenttime = (long)(runningtime * 1000f);
                _animation.Play("Run");
                _animationstate = _animation["Run"];
                path.setIsAbleMove(true);
            }
        }
        else if(state ==1 ) {
            prevrot = body.localEulerAngles.y;
            if (currenttime>0) {
                currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
            }
            else {
                state = 0;
                currenttime = (long)(waittime*1000);
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];

                path.setIsAbleMove(false);

                var _velocity = _rigidbody.velocity;
                _velocity.x = 0f;
                _rigidbody.velocity = _velocity;
            }
        }
        else if(state==10) {
            // Runs toward the player at twice movespeed until within 1.6 units. A player on the
            // left gives dir 1, so Vector3.left moves -x. A player on the right negates scale x
            // and gives dir -1, moving +x. With movespeed 1.5 the speed is 3.
            if (Mathf.Abs(player.position.x-body.position.x)>1.6f) {
                _localscale = localscale;
                if (player.position.x - body.position.x < 0)
                {
                    dir = 1;
                }

                else if (player.position.x - body.position.x > 0)
                {
                    _localscale.x = localscale.x * -1f;
                    dir = -1;
                }
                body.localScale = _localscale;
                _rigidbody.velocity = Vector3.left * (float)dir * 2f * movespeed;
            }
            else {
                // In reach: the enemy stops, faces the player and attacks, and state 11 waits for
                // the clip.
                state = 11;
                _localscale = localscale;
                if (player.position.x - body.position.x < 0)
                {
                    dir = 1;
                }

                else if (player.position.x - body.position.x > 0)
                {
                    _localscale.x = localscale.x * -1f;
                    dir = -1;
                }
                body.localScale = _localscale;

                var _velocity = _rigidbody.velocity;
                _velocity.x = 0f;
                _rigidbody.velocity = _velocity;

                _animation.Play("Attack");
                _animationstate = _animation["Attack"];
            }
        }
        else if(state==11) {
            // After the attack the enemy idles for waittime. If the player is still in the
            // trigger, OnTriggerStay restarts the chase.
            if(!_animationstate.enabled)
            {
                state = 0;
                currenttime = (long)(waittime * 1000);
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
                path.setIsAbleMove(false);
                var _velocity = _rigidbody.velocity;
                _velocity.x = 0f;
                _rigidbody.velocity = _velocity;


            }
        }
        else if(state==12) {
            // Walks back until within half the leash: with activedistance 4 it stops once |local
            // x| is 2 or less. Hit points are restored only on arrival.
            if(Mathf.Abs(body.localPosition.x)>activedistance*0.5f) {
                _rigidbody.velocity = Vector3.left * (float)dir * 2f * movespeed;
            }
            else {
                state = 0;
                hitpoint = maxhitpoint;
                currenttime = (long)(waittime * 1000);
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
                hpbar.transform.parent.gameObject.SetActive(false);
                path.setIsAbleMove(false);
                var _velocity = _rigidbody.velocity;
                _velocity.x = 0f;
                _rigidbody.velocity = _velocity;
                body.localEulerAngles = Vector3.up * prevrot;
            }
        }
        else if(state==20) {
            // Knockback decays by 15% per frame and stops outright within 0.4 units of any path
            // point's x.
            var _velocity = _rigidbody.velocity;
            _velocity.x *= 0.85f;
            _rigidbody.velocity = _velocity;
            for (int i=0;i<path.Path.Points.Length;i++) {
                if (Mathf.Abs(path.Path.Points[i].position.x-body.position.x)<=0.4f) {
                    _rigidbody.velocity = Vector3.zero;
                }
            }

            if (!_animationstate.enabled)
            {
                state = 0;
                currenttime = (long)(waittime * 1000f);
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
                path.setIsAbleMove(false);


                _velocity = _rigidbody.velocity;
                _velocity.x = 0;
                _rigidbody.velocity = _velocity;
            }
        }
        else if(state==30) {
            // The Dead clip has finished, so the revive wait starts in milliseconds.
            if(!_animationstate.enabled) {
                state = 31;
                currenttime = (long)(revivetime * 1000f);
            }
        }
        else if(state==31) {
            if (currenttime > 0)
            {
                currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
            }
            else
            {
                state = 32;
                _animation.Play("Revive");
                _animationstate = _animation["Revive"];
            }
        }
        else if(state==32) {
            // Revive ends like a return home: full hit points, a hidden bar, a stopped body and
            // the patrol rotation restored. isDrop stays set.
            if(!_animationstate.enabled) {
                state = 0;
                hitpoint = maxhitpoint;
                currenttime = (long)(waittime * 1000);
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];

                hpbar.fillAmount = 1f;
                hpbar.transform.parent.gameObject.SetActive(false);

                path.setIsAbleMove(false);
                var _velocity = _rigidbody.velocity;
                _velocity.x = 0;
                _rigidbody.velocity = _velocity;

                body.localEulerAngles = Vector3.up * prevrot;
            }
        }

        // Leash check on the body's local x, run after the state step. A local x below 0 negates
        // the scale and sets dir -1, so state 12 moves +x back toward the origin; for example,
        // local x -5 with activedistance 4 triggers it. The bar shows full while returning.
        if(state==10||state==11) {
            if(Mathf.Abs(body.localPosition.x)>activedistance) {
                state = 12;
                var _velocity = _rigidbody.velocity;
                _velocity.x = 0;
                _rigidbody.velocity = _velocity;
                _animation.Play("Run");
                _animationstate = _animation["Run"];
                hpbar.transform.parent.gameObject.SetActive(true);
                hpbar.fillAmount = 1f;
                _localscale = localscale;
                if (body.localPosition.x < 0)
                {
                    _localscale.x = localscale.x * -1f;
                    dir = -1;
                }

                else if (body.localPosition.x > 0)
                {
                    dir = 1;
                }
                body.localScale = _localscale;
            }
        }

        // Counted in every state, including death.
        if (hitcurrenttime>0) {
            hitcurrenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
        }
        starttime = System.DateTime.Now.Ticks / 10000;
	}

    public override void addBuff(int i) {
    }

    public override void addDeBuff(int i) {
    }

    public override void reset()
    {
    }

    /// <summary>
    /// x is the attacker's horizontal position, a the damage and r a cut to resistance for the
    /// stagger roll. A hit without a stagger still stops the path and horizontal motion, leaving
    /// the state unchanged.
    /// </summary>
    public override void hit(int a,float x,float s,float r)
    {
        if(hitcurrenttime>0) {
            return;
        }
        hitcurrenttime = 200;

        // Keeps the bar's container at a fixed world rotation when it appears.
        hpbar.transform.parent.eulerAngles=Vector3.zero;
        hitpoint -= a;
        GameObject font = GameObject.Instantiate<GameObject>(this.font);
        font.transform.position = body.position + Vector3.up * 1.6f;
        // Enables one digit per decimal place of a under children 1 to 10000. For example, a = 45
        // enables 1/5 and 10/4; zero or negative damage shows nothing.
        for (int i = 1; i < 100000; i *= 10)
        {
            if (a / i > 0)
            {
                int num = (int)((a / i) % 10);
                font.transform.FindChild(i.ToString()).FindChild(num.ToString()).gameObject.SetActive(true);
            }
        }

        hpbar.transform.parent.gameObject.SetActive(true);
        hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;
        path.setIsAbleMove(false);
        var _velocity = _rigidbody.velocity;
        _velocity.x = 0;
        _rigidbody.velocity = _velocity;
        // Knockback pushes away from x: an attacker on the left gives dir 1 and a force of +300 on
        // x.
        if (x-body.position.x < 0)
        {
            dir = 1;
        }

        if (x-body.position.x > 0)
        {
            dir = -1;
        }
        GameObject go = GameObject.Instantiate<GameObject>(effect);
        go.transform.position = body.position;
        go.SetActive(true);

        if (hitpoint>0) {
            // Staggers when a 0..99 roll exceeds regist - r. With regist 50 and r 10, rolls of
            // 41..99 stagger.
            int rand = UnityEngine.Random.Range(0,100);
            if (rand>regist-r) {
                state = 20;
                _animation.Play("Damage");
                _animationstate = _animation["Damage"];

                _rigidbody.AddForce(300 * dir, 0, 0);
            }
        }
        else {
            state = 30;

            // The reward and quest completion happen once per object, even across revives.
            if(!isDrop) {
                isDrop = true;

                GameObject reward = GameObject.Instantiate<GameObject>(gold);

                // Only the player's active quest is completed. An already finished entry is not
                // added again, and timerecord gets a 0 entry with it.
                if (questIndex.Length > 0 && questIndex.Equals(CPlayerData.Instance.questIndex))
                {
                    bool isfinished = false;
                    for (int i = 0; i < CPlayerData.Instance.finishquests.Count; i++)
                    {
                        if (CPlayerData.Instance.finishquests[i].Equals(questIndex))
                        {
                            isfinished = true;
                        }
                    }
                    if (!isfinished)
                    {
                        CPlayerData.Instance.finishquests.Add(questIndex);
                        CPlayerData.Instance.timerecord.Add(0);
                    }

                    CPlayerData.Instance.prevquest = questIndex;
                    CPlayerData.Instance.questIndex = string.Empty;
                    CPlayerData.Instance.isonplay = true;

                    var complete = GameObject.Find("UICamera/HUD/Canvas2/Resource_tap/Complete");
                    complete.GetComponent<Animation>().Play();
                }

                reward.transform.position = body.transform.position + Vector3.up * 2f;
                reward.transform.localScale = new Vector3(4f, 4f, 4f);
                reward.SetActive(true);
            }
            _animation.Play("Dead");
            _animationstate = _animation["Dead"];
            hpbar.transform.parent.gameObject.SetActive(false);
        }
    }

    public override int getHitPoint()
    {
        return hitpoint;
    }

    void OnCollisionEnter(Collision coll) {
    }

    /// <summary>
    /// Losing the player mid-chase sends the enemy home, facing its origin as the leash check does.
    /// A body exactly at local x 0 keeps its old dir.
    /// </summary>
    void OnTriggerExit(Collider collider) {
        if(collider.tag.Equals("PlayerTrigger")&&state==10) {
            state = 12;
            var _velocity = _rigidbody.velocity;
            _velocity.x = 0;
            _rigidbody.velocity = _velocity;

            _animation.Play("Run");
            _animationstate = _animation["Run"];
            _localscale = localscale;
            if (body.localPosition.x < 0)
            {
                _localscale.x = localscale.x * -1f;
                dir = -1;
            }

            if (body.localPosition.x > 0)
            {
                body.localEulerAngles = Vector3.zero;
                dir = 1;
            }
            body.localScale = _localscale;
        }
    }

    /// <summary>
    /// Ignored while paused. Only waiting or patrolling enemies start a chase; attack, return,
    /// stagger and death states are not interrupted.
    /// </summary>
    void OnTriggerStay(Collider collider) {
        if(CPlayerData.Instance.ispause) {
            return;
        }

        if (collider.tag.Equals("PlayerTrigger")) {
            if(player==null) {
                // The player is the root of the trigger's hierarchy, and chasing reads its
                // position.
                player = collider.transform.root;
            }

            if (state < 10) {
                state = 10;
                _animation.Play("Run");
                _animationstate = _animation["Run"];

                path.setIsAbleMove(false);
                var _velocity = _rigidbody.velocity;
                _velocity.x = 0;
                _rigidbody.velocity = _velocity;
            }
        }
    }
}
