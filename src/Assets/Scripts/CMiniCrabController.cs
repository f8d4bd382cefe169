/*
 * Runs an enemy that walks back and forth between path points. When the player enters its trigger,
 * it plays an attack and fires a volley of pooled projectiles aimed at the player. Its states are
 * 0 walking, 10 attack animation, 11 firing, 20 damage and 21 dead. Start loads stats and gold,
 * FixedUpdate moves the crab only below state 10, Update fires the volley and finishes damage and
 * death, and hit applies damage behind a 200 ms guard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;  //collection 쓸 때 꼭 필요

public class CMiniCrabController : InterfaceNonePlayer {
    private int hitpoint;
    private Animation _animation;
    private AnimationState _animationstate;
    private Rigidbody _rigidbody;
    public float Speed = 1f;
    public GameObject bullet;
    public float MaxDistanceToGoal = .1f;
    public CPath Path;
    public Transform objectpool;
    private long currenttime;
    private long starttime;
    private long hitcurrenttime;
    private int attackstate;
    private int dir = -1;
    private Transform player;
    private int tempcount;
    public int bulletcount = 3;
    private int count;
    protected IEnumerator<Transform> _currentPoint;

    // Use this for initialization
    void Start () 
    {
        // Start stops early without a Path or a first point. Otherwise it loads maxhitpoint, atk,
        // regist and gold total from the mob data for this object name, and deactivates the crab
        // if its quest is already finished.
        hitpoint = maxhitpoint;
        if (Path == null)
        {
            return;
        }
        _rigidbody = GetComponent<Rigidbody>();
        _animation = GetComponent<Animation>();
        _animation.Play("Run");
        _animationstate = _animation["Run"];
        state = 0;
        
        _currentPoint = Path.GetPathEnumerator();
        _currentPoint.MoveNext();
        if (Speed < 0)
        {
            _currentPoint.MoveNext();
        }
        if (_currentPoint.Current == null)
            return;
        gold.transform.FindChild ("1").gameObject.SetActive (true);
        if (gold.transform.FindChild("2") != null)
            gold.transform.FindChild ("2").gameObject.SetActive (false);
        if (gold.transform.FindChild ("3") != null)
            gold.transform.FindChild ("3").gameObject.SetActive (false);
        hpbar.transform.parent.gameObject.SetActive(false);
        
        int hp = -1;
        int a = -1;
        int r = -1;
        int t = -1;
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
        // Refreshing starttime during pause keeps paused time out of currenttime and
        // hitcurrenttime.
        if(CPlayerData.Instance.ispause)
        {
            _rigidbody.velocity = Vector3.zero;
            starttime = System.DateTime.Now.Ticks / 10000;
            return;
        }
        hpbar.transform.parent.eulerAngles = Vector3.zero;
        // State 11 fires one bullet per 1000 ms while count lasts. shot() sets currenttime to 0,
        // so with bulletcount 3 the bullets leave at about 0, 1 and 2 seconds.
        if (state == 11) {
            if (count > 0)
            {
                if (currenttime > 0) {
                    currenttime = currenttime - ((System.DateTime.Now.Ticks / 10000) - starttime);
                } else {
                    currenttime = 1000;
                    count = count - 1;
                    
                    // The first inactive pool child is reused. If none is free, the shot is still
                    // counted but nothing fires. The aim is normalized before z is zeroed, which
                    // keeps it in the xy plane.
                    for (int i = 0; i < objectpool.childCount; i++) {
                        if (!objectpool.GetChild (i).gameObject.activeInHierarchy) {
                            Vector3 direction = player.position - transform.position;
                            direction.Normalize ();
                            direction.z = 0;
                            objectpool.GetChild (i).GetComponent<InterfaceNonePlayer>().direction = direction;
                            objectpool.GetChild (i).position = transform.FindChild("Coll").position;
                            objectpool.GetChild (i).gameObject.SetActive (true);
                            break;
                        }
                    }
                }
            }
            else {
                // After the last shot, the Attack animation frozen by shot() resumes at normal
                // speed; when it ends, the crab walks again.
                _animationstate.speed = 1.0f;
            }
            if (!_animationstate.enabled) {
                state = 0;
                _animation.Play ("Run");
                _animationstate = _animation ["Run"];
            }
                
        } else if(state >= 20 && !_animationstate.enabled)
        {
            if (hitpoint > 0)
            {
                state = 0;
                _animation.Play ("Run");
                _animationstate = _animation ["Run"];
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
        if (hitcurrenttime > 0) {
            hitcurrenttime = hitcurrenttime - ((System.DateTime.Now.Ticks / 10000) - starttime);
        }
        // starttime is reset after the countdowns, so each frame subtracts only its own elapsed
        // milliseconds.
        starttime = System.DateTime.Now.Ticks / 10000;
    }

    void FixedUpdate()
    {
        if(CPlayerData.Instance.ispause)
        {
            return;
        }
        if (_currentPoint == null || _currentPoint.Current == null)
        {
            return;
        }
        // From state 10 up (attack, firing, damage, death) the crab does not patrol; the attack
        // trigger and hit zero its velocity instead.
        if (state >= 10) {
            return;
        }
        
        Vector3 currentPosition = transform.position;
        
        Vector3 myVelocity = GetComponent<Rigidbody>().velocity;
        // The crab walks at Speed × 5 along dir and flips dir at each reached point. Only the
        // horizontal distance is compared.
        myVelocity.x = Speed * 5.0f * dir;
        GetComponent<Rigidbody>().velocity = myVelocity;
        
        float distance = Mathf.Abs(transform.position.x - _currentPoint.Current.position.x);
        if (distance < MaxDistanceToGoal)
        {
            //next node
            _currentPoint.MoveNext();

            dir = dir * -1;
        }
    }

    /// <summary>
    /// shot() freezes the Attack animation at speed 0 and starts a volley of bulletcount shots, the
    /// first on the next Update.
    /// </summary>
    public void shot()
    {
        _animationstate.speed = 0.0f;
        state = 11;
        count = bulletcount;
        currenttime = 0;
    }

    public override void reset()
    {

    }

    public override void addBuff(int i)
    {
        // yield nothing
    }
    
    public override void addDeBuff(int i)
    {
        // yield nothing
    }

    public override void hit(int a, float x, float s, float r)
    {
        // A dead crab ignores hits, and any hit within 200 ms of the last accepted one is dropped
        // without damage.
        if (state == 21)
            return;
        if (hitcurrenttime > 0) {
            return;
        }
        hitcurrenttime = 200;
        hitpoint = hitpoint - a;
        hpbar.transform.parent.gameObject.SetActive(true);
        hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;
        // A hit during firing unfreezes the Attack animation and stops the body, and moving to
        // state 20 ends the volley.
        _animationstate.speed = 1.0f;
        _rigidbody.velocity = Vector3.zero;
        if (hitpoint > 0)
        {
            state = 20;
            _animation.Play ("Damage");
            _animationstate = _animation ["Damage"];
            GameObject temp = (GameObject)Instantiate(font);
            temp.transform.position = transform.FindChild("Coll").position + Vector3.up * 1.6f;
            // For a = 42, i = 1 enables child 1/2 and i = 10 enables 10/4; larger i give a / i = 0
            // and add nothing.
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
            // The killing hit sets state 21. It drops a four-times-scale gold copy at gold's x, 2
            // units above the player's height, at z 0.
            if (state <= 20) {
                state = 21;
                GameObject temp = (GameObject)Instantiate(gold);
                temp.transform.position = new Vector3(gold.transform.position.x, player.position.y + 2.0f, 0);
                temp.transform.localScale = new Vector3(4, 4, 4);
                temp.SetActive(true);
                GameObject temp1 = (GameObject)Instantiate(font);
                temp1.transform.position = transform.FindChild("Coll").position + Vector3.up * 1.6f;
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

    void OnTriggerExit(Collider collider)
    {
        
    }
    void OnTriggerStay(Collider collider)
    {
        if(CPlayerData.Instance.ispause)
        {
            return;
        }
        // Below state 9, the player's trigger starts the Attack animation and stops the crab. If
        // Update has not found player yet, it falls back to the trigger's root.
        if (state < 9 && collider.tag.Equals ("PlayerTrigger")) {
            if (player == null) {
                player = collider.transform.root;
            }
            state = 10;
            _animation.Play ("Attack");
            _animationstate = _animation ["Attack"];
            _rigidbody.velocity = Vector3.zero;
        }
    }

    public override int getHitPoint()
    {
        return hitpoint;
    }
}
