/*
 * Controls a side-scrolling player character. Start builds the body, weapon and optional pet from
 * CPrefabManager. Update runs a state machine keyed by the integer playerstate, and the public
 * input methods change that state and the rigidbody velocity. Trigger callbacks route trap, enemy,
 * boss and bullet damage through the shield, the pet or the hit points, and they also handle level
 * clear, doors, shops and water. CPlayerData.Instance is shared state: ispause freezes control and
 * physics, and its buff list is counted down and undone in FixedUpdate. The millisecond timers
 * subtract the time since starttime, which Update resets at its end and in the victory state, but
 * the paused branch returns before that reset.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CPlayerController : MonoBehaviour {

	private bool isOngame = true;

	private Animation _animation;
	private AnimationState _animationstate;
	private Transform Joystick_Base;
	private Transform Joystick_Stick;
	
	private Camera uiCamera;
	public float playerSpeed = 1.0f; // player speed
	public float playerJumpPower = 1.0f; // player jump power
	public float waterJumpPower = 1.0f; // player swim jump
	public Transform weapon;
	public CCheckWeapontoMob weaponecollision;
	public GameObject damagefonts;
	public GameObject shiledefonts;
	public GameObject restorefonts;
	public EllipsoidParticleEmitter breatheffect;
	/// <summary>
	/// Full breath in seconds while swimming. breathtime counts down from it and the breath bar
	/// fill is breathtime / breathtimer, so a value of 10 with 4 seconds used shows 0.6.
	/// </summary>
	public float breathtimer = 10f;
	public GameObject breath;
	private bool isInit; // init is done
	private bool isClks;
	private bool isswim;
	/// <summary>
	/// The isonice value captured at Start. It is restored on land when no pet is present and when
	/// an IceBreak buff expires.
	/// </summary>
	private bool isoriginice;
	public string moveactionstate="ID";
	private List<Touch> touches = new List<Touch>();

	
	private float prevx; // prev position

	private float prevy;// prev position

	/// <summary>
	/// Integer state read by Update and the input methods: 0 idle, 1 moving, 4 melee, 6 skill
	/// attack, 20 self-buff skill, 301 dead, 900 door fade, 1000 and 1001 walking off after the
	/// clear trigger, 1010 victory countdown, 1011 after the scene advance. Jump and MeleeAttack
	/// ignore values above 10, and Update forces the pause for 900 and up.
	/// </summary>
	private int playerstate;

	
	/// <summary>
	/// When true, horizontal input adds to the current velocity instead of replacing it, and the
	/// idle damping in Update is skipped, so the player slides.
	/// </summary>
	public bool isonice;
	/// <summary>
	/// Seconds of invulnerability after taking damage. The hit handlers skip damage while it is
	/// positive, and Update blinks the collected sprites during that time.
	/// </summary>
	public float unbeatabletime;
	/// <summary>
	/// A one-second grace period set after a shield absorbs a hit. The trap, enemy and bullet
	/// handlers return early while it is positive.
	/// </summary>
	private float unbeatabletime2;
	private float breathtime;
	private Color playercolor;
	private int joysticktouch;

	private float delta;
	/// <summary>
	/// Jump power currently in use. setSwim swaps it between playerJumpPower and waterJumpPower.
	/// </summary>
	private float playerjmp;
	/// <summary>
	/// Set by Jump. OnCollisionStay clears it once a non-trigger surface lies within 0.1 below the
	/// Jump child, so a second jump in the air is blocked.
	/// </summary>
	private bool isjumping;
	/// <summary>
	/// Set by a bullet named Catch. After that, moveleft and moveright zero the whole velocity.
	/// </summary>
	public bool isnonecontroll;
	private Ray ray;
	private RaycastHit hit;

	private Ray jumpray;
	private RaycastHit outjumpray;
	private Ray upray;
	private RaycastHit uprayhit;
	private Ray shadowray;
	private RaycastHit shadowhit;
	private Transform RayBottom;
	public Transform _shadow;

	private AudioSource attackaudio;
	private AudioSource hitudio;
	private AudioSource jumpaudio;
	private string prevact = "ID";//prevaction
	private string onact = "ID";//playeraction
	private string prevdir = "ID";// prevdirecion
	/// <summary>
	/// Name of the skill or buff passed to SkillAttack or UserSkill. Update compares it to choose
	/// the Skill2 path and to apply the buff effect.
	/// </summary>
	private string buff;

	private int nextcombo;
	/// <summary>
	/// Milliseconds left in the victory countdown; set to 5000 by the Clear_DEnd trigger.
	/// </summary>
	private long currenttime;
	private long starttime;
	/// <summary>
	/// Milliseconds until the next invulnerability blink toggle. It is reset to 100 after each
	/// toggle and to 0 on a hit, so the first toggle happens at once.
	/// </summary>
	private long changetime;
	/// <summary>
	/// Child sprites named L, gathered while fewer than 9 are held. These are the sprites blinked
	/// during invulnerability and hidden otherwise.
	/// </summary>
	private List<SpriteRenderer> srs = new List<SpriteRenderer>();

	public int playertype;

	private bool bclk;
	private Rigidbody _rigidbody;
	private bool isskill;
	private int armor;
	/// <summary>
	/// The isonice value captured at Start; setSwim(false) restores it when the player leaves
	/// water.
	/// </summary>
	private bool tempisonice;
	/// <summary>
	/// Milliseconds during which moveleft, moveright and setIdle return early. A Push bullet sets
	/// it to 800, and touching a collider clears it once it is at or below 600, so control returns
	/// after 200 ms of elapsed time in contact.
	/// </summary>
	private long lostcontrolltime;


	private Vector3 dir;
	private CNextScene next;
	/// <summary>
	/// Millisecond countdown run by Update. Once it is at or below zero, rigidbody gravity is
	/// switched on every frame.
	/// </summary>
	public long _current;
	private long checkcurrent;

	/// <summary>
	/// Current shield points; the bar fill is shiled / fshield. A hit can drive it negative, and
	/// that negative part is then passed on to the pet or to the hit points.
	/// </summary>
	private int shiled;
	private int fshield;

	/// <summary>
	/// Weapon attack before an AtkUp buff; it is written back when that buff expires.
	/// </summary>
	private int prevatk;

	/// <summary>
	/// Pet skill bonuses of 0.02 each. petspeed is added to speed in the move methods and petjump
	/// to jump power in Jump, and both are cleared once the pet is gone.
	/// </summary>
	private float petspeed;
	private float petjump;
	private CPlayerSkillBullet useskill;
	// Use this for initialization
	void Start () {
	
		// Level start: unpause, clear the stun and drop any pending level progress.
		CPlayerData.Instance.ispause = false;
		CPlayerData.Instance.issturn  = false;

		CPlayerData.Instance.nextlevelprogress = null;
		tempisonice = isonice;
		// Outside setting mode, the scene's Body is replaced by the default body, weapon and pet
		// from the prefab manager. weapon and weaponecollision are then rebound to the new
		// weapon's WeaponArea; in setting mode the inspector values stay.
		if(CPrefabManager.Instance.isSetting == false && transform.FindChild("Body") != null)
		{
			Destroy((transform.FindChild("Body")).gameObject);

			GameObject b = (GameObject)Instantiate(CPrefabManager.Instance.default_body_clone);
			b.name = "Body";
			b.transform.parent = transform;
			b.transform.localPosition = new Vector3(-4.06f,1.776f,0);
			GameObject w = (GameObject)Instantiate(CPrefabManager.Instance.weapone[CPrefabManager.Instance.default_w_idx]);
			w.transform.parent = b.transform.FindChild("Body").FindChild("Weapon");
			w.transform.localPosition = Vector3.zero;
			w.transform.localRotation = Quaternion.identity;
			w.transform.localScale = new Vector3(1,1,1);
			weapon = w.transform.FindChild("WeaponArea");
			weaponecollision = w.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>();
			
			// A pet is attached only while one is chosen and its hit points are positive. Its
			// local pose depends on CPetFollowplayer.type, and types other than 0 to 2 keep the
			// instantiated transform.
			if(CPrefabManager.Instance.default_pet != null && CPlayerData.Instance.petHitPoint >0)
			{
				GameObject p = (GameObject)Instantiate(CPrefabManager.Instance.default_pet);
				p.transform.parent = transform;
				if(p.GetComponent<CPetFollowplayer>().type==0)
				{
					p.transform.localPosition = new Vector3(0,0.173f,0);
					p.transform.localEulerAngles =  new Vector3(25.6884f,90,0);
					p.transform.localScale = new Vector3(0.007864715f,0.09094495f,0.09094495f);
				}
				else if(p.GetComponent<CPetFollowplayer>().type==1)
				{
					p.transform.localPosition = new Vector3(-0.107f,0.039f,0);
					p.transform.localEulerAngles =  new Vector3(0,90,0);
					p.transform.localScale = new Vector3(0.007864715f,2,2);
				}
				else if(p.GetComponent<CPetFollowplayer>().type==2)
				{
					p.transform.localPosition = new Vector3(0,0.04f,0);
					p.transform.localEulerAngles =  new Vector3(0,90,0);
					p.transform.localScale = new Vector3(0.007864715f,2,2);
				}
				p.name = "Pet";
				p.GetComponent<Animation>().Play("idle");
				p.SetActive(true);
			}
		}
		playerjmp = playerJumpPower;
		_animation = transform.FindChild("Body").GetComponent<Animation>();
		_animation.Play("Idle");
		// _animationstate follows the clip last started. Other code compares its clip name to
		// avoid restarting a clip, and reads enabled to detect that a clip has finished.
		_animationstate = _animation["Idle"];
		
		currenttime = 0;
		playerstate = 0;
		playercolor.r = 1f;
		playercolor.g = 1f;
		playercolor.b = 1f;
		System.GC.Collect();
		
		RayBottom = transform.FindChild("Jump");
		_rigidbody = GetComponent<Rigidbody>();

		// Audio sources are matched by clip name. Sources with any other clip are ignored, and a
		// clip that is absent leaves its field null.
		AudioSource[] aas = gameObject.GetComponents<AudioSource>();
		for(int i=0;i<aas.Length;i++)
		{
			if(aas[i].clip.name.Equals("SMS02"))
			{
				attackaudio = aas[i];
			}
			else if(aas[i].clip.name.Equals("SCF03"))
			{
				hitudio = aas[i];
			}
			else if(aas[i].clip.name.Equals("jump2"))
			{
				jumpaudio = aas[i];
			}
		}
		breathtime = breathtimer;
		CPlayerData.Instance.addgold = 0;
		// When isre is set, the saved position replaces the scene placement.
		if(CPlayerData.Instance.isre)
		{
		transform.position = CPlayerData.Instance.prevpos;

		}
		dir = Vector3.zero;
		checkcurrent = 1000;
		// Milliseconds, since DateTime ticks are 100 ns each. The millisecond timers measure each
		// frame's delta from this value.
		starttime = System.DateTime.Now.Ticks/10000;
		isoriginice = isonice;
		// Buffs from an earlier level are dropped at start.
		CPlayerData.Instance.buff.Clear();
	}
	
	// Update is called once per frame
	void Update () {

	

		// Pet upkeep runs first. On scene 0 the pet is destroyed and the frame ends.
		if(transform.FindChild("Pet")!= null)
		{
			if(Application.loadedLevel == 0)
				{
					Destroy(transform.FindChild("Pet").gameObject);
					return;
				}
			if(transform.FindChild("Pet").gameObject.activeInHierarchy == true)
			{


			Vector3 bodypos = transform.FindChild("Body").localPosition;
			// Mounting: while the body sits low, it is raised by a height that depends on pet
			// type, the pet idles, and its Speed, Jump and IceBreak skills apply. Raising the body
			// stops this block from repeating once its local y reaches 2.
			if(bodypos.y< 2)
			{
					if(transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 0)
					{
				transform.FindChild("Body").position += Vector3.up*0.556f;
					}
					else if(transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 1)
					{
						transform.FindChild("Body").position += Vector3.up*0.792f;
					}
					else if(transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 2)
					{
						transform.FindChild("Body").position += Vector3.up*0.664f;
					}

				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
				for(int i=0;i<transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length;i++)
				{
					if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("Speed"))
					{
						petspeed = 0.02f;
					}
					else if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("Jump"))
					{
						petjump = 0.02f;
					}
					else if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("IceBreak"))
					{
						isonice = false;
					}
				}
			}
			}
				// IceBreak is checked again every frame while a pet child exists, so it wins over
				// the ice restore below.
				for(int i=0;i<transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length;i++)
				{
					if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("IceBreak"))
					{
						isonice = false;
					}
			    }
		}
		// The pet bonuses are dropped as soon as no pet child exists.
		if(petspeed >0)
		{
			if(transform.FindChild("Pet") == null)
				petspeed = 0;
		}
		if(petjump >0)
		{
			if(transform.FindChild("Pet") == null)
				petjump = 0;
		}
		// On land, ice returns to its scene value when there is no pet, and then any running
		// IceBreak buff turns it off again. In water, isonice is left to setSwim and the water
		// trigger.
		if(!isswim)
		{
			if(!isonice)
			{
				if(transform.FindChild("Pet") == null)
				{
					isonice = isoriginice;
				}
			}


		
			for(int i=0;i<CPlayerData.Instance.buff.Count;i++)
			{
				if(CPlayerData.Instance.buff[i].currenttime >0 && CPlayerData.Instance.buff[i].buff.Equals("IceBreak"))
				{
					isonice = false;
				}
			}
		}
		// During the clear sequence (state 1000 and up), the character, option and info UI are
		// disabled every frame.
		if(playerstate >=1000)
		{
			uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Cha_Icon").GetComponent<Button>().enabled = false;
			uiCamera.transform.FindChild("PopUpUI/Info").gameObject.SetActive(false);
			uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Option/Button").GetComponent<Button>().enabled = false;

			uiCamera.transform.FindChild("PopUpUI/OptionPopup/Option/Button_Close/Button").GetComponent<CCloseAnimation>().close();

		}


		if(_shadow != null)
		{
			// Shadow: casts straight down from one unit above the player and keeps the nearest hit
			// that is neither an Enemy nor a trigger. The shadow is placed lastdistance - 1 below
			// the player, so a floor 1.5 from the ray origin puts it 0.5 below; with no hit, it
			// drops 99999 units.
			shadowray.origin = transform.position + Vector3.up * 1f;
			shadowray.direction = Vector3.down;
			
			float lastdistance = 100000;
			RaycastHit[] shadowlistray = Physics.RaycastAll(shadowray);
			for(int i=0;i<shadowlistray.Length;i++)
			{
				if(shadowlistray[i].transform.tag.Equals("Enemy"))
				{
					continue;
				}
				
				if(shadowlistray[i].collider.isTrigger)
				{
					continue;
				}
				
				if(shadowlistray[i].distance < lastdistance)
				{
					lastdistance = shadowlistray[i].distance;
				}
			}
			_shadow.transform.position = transform.position + Vector3.down*(lastdistance-1);
		}
		// Gathers the L sprites and hides them until the invulnerability blink shows them.
		if(srs.Count < 9)
		{
			SpriteRenderer[] srr = GetComponentsInChildren<SpriteRenderer>();
			for(int i=0;i<srr.Length;i++)
			{
				if(srr[i].name.Equals("L"))
				{
					srr[i].gameObject.SetActive(false);
					if(!srs.Contains(srr[i]))
					{
						srs.Add(srr[i]);
					}
				}
			}
		}
		// State 1001 drives the walk-off velocity chosen at the Clear_DStart trigger.
		if(playerstate == 1001)
		{
			GetComponent<Rigidbody>().velocity = dir;
		}else if(playerstate == 1010)
		{

			// State 1010 counts down the 5000 ms victory pose, then moves to 1011 and asks
			// CNextScene to advance once. starttime is reset here because the paused branch below
			// returns before the reset at the end of Update.
			if(currenttime >0)
			{

				currenttime= currenttime - (System.DateTime.Now.Ticks/10000 - starttime);


			}
			else{
				playerstate = 1011;
				next.next();
			}
			starttime = System.DateTime.Now.Ticks/10000;
			

		}
		// While paused, nothing after this block runs. Motion stops for states up to 6, and zero
		// hit points start the death animation with physics off (state 301). State 301 swaps to
		// the tombstone when the death clip ends. State 900 waits for the camera FadeOut, then
		// fades in and returns to idle. State 1000 waits for landing, then walks off in state
		// 1001.
		if(CPlayerData.Instance.ispause == true)
		{
			transform.FindChild("FootStep").gameObject.SetActive(false);
			if(playerstate <=6)
			{
				GetComponent<Rigidbody>().velocity = Vector3.zero;
			}
			if(playerstate <300)
			{
				if(CPlayerData.Instance.playerHitPoint <= 0)
				{
					GetComponent<Rigidbody>().velocity = Vector3.zero;
					_animation.Play("Dead");
					_animationstate = _animation["Dead"];
					playerstate = 301;
					if(isswim == true)
					{
						_animation.Play("Swim_Dead");					
						_animationstate = _animation["Swim_Dead"];
					}
					GetComponent<Rigidbody>().isKinematic = true;
					GetComponent<CapsuleCollider>().enabled = false;

				}
			}else if(playerstate == 301)
			{
				if(_animationstate.enabled == false)
				{
					_animation.Play("Tombstone");
					_animationstate = _animation["Tombstone"];
					if(isswim == true)
					{
						_animation.Play("Swim_Tombstone");
						_animationstate = _animation["Swim_Tombstone"];
					}
				}
			}
			else if(playerstate==900)
			{
				Animation anim = Camera.main.GetComponent<Animation>();
				if(anim["FadeOut"].enabled == false)
				{
					CPlayerData.Instance.ispause = false;
					Camera.main.GetComponent<Animation>().Play("FadeIn");
					if(isswim == true)
					{
						if(!_animationstate.clip.name.Equals("Swim"))
						{
							_animation.CrossFade("Swim");
							_animationstate = _animation["Swim"];
						}
					}else{
						if(!_animationstate.clip.name.Equals("Idle"))
						{
							_animation.CrossFade("Idle");
							_animationstate = _animation["Idle"];
						}
					}
					// On ice the sliding velocity is kept; elsewhere horizontal motion stops.
					Vector3 v = GetComponent<Rigidbody>().velocity;
					v.x = 0;
					if(!isonice)
					{
						GetComponent<Rigidbody>().velocity = v;
					}
					playerstate = 0;
			
					onact = "ID";
				
					prevdir = "ID";
					transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
					transform.FindChild("FootStep").gameObject.SetActive(false);

				}
			}else if(playerstate == 1000)
			{
				if(isjumping == false)
				{
					playerstate = 1001;
					_animation.Play("Run");
					_animationstate = _animation["Run"];
				}
			}
			return;
			}
		// Reacquires the body animation if the reference was lost, starting it on idle.
		if(_animation == null)
		{
			_animation = transform.FindChild("Body").GetComponent<Animation>();
			_animation.Play("Idle");
			_animationstate = _animation["Idle"];
			if(transform.FindChild("Pet") !=null)
			{
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
				
			}
			}
		// States 900 and up force the pause, so the paused branch takes over from the next frame.
		if(playerstate>=900)
		{
			CPlayerData.Instance.ispause =true;
			}
		// An Animation component disabled from outside is treated as a reset: it is re-enabled and
		// the player goes back to idle or swim in state 0.
		if(_animation.enabled == false)
		{

			_animation.enabled=true;
			if(isswim == true)
			{
				_animation.Play("Swim");
				_animationstate = _animation["Swim"];
			}else{

			_animation.Play("Idle");
			_animationstate = _animation["Idle"];

					if(transform.FindChild("Pet") !=null)
					{
						transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");

					}
			}
			playerstate = 0;
			playercolor.r = 1f;
			playercolor.g = 1f;
			playercolor.b = 1f;
		}
		// setInit runs on the first unpaused frame. It finds UICamera, which the UI code below and
		// the hit handlers need.
		if(isInit == false)
		{
			setInit();
		}
		// Subtracts the milliseconds since the previous frame; at 16 ms per frame, 800 reaches
		// zero after 50 frames.
		if(lostcontrolltime > 0)
		{
			lostcontrolltime= lostcontrolltime - (System.DateTime.Now.Ticks/10000 - starttime);

		}
		if(unbeatabletime2 > 0f)
		{
			unbeatabletime2-=Time.deltaTime;
		}
		
		// While invulnerable, the L sprites toggle their visibility every 100 ms. Afterwards,
		// destroyed entries are dropped and the rest stay hidden.
		if(unbeatabletime > 0)
		{
			unbeatabletime -= Time.deltaTime;
			if(changetime >0)
			{
				changetime= changetime - (System.DateTime.Now.Ticks/10000 - starttime);

			}
			else{
				changetime = 100;
				for(int i = 0;i< srs.Count;i++)
				{
					srs[i].transform.gameObject.SetActive(!srs[i].transform.gameObject.activeInHierarchy);
				}
			}

			}else{
			for(int i=0;i<srs.Count;i++)
			{

				if(srs[i]== null)
				{
					srs.Remove(srs[i]);
				}
				else{
					
					srs[i].transform.gameObject.SetActive(false);
				}
			}
			}
		
		// _current delays gravity in milliseconds. Once it runs out, useGravity is set back to
		// true on every frame.
		if(_current <=0)
		{
			GetComponent<Rigidbody>().useGravity = true;
		}else{
			_current = _current - (System.DateTime.Now.Ticks/10000 - starttime);

		}



		// Breath drains one second per second, or breathpower seconds per second with a LongBreath
		// buff, where the last matching buff wins. With breathtimer 10 and a value of 0.5, the bar
		// lasts 20 s. At zero the player drowns: hit points go to 0, and the paused branch then
		// handles death.
		if(isswim == true)
		{
			if(breathtime>0)
			{

				bool canbreath = false;
				float breathpower = 1;
				for(int i=0;i<CPlayerData.Instance.buff.Count;i++)
				{
					
					if(CPlayerData.Instance.buff[i].buff.Equals("LongBreath"))
					{
						canbreath = true;
						breathpower = CPlayerData.Instance.buff[i].value;
					}
				}

				if(!canbreath)
				{
				breathtime-=Time.deltaTime;
				}else{
					
					breathtime-=Time.deltaTime*breathpower;
				}
				breath.GetComponent<Image>().fillAmount = breathtime/breathtimer;
			}else{

				breath.GetComponent<Image>().fillAmount = 0f;
				CPlayerData.Instance.ispause = true;
				_animation.Play("Swim_Dead");
				_animationstate = _animation["Swim_Dead"];
				GetComponent<Rigidbody>().isKinematic = true;
				GetComponent<CapsuleCollider>().enabled = false;
				CPlayerData.Instance.playerHitPoint = 0;
				breatheffect.gameObject.SetActive(false);
				uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
			}
		}

		// Idle on the ground, horizontal speed loses 10% per frame, for example 5, 4.5, 4.05.
		if(isonice == false && playerstate == 0)
		{
			Vector3 v = GetComponent<Rigidbody>().velocity;
			v.x*=0.9f;
			GetComponent<Rigidbody>().velocity =v;
		}
		// Attack states keep only 30% of horizontal speed each frame, so move input during an
		// attack barely shifts the player.
		if(playerstate >= 4 && playerstate <=6)
		{
			Vector2 v = GetComponent<Rigidbody>().velocity;
			v.x*=0.3f;
			GetComponent<Rigidbody>().velocity =v;
			// Melee: the hitbox stays off for the first 5% of the clip and then turns on, and the
			// swing sound starts once that point has passed.
			if(playerstate == 4)
			{
			if(_animationstate.normalizedTime <0.05f)
				{
					weaponecollision.gameObject.SetActive(false);
				}else{
					weaponecollision.gameObject.SetActive(true);
				}

					if(_animationstate.normalizedTime >0.05f && !attackaudio.isPlaying)
					{
						attackaudio.Play();
					}
				
				}
			if(isskill == true)
			{
				// Skill2 fires at 52% of its clip. The sibling Iamge/WeaponArea gets atk times
				// skilldmg (40 times 1.5 gives 60), the own hitbox is cleared and hidden, and a
				// copy of the skill bullet spawns at Point, or at Point_L for a Lazer. Clearing
				// isskill makes it fire once.
				if(buff.Equals("Skill2"))
				{
					if(_animationstate.normalizedTime>0.52f)
						{
						if(weaponecollision.skillbullet != null)
						{
							weaponecollision.transform.parent.FindChild("Iamge/WeaponArea").GetComponent<CCheckWeapontoMob>().removecolls();
						weaponecollision.transform.parent.FindChild("Iamge/WeaponArea").GetComponent<CCheckWeapontoMob>().isskilluse = true;
						weaponecollision.transform.parent.FindChild("Iamge/WeaponArea").GetComponent<CCheckWeapontoMob>().atk = (int)(weaponecollision.atk  * useskill.skilldmg);
						weaponecollision.removecolls();
						weaponecollision.gameObject.SetActive(false);
						GameObject k = (GameObject)Instantiate(useskill.gameObject);
						k.transform.position =weaponecollision.transform.parent.FindChild("Point").position;

							if(k.GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Lazer)
							{
								
								k.transform.position =weaponecollision.transform.parent.FindChild("Point_L").position;
							}
							k.transform.eulerAngles = transform.eulerAngles;

							// Facing sets the bullet direction: moveright leaves y at 0, giving
							// +1, and moveleft sets 180, giving -1.
							if(transform.eulerAngles.y <=0)
							{
								k.GetComponent<CPlayerSkillBullet>().dir.x = 1;
							}else if(transform.eulerAngles.y >=90)
							{
								k.GetComponent<CPlayerSkillBullet>().dir.x = -1;
							}
						k.GetComponent<CPlayerSkillBullet>().power =weaponecollision.power;
						k.GetComponent<CPlayerSkillBullet>().weaponedmg = weaponecollision.atk;
						k.SetActive(true);
						}
						isskill = false;
						attackaudio.Play();
					}
}else
				{
				// Other skills fire at 80% of the clip. The Skill child animates and the weapon's
				// skill effect spawns at the weapon. Then either the effect's hitbox takes the
				// scaled attack (for Heal bullets) or a skill bullet spawns as in the Skill2 path;
				// only skillbullet[0] decides which.
				if(_animationstate.normalizedTime>0.8f)
						{
						transform.FindChild("Skill").gameObject.SetActive(true);
						transform.FindChild("Skill").GetComponent<Animation>().Play();
						GameObject g = (GameObject)Instantiate(weaponecollision.skilleffect);
						g.transform.position = weapon.position;
						g.transform.parent = transform;
						g.transform.localEulerAngles = Vector3.zero;
						if(weaponecollision.skillbullet != null)
						{
							if(weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Heal)
							{
								g.transform.FindChild("spark 08s/effect").GetComponent<CCheckWeapontoMob>().atk =(int)( weaponecollision.atk * useskill.skilldmg);
								weaponecollision.removecolls();
								weaponecollision.gameObject.SetActive(false);
							}else
							{
								GameObject k = (GameObject)Instantiate(useskill.gameObject);
								k.transform.position =weaponecollision.transform.parent.FindChild("Point").position;
								if(k.GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Lazer)
								{
									
									k.transform.position =weaponecollision.transform.parent.FindChild("Point_L").position;
								}
								k.transform.eulerAngles = transform.eulerAngles;

								if(transform.eulerAngles.y <=0)
								{
									k.GetComponent<CPlayerSkillBullet>().dir.x = 1;
								}else if(transform.eulerAngles.y >=90)
								{
									k.GetComponent<CPlayerSkillBullet>().dir.x = -1;
								}
								k.GetComponent<CPlayerSkillBullet>().power =weaponecollision.power;
								k.GetComponent<CPlayerSkillBullet>().weaponedmg = weaponecollision.atk;
								k.SetActive(true);
							}
						}
						isskill = false;
						attackaudio.Play();
					}
				}
			}
			// When the attack clip has finished, hitboxes and effects are cleared and the player
			// returns to idle, or to swim in water, in state 0.
			if(_animationstate.enabled == false)
			{
				weaponecollision.removecolls();
				weapon.gameObject.SetActive(false);
				if(weaponecollision.transform.parent.FindChild("Effect")!= null)
				{
					weaponecollision.transform.parent.FindChild("Effect").gameObject.SetActive(false);
				}
				_animation.Play("Idle");
				_animationstate = _animation["Idle"];
				onact = "ID";
				
				if(isswim == true)
				{
					_animation.Play("Swim");
					_animationstate = _animation["Swim"];
				}
				playerstate = 0;
				
			}
			
		}
		// Self-buff skill: the player stands still until UserSkill2 ends. Then the buff timer and
		// text are shown, the buff's Effect child runs for useskill.range, a UserBuff is recorded
		// for FixedUpdate to expire, and the named effect is applied.
		if(playerstate==20)
		{
			Vector3 v3 = GetComponent<Rigidbody>().velocity;
			v3.x = 0;
			GetComponent<Rigidbody>().velocity = v3;
			if(_animationstate.enabled == false)
			{
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff/Shadow").GetComponent<CUITimerFillAmount>().settime(useskill.range,useskill._skillIcon);
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(true);
				uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/SkillToggle/Text").GetComponent<Text>().text = 
					CTransLateSystemManager.Instance.getTransLation(useskill.skilltext).Replace("[time]",""+useskill.range).Replace("[value]",""+useskill.power);
				uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/SkillToggle").GetComponent<Animation>().Play();
						transform.FindChild("Effect/"+buff).gameObject.SetActive(true);
				transform.FindChild("Effect/"+buff).GetComponent<CTimerEmit>().timer = useskill.range;
				CPlayerData.Instance.buff.Add(new UserBuff(buff,useskill.range,useskill.power));
				if(buff.Equals("Shiled"))
				{
					// The shield equals max hit points times power, so 200 times 0.3 gives 60;
					// fshield keeps the full value for the bar ratio.
					fshield = shiled = (int)(CPlayerData.Instance.playerMaxHitPoint * useskill.power);
					uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 1f;
				}else if(buff.Equals("Defence"))
				{
					armor = (int)weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().power;
				}else if(buff.Equals("AddAtk"))
				{
					weaponecollision.addatk = (int)(weaponecollision.atk * useskill.power);
				}else if(buff.Equals("AtkUp"))
				{
					// prevatk saves the base value so expiry can undo the buff; an attack of 50
					// with power 0.2 becomes 60.
					prevatk = weaponecollision.atk ;
					weaponecollision.atk += (int)(weaponecollision.atk * useskill.power);
				}else if(buff.Equals("AntiRegiest"))
				{
					weaponecollision.regiest = (int)useskill.power;
				}else if(buff.Equals("Unbeatable"))
				{
					unbeatabletime = useskill.range;
				}else if(buff.Equals("IceBreak"))
				{
 					isonice = false;
				}
				_animation.Play("Idle");
				_animationstate = _animation["Idle"];
				if(isswim == true)
				{
					_animation.Play("Swim");
					_animationstate = _animation["Swim"];
				}
				playerstate = 0;
			}
		}
		// Reset so that next frame each millisecond timer subtracts only one frame's time.
		starttime = System.DateTime.Now.Ticks/10000;
	}
	/// <summary>
	/// Called each frame the left input is held, and blocked by stun or lost control. From idle it
	/// enters state 1, starts the run or swim clip, turns on footsteps only when grounded and sets
	/// the pet running; in state 1 it keeps those clips. Facing and velocity are set in every other
	/// state too.
	/// </summary>
	public virtual void moveleft()
	{
		if(CPlayerData.Instance.issturn == true)
		{
			return;
		}
		if(lostcontrolltime >0)
		{
			return;
		}
		if(playerstate ==0)
		{
			
			playerstate = 1;
			if(isjumping == false)
			{
				transform.FindChild("FootStep").gameObject.SetActive(true);
			}
			if(isswim == true)
			{
				_animation.CrossFade("Swim");
				_animationstate = _animation["Swim"];
			}else{
				_animation.CrossFade("Run");
				_animationstate = _animation["Run"];
			}
			if(transform.FindChild("Pet") !=null)
			{
			transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");

			}
			onact = "ML";
			prevdir = "ML";
		}
		if(playerstate ==1)
		{
			if(isswim == true)
			{
				if(!_animationstate.clip.name.Equals("Swim"))
				{
					_animation.CrossFade("Swim");
					_animationstate = _animation["Swim"];
				}
			}else{
			if(!_animationstate.clip.name.Equals("Run"))
			{
		
			_animation.CrossFade("Run");
			_animationstate= _animation["Run"];
			}
			}
				if(transform.FindChild("Pet") !=null)
				{
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");

				}
			onact = "ML";
			prevdir = "ML";
		}
		// Facing left means y = 180; the breath bar is rescaled to match the turn.
		transform.eulerAngles = Vector3.up*180;
		breath.transform.localScale = new Vector3(1.763097f,0.1552903f,0.7752128f);
		// Going through Vector2 keeps x and y and sets z to zero.
		Vector2 currentvector = GetComponent<Rigidbody>().velocity;
		// On the ground, x is set at once to -(playerSpeed + petspeed) * 5, which is -5 at speed
		// 1. On ice, each call adds a tenth of that, and below -4 it is held at the full value, so
		// -4.0 goes to -4.5 and then -5.
		if(isonice)
		{
				if(currentvector.x <-4f)
				{
					currentvector.x =-(playerSpeed + petspeed)*5f;
				
				}else{

					currentvector.x +=-(playerSpeed + petspeed)*0.5f;
			}
		}else
		{
			currentvector.x =-(playerSpeed + petspeed)*5f;
		}
		// Caught players are held still, including vertically.
		if(isnonecontroll)
		{
			currentvector = Vector3.zero;
		}
		GetComponent<Rigidbody>().velocity =currentvector;
		
	}
	
	/// <summary>
	/// Mirror of moveleft for the right side, facing y = 0.
	/// </summary>
	public virtual void moveright()
	{
		if(CPlayerData.Instance.issturn == true)
		{
			return;
		}
		if(lostcontrolltime >0)
		{
			return;
		}
		if(playerstate ==0)
		{
			playerstate = 1;
		if(isjumping == false)
		{
		transform.FindChild("FootStep").gameObject.SetActive(true);
			}
		if(isswim == true)
		{
			_animation.CrossFade("Swim");
			_animationstate = _animation["Swim"];
		}else{
			_animation.CrossFade("Run");
			_animationstate = _animation["Run"];
		}
		if(transform.FindChild("Pet") !=null)
		{
		transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");

		}
			onact = "MR";
			prevdir = "MR";
		}
		if(playerstate ==1)
		{
				if(isswim == true)
			{
				if(!_animationstate.clip.name.Equals("Swim"))
				{
					_animation.CrossFade("Swim");
					_animationstate = _animation["Swim"];
				}
			}else{
		if(!_animationstate.clip.name.Equals("Run"))
		{
			_animation.CrossFade("Run");
			_animationstate= _animation["Run"];
		}
			}
		if(transform.FindChild("Pet") !=null)
		{
		transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");

		}
			onact = "MR";
			prevdir = "MR";
		}
		transform.eulerAngles = Vector3.zero;
		breath.transform.localScale = new Vector3(-1.763097f,0.1552903f,0.7752128f)  ;
		Vector2 currentvector = GetComponent<Rigidbody>().velocity;
		// The ice cap test here is above 5, so at speed 1 the steps run 4.5, 5.0, 5.5 and then 5.
		if(isonice)
		{
			if(currentvector.x >5f)
			{
				currentvector.x = (playerSpeed + petspeed)*5f;
			}else{
				currentvector.x +=(playerSpeed + petspeed)*0.5f;
			}
		}else
		{
			currentvector.x = (playerSpeed + petspeed)*5f;
		}
		if(isnonecontroll)
		{
			currentvector = Vector3.zero;
		}
		GetComponent<Rigidbody>().velocity = currentvector;
	
	}



	/// <summary>
	/// Brings the player back after death: body shown, idle or swim clip, breath refilled in water,
	/// physics and collider on, game unpaused, 5 s of invulnerability and the game-over popup
	/// hidden. Hit points are not changed here; playerPrevHitPoint is set to the maximum before the
	/// HUD refresh.
	/// </summary>
	public void revive()
	{
		transform.FindChild("Body/Body").gameObject.SetActive(true);
		_animation.Play("Idle");
		_animationstate = _animation["Idle"];
		if(isswim == true)
		{
			_animation.Play("Swim");
			_animationstate = _animation["Swim"];
			breathtime = breathtimer;
			breath.transform.parent.gameObject.SetActive(true);
			breatheffect.emit = true;
		}
			playerstate = 0;
			GetComponent<Rigidbody>().isKinematic = false;
			GetComponent<CapsuleCollider>().enabled = true;
			CPlayerData.Instance.ispause = false;
			CPlayerData.Instance.playerPrevHitPoint = CPlayerData.Instance.playerMaxHitPoint;
			uiCamera.transform.FindChild("PopUpUI/Gameover").gameObject.SetActive(false);
			unbeatabletime = 5f;
			uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
	}
	public void setPrevDir(String s)
	{
		prevdir = s; 
	}
	/// <summary>
	/// Returns to idle from any state; the Switch trigger uses it, unlike setIdle, which only
	/// leaves state 1.
	/// </summary>
	public void idleset()
	{
		if(isswim == true)
		{
			if(!_animationstate.clip.name.Equals("Swim"))
			{
				_animation.CrossFade("Swim");
				_animationstate = _animation["Swim"];
			}
		}else{
			if(!_animationstate.clip.name.Equals("Idle"))
			{
				_animation.CrossFade("Idle");
				_animationstate = _animation["Idle"];
			}
		}
		Vector3 v = GetComponent<Rigidbody>().velocity;
		v.x = 0;
		if(!isonice)
		{
			GetComponent<Rigidbody>().velocity = v;
		}
		playerstate = 0;
		
		onact = "ID";
	
		prevdir = "ID";
		transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
		transform.FindChild("FootStep").gameObject.SetActive(false);
	}
	/// <summary>
	/// Ends movement when the input is released. It acts only in state 1 and not while control is
	/// lost; on ice, the slide velocity is kept.
	/// </summary>
	public virtual void setIdle()
	{
		if(lostcontrolltime >0)
		{
			return;
		}
		if(playerstate == 1)
		{
			if(isswim)
			{
		
				if(!_animationstate.clip.name.Equals("Swim"))
				{
					_animation.CrossFade("Swim");
					_animationstate = _animation["Swim"];
				}
			}
			else{
				if(!_animationstate.clip.name.Equals("Idle"))
				{
					
					_animation.CrossFade("Idle");
					_animationstate = _animation["Idle"];
				}
			}
			if(transform.FindChild("Pet") !=null)
			{
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");

			}
			Vector3 v = GetComponent<Rigidbody>().velocity;
			v.x = 0;
			if(!isonice)
			{
				GetComponent<Rigidbody>().velocity = v;
			}
		playerstate = 0;
		
		onact = "ID";

			prevdir = "ID";
		transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
		transform.FindChild("FootStep").gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// While paused and before the clear sequence, global gravity and velocity are zeroed. States
	/// 1000 and up keep falling and moving during their pause.
	/// </summary>
	void FixedUpdate()
	{
		if(CPlayerData.Instance.ispause == true)
		{
			if(playerstate<1000)
			{
				Physics.gravity = Vector3.zero;
				GetComponent<Rigidbody>().velocity =Vector3.zero;
			}
			return;
		}
		// Global gravity is set back to -48 whenever it is not positive.
		if(Physics.gravity.y <=0)
			Physics.gravity = new Vector3(0,-48,0);

		// Buff timers count down fixedDeltaTime in milliseconds, 20 per step at 0.02. An expired
		// buff has its effect undone by name, its Effect child hidden and its entry removed.
		for(int i=0;i<CPlayerData.Instance.buff.Count;i++)
		{

			if(CPlayerData.Instance.buff[i].currenttime>0)
			{
			CPlayerData.Instance.buff[i].currenttime = CPlayerData.Instance.buff[i].currenttime - (long)(Time.fixedDeltaTime * 1000);
			}else{
				if(CPlayerData.Instance.buff[i].buff.Equals("Shiled"))
				{
					shiled = 0;
					uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0f;
				}else if(CPlayerData.Instance.buff[i].buff.Equals("Defence"))
				{
					armor = 0;
				}else if(CPlayerData.Instance.buff[i].buff.Equals("AddAtk"))
				{
					weaponecollision.addatk = 0;
				}else if(CPlayerData.Instance.buff[i].buff.Equals("AtkUp"))
				{
					weaponecollision.atk = prevatk;
				}else if(CPlayerData.Instance.buff[i].buff.Equals("AntiRegiest"))
				{
					weaponecollision.regiest = 0;
				}else if(CPlayerData.Instance.buff[i].buff.Equals("IceBreak"))
				{
					isonice = isoriginice;
				}
				transform.FindChild("Effect/"+CPlayerData.Instance.buff[i].buff).gameObject.SetActive(false);
				CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);

			}
		

		}
	}
	
	/// <summary>
	/// Binds the HUD references. The skill buttons are hidden first; then, on levels above 0, one
	/// button is shown per weapon skill bullet (up to two) and the pet hit point bar is filled. It
	/// must run before any code that uses uiCamera.
	/// </summary>
	void setInit()
	{
		uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		uiCamera.transform.FindChild("HUD").FindChild("Joystick").gameObject.SetActive(true);
		Joystick_Base = GameObject.Find("UICamera").transform.FindChild("HUD").FindChild("Joystick").FindChild("Base");
		Joystick_Stick = GameObject.Find("UICamera").transform.FindChild("HUD").FindChild("Joystick").FindChild("Base").FindChild("Addtive");
		uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(false);
			uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(false);
			if(Application.loadedLevel >0)
			{
		if(weaponecollision.skillbullet.Length >0)
		{
			uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight>().setSkill2(this);
		uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(true);
	}
	if(weaponecollision.skillbullet.Length >1)
	{
		uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").GetComponent<CButtonGetEventRight>().setSkill2(this);
		uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(true);
	}
		if(transform.FindChild("Pet") !=null)
		{
			uiCamera.GetComponent<CUIController>().setPetHitPoint();
		}
	}
		_animation = transform.FindChild("Body").GetComponent<Animation>();
		_animationstate = _animation["Idle"];
		isInit = true;
	}
	
	/// <summary>
	/// Lets other scripts set the grounded flag; footsteps stop in either case.
	/// </summary>
	public virtual void setJump(bool b)
	{
		isjumping = b;
		transform.FindChild("FootStep").gameObject.SetActive(false);
	}
	/// <summary>
	/// Works only from the ground and in states up to 10. Vertical speed is zeroed first so each
	/// jump starts the same way, and the sound plays only when drag is at most 1, which rules out
	/// water drag of 20. The upward force is 500 times (jump power plus pet bonus), so 1.0 and 0.02
	/// give 510.
	/// </summary>
	public virtual void Jump()
	{
	
		if(CPlayerData.Instance.issturn == true)
		{
			return;
		}
		if(playerstate >10)
		{
			return;
		}
			if(isjumping == false)
			{
				Vector3 v = GetComponent<Rigidbody>().velocity;
				v.y = 0;
				GetComponent<Rigidbody>().velocity = v;
				if(GetComponent<Rigidbody>().drag <=1f)
				{
					jumpaudio.Play();
				}
				GetComponent<Rigidbody>().AddForce(new Vector3(0,500 * (playerjmp + petjump),0));
			
				isjumping = true;
				transform.FindChild("FootStep").gameObject.SetActive(false);
			}
	}
	/// <summary>
	/// A quake affects only a grounded player, who gets a debuff through CPlayerData.
	/// </summary>
	public void checkEarthquke()
	{
		if(isjumping == false)
		{
			CPlayerData.Instance.addDeBuff(new DeBuff(1,2f));
		}
	}
	
	/// <summary>
	/// Starts a swing from states up to 3 unless the attack clip is already current. State 4 then
	/// hands the hitbox and sound timing to Update.
	/// </summary>
	public virtual void MeleeAttack()
	{
		if(CPlayerData.Instance.issturn == true)
		{
			return;
		}
		if(playerstate >10)
		{
			return;
		}
		if(playerstate<=3)
		{
		if(isswim)
		{
			if(!_animationstate.clip.name.Equals("Swim_Attack"))
			{
				weapon.gameObject.SetActive(true);
				playerstate = 4;
				_animation.Play("Swim_Attack");
				_animationstate = _animation["Swim_Attack"];
			}
		}else{
			// A null animation state also starts the swing, then returns.
			if(_animationstate == null)
			{
				weapon.gameObject.SetActive(true);
				playerstate = 4;
				_animation.Play("Attack");
				_animationstate = _animation["Attack"];
				if(CRealTimeManager.Instance != null)
				{
					// onact is marked only when a real-time manager exists.
					onact = "AK";
				}
				return;

			}else if(!_animationstate.clip.name.Equals("Attack"))
			{
				weapon.gameObject.SetActive(true);
				playerstate = 4;
				_animation.Play("Attack");
				_animationstate = _animation["Attack"];
				if(CRealTimeManager.Instance != null)
				{
					onact = "AK";
				}
			}
		}
		}
	}
	
	/// <summary>
	/// Allowed up to state 4, so a skill can cancel a melee swing. It returns true whenever it is
	/// not blocked, even when the skill clip is already playing and nothing restarts, and isskill
	/// is set in both cases. i indexes both callSkillAnimation and skillbullet.
	/// </summary>
	public virtual bool SkillAttack(string s, int i)
	{
		if(playerstate >4)
			return false;
		isskill =true;
		if(!_animationstate.clip.name.Equals(weaponecollision.callSkillAnimation[i]))
		{
			weapon.gameObject.SetActive(true);
			playerstate = 6;
			
			buff = s;
			useskill = weaponecollision.skillbullet[i].GetComponent<CPlayerSkillBullet>();
			_animation.Play(weaponecollision.callSkillAnimation[i]);
			_animationstate = _animation[weaponecollision.callSkillAnimation[i]];
			// Skill2 shows the weapon's parent chain and plays its animation; Skill plays the
			// Effect sibling. A pet fires its own skill as well.
			if(weaponecollision.callSkillAnimation[i].Equals("Skill2"))
			{
				weaponecollision.gameObject.SetActive(true);
				weapon.parent.parent.gameObject.SetActive(true);
			weapon.parent.gameObject.SetActive(true);
			weapon.parent.GetComponent<Animation>().Play();
		}else if(weaponecollision.callSkillAnimation[i].Equals("Skill"))
		{
			weaponecollision.transform.parent.FindChild("Effect").gameObject.SetActive(true);
			weaponecollision.transform.parent.FindChild("Effect").GetComponent<Animation>().Play();
		}
			if(transform.FindChild("Pet") !=null)
			{
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().skillbullet();
			}
		}
		return true;
	}
	
	/// <summary>
	/// Allowed up to state 5. State 20 makes Update apply buff s once the UserSkill2 clip ends.
	/// </summary>
	public virtual bool UserSkill(string s,int i)
	{
		if(playerstate >5)
			return false;
		if(!_animationstate.clip.name.Equals("UserSkill2"))
		{
				playerstate =20;
				useskill = weaponecollision.skillbullet[i].GetComponent<CPlayerSkillBullet>();
				_animation.Play("UserSkill2");
				_animationstate = _animation["UserSkill2"];
				buff = s;
		}
		return true;
	
	}
	/// <summary>
	/// Empties the blink list so Update gathers the L sprites again.
	/// </summary>
	public virtual void clearsrs()
	{
		srs.Clear();
	}
	void OnCollisionEnter(Collision coll)
	{
	}
	/// <summary>
	/// While touching anything, a Push lockout at or under 600 ms is lifted. Landing is confirmed
	/// when a ray from the Jump child hits a non-trigger collider within 0.1.
	/// </summary>
	void OnCollisionStay(Collision coll)
	{
		if(lostcontrolltime >0 && lostcontrolltime <=600)
		{
		lostcontrolltime = 0;
		}
			if(isjumping == true)
			{
				jumpray.direction = Vector3.down;
				jumpray.origin = RayBottom.position ;
				RaycastHit[] listray  = Physics.RaycastAll(jumpray);
				for(int i=0;i<listray.Length;i++)
				{
						if(listray[i].collider.isTrigger)
						{
							
							continue;
						}
						if(listray[i].distance <=0.1f)
						{
							
							isjumping = false;
						}
				}
			}
	}
	/// <summary>
	/// On scene 0 only, the mailbox opens the mission popup and stops the player, and the Viking
	/// opens the dragon popup.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		if(Application.loadedLevel == 0)
		{
		if(collider.name.Equals("MailBoxTrigger"))
		{
			uiCamera.transform.FindChild("MissionPopup").gameObject.SetActive(true);
				GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		}

		if(collider.name.Equals("Viking") && Application.loadedLevel == 0)
		{
			uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
			uiCamera.transform.FindChild("PopUpUI/Dragon").gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// Leaving water sets drag back to 0. Leaving a CDontFollow object trigger returns the follow
	/// camera to state 0.
	/// </summary>
	void OnTriggerExit(Collider collider)
	{
		if(collider.tag.Equals("WaterZone"))
		{
		
			GetComponent<Rigidbody>().drag = 0f;
			
		}
		if(collider.tag.Equals("ObjectTrigger"))
		{
			if(collider.GetComponent<CDontFollow>() != null)
				Camera.main.GetComponent<CFollowCamera>().state = 0;
		}
	}
	/// <summary>
	/// Runs every physics step inside a trigger. While paused, only Clear_DEnd is handled: victory
	/// pose, state 1010 and a 5000 ms countdown. The trigger is disabled so this happens once.
	/// </summary>
	void OnTriggerStay(Collider collider)
	{
		if(CPlayerData.Instance.ispause == true)
		{
				if(collider.name.Equals("Clear_DEnd"))
				{
						playerstate = 1010;
						_animation.CrossFade("Victory");
						_animationstate = _animation["Victory"];
						GetComponent<Rigidbody>().velocity = Vector3.zero;
						currenttime = 5000;
						collider.gameObject.SetActive(false);
					if(transform.FindChild("Pet") !=null)
					{
					transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
					}
				}
			return;
		}
		// Hitting a Switch in state 4 or above pauses the game and shows its lock object, then
		// idleset returns the player to idle.
		if(collider.name.Equals("Switch") && collider.GetComponent<CSimpleLock>() != null)
		{
			if(playerstate >=4)
			{
			CPlayerData.Instance.ispause = true;
			collider.GetComponent<CSimpleLock>().lockobject.SetActive(true);
				weapon.gameObject.SetActive(false);
				idleset();
			}
		}
		if(collider.name.Equals("MapOpenTrigger") && Application.loadedLevel == 0)
		{
			transform.position = new Vector3(52,1.3f,-1.22f);
			if(CPlayerData.Instance.nextlevelprogress == null)
			{
			uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
				uiCamera.transform.FindChild("PopUpUI/Map").gameObject.SetActive(true);
			}
		}
		// Water drag is 20 minus a pet's FastSwim power, and a FastSwim buff value then overrides
		// it, so a value of 8 gives 12. With a pet that lacks FastSwim, drag keeps its earlier
		// value.
		if(collider.tag.Equals("WaterZone") &&isswim)
		{
			if(transform.FindChild("Pet") !=null)
			{
				for(int i=0;i<transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length;i++)
				{
					if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("FastSwim"))
					{
						GetComponent<Rigidbody>().drag = 20f - transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skills[i].power;
					}
				}
			}else
			GetComponent<Rigidbody>().drag = 20f;
			for(int i=0;i<CPlayerData.Instance.buff.Count;i++)
			{
				
				if(CPlayerData.Instance.buff[i].buff.Equals("FastSwim"))
				{
					GetComponent<Rigidbody>().drag = 20f - CPlayerData.Instance.buff[i].value;
				}
			}
			isonice = false;
		}
		
		// Attacking a MoveDoor starts state 900: the camera fades out and the player teleports,
		// and the paused branch in Update fades back in.
		if(collider.name.Equals("MoveDoor") && playerstate == 4 && collider.GetComponent<CNextMoveTarget>() != null)
		{
			playerstate  = 900;
			CPlayerData.Instance.ispause = true;
			Camera.main.GetComponent<Animation>().Play("FadeOut");
			weaponecollision.gameObject.SetActive(false);

			transform.position = collider.GetComponent<CNextMoveTarget>().target.transform.position;
		}
		if(collider.name.Equals("PrincessColl"))
		{
			collider.transform.root.GetComponent<CPrincessInGame>().setstate();
			collider.gameObject.SetActive(false);
			
		}
			// Clear_DStart begins the walk-off. The lap time is frozen, motion stops, and dir is
			// set to walk right when the trigger's local x is at most 0 and left otherwise.
			// CNextScene is then told the level is cleared.
			if(collider.name.Equals("Clear_DStart"))
			{
				CPlayerData.Instance.ispause = true;
				playerstate = 1000;
				_animation.CrossFade("Idle");
				_animationstate = _animation["Idle"];
				CPlayerData.Instance.finishlaptime = CPlayerData.Instance.laptime;
				Vector3 v = GetComponent<Rigidbody>().velocity;
				v.x = 0;
				GetComponent<Rigidbody>().velocity = v;
				
				transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
				transform.FindChild("FootStep").gameObject.SetActive(false);
				if(collider.transform.localPosition.x<=0)
				{
					dir.x = (playerSpeed+petspeed)*5;
				}else{
					dir.x = (playerSpeed+petspeed)*-5;
				}

				uiCamera.transform.FindChild("FireWork").gameObject.SetActive(true);
				collider.transform.root.FindChild("ClearSound").gameObject.SetActive(true);
				collider.gameObject.SetActive(false);
				
				next = collider.transform.root.GetComponent<CNextScene>();
				next.setclear();
			}
			if(collider.tag.Equals("ObjectTrigger"))
			{
			if(collider.GetComponent<CDontFollow>() != null)
				Camera.main.GetComponent<CFollowCamera>().state = collider.GetComponent<CDontFollow>().x;
			// Shop and Hospital open only when hit by an attack, and they pause the game.
			if(playerstate == 4)
			{
				if(collider.name.Equals("Shop"))
				{
					uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
					uiCamera.transform.FindChild("PopUpUI").FindChild("Shop").gameObject.SetActive(true);
					uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Complete").gameObject.SetActive(false);
					collider.transform.parent.FindChild("Sound/Open").GetComponent<AudioSource>().Play();
					CPlayerData.Instance.ispause = true;
					playerstate = 0;
					_animation.CrossFade("Idle");
					_animationstate = _animation["Idle"];
				}else if(collider.name.Equals("Hospital"))
				{
					uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
					uiCamera.transform.FindChild("PopUpUI").FindChild("Hospital").gameObject.SetActive(true);
					uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Complete").gameObject.SetActive(false);
					CPlayerData.Instance.ispause = true;
					playerstate = 0;
					_animation.CrossFade("Idle");
					_animationstate = _animation["Idle"];
				}
		}
		}
	
		// Poison fog kills outright and hides the retry button.
		if(collider.tag.Equals("PoisionFog"))
		{
			CPlayerData.Instance.ispause = true;
			uiCamera.GetComponent<CUIController>().retrybutton.SetActive(false);
			CPlayerData.Instance.playerHitPoint=0;
			uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
		}else if(collider.tag.Equals("Trap"))
		{
			// Trap damage comes from an InterfaceTrap on the parent or the grandparent. During the
			// 1 s shield grace, the hit is ignored.
			if(unbeatabletime2 >0f)
			{
				return;
			}
		
			// The shield takes the hit first. The popup shows the absorbed amount, min(damage,
			// shield), and the shield drops by the full damage, so 30 against 25 shows 25 and
			// leaves -5. A broken shield removes the Shiled buff and empties its bar.
			if(shiled>0)
			{
				int dmg =0;
					if(collider.transform.parent.GetComponent<InterfaceTrap>() !=null)
					{
					dmg = collider.transform.parent.GetComponent<InterfaceTrap>().damage;
					}else if(collider.transform.parent.parent.GetComponent<InterfaceTrap>() !=null)
					{
					dmg = collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
					}
					GameObject g = Instantiate(shiledefonts);
					g.transform.position = transform.position + Vector3.up * 2f;
				// Digit popup: for a = 1, 10, and so on up to 10000, the child named a shows digit
				// (n / a) % 10, and leading zeros are skipped, so 123 lights 3, 2, 1.
				for(int a =1 ; a <100000;a*=10)
				{
					if(dmg>=shiled)
					{
						if(shiled /a >0)
						{
							int num = ((int)(shiled/a) % 10);
							g.transform.FindChild(a+"").FindChild(""+num).gameObject.SetActive(true);
						}
					}else
						if(dmg/a >0)
						{
							int num = ((int)(dmg/a) % 10);
							g.transform.FindChild(a+"").FindChild(""+num).gameObject.SetActive(true);
						
						}
				}
				unbeatabletime2 = 1;
				shiled-=dmg;
			uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled/(float)fshield;

				if(shiled<=0)
				{
					for(int i =0;i<CPlayerData.Instance.buff.Count;i++)
					{
						
						if(CPlayerData.Instance.buff[i].buff.Equals("Shiled"))
						{
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
							transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
							CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0f;
						}
					}
				}

				
			}
			// Any shield left over means the hit was fully absorbed.
			if(shiled >0)
				return;
			// With a pet, the pet takes the overflow (5 in the example above) or, with no shield,
			// the full trap damage.
			if(transform.FindChild("Pet") !=null)
			{
				int dmg =0;
				if(shiled <0)
				{
					dmg = Mathf.Abs(shiled);
					shiled = 0;
				}else{
					if(collider.transform.parent.GetComponent<InterfaceTrap>() !=null)
					{
					dmg = collider.transform.parent.GetComponent<InterfaceTrap>().damage;
					}else if(collider.transform.parent.parent.GetComponent<InterfaceTrap>() !=null)
					{
					dmg = collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
					}
				}
					
					transform.FindChild("Pet").GetComponent<CPetFollowplayer>().hit(dmg,damagefonts);
			}else{
			// With no pet and no invulnerability, the hit plays sound, vibration and a camera
			// shake, and starts 2 s of invulnerability and a hit effect. Shield overflow is
			// reduced by armor, while fresh trap damage is subtracted in full.
			if(unbeatabletime <= 0)
			{
				if(!hitudio.isPlaying)
				hitudio.Play();
				CPlayerData.Instance.vibe();
				Camera.main.GetComponent<Animation>().Play("damaged");
			unbeatabletime = 2f;
				changetime = 0;
			playercolor.r = 1;
			playercolor.g = 1;
			playercolor.b = 1;
			
			GameObject ef = (GameObject)Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject);
			ef.transform.parent = transform;
				ef.transform.parent = transform;
				ef.transform.localPosition = new Vector3(0,0,0);
			ef.SetActive(true);
			
			delta = 0;
				int readydmg = 0;
					if(shiled <0)
					{
						readydmg = Mathf.Max(0, -shiled - armor);
						CPlayerData.Instance.playerHitPoint-= readydmg;
						shiled = 0;
					}else{
				if(collider.transform.parent.GetComponent<InterfaceTrap>() !=null)
				{
				 readydmg = collider.transform.parent.GetComponent<InterfaceTrap>().damage;
				}else if(collider.transform.parent.parent.GetComponent<InterfaceTrap>()!=null)
				{
				 readydmg = collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
				}

					if(collider.transform.parent.GetComponent<InterfaceTrap>() !=null)
					{
					CPlayerData.Instance.playerHitPoint-=collider.transform.parent.GetComponent<InterfaceTrap>().damage;
					}else if(collider.transform.parent.parent.GetComponent<InterfaceTrap>()!=null)
					{
					CPlayerData.Instance.playerHitPoint-=collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
					}
					}
					GameObject g = Instantiate(damagefonts);
					g.transform.position = transform.position + Vector3.up * 1.6f;;
					for(int a =1 ; a <100000;a*=10)
					{
						if(readydmg/a >0)
						{
							int num = ((int)(readydmg/a) % 10);
							g.transform.FindChild(a+"").FindChild(""+num).gameObject.SetActive(true);
							
						}
					}

							uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
				
				}
			
			
		}
		}else if(collider.tag.Equals("Enemy"))
		{
				// Enemy contacts skip TedColl and enemies already at zero hit points, then follow
				// the trap flow using the enemy's atk.
				if(collider.name.Equals("TedColl"))
					return;

			if(collider.transform.parent.GetComponent<InterfaceNonePlayer>()!=null && collider.transform.parent.GetComponent<InterfaceNonePlayer>().getHitPoint() <=0)
				{
					return;
				}
			if(collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>()!=null && collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().getHitPoint() <=0)
			{
				return;
			}
			
			if(unbeatabletime2 >0f)
			{
				return;
			}
		
			if(shiled>0)
			{
				int dmg =0;
				if(collider.transform.parent.GetComponent<InterfaceNonePlayer>() !=null)
				{
					dmg = collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk;
				}else if(collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() !=null)
				{
					dmg = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk;
				}
				GameObject g = Instantiate(shiledefonts);
				g.transform.position = transform.position + Vector3.up * 2f;

				for(int a =1 ; a <100000;a*=10)
				{
					if(dmg>=shiled)
					{
						if(shiled /a >0)
						{
							int num = ((int)(shiled/a) % 10);
							g.transform.FindChild(a+"").FindChild(""+num).gameObject.SetActive(true);
						}
					}else
						if(dmg/a >0)
						{
							int num = ((int)(dmg/a) % 10);
							g.transform.FindChild(a+"").FindChild(""+num).gameObject.SetActive(true);
							
						}
				}
				unbeatabletime2 = 1;
				shiled-=dmg;
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled/(float)fshield;

				if(shiled<=0)
				{
					for(int i =0;i<CPlayerData.Instance.buff.Count;i++)
					{
						
						if(CPlayerData.Instance.buff[i].buff.Equals("Shiled"))
						{
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
							transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
							CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0f;
						}
					}
				}
				
				
			}
			if(shiled >0)
				return;
			if(transform.FindChild("Pet") !=null)
			{
				int dmg =0;
				if(shiled <0)
				{
					dmg = Mathf.Abs(shiled);
					shiled = 0;
				}else
				if(collider.transform.parent.GetComponent<InterfaceNonePlayer>() !=null)
				{
					// shiled is 0 at this point, so the pet takes the plain atk.
					dmg = collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk + shiled;
					if(dmg <0)
					{
						dmg = 0;
					}
				}else if(collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() !=null)
				{
					dmg = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk+ shiled;
					if(dmg <0)
					{
						dmg = 0;
					}
				}
					transform.FindChild("Pet").GetComponent<CPetFollowplayer>().hit(dmg,damagefonts);
			}else{
			if(unbeatabletime <= 0)
			{
				if(!hitudio.isPlaying)
				hitudio.Play();
				Camera.main.GetComponent<Animation>().Play("damaged");
				CPlayerData.Instance.vibe();
				unbeatabletime = 2f;
				changetime = 0;
				playercolor.r = 1;
				playercolor.g = 1;
				playercolor.b = 1;
				
				GameObject ef = (GameObject)Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject);
				ef.transform.parent = transform;
				ef.transform.parent = transform;
				ef.transform.localPosition = new Vector3(0,0,0);
				ef.SetActive(true);
				
				delta = 0;
				Vector3 v = GetComponent<Rigidbody>().velocity;
				v.x = 0;
				GetComponent<Rigidbody>().velocity = v;
				weapon.gameObject.SetActive(false);
					int readydmg = 0;
					if(shiled<0)
					{
						readydmg = Mathf.Max(0, -shiled - armor);
						CPlayerData.Instance.playerHitPoint-= readydmg;
						shiled = 0;
					}
					else if(collider.transform.parent.GetComponent<InterfaceNonePlayer>() !=null)
					{
				 // Damage is atk minus armor, floored at 0, so an atk of 30 against armor 8 costs
				 // 22.
				 readydmg = collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk -armor + shiled;
					if(readydmg <0)
					{
						readydmg = 0;
					}
					CPlayerData.Instance.playerHitPoint-=readydmg;
					}else if(collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>()!=null)
				{
				 readydmg = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk - armor + shiled ;
					if(readydmg <0)
					{
						readydmg = 0;
					}

					CPlayerData.Instance.playerHitPoint-=readydmg;
				}
				 GameObject g = Instantiate(damagefonts);
				g.transform.position = transform.position + Vector3.up * 1.6f;;
				for(int a =1 ; a <100000;a*=10)
				{
					if(readydmg/a >0)
					{
						int num = ((int)(readydmg/a) % 10);
						g.transform.FindChild(a+"").FindChild(""+num).gameObject.SetActive(true);
						
					}
				}

							uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
				
			}
		}
		}else if(collider.tag.Equals("Boss"))
		{
			// Boss contact skips shield, pet and armor. After the invulnerability check, it knocks
			// the player 250 times knockbackpower away from the collider on x and subtracts the
			// full atk.
			if(unbeatabletime <= 0)
			{
				if(!hitudio.isPlaying)
				hitudio.Play();
				unbeatabletime = 2f;
				changetime = 0;
				playercolor.r = 1;
				playercolor.g = 1;
				playercolor.b = 1;
				
				GameObject ef = (GameObject)Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject);
				ef.transform.parent = transform;
				ef.transform.parent = transform;
				ef.transform.localPosition = new Vector3(0,0,0);
				ef.SetActive(true);
				
				delta = 0;
				Vector3 v = GetComponent<Rigidbody>().velocity;
				v.x = 0;
				GetComponent<Rigidbody>().velocity = v;
				float powers = collider.transform.parent.GetComponent<InterfaceNonePlayer>().knockbackpower;
				if(transform.FindChild("bottom").position.x - collider.transform.position.x <0)
				{
					GetComponent<Rigidbody>().AddForce(new Vector2(-250 * powers,0));
				}else if(transform.FindChild("bottom").position.x - collider.transform.position.x >0)
				{
					GetComponent<Rigidbody>().AddForce(new Vector2(250 * powers,0));
				}
				
					CPlayerData.Instance.playerHitPoint-=collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk;

				uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
				
			}
		}else if(collider.tag.Equals("EnemyBullet"))
		{
		// Bullets read atk from their own InterfaceNonePlayer, and the shield popup shows the full
		// damage rather than the absorbed part.
		if(unbeatabletime2 >0f)
		{
			return;
		}
		
		if(shiled>0)
		{
			int dmg =0;

			dmg = collider.transform.GetComponent<InterfaceNonePlayer>().atk;
			
			GameObject g = Instantiate(shiledefonts);
			g.transform.position = transform.position + Vector3.up * 1.6f;

			for(int a =1 ; a <100000;a*=10)
			{
				if(dmg/a >0)
				{
					int num = ((int)(dmg/a) % 10);
					g.transform.FindChild(a+"").FindChild(""+num).gameObject.SetActive(true);
					
				}
			}
			unbeatabletime2 = 1;
			shiled-=dmg;
			uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled/(float)fshield;
			
			if(shiled<=0)
			{
				for(int i =0;i<CPlayerData.Instance.buff.Count;i++)
				{
					
					if(CPlayerData.Instance.buff[i].buff.Equals("Shiled"))
					{
						uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
						transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
						CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
						uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0f;
					}
				}
			}
			
			
		}
			if(shiled >0)
				return;
		if(transform.FindChild("Pet") !=null)
		{
			int dmg =0;
			
			if(shiled <0)
			{
				dmg = Mathf.Abs(shiled);
				shiled = 0;
			}else
			{
				dmg = collider.transform.GetComponent<InterfaceNonePlayer>().atk + shiled;
				if(dmg <0)
				{
					dmg = 0;
				}
			}

			transform.FindChild("Pet").GetComponent<CPetFollowplayer>().hit(dmg,damagefonts);
		}else{
		if(unbeatabletime <= 0)
		{
			if(collider.transform.GetComponent<InterfaceNonePlayer>()== null)
				return;
			if(!hitudio.isPlaying)
			{
				hitudio.Play();
			}
			CPlayerData.Instance.vibe();
			Camera.main.GetComponent<Animation>().Play("damaged");
			unbeatabletime = 2f;
			changetime = 0;
			
			GameObject ef = (GameObject)Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject);
			ef.transform.parent = transform;
			ef.transform.localPosition = new Vector3(0,0,0);
			ef.SetActive(true);
			delta = 0;
			
			Vector3 v = GetComponent<Rigidbody>().velocity;
			v.x = 0;
			GetComponent<Rigidbody>().velocity = v;
				int readydmg =0;
				if(shiled<0)
				{
					readydmg = Mathf.Max(0, -shiled - armor);
					CPlayerData.Instance.playerHitPoint-= readydmg;
					shiled = 0;
				}
				else{
				readydmg = collider.transform.GetComponent<InterfaceNonePlayer>().atk -armor + shiled;
				if(readydmg <0)
				{
					readydmg = 0;
				}
				CPlayerData.Instance.playerHitPoint-=readydmg;
				}
			GameObject g = Instantiate(damagefonts);
			g.transform.position = transform.position + Vector3.up * 1.6f;;
			for(int a =1 ; a <100000;a*=10)
			{
				if(readydmg/a >0)
				{
					int num = ((int)(readydmg/a) % 10);
					g.transform.FindChild(a+"").FindChild(""+num).gameObject.SetActive(true);
					
				}
			}
			
			// A Push bullet locks input for 800 ms and throws the player by 300 times its x
			// direction and 500 upward.
			if(collider.transform.name.Equals("Push"))
			{
				lostcontrolltime = 800;
				GetComponent<Rigidbody>().AddForce(new Vector2(300* collider.transform.GetComponent<InterfaceNonePlayer>().direction.x,500)); 


			}
				uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
				// Non-looping bullets disappear on hit.
				if(!collider.transform.GetComponent<InterfaceNonePlayer>().isloop)
				{
					collider.gameObject.SetActive(false);

				}
				
				
		}
		// Catch pins the player's x to the bullet and removes control. It runs only when no pet is
		// present, even during invulnerability.
		if(collider.name.Equals("Catch"))
		{
			transform.position = new Vector3(collider.transform.position.x,transform.position.y,transform.position.z);
			isnonecontroll = true;
		}
		}
		}
		
	}
	/// <summary>
	/// Hides every child sprite and takes the player out of physics and collisions; setSpriteOn
	/// reverses this.
	/// </summary>
	public virtual void setSpriteOff()
	{
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<CapsuleCollider>().enabled = false;
		SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
		for(int i=0;i<srs.Length;i++)
		{
			srs[i].enabled = false;
		}
	}
	public virtual void setSpriteOn()
	{
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<CapsuleCollider>().enabled = true;
		SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
		for(int i=0;i<srs.Length;i++)
		{
			srs[i].enabled = true;
		}
	}
	/// <summary>
	/// Entering water plays the swim clip from states below 2, turns on the breath UI and sets drag
	/// to 20 minus the FastSwim buff (cast to int) or the pet skill power. It also switches to
	/// water jump power, turns ice off and clears isjumping, so a jump is allowed at once. Leaving
	/// water plays idle from states below 2, refills breath, restores land jump power and the
	/// scene's ice, and sets drag to zero.
	/// </summary>
	public virtual void setSwim(bool b)
	{
		isswim = b;
		if(b == true)
		{
			if(playerstate <2)
			{
				_animation.Play("Swim");
				_animationstate = _animation["Swim"];
			}
				breath.transform.parent.gameObject.SetActive(true);
				breatheffect.emit = true;

			int readydrag =0;
			for(int i=0;i<CPlayerData.Instance.buff.Count;i++)
			{
				if(CPlayerData.Instance.buff[i].buff.Equals("FastSwim"))
				{
					readydrag = (int)CPlayerData.Instance.buff[i].value;
				}
			}
			GetComponent<Rigidbody>().drag = 20-readydrag;

			if(transform.FindChild("Pet") !=null)
			{
				for(int i=0;i<transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length;i++)
				{
					if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("FastSwim"))
					{
						GetComponent<Rigidbody>().drag = 20f - transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skills[i].power;
					}
				}
			}
			playerjmp = waterJumpPower;
			isonice = false;
			isjumping = false;
		}else{
			if(playerstate <2)
			{
				_animation.Play("Idle");
				_animationstate = _animation["Idle"];
				playerstate = 0;
				
			}
			breath.transform.parent.gameObject.SetActive(false);
			breatheffect.emit = false;
			breathtime = breathtimer;
			playerjmp = playerJumpPower;
			isonice = tempisonice;
			GetComponent<Rigidbody>().drag = 0f;
		}
	}




}
