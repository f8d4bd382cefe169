/*
 * Fires rings of pooled bullets at a fixed interval. OnEnable finds the pool, which is the child
 * named after the bullet prefab under the root's "Copyed" object, and arms the countdown. Update
 * subtracts the real milliseconds since the previous frame. When the countdown runs out, it sends
 * ShotSlice bullets outward at even angles, starting from the object's z rotation. The countdown
 * stands still while the game is paused.
 */
using UnityEngine;

public class CBerrage : MonoBehaviour {
    public GameObject bullet;
    public float delaytime = 1f;
    private long currenttimer = 0;
    private long starttimer = 0;
    public float reloadTime = 1f;
    public float speed = 1f;
    public int ShotSlice = 4;
    public int damage;
    private float rotate = 0;
    private Quaternion quaternion;
    private Transform objectpool;
    private Vector3 direction;
	// Use this for initialization
	void Start () {
        // reloadTime in seconds becomes milliseconds; Ticks / 10000 gives milliseconds, since a
        // DateTime tick is 100 ns.
        currenttimer = (long)(reloadTime * 1000);
        starttimer = System.DateTime.Now.Ticks / 10000;
        rotate = transform.localRotation.eulerAngles.z;
        quaternion = Quaternion.identity;
	}
	
	// Update is called once per frame
	void Update () {
        if (!CPlayerData.Instance.ispause)
        {
            if (currenttimer > 0)
            {
                currenttimer -= (System.DateTime.Now.Ticks / 10000 - starttimer);
            }
            else
            {
                // Each slice takes the first inactive pool child, and a slice is skipped if none
                // is free. A ShotSlice of 0 fires nothing.
                for (int i = 0; i < ShotSlice; i++)
                {
                    for (int j = 0; j < objectpool.childCount; j++)
                    {
                        if (objectpool.GetChild(j).gameObject.active == false)
                        {
                            // This is integer division, so 4 slices step 90 degrees and 7 slices
                            // step 51. The result is passed to Sin and Cos as radians.
                            float angle = (360 / ShotSlice * i + rotate) * 0.017445f;
                            // An angle of 0 gives the velocity (0, 5 * speed), straight up; 90
                            // degrees gives (-5 * speed, 0).
                            direction.x = Mathf.Sin(angle) * speed * 5f * -1;
                            direction.y = Mathf.Cos(angle) * speed * 5;
                            direction.z = 0f;
                            objectpool.GetChild(j).GetComponent<CObjects>().reset();
                            objectpool.GetChild(j).position = transform.position;
                            objectpool.GetChild(j).Rotate(0, 0, 360 / ShotSlice * i + rotate + 90f);
                            objectpool.GetChild(j).gameObject.SetActive(true);
                            objectpool.GetChild(j).GetComponent<CObjects>().atk = damage;
                            objectpool.GetChild(j).GetComponent<CObjects>().goOn(direction);
                            break;
                        }
                    }
                }
                currenttimer = (long)(reloadTime * 1000);
                // A reloadTime of zero or less fires one ring and then switches the emitter off.
                if (reloadTime <= 0)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }

        // Reset every frame, even while paused, so paused time is never subtracted from the
        // countdown.
        starttimer = System.DateTime.Now.Ticks / 10000;
    }
    public void generateBullet()
    {

    }
    void OnEnable()
    {
        currenttimer = (long)(reloadTime * 1000);
        starttimer = System.DateTime.Now.Ticks / 10000;
        objectpool = bullet.transform.root.FindChild("Copyed").FindChild(bullet.name);
        quaternion = Quaternion.identity;
    }
}
