/*
 * Drives a pet attached under the player. It plays animations on request and absorbs hits against
 * a shared pet hit-point pool, with a two-second invulnerability window after each hit. It also
 * fires a skill projectile that carries the player's weapon damage. When the pool reaches zero,
 * the pet detaches, switches to state 10 and runs sideways in FixedUpdate until it leaves the
 * camera view, then destroys itself.
 */
using UnityEngine;

public class CPetFollowplayer : MonoBehaviour {
	
	Animation _animation;
	AnimationState _animationstate;
	public CPlayerSkillBullet petfire;

	int state;
	/// <summary>
	/// Seconds of invulnerability left after a hit; Update counts it down and hit checks it.
	/// </summary>
	float unbeatabletime;
	public Transform point;
	public int type;
    // Use this for initialization
	void Start () {
		_animation = GetComponent<Animation> ();
		_animationstate = _animation ["idle"];
	}
	
	// Update is called once per frame
	void Update () {
		
		
		if (CPlayerData.Instance.ispause == true)
			return;
		if (_animation == null) {
			_animation = GetComponent<Animation> ();
			_animationstate = _animation ["idle"];
		}
		// Returns to idle once the clip tracked in _animationstate has stopped, but only while
		// state is 1.
		if(state == 1 && _animationstate.enabled == false)
		{
			_animation.Play("idle");
			state = 0;
		}
		if(unbeatabletime > 0f)
		{
			unbeatabletime -= Time.deltaTime;
		}
	}

    void FixedUpdate() {
        if (state == 10) {
            // The facing angle sets the direction: below 100 degrees it runs right, above 200 it
            // runs left, at 10 units per second.
            if(transform.eulerAngles.y < 100)
            {
                transform.position += Vector3.right * 10 * Time.fixedDeltaTime;
            }
            if(transform.eulerAngles.y > 200)
            {
                transform.position += Vector3.left * 10 * Time.fixedDeltaTime;
            }
            // Destroyed once it is half a screen width beyond either edge of the main camera's
            // viewport.
            if (Camera.main.WorldToViewportPoint(transform.position).x < -0.5f || Camera.main.WorldToViewportPoint(transform.position).x > 1.5f) {
                Destroy(gameObject);
            }
        }
    }
	
	

	public void setAnimation(string s)
	{

		if (_animation == null) {
			_animation = GetComponent<Animation> ();
			_animationstate = _animation ["idle"];
		}
		// Requests are ignored unless state is 0, so a detached pet in state 10 keeps its run
		// clip.
		if(state == 0)
		{
			_animation.Play(s);
			_animationstate = _animation[s];
		}
	}

	public void hit(int atk, GameObject f)
	{
		if (unbeatabletime > 0f)
			return;
		CPlayerData.Instance.petHitPoint -=atk;
		transform.root.GetComponent<CPlayerController> ().unbeatabletime = 2f;
		if(CPlayerData.Instance.petHitPoint <= 0)
		{
			transform.root.GetComponent<CPlayerController>().weaponecollision.restoreatk();
			transform.root.FindChild("Body").localPosition = new Vector3(-4.06f, 1.776f,0);
			transform.parent = null;
			state = 10;

			_animation.Play("run");
			_animationstate = _animation["run"];
			
			CPlayerData.Instance.petHitPoint = 0;
		}


		GameObject.Find ("UICamera").GetComponent<CUIController>().setPetHitPoint ();

		
		GameObject tmp = GameObject.Instantiate(f);
		tmp.transform.position = transform.position + Vector3.up * 1.6f;
		// Shows the damage as digits. i steps through 1, 10, 100, 1000 and 10000, and the child
		// named after i gets its digit child enabled; places above the leading digit are skipped.
		// For atk 305, children 1/5, 10/0 and 100/3 are enabled.
		for(int i = 1; i < 100000; i *= 10)
		{
			if(atk / i > 0)
			{
				int val = atk / i % 10;
				
				tmp.transform.FindChild(i.ToString()).FindChild(val.ToString()).gameObject.SetActive(true);
			}
		}
		unbeatabletime = 2f;
	}

    public void skillbullet() {

    }

    public void skill() {
        GameObject tmppetfire = GameObject.Instantiate(petfire.gameObject) as GameObject;
        tmppetfire.transform.position = point.position;
        tmppetfire.transform.eulerAngles = transform.eulerAngles;

        // Root angles strictly between 0 and 90 leave dir at the prefab's value.
        if (transform.root.eulerAngles.y <= 0)
            tmppetfire.GetComponent<CPlayerSkillBullet>().dir.x = 1f;
        else if (transform.root.eulerAngles.y >= 90)
            tmppetfire.GetComponent<CPlayerSkillBullet>().dir.x = -1f;


        tmppetfire.GetComponent<CPlayerSkillBullet>().weaponedmg = transform.root.GetComponent<CPlayerController>().weaponecollision.atk;
        tmppetfire.SetActive(true);
    }
}
