/*
 * Drives a boss through a numbered state machine advanced once per frame. In state 0 it runs while
 * a millisecond countdown expires, then plays a melee attack (1), a fire breath (2), or a roar (3)
 * followed by a dash (4) that ends once the body leaves the camera view (5, 6). Countdowns use
 * wall-clock milliseconds from DateTime ticks, with starttime re-stamped every frame and while
 * paused. hit subtracts damage, shows digit popups and an effect, and at zero health starts the
 * dead sequence (10 to 12). The trigger callbacks keep isonplayer current, which steers the attack
 * choice.
 */
using UnityEngine;

public class CBossSimple : InterfaceNonePlayer {
    int hitpoint;
    private Transform body;
    private Animation _animation;
    private AnimationState _animationstate;
    private Rigidbody _rigidobdy;
    private CPathFallow path;
    public GameObject effect;
    private CPlayerController player;
    /// <summary>
    /// Body scale captured in Start; facing is set by multiplying its x by dir, so each flip starts
    /// from the original sign instead of compounding earlier flips.
    /// </summary>
    Vector3 _localscale;

    /// <summary>
    /// Millisecond timestamp (DateTime ticks divided by 10000) of the previous frame; Update
    /// re-stamps it every frame so each countdown subtracts only one frame's elapsed time.
    /// </summary>
    long starttime;
    long currenttime;
    bool isonplayer;
    public GameObject enddirection;
    public GameObject dummy;
    GameObject result;
    /// <summary>
    /// Facing sign: 1 when the body is at or to the right of the player, -1 when it is to the left.
    /// </summary>
    int dir;

    public EllipsoidParticleEmitter fire1;
    public EllipsoidParticleEmitter plasma;

    public float attack;
    public float breath;
    public float dash;

    /// <summary>
    /// Unflipped emitter velocities saved in Start so the breath direction can be mirrored by dir
    /// without accumulating sign changes.
    /// </summary>
    Vector3 firex;
    Vector3 plasmax;

    long hitcurrenttime = 0;

    // Use this for initialization
    void Start () {
        state = 0;
        hitpoint = maxhitpoint;
        body = transform.FindChild("Body");
        path = body.GetComponent<CPathFallow>();
        _animation = body.GetComponent<Animation>();
        _animation.Play("Run");
        _animationstate = _animation["Run"];
        _rigidobdy = body.GetComponent<Rigidbody>();

        // With integer arguments Random.Range excludes the maximum, so this yields 0, 1 or 2 and
        // the first action waits 0, 1000 or 2000 ms.
        float time = UnityEngine.Random.Range(0, 3);
        currenttime = (int)(time * 1000);
        _localscale = body.localScale;


        firex = fire1.worldVelocity;
        if (plasma != null) {
            plasmax = plasma.worldVelocity;
        }
        starttime = System.DateTime.Now.Ticks / 10000;
    }
	
	// Update is called once per frame
	void Update () {
        if (player == null) {
            player = GameObject.Find("Player").GetComponent<CPlayerController>();
        }
        // While paused the body is halted and starttime re-stamped, so the paused interval is
        // never deducted from currenttime or hitcurrenttime.
        if (CPlayerData.Instance.ispause) {
            _rigidobdy.velocity = Vector3.zero;
            starttime = System.DateTime.Now.Ticks / 10000;
            return;
        }
        
        if (state == 0) {
            if (currenttime > 0)
                currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
            else {
                bool close = false;
                if (isonplayer) {
                    // Inside the trigger, only a horizontal gap of 4 units or less counts as close
                    // enough for the random attack pick.
                    if (Mathf.Abs(player.transform.position.x - body.position.x) <= 4) {
                        close = true;
                    }
                }
                else {
                    // Outside the player's trigger the boss always breathes fire toward the
                    // player, stopping its path and velocity here and returning before the hit
                    // cooldown and starttime updates at the end of Update.
                    if (body.position.x - player.transform.position.x >= 0f) {
                        dir = 1;
                    }
                    else {
                        dir = -1;
                    }
                    Vector3 _v = firex;
                    _v.x *= dir;
                    fire1.worldVelocity = _v;
                    if (plasma != null) {
                        _v = plasmax;
                        _v.x *= dir;
                        plasma.worldVelocity = _v;
                    }
                    _v = _localscale;
                    _v.x *= dir;
                    body.localScale = _v;
                    state = 2;
                    _animation.Play("Attack2");
                    _animationstate = _animation["Attack2"];
                    path.setIsAbleMove(false);
                    _rigidobdy.velocity = Vector3.zero;
                    return;
                }

                if (close) {
                    // r is an integer from 0 to 99 split by the attack and breath percentages;
                    // with attack 30 and breath 40, 0-29 gives the melee attack, 30-69 the breath
                    // and 70-99 the roar and dash.
                    float r = UnityEngine.Random.Range(0, 100);
                    if (r < attack && r >= 0) {
                        state = 1;
                        if (body.position.x - player.transform.position.x >= 0f) {
                            dir = 1;
                        }
                        else {
                            dir = -1;
                        }
                        Vector3 _v = _localscale;
                        _v.x *= dir;
                        body.localScale = _v;
                        _animation.Play("Attack");
                        _animationstate = _animation["Attack"];
                    }
                    else if (r < attack + breath && r >= attack) {
                        state = 2;
                        if (body.position.x - player.transform.position.x >= 0f) {
                            dir = 1;
                        }
                        else {
                            dir = -1;
                        }
                        Vector3 _v = firex;
                        _v.x *= dir;
                        fire1.worldVelocity = _v;
                        if (plasma != null) {
                            _v = plasmax;
                            _v.x *= dir;
                            plasma.worldVelocity = _v;
                        }
                        _v = _localscale;
                        _v.x *= dir;
                        body.localScale = _v;
                        _animation.Play("Attack2");
                        _animationstate = _animation["Attack2"];
                    }
                    else {
                        state = 3;
                        if (body.position.x - player.transform.position.x >= 0f) {
                            dir = 1;
                        }
                        else {
                            dir = -1;
                        }
                        Vector3 _v = _localscale;
                        _v.x *= dir;
                        body.localScale = _v;
                        _animation.Play("Roar");
                        _animationstate = _animation["Roar"];
                    }
                }
                else {
                    // Inside the trigger but more than 4 units away, the boss always roars and
                    // then dashes.
                    state = 3;
                    if (body.position.x - player.transform.position.x >= 0f) {
                        dir = 1;
                    }
                    else {
                        dir = -1;
                    }
                    Vector3 _v = _localscale;
                    _v.x *= dir;
                    body.localScale = _v;
                    _animation.Play("Roar");
                    _animationstate = _animation["Roar"];
                }
                path.setIsAbleMove(false);
                _rigidobdy.velocity = Vector3.zero;
            }
        }
        else if (state == 1 || state == 2) {
            // Polls the clip's state until the attack clip stops playing, then resumes running
            // after a 1000 or 2000 ms delay.
            if (!_animationstate.enabled) {
                state = 0;
                _animation.Play("Run");
                _animationstate = _animation["Run"];
                float time = UnityEngine.Random.Range(1, 3);
                currenttime = (int)(time * 1000);
                path.setIsAbleMove(true);
            }
        }
        else if (state == 3) {
            if (!_animationstate.enabled) {
                state = 4;
                _animation.Play("Dash");
                _animationstate = _animation["Dash"];
            }
        }
        else if (state == 4) { //dash
            // Moves against dir at 7.5 units per second; with dir 1 (boss right of the player) the
            // velocity is (-7.5, 0, 0).
            _rigidobdy.velocity = Vector3.left * dir * 1.5f * 5;

            // The dash ends once the body is 20 percent of the view width past either screen edge;
            // the side reached picks which path call runs next.
            if (Camera.main.WorldToViewportPoint(body.position).x < -0.2f) {
                _rigidobdy.velocity = Vector3.zero;
                state = 5;
            }
            if (Camera.main.WorldToViewportPoint(body.position).x > 1.2f) {
                _rigidobdy.velocity = Vector3.zero;
                state = 6;
            }
        }
        else if (state == 5) {
            state = 0;
            _animation.Play("Run");
            _animationstate = _animation["Run"];
            // Range(1, 3) gives 1 or 2, so the wait after a dash is 3000 or 4000 ms.
            float time = UnityEngine.Random.Range(1, 3) + 2;
            currenttime = (int)(time * 1000);
            path.setleft();
        }
        else if (state == 6) {
            state = 0;
            _animation.Play("Run");
            _animationstate = _animation["Run"];
            float time = UnityEngine.Random.Range(1, 3) + 2;
            currenttime = (int)(time * 1000);
            path.setright();
        }
        else if (state == 10) {
            // After the death clip stops, a matching princessidx in the player's princess list
            // pauses the game and shows the result popup; otherwise the camera fades out.
            if (!_animationstate.enabled) {
                for (int i = 0; i < CPlayerData.Instance.princess.Count; i++) {
                    if (CPlayerData.Instance.princess[i].Equals(this.dummy.GetComponent<CClearBossDirection>().princessidx)) {
                        CPlayerData.Instance.ispause = true;
                        result = GameObject.Find("UICamera/PopUpUI/Result_T").gameObject;
                        result.gameObject.SetActive(true);
                        return;
                    }
                }
                state = 11;
                Camera.main.GetComponent<Animation>().Play("FadeOut");
            }
        }
        else if (state == 11) {
            // Waits for the camera fade to finish, then pauses the game and activates
            // enddirection.
            Animation _anim = Camera.main.GetComponent<Animation>();
            if (!_anim["FadeOut"].enabled) {
                state = 12;
                CPlayerData.Instance.ispause = true;
                this.enddirection.SetActive(true);
            }
        }
        if (hitcurrenttime > 0) {
            hitcurrenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
        }
        starttime = System.DateTime.Now.Ticks / 10000;
    }

    public override void addBuff(int i) {

    }

    public override void addDeBuff(int i) {

    }

    public override void reset() {

    }

    public override void hit(int a, float x, float s, float r) {
        // Ignored once the dead sequence (state 10 or above) has begun.
        if (state >= 10) {
            return;
        }
        // Damage lands even during the 200 ms cooldown; the cooldown only suppresses the popup,
        // bar update, death check and effect.
        hitpoint -= a;

        if (hitcurrenttime > 0) {
            return;
        }
        else {
            hitcurrenttime = 200;
        }

        GameObject font = Instantiate(this.font) as GameObject;
        font.transform.position = body.position + Vector3.up * 1.6f;
        // Shows one digit per place value from ones to ten-thousands using child objects named
        // "1", "10" and so on; for a = 305 it enables digits 5, 0 and 3 and shows no place once a
        // / i is 0.
        for (int i = 1; i < 100000; i *= 10) {
            if (a / i > 0) {
                int _num = (a / i) % 10;
                font.transform.FindChild(i.ToString()).FindChild(_num.ToString()).gameObject.SetActive(true);
            }
        }

        hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;

        if (hitpoint <= 0) {
            state = 10;
            CPlayerData.Instance.finishlaptime = CPlayerData.Instance.laptime;
            _animation.Play("Dead");
            _animationstate = _animation["Dead"];
        }

        GameObject _effect = Instantiate(effect) as GameObject;
        _effect.transform.position = body.position;
        _effect.SetActive(true);
    }

    public override int getHitPoint() {
        return hitpoint;
    }

    void OnCollisionEnter(Collision coll)
    {       
    }

    /// <summary>
    /// Cleared on leaving the player's trigger; OnTriggerStay sets it again each physics step while
    /// overlapping, except while paused.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        if (collider.tag.Equals("PlayerTrigger")) {
            isonplayer = false;
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (CPlayerData.Instance.ispause) {
            return;
        }

        if (collider.tag.Equals("PlayerTrigger")) {
            isonplayer = true;
        }
    }
}
