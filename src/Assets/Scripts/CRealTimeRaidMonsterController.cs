/*
 * A raid monster run by an integer state machine in FixedUpdate: it idles until active() is
 * called, then alternates between running along its path and stopping to attack, timed in
 * wall-clock milliseconds. Damage comes in through acthit, which updates the health bar and spawns
 * hit effects and digit popups. At zero health it notifies the raid manager, plays Dead and drops
 * gold. States 30 and above mean dying, and the component disables itself once the death animation
 * ends. Movement is halted on any frame where the manager reports Resulting.
 */
using UnityEngine;

public class CRealTimeRaidMonsterController : InterfaceNonePlayer {
    int	            		hitpoint;
    int						dir;
    Animation				_animation;
    AnimationState   		_animationstate;
    Rigidbody				_rigidbody;
    CPathFallow				path;
    Transform				body;
    Transform				player;
    public float			revivetime;
    public float			waittime;
    public float			runningtime;
    public float			activedistance;
    public float			prevrot;
    public GameObject		effect;
    public GameObject		bullet;
    public Transform		point;
    long					hitcurrenttime;
    long					currenttime;
    long					starttime;
    long					activetime;
    Vector3					localscale;
    Vector3					_localscale;
    Vector3                 hpscale;
    Vector3                 _hpscale;
    Vector3                 hpbarpos;
    bool					isplayer;
    int						tempcount;
    public long             starttick = 0;

    /// <summary>
    /// The Body child must carry Animation, CPathFallow and Rigidbody. State -2 matches no
    /// FixedUpdate branch, so the monster stays idle and unmoving until active() runs.
    /// </summary>
    void Start()
    {
        hitpoint        = maxhitpoint;

        body            = transform.FindChild("Body");
        _animation      = body.GetComponent<Animation>();
        path            = body.GetComponent<CPathFallow>();
        _rigidbody      = body.GetComponent<Rigidbody>();

        state = -2;
        _animation.Play("Idle");
        _animationstate = _animation["Idle"];
        currenttime     = (long)(waittime * 1000);
        path.setIsAbleMove(false);

        localscale      = body.localScale;
        // DateTime ticks are 100 ns units, so dividing by 10000 gives milliseconds, the unit used
        // by every timer in this class.
        starttime       = System.DateTime.Now.Ticks / 10000;
    }

    void FixedUpdate()
    {
        if(player == null)
        {
            player = GameObject.Find("Player").transform;
        }

        if(CRealTimeRaidManager.Instance.state == CRealTimeRaidManager.State.Resulting)
        {
            path.setIsAbleMove(false);
            _rigidbody.velocity = Vector3.zero;
            return;
        }

        // State -1 waits until the current millisecond time passes starttick. With the default
        // starttick of 0, it switches to running on the first frame.
        if(state == -1)
        {
            if(starttick < System.DateTime.Now.Ticks / 10000)
            {
                state = 1;
            }
        }
        else if(state == 0)
        {
            // The attack ends when its animation state is no longer enabled, meaning the clip has
            // finished. Running then resumes with a fresh runningtime budget.
            if(!_animationstate.enabled)
            {
                state   = 1;

                currenttime = (long)(runningtime * 1000);
                _animation.Play("Run");
                _animationstate = _animation["Run"];
                path.setIsAbleMove(true);
            }
        }
        else if(state == 1)
        {
            if(currenttime > 0)
            {
                // Subtracts the milliseconds elapsed since the previous FixedUpdate, because
                // starttime is reset at the end of each call. For example, runningtime 2 gives
                // 2000, and frames 20 ms apart run out after about 100 frames.
                currenttime -= ((System.DateTime.Now.Ticks / 10000) - starttime);
            }
            else
            {
                state = 0;
                currenttime = (long)(waittime * 1000);
                _animation.Play("Attack");
                _animationstate = _animation["Attack"];
                path.setIsAbleMove(false);

                // Only the horizontal velocity is cleared, so the body keeps its vertical motion.
                Vector3 velocity = _rigidbody.velocity;
                velocity.x       = 0.0f;
                _rigidbody.velocity = velocity;
            }
        }
        else if(state >= 30)
        {
            // acthit sets state 30, and this branch bumps it to 31 and holds the body still. Once
            // Dead finishes playing, disabling the component stops FixedUpdate entirely.
            _rigidbody.velocity = Vector3.zero;
            state = 31;
            if(!_animationstate.enabled)
            {
                this.enabled = false;
            }
        }

        starttime = System.DateTime.Now.Ticks / 10000;
    }

    public void active()
    {
        state           = -1;
        currenttime     = (long)(runningtime * 1000);
        _animation.Play("Run");
        _animationstate = _animation["Run"];
        activetime      = System.DateTime.Now.Ticks / 10000;
        path.setIsAbleMove(true);
        // The health bar's parent is hidden until activation and shown from here on.
        hpbar.transform.parent.gameObject.SetActive(true);
    }

    public void shot()
    {
        // The prefab itself is rotated before cloning, so the clone inherits the facing. If the x
        // positions are equal, neither branch runs and the previous rotation and direction carry
        // over.
        if(body.position.x - player.position.x < 0)
        {
            bullet.transform.eulerAngles = new Vector3(0, 0, 90);
        }
        if(body.position.x - player.position.x > 0)
        {
            bullet.transform.eulerAngles = new Vector3(0, 180, 90);
        }

        if(bullet.name.Equals("Fire"))
        {
            bullet.transform.LookAt(player.position);
        }

        GameObject go = GameObject.Instantiate(bullet) as GameObject;
        go.transform.position = new Vector3(point.position.x, point.position.y, 0);
        go.GetComponent<CArrowComponent>().atk = atk;
        if(body.position.x - player.position.x < 0)
        {
            go.GetComponent<CArrowComponent>().direction.x = 1;
        }
        if(body.position.x - player.position.x > 0)
        {
            go.GetComponent<CArrowComponent>().direction.x = -1;
        }

        // Fire bullets replace the ±1 horizontal direction with a normalized vector aimed 0.1
        // units below the player.
        if(bullet.name.Equals("Fire"))
        {
            Vector3 dir = player.position - (Vector3.up * 0.1f) - body.position;
            dir.Normalize();
            go.GetComponent<CArrowComponent>().direction = dir;
        }

        go.SetActive(true);
    }


    public override void addBuff(int i)
    {
        
    }
    public override void addDeBuff(int i)
    {
        
    }
    public override void reset()
    {
        
    }

    public void acthit(int a)
    {
        // Hits are ignored while idle (-2) and while waiting for starttick (-1).
        if (state < 0)
            return;

        hitpoint -= a;
        hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;

        GameObject go         = GameObject.Instantiate(effect) as GameObject;
        go.transform.position = body.position;
        go.SetActive(true);

        if (hitpoint > 0)
        {
            GameObject fo = GameObject.Instantiate(font) as GameObject;
            fo.transform.position = body.position + Vector3.up * 1.6f;
            // The loop runs i = 1, 10, … 10000, covering up to five digits. For a = 305 it enables
            // digit 5 under "1", 0 under "10" and 3 under "100", and skips 1000 because 305/1000
            // is 0.
            for (int i = 1; i < 100000; i *= 10)
            {
                if (a / i > 0)
                {
                    int j = ((a / i) % 10);
                    fo.transform.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            CRealTimeRaidManager.Instance.setVic();

            _animation.Play("Dead");
            _animationstate = _animation["Dead"];
            _rigidbody.velocity = Vector3.zero;
            path.setIsAbleMove(false);

            // The popup and gold drop happen only on the first lethal hit. Later hits still replay
            // Dead and call setVic.
            if (state < 30)
            {
                state = 30;

                GameObject fo = GameObject.Instantiate(font) as GameObject;
                fo.transform.position = body.position + Vector3.up * 1.6f;
                for (int i = 1; i < 100000; i *= 10)
                {
                    if (a / i > 0)
                    {
                        int j = ((a / i) % 10);
                        fo.transform.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(true);
                    }
                }

                go = GameObject.Instantiate(gold) as GameObject;
                go.transform.localScale = new Vector3(4, 4, 4);
                go.transform.position = body.position + Vector3.up * 2.5f;
                go.SetActive(true);
            }
        }
    }

    public override void hit(int a, float x, float s, float r)
    {

    }


    public override int getHitPoint()
    {
        return hitpoint;
    }

    void OnCollisionEnter(Collision coll)
    {
    }
    void OnTriggerExit(Collider collider)
    {
        // isplayer is cleared when the PlayerTrigger collider leaves.
        if (collider.tag.Equals("PlayerTrigger"))
        {
            isplayer = false;
        }
    }

    void OnTriggerStay(Collider collider)
    {

    }
}
