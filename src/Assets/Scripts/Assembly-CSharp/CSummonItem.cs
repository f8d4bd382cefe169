/*
 * Launcher that, while the player stays in its trigger, waits starttime seconds and then fires the
 * next inactive pooled object every reloadtime seconds. Update counts down in milliseconds taken
 * from DateTime ticks, measuring each frame against starttimer. starttimer is reset every frame
 * and while paused, so paused time is not counted. Projectiles are children of "Copyed/<item
 * name>" under item's root, launched from Body/point with a force chosen by Type.
 */
using UnityEngine;

public class CSummonItem : MonoBehaviour
{
    public enum WeaponeType
    {
        MoveTowards,
        Lerp
    }

    /// <summary>
    /// Only its name and root are read, to find the pool.
    /// </summary>
    public GameObject item;

    bool isActive = false;

    /// <summary>
    /// Force is (-500 * x, 500 * y, 0) for Lerp and (-500 * x, 0, 0) otherwise, so the default (1,
    /// 0, 0) pushes toward negative x.
    /// </summary>
    public Vector3 direction = new Vector3(1, 0, 0);

    public float reloadtime = 1.0f;

    public float starttime = 1.0f;

    public WeaponeType Type;

    Color colors;

    int hitpoint;

    bool isHit = false;

    bool isSudie = false;

    long currenttimer2 = 0;

    long currenttimer = 0;

    long starttimer = 0;

    long endtimer = 0;

    float delta;

    Transform body;

    Transform pool;

    /// <summary>
    /// 0 waits out the start delay, 1 runs the reload-and-fire cycle.
    /// </summary>
    int state;
    void Start()
    {
        state = 0;
        body = transform.FindChild("Body");

        colors = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        currenttimer = (long)(starttime*1000);
        // One tick is 100 ns, so Ticks / 10000 is milliseconds.
        starttimer = System.DateTime.Now.Ticks / 10000L;

        pool = item.transform.root.FindChild("Copyed").FindChild(item.name);
    }

    void Update()
    {
        if (CPlayerData.Instance.ispause)
        {
            starttimer = System.DateTime.Now.Ticks / 10000L;
            return;
        }
        if (isActive)
        {
            if (state == 0)
            {
                if (currenttimer > 0)
                {
                    // Subtracts the milliseconds since the last frame; starttime 1.0 gives 1000,
                    // which runs out after about 1 s of active, unpaused frames.
                    currenttimer -= System.DateTime.Now.Ticks / 10000L - starttimer;
                }
                else
                {
                    state = 1;
                    currenttimer = (long)(reloadtime * 1000);
                }
            }
            else if (state == 1) {
                if (currenttimer > 0)
                {
                    currenttimer -= System.DateTime.Now.Ticks / 10000L - starttimer;
                }
                else
                {

                    // Fires only the first inactive child. If all are in use, the timer stays at
                    // or below zero and firing is retried next frame.
                    for (int i = 0; i < pool.childCount; i++)
                    {
                        if (!pool.GetChild(i).gameObject.activeInHierarchy)
                        {
                            pool.GetChild(i).gameObject.transform.position = body.FindChild("point").position;
                            pool.GetChild(i).gameObject.SetActive(true);
                            // isKinematic is cleared so that the force takes effect.
                            pool.GetChild(i).GetComponent<Rigidbody>().isKinematic = false;
                            if (Type == WeaponeType.Lerp)
                            {
                                pool.GetChild(i).GetComponent<Rigidbody>().AddForce(-500 * direction.x, 500 * direction.y, 0);
                            }
                            else
                            {
                                pool.GetChild(i).GetComponent<Rigidbody>().AddForce(-500 * direction.x, 0, 0);
                            }
                            currenttimer = (long)(reloadtime * 1000);
                            if (transform.FindChild("Body/Sound") != null)
                            {
                                transform.FindChild("Body/Sound/Cannon").GetComponent<AudioSource>().Play();
                            }
                            break;
                        }
                    }
                }
            }
        }

        // Reset even while inactive, so time spent outside the trigger never counts toward the
        // countdown.
        starttimer = System.DateTime.Now.Ticks / 10000L;
    }

    void OnTriggerStay(Collider collider)
    {
            if (!isActive)
            {
                if (collider.tag.Equals("Player"))
                {
                    isActive = true;
                }
            }

    }

    void OnTriggerExit(Collider collider)
    {
            if (isActive)
            {
                if (collider.tag.Equals("Player"))
                {
                    isActive = false;
                }
            }

    }



}
