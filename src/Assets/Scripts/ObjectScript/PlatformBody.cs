/*
 * Drives one moving platform body from physics callbacks. It zeroes its velocity while the game is
 * paused and forwards marker triggers from its own platform group to the parent's
 * CMovementsPlatform as checkMove calls. It halts or restarts that mover while the player trigger
 * overlaps it, and changes the player's gravity and _current when the player lands. Movement
 * decisions are made by the parent's CMovementsPlatform; this body reports contacts and clears its
 * own horizontal velocity on collisions.
 */
using UnityEngine;
using System;

public class PlatformBody : MonoBehaviour
{
    /// <summary>
    /// While true, the player trigger restarts the parent mover instead of halting it; leaving the
    /// player trigger resets it to false.
    /// </summary>
    public bool checkarea = false;

    void Start()
    {

    }

    void Update()
    {
        // Zeroed every frame while paused, so the body cannot drift until the pause ends.
        if (CPlayerData.Instance.ispause) GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    void FixedUpdate()
    {

    }

    void OnTriggerEnter(Collider collider)
    {
        // Both guards are needed because the group checks below read the collider's grandparent.
        if (collider.transform.parent == null) return;
        
        if (collider.transform.parent.parent == null) return;

        if (collider.transform.name.Equals("TriggerPointS") || collider.transform.name.Equals("TriggerPointE"))
        {
            // A marker only counts when its grandparent is this body's parent, so markers of other
            // platforms are ignored; TriggerPoint markers call checkMove with no direction, while
            // Up, Down, Left and Right pass the matching vector.
            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject)
            {
                transform.parent.GetComponent<CMovementsPlatform>().checkMove();
            }
        }
        else if (collider.transform.name.Equals("Up"))
        {
            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject)
            {
                transform.parent.GetComponent<CMovementsPlatform>().checkMove(Vector3.up);
            }
        }
        else if (collider.transform.name.Equals("Down"))
        {
            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject)
            {
                transform.parent.GetComponent<CMovementsPlatform>().checkMove(Vector3.down);
            }
        }
        else if (collider.transform.name.Equals("Left"))
        {
            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject)
            {
                transform.parent.GetComponent<CMovementsPlatform>().checkMove(Vector3.left);
            }
        }
        else if (collider.transform.name.Equals("Right"))
        {
            if (collider.transform.parent.parent.gameObject == transform.parent.gameObject)
            {
                transform.parent.GetComponent<CMovementsPlatform>().checkMove(Vector3.right);
            }
        }
    }
   
    void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("PlayerTrigger"))
        {
            // Without an Area sibling under the parent, the player trigger has no effect on this
            // platform.
            if (transform.parent.FindChild("Area") == null) return;
            
            if (!this.checkarea)
            {
                transform.parent.GetComponent<CMovementsPlatform>().deactive();
                GetComponent<Rigidbody>().velocity = Vector3.zero;

                // While the player's root is below the halted platform, the body is lifted 0.001
                // units on each stay callback.
                if (collider.transform.root.position.y < transform.position.y)
                {
                    transform.position += Vector3.up * 0.001f;
                }
            }
            else
            {
                transform.parent.GetComponent<CMovementsPlatform>().active();
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.tag.Equals("PlayerTrigger"))
        {
            if (transform.parent.FindChild("Area") == null) return;

            checkarea = false;

            transform.parent.GetComponent<CMovementsPlatform>().active();
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        Vector3 v = GetComponent<Rigidbody>().velocity;
        v.x = 0;
        GetComponent<Rigidbody>().velocity = v;

        // A direction y under 0.1 in magnitude means the platform moves mostly sideways; landing
        // on it turns off the player's gravity and sets _current to 10, and OnCollisionStay turns
        // gravity back on at the next contact step.
        if (coll.transform.tag.Equals("Player") && Mathf.Abs(transform.parent.GetComponent<CMovementsPlatform>().direction.y) < 0.1f)
        {
            coll.transform.GetComponent<Rigidbody>().useGravity = false;
            coll.transform.GetComponent<CPlayerController>()._current = 10;
        }
    }

    void OnCollisionStay(Collision coll)
    {
        if (coll.transform.tag.Equals("Player"))
        {
            coll.transform.GetComponent<Rigidbody>().useGravity = true;
        }
    }

    void OnCollisionExit(Collision coll)
    {
        // Clearing x on leaving contact, as on entering, keeps collisions from leaving sideways
        // drift on the body.
        Vector3 v = GetComponent<Rigidbody>().velocity;
        v.x = 0;
        GetComponent<Rigidbody>().velocity = v;
    }
}
