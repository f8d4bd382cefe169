/*
 * Drives a bat enemy through the inherited state field. A player staying in its trigger wakes it
 * (1). After the wake animation it dives toward the player (2). When CDetectedCollision reports
 * ground it moves on the ground (3), either pacing to follow the player's x or flying left with a
 * sine bob. Movement is scaled by the milliseconds since the previous frame, and hits knock the
 * body back, spawn an effect and can destroy the bat.
 */
using UnityEngine;

public class CEnemyBat : InterfaceNonePlayer
{
    public enum MoveType
    {
        MoveTowards,
        Lerp
    };
    public MoveType Type;
    public GameObject effect;

    Transform body;
    Transform player;
    long currenttimer;
    Vector3 targetpos;
    Animator _animator;
    /// <summary>
    /// Millisecond timestamp of the previous Update (Ticks are 100 ns, hence / 10000), so the
    /// differences below are frame times in milliseconds.
    /// </summary>
    long starttimer;

    private float delta;
    float pos_y;

    bool isHit;
    int hitpoint;
    Color colors;
    /// <summary>
    /// In ground pacing, 1 moves left (-x) and -1 moves right.
    /// </summary>
    int dir = 1;

    // Use this for initialization
    void Start()
    {
        body = transform.FindChild("Body");
        _animator = body.GetComponent<Animator>();
        starttimer = System.DateTime.Now.Ticks / 10000;
        hitpoint = maxhitpoint;
        colors = new Color(1, 1, 1, 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (CPlayerData.Instance.ispause == false)
        {
            if(state == 1)
            {
                // Waits until the wake animation time reaches 1, then fixes the dive direction
                // once; it is not re-aimed while diving.
                if(_animator.GetTime() >= 1)
                {
                    state = 2;
                    direction = player.position - body.position;
                    direction.Normalize();
                    _animator.Play("Bat_Attack");
                    if (body.position.x - player.position.x >= 0f)
                    {
                        body.localRotation = Quaternion.identity;
                    }
                    if (body.position.x - player.position.x < 0f)
                    {
                        Quaternion rotation = Quaternion.identity;
                        rotation.eulerAngles = new Vector3(0, 180, 0);
                        body.localRotation = rotation;
                    }
                }
            }
            else if(state==2)
            {
				// With a 16 ms frame and movespeed 1, the body moves 16 * 0.003 = 0.048 units
				// along the direction.
				body.position += direction*((System.DateTime.Now.Ticks / 10000 - starttimer) * 0.003f * movespeed);
            }
            else if(state == 3)
            {
                if (Type == MoveType.MoveTowards)
                {
                    body.position += Vector3.left * (System.DateTime.Now.Ticks / 10000 - starttimer)* 0.002f * movespeed * dir;
                    // Flips whenever the body crosses the player's x, so the bat paces back and
                    // forth across the player.
                    if (dir == -1)
                    {
                        if (body.position.x - player.position.x >= 0f)
                        {
                            body.localRotation = Quaternion.identity;
                            dir = 1;
                        }
                    }
                    else if(dir == 1)
                    {
                        if (body.position.x - player.position.x < 0f)
                        {
                            Quaternion rotation = Quaternion.identity;
                            rotation.eulerAngles = new Vector3(0, 180, 0);
                            body.localRotation = rotation;
                            dir = -1;
                        }
                    }
                }
                else if(Type == MoveType.Lerp)
                {
                    // With 16 ms and movespeed 1, delta grows by 0.032 and x drops by 0.032 each
                    // frame, while y bobs up to 0.3 either side of pos_y.
                    delta += (System.DateTime.Now.Ticks / 10000 - starttimer) * 0.002f * movespeed;
                    float y = Mathf.Sin(delta) * 0.3f;
                    body.position = new Vector3(body.position.x - (System.DateTime.Now.Ticks / 10000 - starttimer) * 0.002f * movespeed, pos_y + y, body.position.z);
                }
            }
            else
            {
                if (isHit)
                {
                    // Starting from 1, the channels step through 0.7, 0.4, 0.1 and -0.2, and the
                    // next frame restores white.
                    if (colors.r > 0)
                    {
                        colors.r -= 0.3f;
                        colors.g -= 0.3f;
                        colors.b -= 0.3f;
                    }
                    else
                    {
                        isHit = false;
                        colors.r = 1;
                        colors.g = 1;
                        colors.b = 1;
                    }
                }
            }
        }

        // Runs even while paused, so the first frame after a pause does not count the whole pause
        // as elapsed time.
        starttimer = System.DateTime.Now.Ticks / 10000;
    }

    public override void addBuff(int i)
    {

    }

    public override void addDeBuff(int i)
    {

    }

    public override void reset()
    {
        body.localPosition = Vector3.zero;
    }

    public override void hit(int i, float x, float strangth, float r)
    {
        // Knocks the body one unit away from the hitter's x, measured against the root transform
        // rather than the body; an equal x gives no knockback.
        if (x - transform.position.x > 0f) {
            body.transform.position += Vector3.left;
        }
        else if (x - transform.position.x < 0f) {
            body.transform.position += Vector3.right;
        }
        hitpoint -= i;

        colors.r = 1;
        colors.g = 1;
        colors.b = 1;

        GameObject _effect = Instantiate(effect) as GameObject;
        _effect.transform.position = body.position;
        _effect.SetActive(true);

        // Destroys the whole root object, body included.
        if (hitpoint <= 0)
            Destroy(gameObject);
    }

    public override int getHitPoint()
    {
        return hitpoint;
    }

    void OnTriggerStay(Collider collider)
    {
        if(collider.tag.Equals("Player"))
        {
            // isActive keeps the wake sequence from restarting on every frame the player stays
            // inside.
            if (!isActive)
            {
                isActive = true;
                state = 1;
                _animator.Play("Bat_Idle2");
                _animator.SetTime(0);
                player = collider.transform;
                targetpos = player.position;
                starttimer = System.DateTime.Now.Ticks / 10000;
            }
        }
    }
    public void DetectedGround()
    {
        state = 3;
        _animator.Play("Bat_Landing");
        // Baseline for the Lerp bob, half a unit above the landing height.
        pos_y = body.position.y + 0.5f;
    }
}
