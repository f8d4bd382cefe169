/*
 * Moves a projectile's rigidbody and retires it on contact. Start uses the parent's rigidbody when
 * the object has a parent, otherwise its own. Update drives straight shots at a fixed velocity,
 * while arc shots are left to physics and only have their spin stopped in FixedUpdate. On touching
 * a collider whose tag is not in the ignored list, an unparented arrow is destroyed and a parented
 * one is parked and deactivated.
 */
using UnityEngine;

public class CArrowComponent : InterfaceNonePlayer
{
    public bool isArc = false;
    private long currenttime = 0;
    private long starttime = 0;
    private Vector3 originangle;
    Rigidbody _rigidbody;
    float speed = 1f;
    // Use this for initialization
    void Start()
    {
        // Copies the inherited movespeed once, so later changes to movespeed do not affect this
        // arrow.
        speed = movespeed;
        isloop = true;
        if (transform.parent != null)
        {
            _rigidbody = transform.parent.GetComponent<Rigidbody>();
        }
        else
        {
            _rigidbody = transform.GetComponent<Rigidbody>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (CPlayerData.Instance.ispause)
        {
            if (_rigidbody != null)
            {
                // Pause holds the arrow still; the next unpaused Update sets the velocity again
                // for straight shots.
                _rigidbody.velocity = Vector3.zero;
            }
            return;
        }

        if (!isArc)
        {
            // Assigned every frame rather than once, so gravity or collisions cannot bend a
            // straight shot.
            _rigidbody.velocity = (direction * speed);
        }
    }
    void FixedUpdate()
    {
        if (isArc)
        {
            // Spin stops only while the parent's z angle is strictly between 60 and 100 degrees:
            // 80 freezes the rotation, but 100 does not.
            if (transform.parent.eulerAngles.z > 60f)
            {
                if (transform.parent.eulerAngles.z < 100f)
                {
                    _rigidbody.angularVelocity = Vector3.zero;
                }
            }
        }
    }
    public override void reset()
    {
        transform.localEulerAngles = originangle;
        starttime = System.DateTime.Now.Ticks / 10000;
        _rigidbody.velocity = Vector3.zero;
    }
    public override void addBuff(int i)
    {
    }
    public override void addDeBuff(int i)
    {
    }
    public override void hit(int i, float x, float s, float r)
    {
    }
    private void OnTriggerStay(Collider collider)
    {
        // Touching any of these tags has no effect; any other tag ends the arrow.
        if (collider.tag.Equals("Enemy") ||
            collider.tag.Equals("EnemyBullet") ||
            collider.tag.Equals("Boss") ||
            collider.tag.Equals("PlayerWeapone") ||
            collider.tag.Equals("GroundTrigger") ||
            collider.tag.Equals("Untagged") ||
            collider.tag.Equals("BossDummy") ||
            collider.tag.Equals("Platform")
            )
        {
        }
        else
        {
            if (transform.parent == null)
            {
                Destroy(this.gameObject);
                System.GC.Collect();
            }
            else
            {
                // Moves the parent far off screen and clears its motion before deactivating it, so
                // it comes back still.
                transform.parent.position = new Vector3(-800000f, 800000f, -800000f);
                _rigidbody.velocity = Vector3.zero;
                _rigidbody.angularVelocity = Vector3.zero;
                transform.parent.gameObject.SetActive(false);
            }
        }
    }
    public override int getHitPoint()
    {
        return 0;
    }
}
