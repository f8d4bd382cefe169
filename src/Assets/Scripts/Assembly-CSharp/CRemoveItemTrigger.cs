/*
 * Clean-up volume that disables each object entering it, except players, enemies and objects whose
 * tag is in othertags; platforms are handled by disabling their parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class CRemoveItemTrigger : MonoBehaviour
{
    public List<string> othertags;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerStay(Collider collider)
    {
        if (!collider.tag.Equals("Player") && !collider.tag.Equals("Enemy"))
        {
            bool isOsthertag = false;
            // Tags must match exactly, and the loop stops at the first match.
            for(int i = 0; i < othertags.Count; i++)
            {
                if (othertags[i].Equals(collider.tag))
                {
                    isOsthertag = true;
                    break;
                }
            }
            if (!isOsthertag)
            {
                if (!collider.tag.Equals("Platform"))
                {
                    // Velocity is zeroed so the object starts at rest if it is enabled again;
                    // breakable objects also get play() called.
                    collider.gameObject.SetActive(false);
                    if (collider.GetComponent<Rigidbody>() != null)
                    {
                        collider.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    }
                    if (collider.GetComponent<CBrokenAbleObject>() != null)
                    {
                        collider.GetComponent<CBrokenAbleObject>().play();
                    }
                }
                else
                {
                    // For a Platform, the parent is disabled and the collider's local offset
                    // within it reset to zero.
                    collider.transform.parent.gameObject.SetActive(false);
                    collider.transform.localPosition = Vector3.zero;
                }
            }
        }
    }
}
