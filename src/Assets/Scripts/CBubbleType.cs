/*
 * Drives a bubble that moves along direction at movespeed and fades and grows in after each
 * activation. FixedUpdate raises the cached colour's alpha and a uniform scale, and Update writes
 * that colour back to the sprite. Any hit or lasting collision spawns a copy of effect, restores
 * the faint, small start through reset and deactivates the object.
 */
using UnityEngine;

public class CBubbleType: InterfaceNonePlayer 
{
    private int hitpoint;
    private Rigidbody _rigidbody;
    public GameObject effect;
    private SpriteRenderer sr;
    private Color c;
    private Vector3 _localscale;
    private float scalefactor = 0.1f;
    // Use this for initialization
    void Start () {
        hitpoint = maxhitpoint;
        _rigidbody = GetComponent<Rigidbody>();
        sr = GetComponent<SpriteRenderer>();
        c = sr.color;
    }
	
    // Update is called once per frame
    void Update () {
        // A larger maxhitpoint is forced down to 1, so the bubble has a single hit point.
        if (maxhitpoint > 1) {
            hitpoint = 1;
            maxhitpoint = 1;
        }
        if(CPlayerData.Instance.ispause)
            return;
        sr.color = c;
        _localscale = transform.localScale;
        _rigidbody.velocity = direction * movespeed;
    }

    void FixedUpdate()
    {
        if(CPlayerData.Instance.ispause)
            return;
        // Starting from reset's alpha of 0.195, this runs about 81 physics steps, which leaves
        // scalefactor near 0.1 + 81 × 0.004 = 0.424.
        if (c.a < 1.0f)
        {
            c.a += 0.01f;
            scalefactor += 0.004f;
            _localscale.x = _localscale.y = _localscale.z = scalefactor;
            transform.localScale = _localscale;
        }
    }

    public override void reset()
    {
        c.a = 0.195f;
        scalefactor = 0.1f;
        _localscale.x = _localscale.y = _localscale.z = scalefactor;
        transform.localScale = _localscale;
    }

    public override void addBuff(int i)
    {
        // yield nothing
    }
    
    public override void addDeBuff(int i)
    {
        // yield nothing
    }

    public override void hit(int i, float x, float s, float r)
    {
        GameObject temp = (GameObject)Instantiate(effect);
        temp.transform.position = transform.position;
        temp.SetActive(true);
        reset();
        gameObject.SetActive(false);
    }

    public override int getHitPoint()
    {
        return hitpoint;
    }

    void OnCollisionStay (Collision coll) 
    {
        GameObject temp = (GameObject)Instantiate(effect);
        temp.transform.position = transform.position;
        temp.SetActive(true);
        reset();
        gameObject.SetActive(false);
    }

}
