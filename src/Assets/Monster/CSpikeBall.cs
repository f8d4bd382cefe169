/*
 * A thrown projectile moved by the inherited direction and movespeed. Update writes its velocity
 * each frame until lifetime runs out. Touching an object named wall or Image makes it burst into a
 * copy of effect and shakes the camera, and Ground contact snaps its direction to a unit step on
 * x. Once hit() has sent it back, returndamage is above zero, and touching the collider named
 * GColl passes it to the CGolem on that collider's root before it bursts.
 */
using UnityEngine;

public class CSpikeBall : InterfaceNonePlayer
{
    public bool isActivity = false;
    public GameObject effect;
    private long currenttime = 0;
    private long starttime = 0;
    public float lifetime = 5f;
    public int returndamage = 0;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Returning before the countdown keeps pause time from using up lifetime.
        if (CPlayerData.Instance.ispause)
        {
            if (GetComponent<Rigidbody>() != null)
            {
                GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
            return;
        }
        if (lifetime > 0)
        {
            lifetime -= Time.deltaTime;
        }
        else
        {
            // Destroy takes effect at the end of the frame, so the velocity line below still runs
            // on this frame.
            Destroy(gameObject);
        }
        GetComponent<Rigidbody>().velocity = (direction * movespeed);
    }
    public override void reset()
    {

    }
    public override void addBuff(int i)
    {
    }
    public override void addDeBuff(int i)
    {
    }
    public override void hit(int i, float x, float s, float r)
    {
        Vector3 vel = Vector3.zero;
        vel.x = x;
        direction = vel;
        // Speed stacks with each hit, so movespeed 3 becomes 6 and then 12. returndamage is reset
        // to twice atk each time and is not compounded.
        movespeed *= 2f;
        returndamage = atk * 2;
    }

    public void explosion()
    {
        GameObject go = Instantiate(effect);
        go.transform.position = transform.position;
        go.SetActive(true);
        Destroy(this.gameObject);
    }
    private void OnTriggerStay(Collider collider)
    {
        if (collider.name.Equals("wall") || collider.name.Equals("Image"))
        {
            GameObject go = Instantiate(effect);
            go.transform.position = transform.position;
            go.SetActive(true);
            Destroy(this.gameObject);
            Camera.main.GetComponent<CPlayerCamera>().shake();
        }
        if (collider.tag.Equals("Ground"))
        {
            // Keeps only the sign of x, so (0.7, 0.3, 0) becomes (1, 0, 0). A zero x is left
            // unchanged.
            if (direction.x > 0)
            {
                direction = Vector3.zero;
                direction.x = 1;
            }
            if (direction.x < 0)
            {
                direction = Vector3.zero;
                direction.x = -1;
            }
        }
        if (collider.tag.Equals("Enemy"))
        {
            if (collider.name.Equals("GColl"))
            {
                if(returndamage>0)
                {
                    collider.transform.root.GetComponent<CGolem>().hit(this);
                    GameObject go = Instantiate(effect);
                    go.transform.position = transform.position;
                    go.SetActive(true);
                    Destroy(this.gameObject);
                }
            }
        }
    }
    // InterfaceNonePlayer 을(를) 통해 상속됨
    public override int getHitPoint()
    {
        return 0;
    }
}
