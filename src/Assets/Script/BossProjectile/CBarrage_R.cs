/*
 * Fires rings of pooled bullets from this object on a timer. Every reloadTime seconds it activates
 * ShotSlice inactive children of the pool, spread evenly around a circle that starts at the
 * object's z rotation, and launches each with damage. The pool is the child named like the bullet
 * prefab under "Copyed" in the prefab's root, and OnEnable looks it up. Timing counts wall-clock
 * milliseconds between frames and leaves out time spent paused.
 */
using UnityEngine;

// A barrage like CBerrage whose dir (1 or -1) mirrors the pattern to the side the player is on.
public class CBarrage_R : MonoBehaviour {
    public GameObject bullet;
    /// <summary>
    /// Milliseconds left until the next volley.
    /// </summary>
    private long currenttimer = 0;
    /// <summary>
    /// Clock reading in milliseconds (100-ns ticks / 10000) taken at the end of the last Update.
    /// </summary>
    private long starttimer = 0;
    public float reloadTime = 1f;
    public float speed = 1f;
    public int ShotSlice = 4;
    public int damage;
    public int dir = 1;
    private float rotate = 0;
    private Transform objectpool;
    private Vector3 direction;
	// Use this for initialization
	void Start () {
        currenttimer = (long)(reloadTime * 1000);
        starttimer = System.DateTime.Now.Ticks / 10000;
        rotate = transform.localRotation.eulerAngles.z;
	}
	
	// Update is called once per frame
	void Update () {
        if (!CPlayerData.Instance.ispause)
        {
            if (currenttimer > 0)
            {
                // Subtracts the milliseconds since the last frame. With reloadTime 1 and about 33
                // ms per frame, a volley goes out about every 30 frames.
                currenttimer -= (System.DateTime.Now.Ticks / 10000 - starttimer);
            }
            else
            {
                // A dir of 0 counts as 1, and -1 negates each shot's angle, mirroring the ring.
                int side = dir < 0 ? -1 : 1;
                for (int i = 0; i < ShotSlice; i++)
                {
                    // Each shot takes the first inactive child in the pool. When every child is
                    // active, that shot is skipped.
                    for (int j = 0; j < objectpool.childCount; j++)
                    {
                        if (objectpool.GetChild(j).gameObject.activeSelf == false)
                        {
                            // With ShotSlice 4 and rotate 0 the angles are 0, 90, 180 and 270
                            // degrees, or their negatives when mirrored.
                            float degree = (360f / ShotSlice * i + rotate) * side;
                            float angle = degree * 0.017445f;
                            // Angle 0 gives x 0 and y speed * 5, which is straight up. Positive
                            // angles swing toward negative x.
                            direction.x = Mathf.Sin(angle) * speed * 5f * -1;
                            direction.y = Mathf.Cos(angle) * speed * 5;
                            direction.z = 0f;
                            if (objectpool.GetChild(j).GetComponent<CObjects>() != null)
                            {
                                objectpool.GetChild(j).GetComponent<CObjects>().reset();
                            }
                            else if (objectpool.GetChild(j).GetComponent<CTraceBullet>() != null)
                            {
                                objectpool.GetChild(j).GetComponent<CTraceBullet>().reset();
                            }
                            // The bullet is placed at the emitter and turned by the shot's angle
                            // plus 90 degrees before it is activated and launched.
                            objectpool.GetChild(j).position = transform.position;
                            objectpool.GetChild(j).Rotate(0, 0, degree + 90f);
                            objectpool.GetChild(j).gameObject.SetActive(true);
                            if (objectpool.GetChild(j).GetComponent<CObjects>() != null)
                            {
                                objectpool.GetChild(j).GetComponent<CObjects>().atk = damage;
                                objectpool.GetChild(j).GetComponent<CObjects>().goOn(direction);
                            }
                            else if (objectpool.GetChild(j).GetComponent<CTraceBullet>() != null)
                            {
                                objectpool.GetChild(j).GetComponent<CTraceBullet>().atk = damage;
                                objectpool.GetChild(j).GetComponent<CTraceBullet>().goOn(direction);
                            }
                            break;
                        }
                    }
                }
                currenttimer = (long)(reloadTime * 1000);
                // A reloadTime of 0 or less fires a single volley and then switches the emitter
                // off.
                if (reloadTime <= 0)
                {
                    this.gameObject.SetActive(false);
                }
            }
        }

        // Reset even while paused, so paused time never counts toward the reload.
        starttimer = System.DateTime.Now.Ticks / 10000;
    }
    void OnEnable()
    {
        currenttimer = (long)(reloadTime * 1000);
        starttimer = System.DateTime.Now.Ticks / 10000;
        // On activation this runs before Start, so the pool is known before the first Update.
        // Re-enabling the emitter also restarts the reload.
        objectpool = bullet.transform.root.FindChild("Copyed").FindChild(bullet.name);
    }
}
