/*
 * A mob that, once active, hops on a repeating timer counted in wall-clock milliseconds and reacts
 * to hits with knockback, damage and a visible health bar. State 1 means running and jumping.
 * State 3 is the hit reaction, which lasts until the Hit animation stops. After that the mob runs
 * again or, at zero or fewer hitpoints, spawns a copy of gold and is destroyed. While paused, the
 * timer reference is moved forward so paused time never counts.
 */
using UnityEngine;

public class CBaseMob : InterfaceNonePlayer {
	public float jumpCycle = 2;
	public float jumpPower = 1;

	private Color colors;
	private int hitpoint;
	private bool isHit = false;

	private Transform body;

	private long currenttimer;
	private long starttimer;

	private Animation _animation;
	private AnimationState _animationstate;
	// Use this for initialization
	void Start () {
		hitpoint = maxhitpoint;
		state = 1;

		body =  transform.FindChild("Body");
		_animation =  body.FindChild("Image").GetComponent<Animation>();
		_animation.Play("Run");
		_animationstate = _animation["Run"];

		//trigger 영역이 없거났다면 즉시 active()작동
		if(transform.FindChild("Trigger") == null || !(transform.FindChild("Trigger")).gameObject.active)
		{
			isActive = true;
			// Milliseconds left until the next jump; a jumpCycle of 2 gives 2000.
			currenttimer = (long) (jumpCycle * 1000);
			// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds.
			starttimer = System.DateTime.Now.Ticks / 10000;
			if(body.GetComponent<CPathFallow_Multi>() != null)
				body.GetComponent<CPathFallow_Multi>().setIsAbleMove(true);
			else
				body.GetComponent<CPathFallow>().setIsAbleMove(true);
		}

		hpbar.transform.parent.gameObject.SetActive(false);
		
	}
	
	// Update is called once per frame
	void Update () {
		if(CPlayerData.Instance.ispause)
		{
			// Resetting the reference each paused frame keeps paused time out of the jump
			// countdown.
			starttimer = System.DateTime.Now.Ticks / 10000;
			return;
		}

		hpbar.transform.parent.eulerAngles = Vector3.zero;
		if (isActive) {
			if(!body.gameObject.active)
			{
				body.gameObject.SetActive( true );
			}

			if(state == 1)
			{
				if(currenttimer > 0)
				{
					// With 2000 left and a 16 ms frame, this leaves 1984; the jump fires once it
					// reaches zero or below.
					currenttimer -=  ((System.DateTime.Now.Ticks / 10000) - starttimer);
					starttimer = System.DateTime.Now.Ticks / 10000;
				}else{
					currenttimer = (long) (jumpCycle * 1000);
					body.GetComponent<Rigidbody>().AddForce(new Vector3(0, 500.0f * jumpPower, 0));
				}
			}else if(state == 3 && !_animationstate.enabled)
			{
				state = 1;
				_animation.Play("Run");
				_animationstate = _animation["Run"];
				body.GetComponent<CPathFallow>().setIsAbleMove(true);
				if(hitpoint <= 0)
				{
					GameObject item = (GameObject)Instantiate( gold );
					item.transform.position = gold.transform.position;
					item.SetActive(true);
					Destroy (gameObject);
				}
			}
		}
	}

	public override void reset ()
	{
		body.localPosition = Vector3.zero;
	}

	public override void addBuff (int i)
	{
		
	}

	public override void addDeBuff (int i)
	{
		
	}

	public override void hit (int i, float x, float strangth, float r)
	{
		//반대 방향으로 밀림
		if(state == 3)
			return;

		state = 3;
		_animation.Play("Hit");
		_animationstate = _animation["Hit"];
		
		// Knockback pushes away from x; when x equals the body's x, no force is applied.
		if(x - body.transform.position.x > 0)
		{
			Vector3 a = body.GetComponent<Rigidbody>().velocity;
			a.x = 0;
			body.GetComponent<Rigidbody>().velocity = a;
			body.GetComponent<Rigidbody>().AddForce(new Vector3(-100.0f * strangth, 0,0));
		}
		else if(x - body.transform.position.x < 0)
		{
			Vector3 a = body.GetComponent<Rigidbody>().velocity;
			a.x = 0;
			body.GetComponent<Rigidbody>().velocity = a;
			body.GetComponent<Rigidbody>().AddForce(new Vector3(100.0f * strangth, 0,0));
		}
		

		
		// Hitpoints may drop below zero; removal waits for the Hit animation to finish in Update.
		hitpoint -= i;
		body.GetComponent<CPathFallow>().setIsAbleMove(false);
		hpbar.transform.parent.gameObject.SetActive(true);
		// For example, 3 of 5 hitpoints fills 0.6 of the bar.
		hpbar.fillAmount = (float)hitpoint/(float)maxhitpoint;
		if(GetComponent<CInstaceEffect>() != null)
		{
			GetComponent<CInstaceEffect>().instanceEffect(body.position);
		}
	
	}

	public override int getHitPoint ()
	{
		return hitpoint;
	}
}
