/*
 * Runs a press trap as a state machine. After active(), it waits waittime seconds, plays Press_On,
 * then drops the body under physics as a hazard. On hitting Ground it spawns an effect and waits
 * hidetime seconds, then rises back to its start height and loops. Timers are millisecond counts
 * decremented in FixedUpdate by the time since the previous step; the rise runs in LateUpdate and
 * landing is caught in the collision callbacks. State -1 means idle until active() is called.
 */
using UnityEngine;
using System;

public class CRealTimePressController : InterfaceTrap
{
    private Transform body;
    private bool isfixed = false;

    /// <summary>
    /// Millisecond timestamp of the last FixedUpdate; DateTime ticks are 100 ns, so dividing by
    /// 10000 gives milliseconds.
    /// </summary>
    private long starttime;

#region animation
    private AnimationState anistate;
    private Animation _animation;
#endregion

    private Rigidbody _rigidbody;
    
    public GameObject effect;
    public bool isfalling = false;
    public GameObject _colls;

    private long currenttime;
#region checkonce
    private Vector3 startpos;
#endregion

    private bool prevstate = true;

    void Start()
    {
        body = transform.FindChild("Body");
        _animation = body.GetComponent<Animation>();
        // Remaining wait in ms; a waittime of 1.5 gives 1500, which at 20 ms fixed steps runs out
        // after about 75 steps.
        currenttime = (long)(this.waittime * 1000);
        state = -1;

        anistate = _animation["Press_On"];
        _rigidbody = GetComponent<Rigidbody>();
        startpos = transform.position;
        starttime = DateTime.Now.Ticks / 10000;
    }

    void FixedUpdate()
    {
        if (state == 0)
        {
            // Holds the wait phase until the startticks time in ms has been reached.
            if (startticks > DateTime.Now.Ticks / 10000) return;
            if (currenttime > 0)
            {
                currenttime -= (DateTime.Now.Ticks / 10000 - starttime);
            }
            else
            {
				state = 1;
				currenttime = (long)(this.waittime * 1000);
				_animation.CrossFade ("Press_On");
            }
        }
        else if (state == 1)
        {
            // Press_On counts as finished once its state is disabled; only then does the body
            // fall, with its collider object retagged EnemyBullet and CObjects enabled for the
            // fall.
            if (!anistate.enabled)
            {
                _rigidbody.isKinematic = false;
                isfalling = true;
                state = 2;
                _colls.tag = "EnemyBullet";
                _colls.GetComponent<CObjects>().enabled = true;
            }
        }
		else if (state == 3)
		{
		    if (currenttime > 0)
		    {
		        currenttime -= (DateTime.Now.Ticks / 10000 - starttime);
		    }
		    else
		    {
		        anistate.time = 0;
		        state = 4;
		        currenttime = (long)(this.waittime * 1000);
		        _animation.Play("Press_Up");
		        // Gravity stays off during the rise so the upward velocity set in LateUpdate is
		        // not pulled back down.
		        _rigidbody.isKinematic = false;
		        _rigidbody.useGravity = false;
		    }
		}
		starttime = DateTime.Now.Ticks / 10000;
    }

	void LateUpdate()
	{
        if (state == 4)
        {
            // Rises at 0.1 × speed until it reaches the start height, then becomes kinematic again
            // and restarts the wait.
            if (transform.position.y < startpos.y)
            {
                _rigidbody.velocity = Vector3.up * 0.1f * speed;
            }
            else
            {
                state = 0;

                _rigidbody.useGravity = true;
                _rigidbody.isKinematic = true;

				_animation.CrossFade("Press_Idle");

				currenttime = (long)(this.waittime * 1000);
            }
        }
    }

    /// <summary>
    /// Starts the wait phase and plays the default animation clip.
    /// </summary>
    public override void active()
    {
		state = 0;
        _animation.Play();
    }

    public override void deactive()
    {

    }

    void OnCollisionEnter(Collision coll)
    {
        // Only a falling press reacts; OnCollisionStay repeats this so a press that is already
        // touching Ground when it starts falling still lands.
        if (state != 2) return;

        if (coll.transform.tag.Equals("Ground"))
        {
            _colls.tag = "ObjectTrigger";
            _colls.GetComponent<CObjects>().enabled = false;
            effect.gameObject.SetActive(true);
            effect.GetComponent<CInstaceEffect>().instanceEffect(effect.GetComponent<CInstaceEffect>().target.position);
            isfalling = false;
            _rigidbody.isKinematic = true;
            state = 3;
			currenttime = (long)(this.hidetime * 1000);
        }
    }

    void OnCollisionStay(Collision coll)
    {
        if (state != 2) return;

        if (coll.transform.tag.Equals("Ground"))
        {
            _colls.tag = "ObjectTrigger";
            _colls.GetComponent<CObjects>().enabled = false;
			effect.gameObject.SetActive (true);
			effect.GetComponent<CInstaceEffect>().instanceEffect(effect.GetComponent<CInstaceEffect>().target.position);
			isfalling = false;
            _rigidbody.isKinematic = true;
            state = 3;
			currenttime = (long)(this.hidetime * 1000);
        }
    }
}
