/*
 * An enemy driven by an integer state that Update and FixedUpdate advance in separate ranges.
 * Update runs the patrol cycle from 0 to 3 (wait, start rolling, roll with CPathFallow for a
 * random time, stop) and the hit state 31. FixedUpdate runs the chase states 10 to 12 while
 * ischase is set and the free-roll states 20 to 21 otherwise. OnTriggerStay on a PlayerTrigger
 * starts the chase, and OnTriggerExit drops to free rolling. Animation-gated steps wait for
 * _animationstate to become disabled.
 */
using UnityEngine;

public class CRedMushroom : InterfaceNonePlayer {
    private Animation _animation;
    private int hitpoint = 0;
    private Rigidbody _rigidbody;
    private AnimationState _animationstate;
    public Transform rolltarget;
    public Transform raypos;
    public float maxwaittime = 5f;
    public float maxpatrolltime = 5f;
    private long currenttime = 0;
    private long starttime = 0;
    private bool ischase = false;
    private bool isjumping = false;
    private Ray horizon;
    private RaycastHit horizon_hit;
    private Ray verticality;
    private RaycastHit verticality_hit;
    private Transform player;
    private Vector3 targetpos;
    /// <summary>
    /// The sign of horizontal travel: 1 for +x and -1 for -x. It stays 0 until a chase step or
    /// state 21 picks one.
    /// </summary>
    private int dir;
    private bool prevdir;
    // Use this for initialization
    private int prevstate;
    void Start () {
        _animation = GetComponent<Animation>();
        hitpoint = maxhitpoint;
        state = 0;
        _animation.Play("10001_idle");
        _animationstate = _animation["10001_idle"];
        _rigidbody = GetComponent<Rigidbody>();
        // maxwaittime is a float, so the float Range is used. With the default of 5, the wait is 1
        // to 5 s, stored as 1000 to 5000 ms.
        float time = UnityEngine.Random.Range(1, maxwaittime);
        currenttime = (long)(time * 1000);
        starttime = System.DateTime.Now.Ticks / 10000;
    }
	
	// Update is called once per frame
	void Update () {
        if (CPlayerData.Instance.ispause)
        {
            // Refreshing starttime while paused keeps the pause out of the next countdown step.
            starttime = System.DateTime.Now.Ticks / 10000;
            return;
        }
        // A stopped hit clip ends state 31. With hit points left, the saved state resumes with the
        // roll-start clip; otherwise the object is destroyed.
        if (state == 31 && _animationstate.enabled == false)
        {
            if (hitpoint > 0)
            {
                state = prevstate;
                _animation.Play("10001_idletoroll");
                _animationstate = _animation["10001_idletoroll"];
            }
            else
            {
                Destroy(gameObject);
            }
        }

        if (state == 0)
        {
            if (currenttime > 0)
            {
                currenttime -= (System.DateTime.Now.Ticks / 10000 - starttime);
            }
            else
            {
                state = 1;
                _animation.Play("10001_idletoroll");
                _animationstate = _animation["10001_idletoroll"];
                // Patrol lasts 2 to maxpatrolltime seconds, which is 2 to 5 with the default.
                float time = UnityEngine.Random.Range(2, maxpatrolltime);
                currenttime = (long)(time * 1000);
            }
        }
        else if (state == 1)
        {
            if (_animationstate.enabled == false)
            {
                // Movement begins only after the roll-start clip has stopped. CPathFallow then
                // moves the body, while this state only counts down and spins.
                GetComponent<CPathFallow>().setIsAbleMove(true);
                state = 2;
            }
        }
        else if (state == 2)
        {
            if (currenttime > 0)
            {
                currenttime -= (System.DateTime.Now.Ticks / 10000 - starttime);
                // Spins the child by 10 degrees times movespeed on every frame, so the spin rate
                // follows the frame rate.
                rolltarget.Rotate(0, 0, 10f * movespeed);
            }
            else
            {
                rolltarget.localEulerAngles = Vector3.zero;
                state = 3;
                _animation.Play("10001_rolltoidle");
                _animationstate = _animation["10001_rolltoidle"];
                float time = UnityEngine.Random.Range(1, maxwaittime);
                currenttime = (long)(time * 1000);
                GetComponent<CPathFallow>().setIsAbleMove(false);
            }
        }
        else if (state == 3)
        {
            if (_animationstate.enabled == false)
            {
                state = 0;
                _animation.Play("10001_idle");
                _animationstate = _animation["10001_idle"];
            }
        }

        starttime = System.DateTime.Now.Ticks / 10000;
    }
    void FixedUpdate()
    {
        if (CPlayerData.Instance.ispause)
        {
            return;
        }

        if (ischase)
        {
            // State 10 waits for the roll-start clip that was played on entering the chase.
            if (state == 10)
            {
                if (_animationstate.enabled == false)
                {
                    state = 11;
                }
            }
            else if (state == 11)
            {
                // Beyond 2 units on x, the enemy rolls toward the player. Within 2 units, it faces
                // the player, stops on x and starts the attack.
                if (Mathf.Abs(transform.position.x - player.position.x) > 2f)
                {
                    rolltarget.Rotate(0, 0, 10f * movespeed);
                    // With the player to the right, dir becomes 1 and the y rotation 180; to the
                    // left, dir becomes -1 and the rotation 0. An equal x leaves both unchanged.
                    if (transform.position.x - player.position.x < 0)
                    {
                        dir = 1;
                        transform.localEulerAngles = Vector3.up * 180f;
                    }
                    else if (transform.position.x - player.position.x > 0)
                    {
                        dir = -1;
                        transform.localEulerAngles = Vector3.zero;
                    }

                    Vector3 vel = _rigidbody.velocity;
                    vel.x = dir * movespeed;
                    _rigidbody.velocity = vel;
                }
                else
                {
                    if (transform.position.x - player.position.x < 0)
                    {
                        dir = 1;
                        transform.localEulerAngles = Vector3.up * 180f;
                    }
                    else if (transform.position.x - player.position.x > 0)
                    {
                        dir = -1;
                        transform.localEulerAngles = Vector3.zero;
                    }

                    state = 12;
                    rolltarget.localEulerAngles = Vector3.zero;
                    _animation.Play("10001_attack");
                    _animationstate = _animation["10001_attack"];
                    targetpos = player.position;
                    Vector3 vel = _rigidbody.velocity;
                    vel.x = 0;
                    _rigidbody.velocity = vel;
                }
            }
            else if (state == 12)
            {
                if (_animationstate.enabled)
                {
                    Vector3 vel = _rigidbody.velocity;
                    vel.x = dir * movespeed;
                    // Multiplies the whole vector, y included, so the lunge runs at 0.4 of
                    // movespeed: a movespeed of 5 gives an x velocity of 2.
                    _rigidbody.velocity = vel * .4f;
                }
                else
                {
                    _animation.Play("10001_rolltoidle");
                    _animationstate = _animation["10001_rolltoidle"];
                    Vector3 vel = _rigidbody.velocity;
                    vel.x = 0;
                    _rigidbody.velocity = vel;
                    // Going back to 10 waits out the roll-to-idle clip, and then state 11
                    // approaches again, so attacks repeat while the player stays in range.
                    state = 10;
                }
            }
        }
        else
        {
            if (state == 20)
            {
                if (_animationstate.enabled == false)
                {
                    state = 21;
                }
            }
            else if (state == 21)
            {
                // Only an unset dir is taken from the facing: a transform.right.x above 0 gives
                // -1.
                if (dir == 0)
                {
                    dir = transform.right.x > 0 ? -1 : 1;
                }
                rolltarget.Rotate(0, 0, 10f * movespeed);
                Vector3 vel = _rigidbody.velocity;
                vel.x = dir * movespeed;
                _rigidbody.velocity = vel;

                horizon.origin = raypos.position;
                horizon.direction = Vector3.right * dir;

                verticality.origin = raypos.position;
                verticality.direction = Vector3.down;
                // A Ground hit less than 2 units ahead along dir triggers one jump. isjumping
                // blocks further jumps until the downward ray finds something within 1.2.
                if (Physics.Raycast(horizon, out horizon_hit))
                {
                    if (horizon_hit.transform.tag.Equals("Ground") && (horizon_hit.distance < 2f) && (isjumping == false))
                    {
                        _rigidbody.AddForce((dir * movespeed), 2500f, 0f);
                        isjumping = true;
                    }
                }
                if (Physics.Raycast(verticality, out verticality_hit))
                {
                    if (verticality_hit.distance < 1.2f)
                    {
                        isjumping = false;
                    }

                    // Below the ray origin, Ground lets the roll continue and an Enemy returns
                    // with dir unchanged. Anything else, or no hit at all, turns the enemy around
                    // by reversing dir and rotating 180 degrees about y.
                    if (verticality_hit.transform != null)
                    {
                        if (verticality_hit.transform.tag.Equals("Ground"))
                        {
                            prevdir = false;
                        }
                        else
                        {
                            if (verticality_hit.transform.tag.Equals("Enemy"))
                            {
                                return;
                            }
                            dir *= -1;
                            this.transform.Rotate(0f, 180f, 0f);
                            prevdir = true;
                        }
                    }
                    else
                    {
                        dir *= -1;
                        this.transform.Rotate(0f, 180f, 0f);
                        prevdir = true;
                    }
                }
                else
                {
                    dir *= -1;
                    this.transform.Rotate(0f, 180f, 0f);
                    prevdir = true;
                }
            }
        }
    }
    public override void reset()
    {

    }
    public override void addBuff(int i)
    {

    }
    public override void addDeBuff(int i)
    {

    }
    public override void hit(int i, float x, float strangth, float r)
    {
        // States above 30 ignore further hits until the hit clip ends.
        if (state > 30)
        {
            return;
        }
        // Saving the state lets Update resume patrol, chase or free roll afterward. hitpoint can
        // fall below zero, which Update treats the same as zero.
        prevstate = state;
        state = 31;
        hitpoint -= i;
        _animation.Play("10001_hit");
        _animationstate = _animation["10001_hit"];
        Vector3 vel = _rigidbody.velocity;
        vel.x = 0;
        _rigidbody.velocity = vel;
    }
    public override int getHitPoint()
    {
        return hitpoint;
    }
    private void OnTriggerExit(Collider collider)
    {


        if (collider.tag.Equals("PlayerTrigger"))
        {
            // A hit in progress leaves both ischase and the state unchanged.
            if (state == 31)
            {
                return;
            }
            ischase = false;
            // States above 9, chase or free roll, restart free rolling at 20. Patrol states 0 to 3
            // keep running in Update.
            if (state > 9)
            {
                _animation.Play("10001_idletoroll");
                _animationstate = _animation["10001_idletoroll"];
                state = 20;
            }

        }
    }
    private void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("PlayerTrigger"))
        {
            if (state == 31)
            {
                return;
            }
            ischase = true;
            if (player == null)
            {
                // The root of the first PlayerTrigger seen becomes the chase target and is kept
                // from then on.
                player = collider.transform.root;
            }
            // Any state outside 10 to 19 restarts the chase at 10, while staying in range during a
            // chase leaves the state alone. Disabling CPathFallow stops its FixedUpdate from
            // writing velocity.
            if (state < 10 || state > 19)
            {
                _animation.Play("10001_idletoroll");
                _animationstate = _animation["10001_idletoroll"];
                state = 10;
                GetComponent<CPathFallow>().setIsAbleMove(false);
                GetComponent<CPathFallow>().enabled = false;
            }
        }
    }
}
