/*
 * One-shot training waypoint: when the player trigger touches it, it turns the player root to yaw
 * rot, passes b, dir, anistate and addspeed to CPlayer_Training.setBehavior, then disables itself.
 */
using UnityEngine;

public class CPlayerBehavior : MonoBehaviour
{
    public bool b;

    public Vector3 dir;

    public float rot;

    public string anistate;

    public float addspeed;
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
        if (collider.tag.Equals("PlayerTrigger"))
        {
            collider.transform.root.eulerAngles = Vector3.up * rot;
            collider.transform.root.GetComponent<CPlayer_Training>().setBehavior(b, dir, anistate, addspeed);
            gameObject.SetActive(false);
        }
    }

}
