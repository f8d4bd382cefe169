/*
 * Swings the top of a quad mesh sideways in damped bursts, timed in real-clock milliseconds rather
 * than Unity time. After the delay counts down, vertices 1 and 3 move together in one direction
 * until vertex 1 passes the limit or vertex 3 passes its negative, then reverse. Each reversal
 * shrinks the limit and raises the speed. Once the limit falls to 0.1, the vertices reset and the
 * delay starts again.
 */
using UnityEngine;

public class BushDirection : MonoBehaviour {

    public float delaytime = 1f;
    public float speed = 1f;
    public float swinglimit = 1f;
    public float looptime = 1f;

    long currenttime;
    long starttime;
    long looptimer;

    Vector3[] vertecies;

    int state = 0;
    float limit;
    float s;

    // Use this for initialization
    void Start()
    {
        // Dividing ticks by 10000 gives milliseconds.
        starttime = System.DateTime.Now.Ticks / 10000;
        currenttime = (long)(delaytime * 1000);
        looptimer = (long)(looptime * 1000);
        vertecies = GetComponent<MeshFilter>().mesh.vertices;
        limit = swinglimit;
        s = speed;
    }

    // Update is called once per frame
    void Update()
    {
        if (CPlayerData.Instance.ispause)
        {
            // Restamping while paused keeps paused time out of the next frame's elapsed time.
            starttime = System.DateTime.Now.Ticks / 10000;
            return;
        }

        if (currenttime > 0)
        {
            currenttime -= (System.DateTime.Now.Ticks / 10000 - starttime);
        }
        else {

            if(state ==0)
            {
                state = 1;

                limit = swinglimit;
                s = speed;
            }
            else if (Mathf.Abs(limit) > 0.1f)
            {
                // For example, with s = 1 and a 16 ms frame, both vertices shift 0.16 units.
                vertecies[1].x += state * s * (System.DateTime.Now.Ticks / 10000 - starttime) * 0.01f;
                vertecies[3].x += state * s * (System.DateTime.Now.Ticks / 10000 - starttime) * 0.01f;

                if(state == 1 && vertecies[1].x > limit)
                {
                    state = -1; limit -= 0.1f;s += 0.03f;
                }
                if (state == -1 && vertecies[3].x < limit * -1)
                {
                    state = 1; limit -= 0.05f;s += 0.03f;
                }

                GetComponent<MeshFilter>().mesh.vertices = vertecies;
            }
            else
            {

                state = 0;

                currenttime = (long)(delaytime * 1000);

                vertecies[1].x = 0.5f;
                vertecies[3].x = -0.5f;

                GetComponent<MeshFilter>().mesh.vertices = vertecies;
            }
        }
        // Restamping each frame means every difference above covers only one frame.
        starttime = System.DateTime.Now.Ticks / 10000;
    }
}
