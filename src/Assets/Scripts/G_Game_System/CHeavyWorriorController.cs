/*
 * Runs a melee enemy as a state machine driven from Update. It idles for waittime seconds, walks
 * its path for Walkningtime seconds, and repeats, while OnTriggerStay switches it to attacking
 * whenever the player trigger overlaps it. hit applies damage behind a 200 ms cooldown and then
 * either staggers the enemy (state 20) or starts its death (state 30). Timers count in
 * milliseconds by subtracting each frame's elapsed time, measured against starttime. When the
 * death clip ends, the enemy may complete the active quest and then destroys itself.
 */
using UnityEngine;

public class CHeavyWorriorController : InterfaceNonePlayer {
	private int hitpoint;
	private int dir;
	private Animation _animation;
	private AnimationState _animationstate;
	private Rigidbody _rigidbody;
	private CPathFallow path;
	private Transform body;
	private Transform player;
	public float revivetime;
	public float waittime;
	public float Walkningtime;
	public float activedistance;
	public float prevrot;
	public GameObject effect;
	/// <summary>
	/// Milliseconds left in the current idle or walk phase; counts down only in states 0 and 1.
	/// </summary>
	private long currenttime;
	/// <summary>
	/// Clock time in milliseconds (DateTime ticks are 100 ns, so Ticks/10000) at the end of the
	/// previous Update; the difference to now is the frame's elapsed time.
	/// </summary>
	private long starttime;	
	/// <summary>
	/// Remaining hit cooldown in milliseconds; hit ignores damage while this is above zero.
	/// </summary>
	private long hitcurrenttime;
	private Vector3 localscale;
	private Vector3 _localscale;
	private Vector3 hpscale;
	private Vector3 _hpscale;
	/// <summary>
	/// Only x follows the body each frame; y and z stay as captured in Start.
	/// </summary>
	private Vector3 hpbarpos;
	private bool isplayer;
	int tempcount;
	// Use this for initialization
	void Start () {
		hitpoint = maxhitpoint;
		body=transform.FindChild ("Body");
		_animation=body.GetComponent<Animation> ();
		path=body.GetComponent<CPathFallow>();
		_rigidbody=body.GetComponent<Rigidbody> ();
		state=0;
		_animation.Play ("Idle");
		_animationstate=_animation["Idle"];
		currenttime=(long)(waittime*1000f);
		path.setIsAbleMove(false);		
		hpbar.transform.parent.gameObject.SetActive(false);
		localscale=body.localScale;
		hpscale=hpbar.transform.parent.localScale;
		_hpscale=hpscale;		
		hpbarpos=new Vector3 (
			hpbar.transform.parent.position.x,
		    hpbar.transform.parent.position.y,
		    hpbar.transform.parent.position.z
			);		
		gold.transform.FindChild ("1").gameObject.SetActive(true);
		if(gold.transform.FindChild ("2")!=null)
			gold.transform.FindChild ("2").gameObject.SetActive(false);
		if(gold.transform.FindChild ("3")!=null)
			gold.transform.FindChild ("3").gameObject.SetActive(false);
		int maxhp=-1;
		int atkpoint=-1;
		int registpercent=-1;
		int goldvalue=-1;
		// An empty array keeps the inspector values; a non-empty one must hold at least four
		// entries: max HP, attack, resist percent and gold.
		int[] data=CGameSystemManager.Instance.getMobData(gameObject.name);
		if(data.Length>0)
		{
			maxhp=data[0];
			atkpoint=data[1];
			registpercent=data[2];					
			goldvalue=data[3];
			maxhitpoint=maxhp;
			hitpoint=maxhitpoint;
			atk=atkpoint;
			regist=registpercent;
			gold.transform.FindChild ("1").GetComponent<CGoldController>().totalgold=goldvalue;
			if(gold.transform.FindChild ("2")!=null)
				gold.transform.FindChild ("2").GetComponent<CGoldController>().totalgold=goldvalue;
			if(gold.transform.FindChild ("3")!=null)
				gold.transform.FindChild ("3").GetComponent<CGoldController>().totalgold=goldvalue;
			CObjects[] objs=GetComponentsInChildren<CObjects>();
			for(int i=0;i<objs.Length;i++)		
			{
				objs[i].atk=atkpoint;
				objs[i].gameObject.SetActive(false);
			}				
		}
		// A mob tied to an already finished quest is switched off and returns before starttime is
		// set.
		if(questIndex.Length > 0 )
		{
			for(int i=0;i<CPlayerData.Instance.finishquests.Count;i++)
			{
				if(CPlayerData.Instance.finishquests[i].Equals ( questIndex ))
				{
					gameObject.SetActive(false);
					return;
				}
			}		
		}
    	starttime = System.DateTime.Now.Ticks/10000;
	}


	// Update is called once per frame
	void Update () {	
		if(player == null)
		{
			player = GameObject.Find("Player").transform;
		}
		// While paused, movement stops and starttime is refreshed every frame, so the paused time
		// is not subtracted from the timers after resuming.
		if(CPlayerData.Instance.ispause)
		{
			path.setIsAbleMove(false);
			_rigidbody.velocity=Vector3.zero;
			starttime = System.DateTime.Now.Ticks/10000;
			return ;
		}
		if( state == 1 )
		{
			path.setIsAbleMove(true);	
		}
		hpbarpos.x = body.position.x;
		hpbar.transform.parent.position = hpbarpos;
		// With waittime 2, state 0 idles for 2000 ms and then switches to walking; state 1 walks
		// for Walkningtime seconds and then returns here with x velocity zeroed.
		if( state == 0 )
		{
			if( currenttime > 0)
			{
				currenttime -=  System.DateTime.Now.Ticks/10000 - starttime;
			}
			else
			{
				state = 1;
				currenttime=(long)(Walkningtime*1000f);
				_animation.Play ("Walk");
				_animationstate=_animation["Walk"];
				path.setIsAbleMove(true);
			}
		}
		else if( state == 1 )
		{
			if( currenttime > 0)
			{
				currenttime -=  System.DateTime.Now.Ticks/10000 - starttime;
			}
			else
			{
				state = 0;
				currenttime=(long)(waittime*1000f);
				_animation.Play ("Idle");
				_animationstate=_animation["Idle"];
				path.setIsAbleMove(false);
				Vector3 velop=_rigidbody.velocity;
				velop.x=0;
				_rigidbody.velocity=velop;
			}
		}		
		else if( state == 10 )
		{
			_localscale=localscale;
			// Faces the player by mirroring the original scale in x when the player is to the
			// right of the body.
			if(body.position.x-player.position.x < 0)
			{
				_localscale.x=localscale.x*-1;
			}			
			body.localScale=_localscale;
			
			// Leaves the attack only once the clip has finished and the player trigger has exited;
			// state 12 then resets to idle on the next frame.
			if(!_animationstate.enabled && !isplayer )
			{
				state = 12;
				Vector3 velop=_rigidbody.velocity;
				velop.x=0;
				_rigidbody.velocity=velop;
			}
		}
		else if( state == 12 )
		{
			state = 0;
			currenttime=(long)(waittime*1000f);
			_animation.Play ("Idle");
			_animationstate=_animation["Idle"];
			path.setIsAbleMove(false);
			Vector3 velop=_rigidbody.velocity;
			velop.x=0;
			_rigidbody.velocity=velop;
		}		
		else if(state == 20 )
		{			
			Vector3 velop=_rigidbody.velocity;
			velop.x*=0.85f;
			_rigidbody.velocity=velop;
			for(int i=0;i<path.Path.Points.Length;i++)
			{
				if(Mathf.Abs(path.Path.Points[i].position.x - body.position.x)<=0.4f)
				{
					_rigidbody.velocity=Vector3.zero;
				}
			}
			if(!_animationstate.enabled)
			{
				state=0;
				currenttime=(long)(waittime*1000f);
				_animation.Play ("Idle");
				_animationstate=_animation["Idle"];
				path.setIsAbleMove(false);
				Vector3 velop2=_rigidbody.velocity;
				velop2.x=0;
				_rigidbody.velocity=velop2;
			}
		}
		else if(state >= 30)
		{
			// Death holds at 31. Once the Dead clip stops, the enemy is disabled, records the
			// current quest as finished if it belongs to it (adding it and a zero time record only
			// once), and is destroyed.
			state = 31;
			if(!_animationstate.enabled )
			{
				hpbar.transform.parent.gameObject.SetActive(false);
				enabled = false;
				if(questIndex.Length > 0 && questIndex.Equals ( CPlayerData.Instance.questIndex ) )
				{
					bool isfinished=false;
					for(int i=0;i<CPlayerData.Instance.finishquests.Count;i++)
					{
						if(CPlayerData.Instance.finishquests[i].Equals ( questIndex ))
						{
							isfinished = true;
						}
					}
					if(!isfinished )
					{
						CPlayerData.Instance.finishquests.Add ( questIndex );					
						CPlayerData.Instance.timerecord.Add(0);
					}
					CPlayerData.Instance.prevquest=questIndex;
					CPlayerData.Instance.questIndex=string.Empty;
					CPlayerData.Instance.isonplay=true;
					GameObject.Find ("UICamera/HUD/Canvas2/Resource_tap/Complete").GetComponent<Animation>().Play();
				}
				Destroy(gameObject);
			}
		}		
		if(hitcurrenttime >0)
		{
			// Uses this frame's delta, which must be computed before starttime is reset below.
			hitcurrenttime -=  System.DateTime.Now.Ticks/10000 - starttime;
		}
		starttime = System.DateTime.Now.Ticks/10000;
	}	
	public override void addBuff(int i)
	{

	}
	public override void addDeBuff(int i)
	{

	}
	public override void reset()
	{

	}
	public override void hit(int a, float x, float s, float r)
	{
			
		// Damage is ignored right after an attack ends, while dying, and during the cooldown.
		if(state == 12)
			return ;
		if( state >= 30)
			return ;
		if(hitcurrenttime > 0)
			return ;
			hitcurrenttime = 200L;
			hitpoint -= a;		
			hpbar.transform.parent.gameObject.SetActive(true);
			hpbar.fillAmount = (float)hitpoint / (float)maxhitpoint;
			path.setIsAbleMove(false);
		Vector3 vel=_rigidbody.velocity;
		vel.x=0;
		_rigidbody.velocity=vel;
		// dir points away from the attacker's x, so the knockback force pushes the body away; if
		// the two x values are equal, the previous dir is kept.
		if(x-body.position.x < 0 )
		{
			dir = 1;
		}
		if(x-body.position.x > 0 )
		{
			dir = -1;
		}
		for(int i=0;i<path.Path.Points.Length;i++)
			{
				if(Mathf.Abs(path.Path.Points[i].position.x - body.position.x)<=1)
				{
					_rigidbody.velocity=Vector3.zero;
				}
			}
			GameObject ef = Instantiate(effect) as GameObject;
			ef.transform.position =body.position ;
			ef.SetActive (true);
			if(hitpoint > 0 )
			{
			GameObject go=Instantiate(font) as GameObject;
			
			go.transform.position=body.position + Vector3.up * 1.6f;
			// Shows one digit sprite per decimal place. For a = 345, i = 1, 10 and 100 show 5, 4
			// and 3, and i = 1000 is skipped because 345/1000 is 0; at most five places are shown.
			for(int i=1;i < 100000; i*= 10)
			{
				
				if( a / i > 0)
			{
					int temp=a / i % 10;
				go.transform.FindChild( i.ToString () ).FindChild( temp.ToString() ).gameObject.SetActive (true);
				}
			}
			
			// With regist 30 and r 0, rolls of 31 to 99 stagger, a 69 in 100 chance; a Hit clip
			// already playing is not restarted.
			int temp2 = Random.Range(0,100);
				if(temp2 > regist - r)
				{
					state = 20;	
					if(!_animationstate.clip.name.Equals("Hit"))
					{
					_animation.Play ("Hit");
					_animationstate=_animation["Hit"];	
					_rigidbody.AddForce(300*dir,0,0);
					}
				}
			}
			else
			{
			
				_animation.Play ("Dead");
				_animationstate=_animation["Dead"];
				_rigidbody.AddForce(100*dir,0,0);
				// Only the first lethal hit spawns the damage digits and the gold drop.
				if(state < 30)
				{
					state = 30;
					GameObject go=Instantiate(font) as GameObject;
					go.transform.position=body.position + Vector3.up * 1.6f;
					for(int i=1;i < 100000; i*= 10)
					{
						
						if( a / i > 0)
					{
							int temp=a / i % 10;
						go.transform.FindChild( i.ToString () ).FindChild( temp.ToString() ).gameObject.SetActive (true);
						}
					}
					GameObject go2=Instantiate(gold) as GameObject;
					go2.transform.localScale= new Vector3(4,4,4);
					go2.transform.position=body.position + Vector3.up * 2.5f;
					go2.SetActive (true);
				}
			}
		
	}
	public override int getHitPoint()
	{
		return hitpoint;	
	}
	void OnCollisionEnter(Collision coll)
	{

	}
	void OnTriggerExit(Collider collider) {
		if( collider.tag.Equals("PlayerTrigger") )
		{
			isplayer = false;
		}
	}
	void OnTriggerStay(Collider collider) {
		if(CPlayerData.Instance.ispause)		
			return ;
		
		if( collider.tag.Equals("PlayerTrigger") )
		{
			if(player == null)
			{
				player = collider.transform.root;
			}
			isplayer = true;
			// Any state up to 10 (idle, walk or attack) starts Attack, replays it once it ends,
			// and halts movement; states 12, 20 and 30 and above are left alone.
			if(state <= 10 )
			{
				if(state != 10)
				{
					_animation.Play ("Attack");
					_animationstate=_animation["Attack"];
					state = 10;
				}
				else
				{
					if(!_animationstate.enabled)
					{
						_animation.Play ("Attack");
						_animationstate=_animation["Attack"];		
					}
				}
				path.setIsAbleMove(false);
				Vector3 velop=_rigidbody.velocity;
				velop.x=0;
				_rigidbody.velocity=velop;
			}
		}
	}
}
