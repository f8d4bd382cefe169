/*
 * Runs a boss that moves only by teleporting, as a state machine advanced each frame: it idles for
 * attackcycle seconds, plays an attack clip and repeats, while hit turns every second accepted hit
 * into a fade-out teleport. A single teleport (21, 22) moves the body between points[2] and
 * points[3]; once accumulated damage reaches 15 percent of maxhitpoint the double teleport (31 to
 * 35) stops at points[0] or points[1] for a second attack before reaching the same destination.
 * pointshot and shot spawn missiles and arrows and are not called within this class. Death (40,
 * 41) ends in a result popup or a camera fade that pauses play and activates enddirection.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCatcherBoss : InterfaceNonePlayer {
    /// <summary>
    /// Seconds between attacks; converted to milliseconds for currenttime.
    /// </summary>
    public float attackcycle;
    private int hitpoint;
    private Transform body;
    private Animation _animation;
    private AnimationState _animationstate;
    private Rigidbody _rigidobdy;
    public GameObject attack;
    public GameObject effect;
    public GameObject missle;
    /// <summary>
    /// Teleport destinations indexed 0 to 3; the teleport states read all four entries.
    /// </summary>
    public List<Transform> points = new List<Transform>();
    public List<Transform> misslepoint = new List<Transform>();
    private CPlayerController player;

    long starttime;
    long currenttime;
    long wait = 1000;
    public Transform attackpoint;
    /// <summary>
    /// hitcount counts accepted hits toward the next teleport and resets every second hit;
    /// adddamage sums damage since the last double teleport and is not reset by single ones.
    /// </summary>
    int hitcount;
    int adddamage;

    public List<Transform> targetpoint1 = new List<Transform>();
    public List<Transform> targetpoint2 = new List<Transform>();
    public List<Transform> targetpoint3 = new List<Transform>();
    /// <summary>
    /// Working copies of the target positions; pointshot removes each used entry so no x repeats
    /// within one wave, then refills them.
    /// </summary>
    List<Vector3> t1 = new List<Vector3>();
    List<Vector3> t2 = new List<Vector3>();
    List<Vector3> t3 = new List<Vector3>();
    GameObject result;
    public GameObject enddirection;
    public GameObject dummy;
    /// <summary>
    /// Milliseconds of hit cooldown; while above zero, hit ignores damage entirely.
    /// </summary>
    long hitcurrenttime = 0;

    void Start () {
        state = 0;
        hitpoint = maxhitpoint;
        body = transform.FindChild("Body");
        _animation = body.GetComponent<Animation>();
        _animation.Play("Idle");
        _animationstate = _animation["Idle"];

        // Delay before the first attack: attackcycle 2.5 gives 2500 ms.
        currenttime = (int)(attackcycle * 1000);
        starttime = System.DateTime.Now.Ticks / 10000;

        for (int i = 0; i < targetpoint1.Count; i++) {
            t1.Add(targetpoint1[i].position);
        }
        for (int i = 0; i < targetpoint2.Count; i++) {
            t2.Add(targetpoint2[i].position);
        }
        for (int i = 0; i < targetpoint3.Count; i++) {
            t3.Add(targetpoint3[i].position);
        }
    }

    void Update () {
        // Re-stamping starttime while paused keeps the paused interval out of both countdowns.
        if (CPlayerData.Instance.ispause) {
            starttime = System.DateTime.Now.Ticks / 10000;
            return;
        }

        if (state == 0) {
            // Counts down by each frame's elapsed milliseconds, then starts Attack01 and waits in
            // state 1 for it to stop.
            if (currenttime > 0)
                currenttime -= System.DateTime.Now.Ticks / 10000 - starttime;
            else {
                state = 1;
                _animation.Play("Attack01");
                _animationstate = _animation["Attack01"];
            }
        }
        else if (state == 1) {
            if (!_animationstate.enabled) {
                state = 0;
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
                currenttime = (int)(attackcycle * 1000);
            }
        }

        // teleport
        else if (state == 21) {
            // Once the fade-out clip stops, the same Fading clip is replayed backward to fade back
            // in and the body jumps sides: facing 90 degrees or more goes to points[3] facing 0,
            // facing under 10 degrees goes to points[2] facing 180; angles from 10 up to 90 leave
            // it in place.
            if (!_animationstate.enabled) {
                state = 22;
                // normalizedTime 1 with speed -1 plays Fading from its end to its start.
                _animation["Fading"].normalizedTime = 1.0f;
                _animation["Fading"].speed = -1f;
                _animation.Play("Fading");
                _animationstate = _animation["Fading"];
                if (body.eulerAngles.y >= 90) {
                    body.position = points[3].position;
                    body.eulerAngles = Vector3.zero;
                }
                else if (body.eulerAngles.y < 10) {
                    body.position = points[2].position;
                    body.eulerAngles = Vector3.up * 180;
                }
            }
        }
        else if (state == 22) {
            if (!_animationstate.enabled) {
                state = 0;
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
                // A zero countdown makes state 0 attack on the next frame right after the
                // teleport.
                currenttime = 0;
            }
        }

        // teleport double
        else if (state == 31) {
            if (!_animationstate.enabled) {
                state = 32;
                _animation["Fading"].normalizedTime = 1.0f;
                _animation["Fading"].speed = -1f;
                _animation.Play("Fading");
                _animationstate = _animation["Fading"];
                // Same facing test as the single teleport but landing on points[1] or points[0]
                // and flipping facing for the Attack02 stop.
                if (body.eulerAngles.y >= 90) {
                    body.position = points[1].position;
                    body.eulerAngles = Vector3.zero;
                }
                else if (body.eulerAngles.y < 10) {
                    body.position = points[0].position;
                    body.eulerAngles = Vector3.up * 180;
                }
            }
        }
        else if (state == 32) {
            if (!_animationstate.enabled) {
                state = 33;
                _animation.Play("Attack02");
                _animationstate = _animation["Attack02"];
            }
        }
        else if (state == 33) {
            // After Attack02 the boss fades out again, refills the target lists and restarts the
            // full attack delay.
            if (!_animationstate.enabled) {
                state = 34;
                _animation["Fading"].normalizedTime = 0.0f;
                _animation["Fading"].speed = 1f;
                _animation.Play("Fading");
                _animationstate = _animation["Fading"];

                t1.Clear();
                t2.Clear();
                t3.Clear();
                for (int i = 0; i < targetpoint1.Count; i++) {
                    t1.Add(targetpoint1[i].position);
                }
                for (int i = 0; i < targetpoint2.Count; i++) {
                    t2.Add(targetpoint2[i].position);
                }
                for (int i = 0; i < targetpoint3.Count; i++) {
                    t3.Add(targetpoint3[i].position);
                }
                currenttime = (int)(attackcycle * 1000);
            }
        }
        else if (state == 34) {
            if (!_animationstate.enabled) {
                state = 35;
                _animation["Fading"].normalizedTime = 1.0f;
                _animation["Fading"].speed = -1f;
                _animation.Play("Fading");
                _animationstate = _animation["Fading"];
                // Facing was flipped in state 31 and is left unchanged here, so a boss that began
                // facing 180 goes to points[1] then points[3], and one that began facing 0 goes to
                // points[0] then points[2], the same destinations as the single teleport.
                if (body.eulerAngles.y >= 90) {
                    body.position = points[2].position;
                }
                else if (body.eulerAngles.y < 10) {
                    body.position = points[3].position;
                }
            }
        }
        else if (state == 35) {
            if (!_animationstate.enabled) {
                // Unlike state 22, currenttime keeps the full delay set in state 33.
                state = 0;
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
            }
        }

        // dead
        else if (state == 40) {
            // After the death clip stops, a matching princessidx in the player's princess list
            // shows the result popup and returns without changing state or pausing; otherwise the
            // camera fade starts.
            if (!_animationstate.enabled) {
                for (int i = 0; i < CPlayerData.Instance.princess.Count; i++) {
                    if (CPlayerData.Instance.princess[i].Equals(this.dummy.GetComponent<CClearBossDirection>().princessidx)) {
                        result = GameObject.Find("UICamera/PopUpUI/Result_T").gameObject;
                        result.gameObject.SetActive(true);
                        return;
                    }
                }
                state = 41;
                Camera.main.GetComponent<Animation>().Play("FadeOut");
            }
        }
        else if (state == 41) {
            Animation _anim = Camera.main.GetComponent<Animation>();
            if (!_anim["FadeOut"].enabled) {
                // Moves on after pausing the game and activating enddirection.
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

    /// <summary>
    /// Spawns two waves of missiles 15 units up at x positions drawn without repetition from the
    /// three target lists; the count per wave grows as health falls: above 70 percent 4 (one from
    /// t1, one from t3, two from t2), above 40 percent 7 (2, 2, 3), otherwise 10 (3, 3, 4). Each
    /// list must hold at least that many entries per wave.
    /// </summary>
    public void pointshot() {
        Vector3 temp = new Vector3(0, 15, 0);
        // Health fraction, e.g. 600 of 1000 gives 0.6, which selects the 7-missile pattern.
        float hpper = (float)hitpoint / (float)maxhitpoint;
        if (hpper > 0.7f) {
            for (int j = 0; j < 2; j++) {
                for (int i = 0; i < 4; i++) {
                    GameObject missle = Instantiate(this.missle) as GameObject;
                    if (i == 0) {
                        int r = Random.Range(0, t1.Count);
                        temp.x = t1[r].x;
                        t1.Remove(t1[r]);
                    }
                    else if (i == 2) {
                        int r = Random.Range(0, t3.Count);
                        temp.x = t3[r].x;
                        t3.Remove(t3[r]);
                    }
                    else {
                        int r = Random.Range(0, t2.Count);
                        temp.x = t2[r].x;
                        t2.Remove(t2[r]);
                    }
                    // Staggers the missile timer by (i + j) * 500 ms: the first wave gets 0, 500,
                    // 1000, 1500 and the second 500 to 2000.
                    missle.GetComponent<CTraceBullet>().currenttime = (i + j) * 500;
                    missle.transform.position = temp;
                    missle.SetActive(true);
                }
                // Refills the lists from the transforms after each wave, so the second wave can
                // reuse x values from the first and picks up any moved target points.
                t1.Clear();
                t2.Clear();
                t3.Clear();
                for (int i = 0; i < targetpoint1.Count; i++) {
                    t1.Add(targetpoint1[i].position);
                }
                for (int i = 0; i < targetpoint2.Count; i++) {
                    t2.Add(targetpoint2[i].position);
                }
                for (int i = 0; i < targetpoint3.Count; i++) {
                    t3.Add(targetpoint3[i].position);
                }
            }
        }
        else if (hpper > 0.4f) {
            for (int j = 0; j < 2; j++) {
                for (int i = 0; i < 7; i++) {
                    GameObject missle = Instantiate(this.missle) as GameObject;
                    if (i == 0 || i == 6) {
                        int r = Random.Range(0, t1.Count);
                        temp.x = t1[r].x;
                        t1.Remove(t1[r]);
                    }
                    else if (i == 1 || i == 4) {
                        int r = Random.Range(0, t3.Count);
                        temp.x = t3[r].x;
                        t3.Remove(t3[r]);
                    }
                    else {
                        int r = Random.Range(0, t2.Count);
                        temp.x = t2[r].x;
                        t2.Remove(t2[r]);
                    }
                    missle.GetComponent<CTraceBullet>().currenttime = (i + j) * 500;
                    missle.transform.position = temp;
                    missle.SetActive(true);
                }
                t1.Clear();
                t2.Clear();
                t3.Clear();
                for (int i = 0; i < targetpoint1.Count; i++) {
                    t1.Add(targetpoint1[i].position);
                }
                for (int i = 0; i < targetpoint2.Count; i++) {
                    t2.Add(targetpoint2[i].position);
                }
                for (int i = 0; i < targetpoint3.Count; i++) {
                    t3.Add(targetpoint3[i].position);
                }
            }
        }
        else {
            for (int j = 0; j < 2; j++) {
                for (int i = 0; i < 10; i++) {
                    GameObject missle = Instantiate(this.missle) as GameObject;
                    if (i == 0 || i == 2 || i == 6) {
                        int r = Random.Range(0, t1.Count);
                        temp.x = t1[r].x;
                        t1.Remove(t1[r]);
                    }
                    else if (i == 1 || i == 3 || i == 8) {
                        int r = Random.Range(0, t3.Count);
                        temp.x = t3[r].x;
                        t3.Remove(t3[r]);
                    }
                    else {
                        int r = Random.Range(0, t2.Count);
                        temp.x = t2[r].x;
                        t2.Remove(t2[r]);
                    }
                    missle.GetComponent<CTraceBullet>().currenttime = (i + j) * 500;
                    missle.transform.position = temp;
                    missle.SetActive(true);
                }
                t1.Clear();
                t2.Clear();
                t3.Clear();
                for (int i = 0; i < targetpoint1.Count; i++) {
                    t1.Add(targetpoint1[i].position);
                }
                for (int i = 0; i < targetpoint2.Count; i++) {
                    t2.Add(targetpoint2[i].position);
                }
                for (int i = 0; i < targetpoint3.Count; i++) {
                    t3.Add(targetpoint3[i].position);
                }
            }
        }
    }

    /// <summary>
    /// Spawns the attack object at attackpoint, aimed by the body's yaw: exactly 0 sends it toward
    /// -x, above 90 turns it around toward +x, and angles in between keep the prefab's direction.
    /// </summary>
    public void shot() {
        GameObject arrow = Instantiate(this.attack) as GameObject;
        arrow.transform.position = attackpoint.position;
        if (transform.FindChild("Body").transform.eulerAngles.y <= 0) {
            arrow.transform.eulerAngles = Vector3.zero;
            arrow.GetComponent<CArrowComponent>().direction.x = -1f;
        }
        if (transform.FindChild("Body").transform.eulerAngles.y > 90f) {
            arrow.transform.eulerAngles = Vector3.up * 180f;
            arrow.GetComponent<CArrowComponent>().direction.x = 1f;
        }
        arrow.SetActive(true);
    }

    public override void hit(int a, float x, float s, float r) {
        // Hits are ignored in the teleport and dead states 21 to 41.
        if (state > 20) {
            return;
        }

        if (hitcurrenttime > 0) {
            return;
        }
        else {
            hitcurrenttime = 200;
        }

        // Damage is applied only after the 200 ms cooldown check, so hits inside the window do
        // nothing.
        hitpoint -= a;

        GameObject font = Instantiate(this.font) as GameObject;
        font.transform.position = body.position + Vector3.up * 1.6f;
        for (int i = 1; i < 100000; i *= 10) {
            if (a / i > 0) {
                int _num = (a / i) % 10;
                font.transform.FindChild(i.ToString()).FindChild(_num.ToString()).gameObject.SetActive(true);
            }
        }

        hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;

        GameObject _effect = Instantiate(effect) as GameObject;
        _effect.transform.position = body.position;
        _effect.SetActive(true);

        // Every second accepted hit starts a fade-out teleport: with maxhitpoint 1000 the
        // threshold is 150, so two hits of 80 (160 in total) choose the double teleport and reset
        // adddamage, while smaller totals keep accumulating toward it.
        adddamage += a;
        hitcount++;
        if (hitcount > 1) {
            if (adddamage >= (int)(maxhitpoint * 0.15f)) {
                adddamage = 0;
                state = 31;
                _animation["Fading"].normalizedTime = 0.0f;
                _animation["Fading"].speed = 1f;
                _animation.Play("Fading");
                _animationstate = _animation["Fading"];
                wait = 1000;
            }
            else {
                state = 21;
                _animation["Fading"].normalizedTime = 0.0f;
                _animation["Fading"].speed = 1f;
                _animation.Play("Fading");
                _animationstate = _animation["Fading"];
                wait = 1000;
            }
            hitcount = 0;
           
        }

        // Checked after the teleport choice, so setDead's state 40 overrides any teleport state
        // set just above.
        if (hitpoint <= 0) {
            setDead();
        }
    }

    /// <summary>
    /// Clamps health and bar to zero, starts the death clip for state 40 and records the lap time.
    /// </summary>
    public void setDead() {
        hitpoint = 0;
        state = 40;
        hpbar.fillAmount = 0;
        _animation.Play("Dead");
        _animationstate = _animation["Dead"];
        CPlayerData.Instance.finishlaptime = CPlayerData.Instance.laptime;
    }

    public override int getHitPoint() {
        return hitpoint;
    }

    void OnCollisionEnter(Collision coll) {
    }

    void OnTriggerExit(Collider collider) {
    }

    void OnTriggerStay(Collider collider) {
        if (CPlayerData.Instance.ispause) {
            return;
        }

        if (collider.tag.Equals("PlayerTrigger")) {
        }
    }
}
