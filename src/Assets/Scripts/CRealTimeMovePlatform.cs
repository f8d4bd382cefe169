/*
 * Runs two timed, real-time game objects: a trap that spins its Body child and a platform that
 * moves its Body child along a direction. active() on either one only arms it, and FixedUpdate or
 * Update starts the motion once startticks, a millisecond timestamp, is no longer in the future.
 * The platform's Body uses CRealTimePlatformBody, whose trigger hits on named marker colliders
 * call checkMove on the platform. TriggerPointS and TriggerPointE reverse the direction and pause
 * it, while Up, Down, Left and Right set a new direction at once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using JsonFx.Json;
using WebSocketSharp;




public class CRealTimeRotationTrap : InterfaceTrap {
    private Transform body;
    public Vector3 Rotationdir;

    // Use this for initialization
    void Start () {
        // -2 means not armed; FixedUpdate acts only after active() sets -1.
        state = -2;
        body = transform.FindChild("Body");
        isactivity = false;
	}

    void FixedUpdate() {
        if (state == -1) {
            // DateTime ticks are 100 ns units, so dividing by 10000 gives milliseconds to compare
            // with startticks.
            if (startticks <= (System.DateTime.Now.Ticks / 10000)) {
                // Leaving -1 stops the start check, and isactivity then keeps the rotation running
                // each step.
                state = 0;
                isactivity = true;
            }
        }

        if (isactivity && body != null) {
            // Turns speed degrees around Rotationdir on every fixed step.
            body.transform.Rotate(Rotationdir, speed);
        }
    }

    public override void active() {
        state = -1;
    }

    public override void deactive() {
        
    }

}

public class CRealTimeMovePlatform : CBaseObject {

    private bool iswait = false;
    private bool ischeckinplayer = false;
    private bool isablechecker = true;
    private Transform body;
    private Transform player;
    private long waittimer;
    private Vector3 initpos;

    public bool onStart = false;
    /// <summary>
    /// Stays -1 until active() sets 0; Update starts motion only in state 0 once the start time has
    /// passed.
    /// </summary>
    private int state = -1;

    // Use this for initialization
    void Start() {
        body = transform.FindChild("Body");
        // Seconds to milliseconds, so a waittime of 1.5 gives 1500.
        waittimer = (long)(waittime* 1000);
        isActive = onStart;
    }

    // Update is called once per frame
    void Update() {
	    
        if (isActive) {
            if (iswait) {
                if (waittimer > 0) {
                    // Subtracts the milliseconds since the last frame, so a 16 ms frame takes 1500
                    // down to 1484, while the zeroed velocity holds the body still.
                    waittimer -=(System.DateTime.Now.Ticks / 10000 - currenttimer);
                    Vector3 v = Vector3.zero;
                    body.GetComponent<Rigidbody>().velocity = v;
                    currenttimer = System.DateTime.Now.Ticks / 10000;
                } else {
                    iswait = false;
                }

                // This countdown runs only while the platform is waiting; checkMove stays ignored
                // until it ends.
                if (!isablechecker) {
                    if (activetimer > 0) {
                        activetimer -= Time.deltaTime;
                        
                    } else {
                        isablechecker = true;
                    }
                }
            }
        } else {
            if (state == 0) {
                if (startticks <= (System.DateTime.Now.Ticks / 10000)) {
                    isActive = true;
                }
            }
                
        }

    }

    void LateUpdate() {
        // Sets only x and y each frame and keeps the z velocity, so direction (1,0,0) with
        // movespeed 3 gives v.x = 3.
        if (isActive && !iswait) {
            Vector3 v = body.GetComponent<Rigidbody>().velocity;
            v.x = direction.x * movespeed;
            v.y = direction.y * movespeed;

            body.GetComponent<Rigidbody>().velocity = v;
        }
    }

    public override void active() {
        state = 0;
        Debug.Log(state);
    }

    public override void deactive() {
        isActive = false;
        body.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    public void checkedinPlayer(bool b, Transform playertransform){
        ischeckinplayer = b;
        player = playertransform;
    }

    void OnTriggerEnter(Collider collider) {
        
    }

    void OnTriggerStay(Collider collider) {
        
    }



    /// <summary>
    /// Repeated calls are ignored until Update sets isablechecker back to true after activetimer
    /// runs out.
    /// </summary>
    public void checkMove() {
        if (isablechecker) {
            body.GetComponent<Rigidbody>().velocity = Vector3.zero;
            direction.x *= -1;
            direction.y *= -1;

            activetimer = 2f;
            isablechecker = false;

            // Starts the wait clock that Update subtracts from.
            currenttimer = System.DateTime.Now.Ticks / 10000;
            iswait = true; 
            waittimer = (long)(waittime * 1000);
        }
    }

    /// <summary>
    /// Turns at once with no pause and no guard, so every hit takes effect.
    /// </summary>
    public void checkMove(Vector3 v){
        body.GetComponent<Rigidbody>().velocity = Vector3.zero;
        direction = v;
        currenttimer = System.DateTime.Now.Ticks / 10000;
    }
}

public class CRealTimePlatformBody : MonoBehaviour  {

    void OnTriggerEnter(Collider collider) {

        // The marker must have a grandparent before parent.parent is read.
        if (collider.transform.parent == null) return;
        if (collider.transform.parent.parent == null) return;

        if (collider.transform.name.Equals("TriggerPointS") ||
             collider.transform.name.Equals("TriggerPointE")) {

            // Only markers that are grandchildren of this body's own platform count, so markers of
            // other platforms are ignored.
            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject) {
                transform.parent.GetComponent<CRealTimeMovePlatform>().checkMove();
            }
        } else if (collider.transform.name.Equals("Up")) {    

            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject) {
                transform.parent.GetComponent<CRealTimeMovePlatform>().checkMove(Vector3.up);
            }
        } else if (collider.transform.name.Equals("Down")) {

            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject) {
                transform.parent.GetComponent<CRealTimeMovePlatform>().checkMove(Vector3.down);
            }
        } else if (collider.transform.name.Equals("Left")) {

            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject) {
                transform.parent.GetComponent<CRealTimeMovePlatform>().checkMove(Vector3.left);
            }
        } else if (collider.transform.name.Equals("Right")) {

            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject) {
                transform.parent.GetComponent<CRealTimeMovePlatform>().checkMove(Vector3.right);
            }
        }
    }

	
		
}
