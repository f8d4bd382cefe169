/*
 * Runs an enemy that moves horizontally, reverses at each path point and bobs between two heights.
 * It attacks a player who stays in its trigger, first after a wait and then during an active
 * window, both timed in milliseconds. Start loads stats and gold by object name, FixedUpdate moves
 * the enemy and OnTriggerStay steps the attack. Update counts down the timers, finishes the damage
 * and death animations and records the quest on death, and hit applies damage. Every timer loses
 * the milliseconds since starttime, which Update resets each frame and while paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;  //collection 쓸 때 꼭 필요

public class CJellyFishController : InterfaceNonePlayer {
    private int hitpoint;
    private Animation _animation;
    private AnimationState _animationstate;
    private Rigidbody _rigidbody;
    public CPath Path;
    public CPath height;
    public float Speed = 1f;
    public float MaxDistanceToGoal = .1f;
    public float wait = 1f;
    public float electronic = 1f;
    private long wcurrenttime;
    private long ecurrenttime;
    private long starttime;
    private long hitcurrenttime;
    private int attackstate;
    private int dir = -1;
    private Transform player;
    private int tempcount;
    protected IEnumerator<Transform> _currentPoint;

	// Use this for initialization
	void Start () {
        // Start returns early when there is no Path or no first point, and the rest of the setup
        // then does not run. With a negative Speed the enumerator skips one extra point.
        hitpoint = maxhitpoint;
        if (Path == null)   {
            return;
        }
        _rigidbody = GetComponent<Rigidbody>();
        _animation = GetComponent<Animation>();
        _animation.Play("Idle");
        _animationstate = _animation["Idle"];
        state = 0;

        _currentPoint = Path.GetPathEnumerator();
        _currentPoint.MoveNext();
        if (Speed < 0)
        {
            _currentPoint.MoveNext();
        }
        if (_currentPoint.Current == null)
            return;
        // Ticks are 100 ns units, so dividing by 10000 gives milliseconds; wait and electronic are
        // in seconds and are scaled by 1000 to match.
        wcurrenttime = (long)(wait * 1000);
        hpbar.transform.parent.gameObject.SetActive(false);
        starttime = (System.DateTime.Now.Ticks / 10000);
        // Only the first gold child stays active; children 2 and 3 are optional and are checked
        // for null before use.
        gold.transform.FindChild ("1").gameObject.SetActive (true);
        if (gold.transform.FindChild("2") != null)
            gold.transform.FindChild ("2").gameObject.SetActive (false);
        if (gold.transform.FindChild ("3") != null)
            gold.transform.FindChild ("3").gameObject.SetActive (false);
        int hp = -1;
        int a = -1;
        int r = -1;
        int t = -1;
        // The array is read as maxhitpoint, atk, regist and gold total at indices 0 to 3; an empty
        // array keeps the values already set.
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
            transform.FindChild("NewEffect").gameObject.SetActive(false);
        }
        // A quest enemy whose quest is already in finishquests is deactivated, so it does not
        // appear again.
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
        // While paused, the body stops and starttime moves forward every frame, so paused time is
        // never subtracted from any timer.
        if(CPlayerData.Instance.ispause)
        {
            _rigidbody.velocity = Vector3.zero;
            starttime = System.DateTime.Now.Ticks / 10000;
            return;
        }
        hpbar.transform.parent.eulerAngles = Vector3.zero;

        // States 10 (Damage) and 11 (Dead) wait for their animation to stop; a living enemy then
        // goes back to Idle and a dead one is destroyed.
        if (state >= 10 && !_animationstate.enabled) {
            if (hitpoint > 0)
            {
                _animation.Play ("Idle");
                _animationstate = _animation ["Idle"];
                state = 0;
            }
            else
            {
                // Destroy is deferred until after the current Update loop, so the quest
                // bookkeeping below still runs. When this is the active quest, it is added once to
                // finishquests with a zero time record, the current quest is cleared and the
                // completion animation plays.
                Destroy (gameObject);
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
                return;
            }
        }

        if (hitpoint <= 0)
            return;
        // Phase 1 counts the wait down. At zero it moves to phase 2 with a fresh window of
        // electronic seconds, which OnTriggerStay needs before it can start the attack.
        if (attackstate == 1) {
            if (wcurrenttime > 0) {
                wcurrenttime = wcurrenttime - ((System.DateTime.Now.Ticks / 10000) - starttime);
            } else {
                attackstate = 2;
                ecurrenttime = (long)(electronic * 1000);
            }
        }

        // State 1 adds 5 × movespeed to the upward velocity every frame, on top of the 30 ×
        // movespeed kick set in FixedUpdate.
        if(state == 1)
        {
            Vector3 temp = _rigidbody.velocity;
            temp.y += 5.0f * movespeed;
            _rigidbody.velocity = temp;
        }
        else if(state == 3)
        {
            // State 3 keeps the body kinematic while the attack window runs. When ecurrenttime
            // runs out, every attack field returns to its starting value and the enemy idles
            // again.
            _rigidbody.isKinematic = true;
            if (ecurrenttime > 0) {
                ecurrenttime = ecurrenttime - ((System.DateTime.Now.Ticks / 10000) - starttime);
            } else {
                attackstate = 0;
                wcurrenttime = (long)(wait * 1000);
                _animation.Play ("Idle");
                _animationstate = _animation ["Idle"];
                state = 0;
                transform.FindChild("NewEffect").gameObject.SetActive(false);
                _rigidbody.isKinematic = false;
            }
        }
        if (hitcurrenttime > 0) {
            hitcurrenttime = hitcurrenttime - ((System.DateTime.Now.Ticks / 10000) - starttime);
        }
        // starttime is reset after all the countdowns, so the next frame subtracts only its own
        // duration: starttime 5000 and now 5016 takes 16 ms off each timer.
        starttime = System.DateTime.Now.Ticks / 10000;
    }

    void FixedUpdate()
    {
        if(CPlayerData.Instance.ispause)
        {
            return;
        }
        if (hitpoint <= 0)
            return;
        if(state != 3)
        {
            if (_currentPoint == null || _currentPoint.Current == null)
            {
                return;
            }
            
            Vector3 currentPosition = transform.position;

            Vector3 myVelocity = GetComponent<Rigidbody>().velocity;
            // Horizontal speed is Speed × 5 in direction dir. dir starts at -1 (toward negative x)
            // and flips each time a point is reached.
            myVelocity.x = Speed * 5.0f * dir;
            GetComponent<Rigidbody>().velocity = myVelocity;
            
            // Only the x distance is compared, so a point counts as reached at any height.
            float distance = Mathf.Abs(transform.position.x - _currentPoint.Current.position.x);
            if (distance < MaxDistanceToGoal)
            {
                //next node
                _currentPoint.MoveNext();
                
                dir = dir * -1;
            }
            // height's Points[1] is the lower bound and Points[0] the upper one. Below the lower
            // bound the body rises in Run state 1; above the upper bound it stops rising and idles
            // in state 0.
            if(transform.position.y < height.GetComponent<CPath> ().Points[1].position.y)
            {
                _animation.Play ("Run");
                _animationstate = _animation["Run"];
                _animationstate.speed = movespeed;
                state = 1;
                Vector3 temp = _rigidbody.velocity;
                temp.y = 30.0f * movespeed;
                _rigidbody.velocity = temp;
            }
            if(transform.position.y > height.GetComponent<CPath> ().Points[0].position.y)
            {
                _animation.Play ("Idle");
                _animationstate = _animation["Idle"];
                state = 0;
                Vector3 temp = _rigidbody.velocity;
                temp.y = 0.0f;
                _rigidbody.velocity = temp;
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

    /// <summary>
    /// Hits within 200 ms of the last accepted one are ignored. Once the enemy is dying (state 11),
    /// damage is also ignored, though the guard timer is still re-armed first.
    /// </summary>
    public override void hit(int a, float x, float s, float r)
    {
        if (hitcurrenttime > 0) {
            return;
        }
        hitcurrenttime = 200;
        if (state == 11)
            return;
        hitpoint = hitpoint - a;
        hpbar.transform.parent.gameObject.SetActive(true);
        // The fill is the remaining fraction: 30 of 100 hit points gives 0.3.
        hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;
        // Any hit cancels the attack cycle and restarts the wait, so taking damage delays the next
        // attack.
        attackstate = 0;
        transform.FindChild("NewEffect").gameObject.SetActive(false);
        _rigidbody.isKinematic = false;
        wcurrenttime = (long)(wait * 1000);
        ecurrenttime = 0;
        if (hitpoint > 0) {
            _animation.Play ("Damage");
            _animationstate = _animation ["Damage"];
            state = 10;
            GameObject temp = (GameObject)Instantiate(font);
            temp.transform.position = transform.FindChild("NewEffect").position + Vector3.up * 1.6f;
            // The damage number is built one digit at a time. For a = 305, i = 1 enables child
            // 1/5, i = 10 enables 10/0 and i = 100 enables 100/3; from i = 1000 on, 305 / i is 0
            // and nothing more is shown. At most five digits appear, and a damage of 0 shows none.
            for (int i = 1; i < 100000; i *= 10)
            {
                if (a / i > 0) {
                    int num = (a / i) % 10;
                    temp.transform.FindChild(i.ToString()).FindChild(num.ToString()).gameObject.SetActive(true);
                }
            }
        } else {
            // The killing hit sets state 11, which later hits return on. It spawns a copy of gold
            // at four times scale and shows the damage number.
            if (state <= 10) {
                state = 11;
                GameObject temp = (GameObject)Instantiate(gold);
                temp.transform.position = gold.transform.position;
                temp.transform.localScale = new Vector3(4, 4, 4);
                temp.SetActive(true);
                GameObject temp1 = (GameObject)Instantiate(font);
                temp1.transform.position = transform.FindChild("NewEffect").position + Vector3.up * 1.6f;
                for (int i = 1; i < 100000; i *= 10)
                {
                    if (a / i > 0) {
                        int num = (a / i) % 10;
                        temp1.transform.FindChild(i.ToString()).FindChild(num.ToString()).gameObject.SetActive(true);
                    }
                }
            }
            _animation.Play ("Dead");
            _animationstate = _animation ["Dead"];
        }
    }

    void OnTriggerEnter (Collider collider) {

    }

    void OnTriggerExit(Collider collider)
    {

    }

    void OnTriggerStay(Collider collider)
    {
        if(CPlayerData.Instance.ispause)
        {
            return;
        }
        // Player contact steps the attack only below state 9. In phase 0 it starts the wait; in
        // phase 2 it starts the Attack animation and NewEffect and enters state 3.
        if (state < 9 && collider.tag.Equals("PlayerTrigger")) {
            if (attackstate == 0) {
                if (wcurrenttime > 0) {
                    attackstate = 1;
                }
            } else if (attackstate == 2) {
                if (ecurrenttime > 0) {
                    attackstate = 3;
                    state = 3;
                    _animation.Play ("Attack");
                    _animationstate = _animation ["Attack"];
                    transform.FindChild("NewEffect").gameObject.SetActive(true);
                }
            }
        }
    }

    public override int getHitPoint()
    {
        return hitpoint;
    }
}
