/*
 * Runs a dive cycle on a rigidbody as a small state machine. In state 0 it waits timer[0] seconds,
 * then hides its children and drops under gravity (state 1). If the public TriggerEnter or
 * TriggerStay is called during the fall, it stops and holds for timer[1] seconds (state 3). It
 * then rises at a fixed speed (state 4) until body reaches the cutline height, where it resets and
 * deactivates itself. setAppear stores the horizontal spawn point that OnEnable uses, so call it
 * before the object is enabled again. Timers count real milliseconds, and timer needs at least two
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;
public class CDivePattern : MonoBehaviour {
    public Transform body;
    public float speed = 1f;
    public List<float> timer;
    private List<long> currenttimer = new List<long>();
    private long starttime;
    public Transform cutlineposition;
    public Rigidbody rigidbpdy;
    private int state = 0;
    private float target;
    private Vector3 appearpos;
	// Use this for initialization
	void Start () {
        state = 0;
        for(int i=0;i<timer.Count;i++)
        {
            currenttimer.Add((long)(timer[i] * 1000));
        }
        starttime = System.DateTime.Now.Ticks / 10000;
    }
	
	// Update is called once per frame
	void Update () {
        if(state == 0)
        {
            if(currenttimer[0]>0)
            {
                // Subtracts the milliseconds elapsed since the previous Update; starttime is
                // refreshed at the end of each frame.
                currenttimer[0] -= (System.DateTime.Now.Ticks / 10000 - starttime);
            }
            else
            {
                state = 1;
                currenttimer[0] = (long)(timer[0] * 1000);
                rigidbpdy.velocity = Vector3.zero;
                // Children are hidden when the fall begins and shown again by OnEnable or
                // setAppear.
                rigidbpdy.useGravity = true;
                for (int i=0;i<transform.childCount;i++)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else if(state == 3)
        {
            if (currenttimer[1] > 0)
            {
                currenttimer[1] -= (System.DateTime.Now.Ticks / 10000 - starttime);
            }
            else
            {
                currenttimer[1] = (long)(timer[1] * 1000);
                state = 4;
                // The upward push lasts only until the next frame, when state 4 sets the velocity
                // directly.
                rigidbpdy.AddForce(0, 100f * speed, 0);
            }
        }
        else if(state == 4)
        {
            if (body.transform.position.y < cutlineposition.position.y)
            {
                Vector3 vector = rigidbpdy.velocity;
                vector.x = 0;
                // Rises at 3 * speed, so a speed of 2 climbs at 6 units per second, until body is
                // at or above the cutline.
                vector.y = 3f * speed;
                vector.z = 0;
                rigidbpdy.velocity = vector;
            }
            else
            {
                rigidbpdy.velocity = Vector3.zero;
                state = 0;
                currenttimer[0] = (long)(timer[0] * 1000);
                // Deactivating ends the cycle; the next OnEnable starts again from state 0.
                gameObject.SetActive(false);
            }
        }

        starttime = System.DateTime.Now.Ticks / 10000;
    }
    public void setAppear(Vector3 v)
    {
        appearpos = v;
        state = 0;
        for (int i = 0; i < timer.Count; i++)
        {
            currenttimer.Add((long)(timer[i] * 1000));
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        starttime = System.DateTime.Now.Ticks / 10000;
    }
    public void TriggerEnter(Collider collider)
    {
        // Only a contact during the fall counts; calls in any other state are ignored.
        if(state == 1)
        {
            state = 3;
            rigidbpdy.velocity = Vector3.zero;
            rigidbpdy.useGravity = false;
            currenttimer[1] = (long)(timer[1] * 1000);
        }
    }
    public void TriggerStay(Collider collider)
    {
        if (state == 1)
        {
            state = 3;
            rigidbpdy.velocity = Vector3.zero;
            rigidbpdy.useGravity = false;
            currenttimer[1] = (long)(timer[1] * 1000);

        }
    }
    public void TriggerExit(Collider collider)
    {

    }

    void OnEnable()
    {
        state = 0;
        for (int i = 0; i < timer.Count; i++)
        {
            currenttimer.Add((long)(timer[i] * 1000));
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        // Places body at the stored horizontal spawn point, at the cutline's height, keeping its
        // own depth.
        body.position = new Vector3(appearpos.x, cutlineposition.position.y, body.position.z);
        starttime = System.DateTime.Now.Ticks / 10000;
    }
}
