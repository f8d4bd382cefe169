/*
 * Drives the player character in the tutorial scene. Unity calls Start, Update, FixedUpdate and
 * the collision and trigger callbacks, while UI input code calls the public move, jump, attack and
 * skill methods. The integer playerstate is the state machine that most of these read and write:
 * low values are on-foot actions, 301 is death, 900 a door fade, and 1000 and above the
 * level-clear walk-off, countdown and scene load. Most timers are milliseconds measured against
 * starttime, and buff durations count down in FixedUpdate. OnTriggerStay resolves damage from
 * traps, enemies, bosses and bullets against a skill shield, armor and two invulnerability
 * windows. The CPlayerData singleton carries pause, hit points and active buffs between this class
 * and the UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CTutorialPlayerController : CPlayerController
{
	private bool isOngame = true;

	public GameObject tutorial;

	private Animation _animation;

	private AnimationState _animationstate;

	private Ray ray;

	private RaycastHit hit;

	private Transform Joystick_Base;

	private Transform Joystick_Stick;

	private Camera uiCamera;

	private List<Touch> touches = new List<Touch>();

	private bool isInit;

	private bool isClks;

	private bool isswim;

	/// <summary>
	/// isonice as it was at Start; restored when the IceBreak buff expires.
	/// </summary>
	private bool isoriginice;

	private float prevx;

	private float prevy;

	/// <summary>
	/// State value read and written by most methods. 0 is idle, 1 moving, 4 melee attack, 6 weapon
	/// skill, 20 self-buff skill, 301 dead, 900 door fade, 1000 and 1001 the clear walk-off, 1010
	/// the countdown before the next step, and 1011 after it. Input methods accept only low values,
	/// and Update forces a pause for any value of 900 or more.
	/// </summary>
	private int playerstate;

	/// <summary>
	/// Seconds of invulnerability after a hit, a revive or the Unbeatable buff. While it is
	/// positive, Update flickers the sprites in srs and hit-point damage is skipped.
	/// </summary>
	private float unbeatabletime;

	/// <summary>
	/// Seconds of cooldown, set to 1 after a shield absorbs a hit. While it is positive, trap,
	/// enemy and bullet damage is skipped entirely, so an overlapping trigger cannot drain the
	/// shield on every physics step.
	/// </summary>
	private float unbeatabletime2;

	/// <summary>
	/// Remaining breath in seconds while swimming. It is reset to breathtimer at Start, on leaving
	/// water and on revive.
	/// </summary>
	private float breathtime;

	/// <summary>
	/// Child sprite renderers named L. Update gathers them lazily and toggles them on and off for
	/// the invulnerability flicker.
	/// </summary>
	private List<SpriteRenderer> srs = new List<SpriteRenderer>();

	private Color playercolor;

	private int joysticktouch;

	/// <summary>
	/// Last action code sent to the server. FixedUpdate compares it with onact to decide how much
	/// position data the next message carries.
	/// </summary>
	private string prevact = "ID";

	/// <summary>
	/// Current action code: ID when idle, ML or MR while moving. FixedUpdate reports it over the
	/// network.
	/// </summary>
	private string onact = "ID";

	/// <summary>
	/// Last movement code, set alongside onact and by setPrevDir.
	/// </summary>
	private string prevdir = "ID";

	private float delta;

	/// <summary>
	/// Jump multiplier currently in use: playerJumpPower on land, waterJumpPower while swimming.
	/// </summary>
	private float playerjmp;

	/// <summary>
	/// True from a jump until one of three things clears it: a downward ray in OnCollisionStay
	/// finds ground, setJump is called, or setSwim is called. While true it blocks further jumps
	/// and footsteps.
	/// </summary>
	private bool isjumping;

	private Ray jumpray;

	private RaycastHit outjumpray;

	private Ray upray;

	private RaycastHit uprayhit;

	private Ray shadowray;

	private RaycastHit shadowhit;

	private Transform RayBottom;

	private AudioSource attackaudio;

	private AudioSource hitudio;

	private AudioSource jumpaudio;

	/// <summary>
	/// Name of the skill or buff last requested. Update compares it with fixed names to decide when
	/// and how the skill takes effect.
	/// </summary>
	private string buff;

	private int nextcombo;

	/// <summary>
	/// Millisecond timestamp of the last network send in FixedUpdate. The state 1010 countdown in
	/// Update reuses it as a remaining time.
	/// </summary>
	private long currenttime;

	/// <summary>
	/// Millisecond timestamp taken at the end of each unpaused Update. Timers subtract (now minus
	/// this value) to get the elapsed milliseconds.
	/// </summary>
	private long starttime;

	/// <summary>
	/// Milliseconds until the next flicker toggle of the srs sprites. A hit sets it to 0 so the
	/// first toggle happens at once.
	/// </summary>
	private long changetime;

	private bool bclk;

	private Rigidbody _rigidbody;

	private bool isskill;

	/// <summary>
	/// Flat damage reduction from the Defence buff. It is subtracted from enemy and bullet damage
	/// and from shield overflow.
	/// </summary>
	private int armor;

	/// <summary>
	/// isonice as captured at Start; setSwim restores it when the player leaves water.
	/// </summary>
	private bool tempisonice;

	/// <summary>
	/// Milliseconds during which moveleft, moveright and setIdle ignore input. A Push bullet sets
	/// it to 800.
	/// </summary>
	private long lostcontrolltime;

	/// <summary>
	/// Velocity applied on every paused frame in state 1001. Its x is set when the clear-start
	/// trigger is touched.
	/// </summary>
	private Vector3 dir;

	private CNextScene next;

	private long checkcurrent;

	/// <summary>
	/// Current shield points from the Shiled buff. The shield absorbs hits first and may go
	/// negative; the negative part then becomes hit-point damage.
	/// </summary>
	private int shiled;

	/// <summary>
	/// Shield points at the moment the buff was applied. It is the denominator of the shield bar
	/// fill.
	/// </summary>
	private int fshield;

	/// <summary>
	/// Weapon attack before AtkUp was applied; it is written back when that buff expires.
	/// </summary>
	private int prevatk;

	/// <summary>
	/// Skill component chosen from weaponecollision.skillbullet by SkillAttack or UserSkill. Update
	/// reads its damage, range and power when the skill lands.
	/// </summary>
	private CPlayerSkillBullet useskill;

	public CTutorialPlayerController()
	{
	}

	/// <summary>
	/// Setup: resets shared flags, rebuilds the body and weapon when needed, caches the animation,
	/// rigidbody and sounds, and starts the millisecond clock.
	/// </summary>
	private void Start()
	{
		// Clears pause, stun and any pending scene load left in CPlayerData from an earlier scene.
		CPlayerData.Instance.ispause = false;
		CPlayerData.Instance.issturn = false;
		CPlayerData.Instance.nextlevelprogress = null;
		this.tempisonice = this.isonice;
		// Unless CPrefabManager reports isSetting, the existing Body child is replaced with a
		// fresh copy of the default body and a weapon prefab. weapon and weaponecollision are then
		// pointed at the new weapon's WeaponArea.
		if (!CPrefabManager.Instance.isSetting && base.transform.FindChild("Body") != null)
		{
			UnityEngine.Object.Destroy(base.transform.FindChild("Body").gameObject);
			GameObject body = (GameObject)UnityEngine.Object.Instantiate(CPrefabManager.Instance.default_body_clone);
			body.name = "Body";
			body.transform.parent = base.transform;
			body.transform.localPosition = new Vector3(-4.06f, 1.776f, 0f);
			GameObject callWeapon = (GameObject)UnityEngine.Object.Instantiate(CPrefabManager.Instance.weapone[47]);
			callWeapon.transform.parent = body.transform.FindChild("Body").FindChild("Weapon");
			callWeapon.transform.localPosition = Vector3.zero;
			callWeapon.transform.localRotation = Quaternion.identity;
			callWeapon.transform.localScale = new Vector3(1f, 1f, 1f);
			this.weapon = callWeapon.transform.FindChild("WeaponArea");
			this.weaponecollision = callWeapon.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>();
		}
		// Jump power starts at the land value; setSwim switches it.
		this.playerjmp = this.playerJumpPower;
		this._animation = base.transform.FindChild("Body").GetComponent<Animation>();
		this._animation.Play("Idle");
		this._animationstate = this._animation["Idle"];
		this.currenttime = 0L;
		this.playerstate = 0;
		this.playercolor.r = 1f;
		this.playercolor.g = 1f;
		this.playercolor.b = 1f;
		GC.Collect();
		this.RayBottom = base.transform.FindChild("Jump");
		this._rigidbody = base.GetComponent<Rigidbody>();
		// The three sound effects are told apart only by their clip names. Any other source is
		// ignored, and a field with no matching clip stays null.
		AudioSource[] audios = base.GetComponents<AudioSource>();
		for (int i = 0; i < (int)audios.Length; i++)
		{
			AudioSource audio = audios[i];
			if (audios[i].clip.name.Equals("SMS02"))
			{
				this.attackaudio = audio;
			}
			else if (audios[i].clip.name.Equals("SCF03"))
			{
				this.hitudio = audio;
			}
			else if (audios[i].clip.name.Equals("jump2"))
			{
				this.jumpaudio = audio;
			}
		}
		if (base.GetComponent<CPlayer_Other>() != null)
		{
			UnityEngine.Object.Destroy(base.GetComponent<CPlayer_Other>());
		}
		this.breathtime = this.breathtimer;
		CPlayerData.Instance.addgold = 0;
		// When CPlayerData.isre is set, the player restarts at the stored prevpos instead of the
		// scene position.
		if (CPlayerData.Instance.isre)
		{
			base.transform.position = CPlayerData.Instance.prevpos;
		}
		this.dir = Vector3.zero;
		this.checkcurrent = 1000;
		// Ticks divided by 10000 gives milliseconds, the unit of every timer compared against
		// starttime.
		this.starttime = DateTime.Now.Ticks / 10000;
		this.isoriginice = this.isonice;
	}

	/// <summary>
	/// Runs every frame in a fixed order. First the HUD lockout for clear states, then the shadow,
	/// then the sprite cache. After that, either the paused-state handlers or the timers, breath,
	/// friction, attack and buff logic. On unpaused frames starttime is refreshed last, so each
	/// timer sees one frame's elapsed time.
	/// </summary>
	private void Update()
	{
		// In states 1000 and above, on every frame the character and option buttons are disabled,
		// the info popup is hidden and the option popup is closed.
		if (this.playerstate >= 1000)
		{
			((UnityEngine.UI.Button)this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Cha_Icon").GetComponent<UnityEngine.UI.Button>()).enabled = false;
			this.uiCamera.transform.FindChild("PopUpUI/Info").gameObject.SetActive(false);
			((UnityEngine.UI.Button)this.uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Option/Button").GetComponent<UnityEngine.UI.Button>()).enabled = false;
			((CCloseAnimation)this.uiCamera.transform.FindChild("PopUpUI/OptionPopup/Option/Button_Close/Button").GetComponent<CCloseAnimation>()).close();
		}
		// Places the shadow on the nearest solid surface below. Rays start one unit above the
		// player, so a hit at distance d lies d − 1 below the player; a hit at 3.5 puts the shadow
		// 2.5 below. Enemies and triggers are skipped. With no hit, min stays 100000 and the
		// shadow goes far below.
		if (this._shadow != null)
		{
			this.shadowray.origin = base.transform.position + Vector3.up;
			this.shadowray.direction = Vector3.down;
			float min = 100000f;
			RaycastHit[] raycastHits = Physics.RaycastAll(this.shadowray);
			for (int i = 0; i < (int)raycastHits.Length; i++)
			{
				if (!raycastHits[i].transform.tag.Equals("Enemy") && !raycastHits[i].collider.isTrigger && raycastHits[i].distance < min)
				{
					min = raycastHits[i].distance;
				}
			}
			this._shadow.transform.position = base.transform.position + Vector3.down * (min - 1f);
		}
		// L sprites are gathered only while the list is empty, so clearsrs forces a rescan. Each
		// sprite found starts hidden.
		if (this.srs.Count <= 0)
		{
			SpriteRenderer[] componentsInChildren = base.GetComponentsInChildren<SpriteRenderer>();
			for (int j = 0; j < (int)componentsInChildren.Length; j++)
			{
				if (componentsInChildren[j].name.Equals("L"))
				{
					componentsInChildren[j].gameObject.SetActive(false);
					this.srs.Add(componentsInChildren[j]);
				}
			}
		}
		// While paused, only state-specific work runs, and the method returns before the timers,
		// breath and movement logic.
		if (CPlayerData.Instance.ispause)
		{
			base.transform.FindChild("FootStep").gameObject.SetActive(false);
			// States up to 6 are held still; higher states manage their own velocity below.
			if (this.playerstate <= 6)
			{
				base.GetComponent<Rigidbody>().velocity = Vector3.zero;
			}
			// A paused player below state 300 with no hit points enters death state 301. The
			// player switches to the swimming death clip if in water and loses its collider.
			if (this.playerstate < 300)
			{
				if (CPlayerData.Instance.playerHitPoint <= 0)
				{
					base.GetComponent<Rigidbody>().velocity = Vector3.zero;
					this._animation.Play("Dead");
					this._animationstate = this._animation["Dead"];
					this.playerstate = 301;
					if (this.isswim)
					{
						this._animation.Play("Swim_Dead");
						this._animationstate = this._animation["Swim_Dead"];
					}
					base.GetComponent<CapsuleCollider>().enabled = false;
					return;
				}
			}
			else if (this.playerstate == 301)
			{
				// Once the death clip has finished, meaning its state is no longer enabled, the
				// tombstone clip replaces it.
				if (!this._animationstate.enabled)
				{
					this._animation.Play("Tombstone");
					this._animationstate = this._animation["Tombstone"];
					if (this.isswim)
					{
						this._animation.Play("Swim_Tombstone");
						this._animationstate = this._animation["Swim_Tombstone"];
						return;
					}
				}
			}
			else if (this.playerstate == 900)
			{
				// State 900 waits until the camera's FadeOut animation stops. It then unpauses,
				// fades back in, and resets to idle the same way idleset does.
				Animation animation = Camera.main.GetComponent<Animation>();
				if (!animation["FadeOut"].enabled)
				{
					CPlayerData.Instance.ispause = false;
					Camera.main.GetComponent<Animation>().Play("FadeIn");
					if (this.isswim)
					{
						if (!this._animationstate.clip.name.Equals("Swim"))
						{
							this._animation.CrossFade("Swim");
							this._animationstate = this._animation["Swim"];
						}
					}
					else if (!this._animationstate.clip.name.Equals("Idle"))
					{
						this._animation.CrossFade("Idle");
						this._animationstate = this._animation["Idle"];
					}
					Vector3 vel = base.GetComponent<Rigidbody>().velocity;
					vel.x = 0f;
					if (!this.isonice)
					{
						base.GetComponent<Rigidbody>().velocity = vel;
					}
					this.playerstate = 0;
					this.onact = "ID";
					this.prevdir = "ID";
					base.transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
					base.transform.FindChild("FootStep").gameObject.SetActive(false);
				}
			}
			else if (this.playerstate == 1000)
			{
				// State 1000 waits for the player to land before starting the run animation in
				// state 1001.
				if (!this.isjumping)
				{
					this.playerstate = 1001;
					this._animation.Play("Run");
					this._animationstate = this._animation["Run"];
				}
			}
			else if (this.playerstate == 1001)
			{
				// Each paused frame reapplies dir, so the player keeps a constant speed while all
				// input is frozen.
				base.GetComponent<Rigidbody>().velocity = this.dir;
			}
			else if (this.playerstate == 1010)
			{
				// State 1010 counts currenttime down by the milliseconds since the last frame. At
				// zero it calls next.next and moves to 1011, so the call happens only once.
				if (this.currenttime <= 0)
				{
					this.playerstate = 1011;
					this.next.next();
				}
				else
				{
					this.currenttime -= DateTime.Now.Ticks / 10000 - this.starttime;
				}
				// Only this branch refreshes starttime while paused. In the other paused states,
				// the elapsed time on the next unpaused frame includes the whole pause.
				this.starttime = DateTime.Now.Ticks / 10000;
			}
			return;
		}
		if (this._animation == null)
		{
			this._animation = base.transform.FindChild("Body").GetComponent<Animation>();
			this._animation.Play("Idle");
			this._animationstate = this._animation["Idle"];
		}
		// Setting playerstate to 900 or more from any method pauses the game on the next frame.
		if (this.playerstate >= 900)
		{
			CPlayerData.Instance.ispause = true;
		}
		// If the Animation component was disabled elsewhere, it is re-enabled and the player is
		// reset to idle or swim in state 0 with a white colour.
		if (!this._animation.enabled)
		{
			this._animation.enabled = true;
			if (this.isswim)
			{
				this._animation.Play("Swim");
				this._animationstate = this._animation["Swim"];
			}
			else
			{
				this._animation.Play("Idle");
				this._animationstate = this._animation["Idle"];
			}
			this.playerstate = 0;
			this.playercolor.r = 1f;
			this.playercolor.g = 1f;
			this.playercolor.b = 1f;
		}
		// setInit runs once, on the first unpaused frame, because it looks up the UICamera scene
		// object.
		if (!this.isInit)
		{
			this.setInit();
		}
		// The timers below subtract the milliseconds since the previous frame, measured from
		// starttime.
		if (this.lostcontrolltime > 0)
		{
			this.lostcontrolltime -= DateTime.Now.Ticks / 10000 - this.starttime;
		}
		// unbeatabletime2 and unbeatabletime count down in seconds via Time.deltaTime.
		if (this.unbeatabletime2 > 0f)
		{
			this.unbeatabletime2 -= Time.deltaTime;
		}
		// With no invulnerability, all L sprites are kept hidden, and destroyed entries are
		// dropped from the list.
		if (this.unbeatabletime <= 0f)
		{
			for (int k = 0; k < this.srs.Count; k++)
			{
				if (this.srs[k] == null)
				{
					this.srs.Remove(this.srs[k]);
				}
				else
				{
					this.srs[k].transform.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			// While invulnerable, each L sprite flips between shown and hidden every 100
			// milliseconds, which gives the blink effect.
			this.unbeatabletime -= Time.deltaTime;
			if (this.changetime <= 0)
			{
				this.changetime = 100;
				for (int l = 0; l < this.srs.Count; l++)
				{
					this.srs[l].transform.gameObject.SetActive(!this.srs[l].transform.gameObject.activeInHierarchy);
				}
			}
			else
			{
				this.changetime -= DateTime.Now.Ticks / 10000 - this.starttime;
			}
		}
		// Gravity is switched back on once the inherited _current timer reaches zero; while
		// positive, that timer counts down in milliseconds.
		if (this._current <= 0)
		{
			base.GetComponent<Rigidbody>().useGravity = true;
		}
		else
		{
			this._current -= DateTime.Now.Ticks / 10000 - this.starttime;
		}
		// Underwater the breath meter drains. At zero the player dies: the game pauses, the swim
		// death clip plays, the body turns kinematic, the collider is disabled and hit points are
		// set to 0.
		if (this.isswim)
		{
			if (this.breathtime <= 0f)
			{
				this.breath.GetComponent<UnityEngine.UI.Image>().fillAmount = 0f;
				CPlayerData.Instance.ispause = true;
				this._animation.Play("Swim_Dead");
				this._animationstate = this._animation["Swim_Dead"];
				base.GetComponent<Rigidbody>().isKinematic = true;
				base.GetComponent<CapsuleCollider>().enabled = false;
				CPlayerData.Instance.playerHitPoint = 0;
				this.breatheffect.gameObject.SetActive(false);
				((CUIController)this.uiCamera.GetComponent<CUIController>()).setPlayerHitPoint();
			}
			else
			{
				// A LongBreath buff scales the drain by its value, and the last matching buff
				// wins. With breathtimer 10 and value 0.5, the player has 20 seconds of air. The
				// gauge fill is breathtime / breathtimer.
				bool islon = false;
				float amount = 1f;
				for (int j = 0; j < CPlayerData.Instance.buff.Count; j++)
				{
					if (CPlayerData.Instance.buff[j].buff.Equals("LongBreath"))
					{
						islon = true;
						amount = CPlayerData.Instance.buff[j].value;
					}
				}
				if (!islon)
				{
					this.breathtime -= Time.deltaTime;
				}
				else
				{
					this.breathtime -= Time.deltaTime * amount;
				}
				this.breath.GetComponent<UnityEngine.UI.Image>().fillAmount = this.breathtime / this.breathtimer;
			}
		}
		// On normal ground, an idle player's horizontal speed decays by 10% per frame, for example
		// 10 to 9 to 8.1. On ice it keeps sliding.
		if (!this.isonice && this.playerstate == 0)
		{
			Vector3 velocity = base.GetComponent<Rigidbody>().velocity;
			velocity.x *= 0.9f;
			base.GetComponent<Rigidbody>().velocity = velocity;
		}
		// During attacks (states 4 to 6), horizontal speed is halved each frame, or reduced by 10%
		// while a skill is winding up.
		if (this.playerstate >= 4 && this.playerstate <= 6)
		{
			if (!this.isskill)
			{
				Vector2 vector2 = (Vector2)base.GetComponent<Rigidbody>().velocity;
				vector2.x *= 0.5f;
				base.GetComponent<Rigidbody>().velocity = vector2;
			}
			else
			{
				Vector2 vector22 = (Vector2)base.GetComponent<Rigidbody>().velocity;
				vector22.x *= 0.9f;
				base.GetComponent<Rigidbody>().velocity = vector22;
			}
			// In a melee attack, the weapon hitbox is active only after the first 5% of the clip.
			// The swing sound starts at that point if it is not already playing.
			if (this.playerstate == 4)
			{
				if (this._animationstate.normalizedTime >= 0.05f)
				{
					this.weaponecollision.gameObject.SetActive(true);
				}
				else
				{
					this.weaponecollision.gameObject.SetActive(false);
				}
				if (this._animationstate.normalizedTime > 0.05f && !this.attackaudio.isPlaying)
				{
					this.attackaudio.Play();
				}
			}
			// A pending skill fires once, when its animation passes a threshold, and then clears
			// isskill. The threshold is 80% for most skills and 52% for Skill2.
			if (this.isskill)
			{
				if (!this.buff.Equals("Skill2"))
				{
					if (this._animationstate.normalizedTime > 0.8f)
					{
						base.transform.FindChild("Skill").gameObject.SetActive(true);
						base.transform.FindChild("Skill").GetComponent<Animation>().Play();
						GameObject effect = (GameObject)UnityEngine.Object.Instantiate(this.weaponecollision.skilleffect);
						effect.transform.position = this.weapon.position;
						effect.transform.parent = base.transform;
						effect.transform.localEulerAngles = Vector3.zero;
						// Aura skills give damage to the spawned effect's hitbox instead of firing
						// a bullet, and turn the weapon hitbox off. Weapon atk 40 and skilldmg 1.5
						// give the aura an atk of 60.
						if (this.weaponecollision.skillbullet != null)
						{
							if (this.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Aura)
							{
								effect.transform.FindChild("spark 08s/effect").GetComponent<CCheckWeapontoMob>().atk = (int)((float)this.weaponecollision.atk * this.useskill.skilldmg);
								this.weaponecollision.removecolls();
								this.weaponecollision.gameObject.SetActive(false);
							}
							else
							{
								// Other skills clone the skill object as a bullet at the weapon's
								// Point, or at Point_L for lasers, and rotate it to match the
								// player.
								GameObject bullet = (GameObject)UnityEngine.Object.Instantiate(this.useskill.gameObject);
								bullet.transform.position = this.weaponecollision.transform.parent.FindChild("Point").position;
								if (bullet.GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Lazer)
								{
									bullet.transform.position = this.weaponecollision.transform.parent.FindChild("Point_L").position;
								}
								bullet.transform.eulerAngles = base.transform.eulerAngles;
								// Facing is encoded in yaw: moveright sets 0 and moveleft sets
								// 180. So yaw 0 fires toward +x and yaw 180 toward −x.
								if (base.transform.eulerAngles.y <= 0f)
								{
									bullet.GetComponent<CPlayerSkillBullet>().dir.x = 1f;
								}
								else if (base.transform.eulerAngles.y >= 90f)
								{
									bullet.GetComponent<CPlayerSkillBullet>().dir.x = -1f;
								}
								// The bullet receives the weapon's power and base attack before it
								// is activated.
								bullet.GetComponent<CPlayerSkillBullet>().power = this.weaponecollision.power;
								bullet.GetComponent<CPlayerSkillBullet>().weaponedmg = this.weaponecollision.atk;
								bullet.SetActive(true);
							}
						}
						this.isskill = false;
						this.attackaudio.Play();
					}
				}
				else if (this._animationstate.normalizedTime > 0.52f)
				{
					// Skill2 moves damage to the Iamge/WeaponArea hitbox next to the weapon,
					// scaled by skilldmg. It clears and hides the main hitbox, and also launches a
					// bullet the same way as other skills.
					if (this.weaponecollision.skillbullet != null)
					{
						this.weaponecollision.transform.parent.FindChild("Iamge/WeaponArea").GetComponent<CCheckWeapontoMob>().removecolls();
						this.weaponecollision.transform.parent.FindChild("Iamge/WeaponArea").GetComponent<CCheckWeapontoMob>().atk = (int)((float)this.weaponecollision.atk * this.useskill.skilldmg);
						this.weaponecollision.removecolls();
						this.weaponecollision.gameObject.SetActive(false);
						GameObject bullet1 = (GameObject)UnityEngine.Object.Instantiate(this.useskill.gameObject);
						bullet1.transform.position = this.weaponecollision.transform.parent.FindChild("Point").position;
						if (bullet1.GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Lazer)
						{
							bullet1.transform.position = this.weaponecollision.transform.parent.FindChild("Point_L").position;
						}
						bullet1.transform.eulerAngles = base.transform.eulerAngles;
						if (base.transform.eulerAngles.y <= 0f)
						{
							bullet1.GetComponent<CPlayerSkillBullet>().dir.x = 1f;
						}
						else if (base.transform.eulerAngles.y >= 90f)
						{
							bullet1.GetComponent<CPlayerSkillBullet>().dir.x = -1f;
						}
						bullet1.GetComponent<CPlayerSkillBullet>().power = this.weaponecollision.power;
						bullet1.GetComponent<CPlayerSkillBullet>().weaponedmg = this.weaponecollision.atk;
						bullet1.SetActive(true);
					}
					this.isskill = false;
					this.attackaudio.Play();
				}
			}
			// When the attack or skill clip ends, hit lists are cleared and the weapon and its
			// Effect child are hidden. The player then returns to idle or swim in state 0.
			if (!this._animationstate.enabled)
			{
				this.weaponecollision.removecolls();
				this.weapon.gameObject.SetActive(false);
				if (this.weaponecollision.transform.parent.FindChild("Effect") != null)
				{
					this.weaponecollision.transform.parent.FindChild("Effect").gameObject.SetActive(false);
				}
				this._animation.Play("Idle");
				this._animationstate = this._animation["Idle"];
				if (this.isswim)
				{
					this._animation.Play("Swim");
					this._animationstate = this._animation["Swim"];
				}
				this.playerstate = 0;
			}
		}
		// When the self-buff animation from UserSkill finishes, the buff is registered. This
		// covers the HUD timer, the effect child named after the buff, and a UserBuff in
		// CPlayerData with the skill's range and power.
		if (this.playerstate == 20 && !this._animationstate.enabled)
		{
			this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff/Shadow").GetComponent<CUITimerFillAmount>().settime(this.useskill.range, this.useskill._skillIcon);
			this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(true);
			base.transform.FindChild(string.Concat("Effect/", this.buff)).gameObject.SetActive(true);
			base.transform.FindChild(string.Concat("Effect/", this.buff)).GetComponent<CTimerEmit>().timer = this.useskill.range;
			CPlayerData.Instance.buff.Add(new UserBuff(this.buff, this.useskill.range, this.useskill.power));
			if (this.buff.Equals("Shiled"))
			{
				// Shield points are a share of max hit points: max 200 and power 0.3 give 60.
				this.fshield = (int)((float)CPlayerData.Instance.playerMaxHitPoint * this.useskill.power);
				this.shiled = this.fshield;
				this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<UnityEngine.UI.Image>().fillAmount = 1f;
			}
			else if (this.buff.Equals("Defence"))
			{
				// Defence reads its power from the second skill bullet, whichever skill triggered
				// it.
				this.armor = (int)this.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().power;
			}
			else if (this.buff.Equals("AddAtk"))
			{
				this.weaponecollision.addatk = (int)((float)this.weaponecollision.atk * this.useskill.power);
			}
			else if (this.buff.Equals("AtkUp"))
			{
				// AtkUp saves the base attack for restoring on expiry, then raises it; 40 with
				// power 0.25 becomes 50.
				this.prevatk = this.weaponecollision.atk;
				this.weaponecollision.atk += (int)((float)this.weaponecollision.atk * this.useskill.power);
			}
			else if (this.buff.Equals("AntiRegiest"))
			{
				this.weaponecollision.regiest = (int)this.useskill.power;
			}
			else if (this.buff.Equals("Unbeatable"))
			{
				this.unbeatabletime = this.useskill.range;
			}
			else if (this.buff.Equals("IceBreak"))
			{
				this.isonice = false;
			}
			// The buff is applied once; the player then drops back to idle or swim in state 0.
			this._animation.Play("Idle");
			this._animationstate = this._animation["Idle"];
			if (this.isswim)
			{
				this._animation.Play("Swim");
				this._animationstate = this._animation["Swim"];
			}
			this.playerstate = 0;
		}
		this.starttime = DateTime.Now.Ticks / 10000;
	}

	/// <summary>
	/// Adds DeBuff(1, 2f) to CPlayerData unless the player is mid-jump, so jumping avoids it.
	/// </summary>
	public void checkEarthquke()
	{
		if (!this.isjumping)
		{
			CPlayerData.Instance.addDeBuff(new DeBuff(1, 2f));
		}
	}

	/// <summary>
	/// Runs buff timers and network reporting at physics rate while unpaused. While paused below
	/// state 1000, it zeroes gravity and velocity to freeze the player.
	/// </summary>
	private void FixedUpdate()
	{
		if (!CPlayerData.Instance.ispause)
		{
			// Any non-positive gravity, including the zero set while paused, is reset to −48.
			// Positive gravity is left as it is.
			if (Physics.gravity.y <= 0f)
			{
				Physics.gravity = new Vector3(0f, -48f, 0f);
			}
			// Each active buff loses fixedDeltaTime in milliseconds per step, for example 20 with
			// a 0.02 step. An expired buff has its effect undone, its effect child hidden, and is
			// removed from the list.
			for (int j = 0; j < CPlayerData.Instance.buff.Count; j++)
			{
				if (CPlayerData.Instance.buff[j].currenttime > 0)
				{
					CPlayerData.Instance.buff[j].currenttime -= (long)(Time.fixedDeltaTime * 1000);
				}
				else
				{
					if (CPlayerData.Instance.buff[j].buff.Equals("Shiled"))
					{
						this.shiled = 0;
						this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<UnityEngine.UI.Image>().fillAmount = 0f;
					}
					else if (CPlayerData.Instance.buff[j].buff.Equals("Defence"))
					{
						this.armor = 0;
					}
					else if (CPlayerData.Instance.buff[j].buff.Equals("AddAtk"))
					{
						this.weaponecollision.addatk = 0;
					}
					else if (CPlayerData.Instance.buff[j].buff.Equals("AtkUp"))
					{
						this.weaponecollision.atk = this.prevatk;
					}
					else if (CPlayerData.Instance.buff[j].buff.Equals("AntiRegiest"))
					{
						this.weaponecollision.regiest = 0f;
					}
					else if (CPlayerData.Instance.buff[j].buff.Equals("IceBreak"))
					{
						this.isonice = this.isoriginice;
					}
					base.transform.FindChild(string.Concat("Effect/", CPlayerData.Instance.buff[j].buff)).gameObject.SetActive(false);
					CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[j]);
				}
			}
			// Sends at most one action message every 100 milliseconds. A new action goes out with
			// x and y, for example req : act : ML : 3.50 : -1.20. Repeating the same movement
			// sends only x. Idle is sent once, when it starts.
			if (DateTime.Now.Ticks / 10000 >= this.currenttime + 100)
			{
				if (!this.onact.Equals("ID"))
				{
					if (!this.prevact.Equals(this.onact))
					{
						CNetWork instance = CNetWork.Instance;
						string[] onact = new string[] { "req : act : ", this.onact, " : ", null, null, null };
						onact[3] = base.transform.position.x.ToString("F2");
						onact[4] = " : ";
						onact[5] = base.transform.position.y.ToString("F2");
						instance.send(string.Concat(onact));
					}
					else
					{
						CNetWork cNetWork = CNetWork.Instance;
						string str = "req : act : ";
						string str1 = this.onact;
						string str2 = " : ";
						Vector3 position = base.transform.position;
						cNetWork.send(string.Concat(str, str1, str2, position.x.ToString("F2")));
					}
					this.prevact = this.onact;
				}
				else if (!this.onact.Equals(this.prevact))
				{
					CNetWork instance1 = CNetWork.Instance;
					string[] strArrays = new string[] { "req : act : ", this.onact, " : ", null, null, null };
					strArrays[3] = base.transform.position.x.ToString("F2");
					strArrays[4] = " : ";
					strArrays[5] = base.transform.position.y.ToString("F2");
					instance1.send(string.Concat(strArrays));
					this.prevact = this.onact;
				}
				this.currenttime = DateTime.Now.Ticks / 10000;
			}
		}
		else if (this.playerstate < 1000)
		{
			// Paused outside the clear states, the player has no gravity and no velocity, so it
			// hangs in place. In states 1000 and above, physics keeps running for the walk-off.
			Physics.gravity = Vector3.zero;
			base.GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Stops the player at once: idle or swim clip, x velocity zeroed unless on ice, state 0,
	/// action ID, and footsteps silenced.
	/// </summary>
	public void idleset()
	{
		if (this.isswim)
		{
			if (!this._animationstate.clip.name.Equals("Swim"))
			{
				this._animation.CrossFade("Swim");
				this._animationstate = this._animation["Swim"];
			}
		}
		else if (!this._animationstate.clip.name.Equals("Idle"))
		{
			this._animation.CrossFade("Idle");
			this._animationstate = this._animation["Idle"];
		}
		Vector3 vel = base.GetComponent<Rigidbody>().velocity;
		vel.x = 0f;
		if (!this.isonice)
		{
			base.GetComponent<Rigidbody>().velocity = vel;
		}
		this.playerstate = 0;
		this.onact = "ID";
		this.prevdir = "ID";
		base.transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
		base.transform.FindChild("FootStep").gameObject.SetActive(false);
	}

	/// <summary>
	/// Starts a jump only when not stunned, in states up to 10, and not already airborne.
	/// </summary>
	public void Jump()
	{
		if (!CPlayerData.Instance.issturn)
		{
			if (this.playerstate <= 10)
			{
				if (!this.isjumping)
				{
					// Vertical speed is zeroed first so each jump gets the same lift whether the
					// player is falling or rising. The force is 500 × playerjmp, so 1.2 gives 600.
					Vector3 velocity = base.GetComponent<Rigidbody>().velocity;
					velocity.y = 0f;
					base.GetComponent<Rigidbody>().velocity = velocity;
					// The jump sound plays only at low drag; setSwim raises drag while in water.
					if (base.GetComponent<Rigidbody>().drag <= 1f)
					{
						this.jumpaudio.Play();
					}
					base.GetComponent<Rigidbody>().AddForce(new Vector3(0f, 500f * this.playerjmp, 0f));
					this.isjumping = true;
					base.transform.FindChild("FootStep").gameObject.SetActive(false);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Starts a melee swing in state 4 from idle or moving (states below 4), unless the attack clip
	/// is already current. Update handles the hitbox timing.
	/// </summary>
	public void MeleeAttack()
	{
		if (!CPlayerData.Instance.issturn)
		{
			if (this.playerstate <= 10)
			{
				if (this.playerstate < 4)
				{
					if (this.isswim)
					{
						if (!this._animationstate.clip.name.Equals("Swim_Attack"))
						{
							this.weapon.gameObject.SetActive(true);
							this.playerstate = 4;
							this._animation.Play("Swim_Attack");
							this._animationstate = this._animation["Swim_Attack"];
						}
					}
					else if (!this._animationstate.clip.name.Equals("Attack"))
					{
						this.weapon.gameObject.SetActive(true);
						this.playerstate = 4;
						this._animation.Play("Attack");
						this._animationstate = this._animation["Attack"];
					}
				}
				return;
			}
		}
	}

	/// <summary>
	/// Called while left input is held. Ignored while stunned or while lostcontrolltime is
	/// positive. From idle it enters state 1 with the run or swim clip, and turns on footsteps when
	/// grounded.
	/// </summary>
	public void moveleft()
	{
		if (!CPlayerData.Instance.issturn)
		{
			if (this.lostcontrolltime <= 0)
			{
				if (this.playerstate == 0)
				{
					this.playerstate = 1;
					if (!this.isjumping)
					{
						base.transform.FindChild("FootStep").gameObject.SetActive(true);
					}
					if (this.isswim)
					{
						this._animation.CrossFade("Swim");
						this._animationstate = this._animation["Swim"];
					}
					else
					{
						this._animation.CrossFade("Run");
						this._animationstate = this._animation["Run"];
					}
				}
				if (this.playerstate == 1)
				{
					if (this.isswim)
					{
						if (!this._animationstate.clip.name.Equals("Swim"))
						{
							this._animation.CrossFade("Swim");
							this._animationstate = this._animation["Swim"];
						}
					}
					else if (!this._animationstate.clip.name.Equals("Run"))
					{
						this._animation.CrossFade("Run");
						this._animationstate = this._animation["Run"];
					}
				}
				// Facing left is a yaw of 180; the breath gauge's x scale is negated relative to
				// moveright so it flips with the player.
				this.onact = "ML";
				this.prevdir = "ML";
				base.transform.eulerAngles = (Vector3.up * 180f);
				this.breath.transform.localScale = new Vector3(1.763097f, 0.1552903f, 0.7752128f);
				// On normal ground, speed is set to −5 × playerSpeed. On ice, each call adds −0.5
				// × playerSpeed until the speed passes −4, then snaps to −5 × playerSpeed. With
				// playerSpeed 1 the sequence is −0.5, −1.0 … −4.0, −4.5, then −5.
				Vector2 vel = (Vector2)base.GetComponent<Rigidbody>().velocity;
				if (!this.isonice)
				{
					vel.x = this.playerSpeed * -5f;
				}
				else if (vel.x < -4f)
				{
					vel.x = this.playerSpeed * -5f;
				}
				else
				{
					vel.x = vel.x + this.playerSpeed * -0.5f;
				}
				// isnonecontroll, set by a Catch bullet, cancels all movement.
				if (this.isnonecontroll)
				{
					vel = Vector3.zero;
				}
				base.GetComponent<Rigidbody>().velocity = vel;
			}
		}
	}

	/// <summary>
	/// Mirror of moveleft toward +x: yaw 0, positive speed, and the ice check is against 5.
	/// </summary>
	public void moveright()
	{
		if (!CPlayerData.Instance.issturn)
		{
			if (this.lostcontrolltime <= 0)
			{
				if (this.playerstate == 0)
				{
					this.playerstate = 1;
					if (!this.isjumping)
					{
						base.transform.FindChild("FootStep").gameObject.SetActive(true);
					}
					if (this.isswim)
					{
						this._animation.CrossFade("Swim");
						this._animationstate = this._animation["Swim"];
					}
					else
					{
						this._animation.CrossFade("Run");
						this._animationstate = this._animation["Run"];
					}
				}
				if (this.playerstate == 1)
				{
					if (this.isswim)
					{
						if (!this._animationstate.clip.name.Equals("Swim"))
						{
							this._animation.CrossFade("Swim");
							this._animationstate = this._animation["Swim"];
						}
					}
					else if (!this._animationstate.clip.name.Equals("Run"))
					{
						this._animation.CrossFade("Run");
						this._animationstate = this._animation["Run"];
					}
				}
				this.onact = "MR";
				this.prevdir = "MR";
				base.transform.eulerAngles = Vector3.zero;
				this.breath.transform.localScale = new Vector3(-1.763097f, 0.1552903f, 0.7752128f);
				Vector2 vel = (Vector2)base.GetComponent<Rigidbody>().velocity;
				// On ice with playerSpeed 1, the sequence is 0.5, 1.0 … 5.0, 5.5, then 5.
				if (!this.isonice)
				{
					vel.x = this.playerSpeed * 5f;
				}
				else if (vel.x > 5f)
				{
					vel.x = this.playerSpeed * 5f;
				}
				else
				{
					vel.x = vel.x + this.playerSpeed * 0.5f;
				}
				if (this.isnonecontroll)
				{
					vel = Vector3.zero;
				}
				base.GetComponent<Rigidbody>().velocity = vel;
			}
		}
	}

	/// <summary>
	/// Brings the player back after death. The body is shown, the player returns to idle, or to
	/// swim with full breath, physics and collider are restored, the game is unpaused and the
	/// Gameover popup hidden. It also grants 5 seconds of invulnerability.
	/// </summary>
	public void revive()
	{
		base.transform.FindChild("Body/Body").gameObject.SetActive(true);
		this._animation.Play("Idle");
		this._animationstate = this._animation["Idle"];
		if (this.isswim)
		{
			this._animation.Play("Swim");
			this._animationstate = this._animation["Swim"];
			this.breathtime = this.breathtimer;
			this.breath.transform.parent.gameObject.SetActive(true);
			this.breatheffect.emit = true;
		}
		this.playerstate = 0;
		base.GetComponent<Rigidbody>().isKinematic = false;
		base.GetComponent<CapsuleCollider>().enabled = true;
		CPlayerData.Instance.ispause = false;
		CPlayerData.Instance.playerPrevHitPoint = CPlayerData.Instance.playerMaxHitPoint;
		this.uiCamera.transform.FindChild("PopUpUI/Gameover").gameObject.SetActive(false);
		this.unbeatabletime = 5f;
		((CUIController)this.uiCamera.GetComponent<CUIController>()).setPlayerHitPoint();
	}

	/// <summary>
	/// Finds the UI camera and joystick and hides both skill buttons. Outside scene 0, it shows one
	/// button per skill bullet on the weapon, up to two, and binds them to this controller.
	/// </summary>
	private void setInit()
	{
		this.uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		this.Joystick_Base = GameObject.Find("UICamera").transform.FindChild("HUD").FindChild("Joystick").FindChild("Base");
		this.Joystick_Stick = GameObject.Find("UICamera").transform.FindChild("HUD").FindChild("Joystick").FindChild("Base").FindChild("Addtive");
		this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(false);
		this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(false);
		if (Application.loadedLevel > 0)
		{
			if ((int)this.weaponecollision.skillbullet.Length > 0)
			{
				((CTutorialButtonGetEventRight)this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").GetComponent<CTutorialButtonGetEventRight>()).setSkill2(this);
				this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(true);
			}
			if ((int)this.weaponecollision.skillbullet.Length > 1)
			{
				((CTutorialButtonGetEventRight)this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").GetComponent<CTutorialButtonGetEventRight>()).setSkill2(this);
				this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(true);
			}
		}
		this.isInit = true;
	}

	/// <summary>
	/// Input-release handler. Only a moving player (state 1) returns to idle; attacks and other
	/// states are left as they are.
	/// </summary>
	public void setIdle()
	{
		if (this.lostcontrolltime <= 0)
		{
			if (this.playerstate == 1)
			{
				if (this.isswim)
				{
					if (!this._animationstate.clip.name.Equals("Swim"))
					{
						this._animation.CrossFade("Swim");
						this._animationstate = this._animation["Swim"];
					}
				}
				else if (!this._animationstate.clip.name.Equals("Idle"))
				{
					this._animation.CrossFade("Idle");
					this._animationstate = this._animation["Idle"];
				}
				this.playerstate = 0;
				Vector3 velocity = base.GetComponent<Rigidbody>().velocity;
				velocity.x = 0f;
				if (!this.isonice)
				{
					base.GetComponent<Rigidbody>().velocity = velocity;
				}
				base.transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
				base.transform.FindChild("FootStep").gameObject.SetActive(false);
				this.onact = "ID";
				this.prevdir = "ID";
			}
			return;
		}
	}

	/// <summary>
	/// Lets other code mark the player as airborne or grounded; footsteps are turned off either
	/// way.
	/// </summary>
	public void setJump(bool b)
	{
		this.isjumping = b;
		base.transform.FindChild("FootStep").gameObject.SetActive(false);
	}

	public void setPrevDir(string s)
	{
		this.prevdir = s;
	}

	/// <summary>
	/// Starts a weapon skill from slot i and fails only when playerstate is above 4. isskill is set
	/// and true is returned even when the skill clip is already playing.
	/// </summary>
	public bool SkillAttack(string s, int i)
	{
		if (this.playerstate > 4)
		{
			return false;
		}
		this.isskill = true;
		if (!this._animationstate.clip.name.Equals(this.weaponecollision.callSkillAnimation[i]))
		{
			this.weapon.gameObject.SetActive(true);
			this.playerstate = 6;
			this.buff = s;
			this.useskill = this.weaponecollision.skillbullet[i].GetComponent<CPlayerSkillBullet>();
			this._animation.Play(this.weaponecollision.callSkillAnimation[i]);
			this._animationstate = this._animation[this.weaponecollision.callSkillAnimation[i]];
			// Skill2 also plays the weapon parent's animation. Skill shows and plays the weapon's
			// Effect child, which Update hides again when the clip ends.
			if (this.weaponecollision.callSkillAnimation[i].Equals("Skill2"))
			{
				this.weapon.parent.GetComponent<Animation>().Play();
			}
			else if (this.weaponecollision.callSkillAnimation[i].Equals("Skill"))
			{
				this.weaponecollision.transform.parent.FindChild("Effect").gameObject.SetActive(true);
				this.weaponecollision.transform.parent.FindChild("Effect").GetComponent<Animation>().Play();
			}
		}
		return true;
	}

	/// <summary>
	/// Hides the player: every child sprite renderer off, rigidbody kinematic, collider disabled.
	/// setSpriteOn reverses exactly these steps.
	/// </summary>
	public void setSpriteOff()
	{
		base.GetComponent<Rigidbody>().isKinematic = true;
		base.GetComponent<CapsuleCollider>().enabled = false;
		SpriteRenderer[] renderers = base.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = false;
		}
	}

	public void setSpriteOn()
	{
		base.GetComponent<Rigidbody>().isKinematic = false;
		base.GetComponent<CapsuleCollider>().enabled = true;
		SpriteRenderer[] renderers = base.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = true;
		}
	}

	/// <summary>
	/// Switches between water and land movement. On entering water: the mask fades in only if drag
	/// was below 10, the swim clip plays for states below 2, and the breath UI turns on. Drag
	/// becomes 20 minus any FastSwim value (5 gives 15). The water jump power applies, ice is off
	/// and jumping is cleared.
	/// </summary>
	public void setSwim(bool b)
	{
		this.isswim = b;
		if (b)
		{
			if (base.GetComponent<Rigidbody>().drag < 10f)
			{
				Camera.main.GetComponent<Animation>().CrossFade("MaskFadeIn");
			}
			if (this.playerstate < 2)
			{
				this._animation.Play("Swim");
				this._animationstate = this._animation["Swim"];
			}
			this.breath.transform.parent.gameObject.SetActive(true);
			this.breatheffect.emit = true;
			int resisted = 0;
			for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
			{
				if (CPlayerData.Instance.buff[i].buff.Equals("FastSwim"))
				{
					resisted = (int)CPlayerData.Instance.buff[i].value;
				}
			}
			base.GetComponent<Rigidbody>().drag = (float)(20 - resisted);
			this.playerjmp = this.waterJumpPower;
			this.isonice = false;
			this.isjumping = false;
		}
		else
		{
			// On leaving water: the mask fades out only if drag was above 10, and idle is set for
			// states below 2. The breath UI turns off and refills, land jump power and Start's ice
			// setting return, and drag becomes 0.
			if (base.GetComponent<Rigidbody>().drag > 10f)
			{
				Camera.main.GetComponent<Animation>().CrossFade("MaskFadeOut");
			}
			if (this.playerstate < 2)
			{
				this._animation.Play("Idle");
				this._animationstate = this._animation["Idle"];
				this.playerstate = 0;
			}
			this.breath.transform.parent.gameObject.SetActive(false);
			this.breatheffect.emit = false;
			this.breathtime = this.breathtimer;
			this.playerjmp = this.playerJumpPower;
			this.isonice = this.tempisonice;
			base.GetComponent<Rigidbody>().drag = 0f;
		}
	}

	/// <summary>
	/// Starts the self-buff animation in state 20 from states up to 5; Update applies buff s when
	/// the clip ends. Returns true even when the clip was already playing.
	/// </summary>
	public bool UserSkill(string s, int i)
	{
		if (this.playerstate > 5)
		{
			return false;
		}
		if (!this._animationstate.clip.name.Equals("UserSkill2"))
		{
			this.playerstate = 20;
			this.useskill = this.weaponecollision.skillbullet[i].GetComponent<CPlayerSkillBullet>();
			this._animation.Play("UserSkill2");
			this._animationstate = this._animation["UserSkill2"];
			this.buff = s;
		}
		return true;
	}

	/// <summary>
	/// Empties the cached L sprites so Update gathers them again on its next frame.
	/// </summary>
	public void clearsrs()
	{
		this.srs.Clear();
	}

	private void OnCollisionEnter(Collision coll)
	{
	}

	private void OnCollisionStay(Collision coll)
	{
		// Any contact while lostcontrolltime is between 1 and 600 ms restores control at once. A
		// Push sets 800, so contact after 200 ms of knockback ends it early.
		if (this.lostcontrolltime > 0L && this.lostcontrolltime <= 600L)
		{
			this.lostcontrolltime = 0;
		}
		// A jump ends when a downward ray from the Jump child hits a non-trigger collider within
		// 0.1 units.
		if (this.isjumping)
		{
			this.jumpray.direction = Vector3.down;
			this.jumpray.origin = this.RayBottom.position;
			RaycastHit[] raycastHits = Physics.RaycastAll(this.jumpray);
			for (int i = 0; i < (int)raycastHits.Length; i++)
			{
				if (!raycastHits[i].collider.isTrigger && raycastHits[i].distance <= 0.1f)
				{
					this.isjumping = false;
				}
			}
		}
	}

	/// <summary>
	/// Leaving water drops drag to 0; leaving a CDontFollow trigger resets the follow camera's
	/// state to 0.
	/// </summary>
	private void OnTriggerExit(Collider collider)
	{
		if (collider.tag.Equals("WaterZone"))
		{
			base.GetComponent<Rigidbody>().drag = 0f;
		}
		if (collider.tag.Equals("ObjectTrigger") && collider.GetComponent<CDontFollow>() != null)
		{
			Camera.main.GetComponent<CFollowCamera>().state = 0;
		}
	}

	/// <summary>
	/// Runs on every physics step for each overlapping trigger, so its branches repeat while
	/// contact lasts. Unpaused, it handles interactive triggers and damage; paused, only the
	/// clear-end trigger.
	/// </summary>
	private void OnTriggerStay(Collider collider)
	{
		if (!CPlayerData.Instance.ispause)
		{
			// Attacking a Switch that has a CSimpleLock pauses the game, shows its lockobject and
			// stops the player.
			if (collider.name.Equals("Switch") && collider.GetComponent<CSimpleLock>() != null && this.playerstate >= 4)
			{
				CPlayerData.Instance.ispause = true;
				collider.GetComponent<CSimpleLock>().lockobject.SetActive(true);
				this.idleset();
			}
			// In scene 0 with no scene load pending, touching the map trigger opens the Map popup
			// with its CTargetOnOff disabled.
			if (collider.name.Equals("MapOpenTrigger") && Application.loadedLevel == 0 && CPlayerData.Instance.nextlevelprogress == null)
			{
				this.uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
				this.uiCamera.transform.FindChild("PopUpUI/Map").gameObject.SetActive(true);
				((CTargetOnOff)this.uiCamera.transform.FindChild("PopUpUI/Map").GetComponent<CTargetOnOff>()).enabled = false;
			}
			// While swimming in water, drag is set to 20 minus the FastSwim value on every step
			// the buff is present.
			if (collider.tag.Equals("WaterZone") && this.isswim)
			{
				for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
				{
					if (CPlayerData.Instance.buff[i].buff.Equals("FastSwim"))
					{
						base.GetComponent<Rigidbody>().drag = 20f - CPlayerData.Instance.buff[i].value;
					}
				}
			}
			// Attacking a MoveDoor starts state 900: pause, camera fade-out, hitbox off, and a
			// teleport to the door's target. Update ends the fade.
			if (collider.name.Equals("MoveDoor") && this.playerstate == 4 && collider.GetComponent<CNextMoveTarget>() != null)
			{
				this.playerstate = 900;
				CPlayerData.Instance.ispause = true;
				Camera.main.GetComponent<Animation>().Play("FadeOut");
				this.weaponecollision.gameObject.SetActive(false);
				base.transform.position = collider.GetComponent<CNextMoveTarget>().target.transform.position;
			}
			if (collider.name.Equals("PrincessColl"))
			{
				collider.transform.root.GetComponent<CPrincessInGame>().setstate();
				collider.gameObject.SetActive(false);
			}
			// Clear start: pauses in state 1000, plays idle, stops footsteps and sets dir to 5 ×
			// playerSpeed. The trigger is deactivated so this fires once.
			if (collider.name.Equals("Clear_DStart"))
			{
				CPlayerData.Instance.ispause = true;
				this.playerstate = 1000;
				this._animation.CrossFade("Idle");
				this._animationstate = this._animation["Idle"];
				CPlayerData.Instance.finishlaptime = CPlayerData.Instance.laptime;
				Vector3 velocity = base.GetComponent<Rigidbody>().velocity;
				velocity.x = 0f;
				base.GetComponent<Rigidbody>().velocity = velocity;
				base.transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
				base.transform.FindChild("FootStep").gameObject.SetActive(false);
				this.dir.x = this.playerSpeed * 5f;
				collider.gameObject.SetActive(false);
			}
			if (collider.tag.Equals("ObjectTrigger"))
			{
				if (collider.GetComponent<CDontFollow>() != null)
				{
					// An object trigger with CDontFollow sets the follow camera's state from its
					// x.
					Camera.main.GetComponent<CFollowCamera>().state = collider.GetComponent<CDontFollow>().x;
				}
				// Entering the Shop advances tutorial step 0 if that step is active. Attacking the
				// Shop while step 1 is active advances it, opens the shop popup and pauses.
				// Otherwise attacking only plays the resource toggle animation.
				if (collider.name.Equals("Shop") && this.tutorial.transform.FindChild("0").gameObject.activeInHierarchy)
				{
					((CTutorialController)this.tutorial.transform.FindChild("0").GetComponent<CTutorialController>()).nextStep();
				}
				if (this.playerstate == 4)
				{
					if (!collider.name.Equals("Shop"))
					{
						// Attacking the Hospital opens its popup, hides the Complete element and
						// pauses.
						if (collider.name.Equals("Hospital"))
						{
							this.uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
							this.uiCamera.transform.FindChild("PopUpUI/Hospital").gameObject.SetActive(true);
							this.uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Complete").gameObject.SetActive(false);
							CPlayerData.Instance.ispause = true;
						}
					}
					else if (!this.tutorial.transform.FindChild("1").gameObject.activeInHierarchy)
					{
						this.uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Toggle").GetComponent<Animation>().Play();
					}
					else
					{
						((CTutorialController)this.tutorial.transform.FindChild("1").GetComponent<CTutorialController>()).nextStep();
						this.uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
						this.uiCamera.transform.FindChild("PopUpUI").FindChild("Shop").gameObject.SetActive(true);
						this.uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Complete").gameObject.SetActive(false);
						collider.transform.parent.FindChild("Sound/Open").GetComponent<AudioSource>().Play();
						CPlayerData.Instance.ispause = true;
					}
				}
			}
			// Poison fog kills outright: pause, hide retry, hit points set to 0, HUD refreshed.
			// Update's paused branch then plays the death.
			if (collider.tag.Equals("PoisionFog"))
			{
				CPlayerData.Instance.ispause = true;
				this.uiCamera.GetComponent<CUIController>().retrybutton.SetActive(false);
				CPlayerData.Instance.playerHitPoint = 0;
				this.uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
			}
			else if (collider.tag.Equals("Trap"))
			{
				if (this.unbeatabletime2 <= 0f)
				{
					// At 1 hit point or less, 2 seconds of invulnerability are granted before the
					// checks below. The hit-point step is therefore skipped, and a trap never
					// finishes the player.
					if (CPlayerData.Instance.playerHitPoint <= 1)
					{
						this.unbeatabletime = 2f;
					}
					// A positive shield absorbs the hit first. Trap damage comes from
					// InterfaceTrap on the collider's parent or grandparent. The floating number
					// shows the damage, or the remaining shield if the hit exceeds it.
					if (this.shiled > 0)
					{
						int dmg = 0;
						if (collider.transform.parent.GetComponent<InterfaceTrap>() != null)
						{
							dmg = collider.transform.parent.GetComponent<InterfaceTrap>().damage;
						}
						else if (collider.transform.parent.parent.GetComponent<InterfaceTrap>() != null)
						{
							dmg = collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
						}
						GameObject dfont = (GameObject)UnityEngine.Object.Instantiate(this.shiledefonts);
						dfont.transform.position = base.transform.position + Vector3.up * 2f;
						// Digits are shown by enabling child i (1, 10, 100, 1000, 10000) and its
						// digit child, skipping leading zeros. For 347: 7 under 1, 4 under 10, 3
						// under 100, nothing higher.
						for (int i = 1; i < 100000; i *= 10)
						{
							if (dmg < this.shiled)
							{
								if (dmg / i > 0)
								{
									int n = dmg / i % 10;
									dfont.transform.FindChild(string.Concat(i)).FindChild(string.Concat(n)).gameObject.SetActive(true);
								}
							}
							else if (this.shiled / i > 0)
							{
								int num = this.shiled / i % 10;
								dfont.transform.FindChild(string.Concat(i)).FindChild(string.Concat(num)).gameObject.SetActive(true);
							}
						}
						this.unbeatabletime2 = 1f;
						// The shield may go negative: a shield of 30 hit for 50 becomes −20, after
						// which the bar empties and the Shiled buff is removed.
						this.shiled -= dmg;
						this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<UnityEngine.UI.Image>().fillAmount = (float)this.shiled / (float)this.fshield;
						if (this.shiled <= 0)
						{
							for (int j = 0; j < CPlayerData.Instance.buff.Count; j++)
							{
								if (CPlayerData.Instance.buff[j].buff.Equals("Shiled"))
								{
									this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
									base.transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
									CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[j]);
									this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<UnityEngine.UI.Image>().fillAmount = 0f;
								}
							}
						}
					}
					// Once the shield is used up, the hit reaches hit points only if no
					// invulnerability is running. A 2-second window then starts and the flicker
					// restarts.
					if (this.shiled <= 0)
					{
						if (this.unbeatabletime <= 0f)
						{
							if (!this.hitudio.isPlaying)
							{
								this.hitudio.Play();
							}
							CPlayerData.Instance.vibe();
							Camera.main.GetComponent<Animation>().Play("damaged");
							this.unbeatabletime = 2f;
							this.changetime = 0;
							this.playercolor.r = 1f;
							this.playercolor.g = 1f;
							this.playercolor.b = 1f;
							GameObject effect1 = (GameObject)UnityEngine.Object.Instantiate(base.transform.FindChild("Effect").FindChild("Effect1").gameObject);
							effect1.transform.parent = base.transform;
							effect1.transform.parent = base.transform;
							effect1.transform.localPosition = new Vector3(0f, 0f, 0f);
							effect1.SetActive(true);
							this.delta = 0f;
							int dam = 0;
							// With the shield at 0, the trap's full damage applies and armor is
							// ignored. With a negative shield, only the overflow minus armor
							// applies: −20 with armor 5 gives 15. The shield is then reset to 0.
							if (this.shiled >= 0)
							{
								if (collider.transform.parent.GetComponent<InterfaceTrap>() != null)
								{
									dam = collider.transform.parent.GetComponent<InterfaceTrap>().damage;
								}
								else if (collider.transform.parent.parent.GetComponent<InterfaceTrap>() != null)
								{
									dam = collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
								}
								if (collider.transform.parent.GetComponent<InterfaceTrap>() != null)
								{
									CPlayerData.Instance.playerHitPoint -= collider.transform.parent.GetComponent<InterfaceTrap>().damage;
								}
								else if (collider.transform.parent.parent.GetComponent<InterfaceTrap>() != null)
								{
									CPlayerData.Instance.playerHitPoint -= collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
								}
							}
							else
							{
								dam = Mathf.Max(0, -this.shiled - this.armor);
								CPlayerData.Instance.playerHitPoint -= dam;
								this.shiled = 0;
							}
							GameObject dfont1 = (GameObject)UnityEngine.Object.Instantiate(this.damagefonts);
							dfont1.transform.position = base.transform.position + Vector3.up * 1.6f;
							for (int k = 1; k < 100000; k *= 10)
							{
								if (dam / k > 0)
								{
									int num1 = dam / k % 10;
									dfont1.transform.FindChild(string.Concat(k)).FindChild(string.Concat(num1)).gameObject.SetActive(true);
								}
							}
							// Hit points are clamped to at least 1 here, so trap, enemy and bullet
							// damage cannot kill.
							if (CPlayerData.Instance.playerHitPoint < 1)
							{
								CPlayerData.Instance.playerHitPoint = 1;
							}
							((CUIController)this.uiCamera.GetComponent<CUIController>()).setPlayerHitPoint();
						}
					}
				}
				else
				{
					return;
				}
			}
			else if (collider.tag.Equals("Enemy"))
			{
				// Colliders named TedColl deal no damage. Neither do enemies whose
				// InterfaceNonePlayer, on the parent or grandparent, reports 0 hit points or
				// fewer.
				if (CPlayerData.Instance.playerHitPoint <= 1)
				{
					this.unbeatabletime = 2f;
				}
				if (!collider.name.Equals("TedColl"))
				{
					if (collider.transform.parent.GetComponent<InterfaceNonePlayer>() == null || collider.transform.parent.GetComponent<InterfaceNonePlayer>().getHitPoint() > 0)
					{
						if (collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() == null || collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().getHitPoint() > 0)
						{
							if (this.unbeatabletime2 > 0f)
							{
								return;
							}
							if (this.shiled > 0)
							{
								int dmg = 0;
								if (collider.transform.parent.GetComponent<InterfaceNonePlayer>() != null)
								{
									dmg = collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk;
								}
								else if (collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() != null)
								{
									dmg = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk;
								}
								GameObject dfont = (GameObject)UnityEngine.Object.Instantiate(this.shiledefonts);
								dfont.transform.position = base.transform.position + Vector3.up * 2f;
								for (int i = 1; i < 100000; i *= 10)
								{
									if (dmg < this.shiled)
									{
										if (dmg / i > 0)
										{
											int n = dmg / i % 10;
											dfont.transform.FindChild(string.Concat(i)).FindChild(string.Concat(n)).gameObject.SetActive(true);
										}
									}
									else if (this.shiled / i > 0)
									{
										int num = this.shiled / i % 10;
										dfont.transform.FindChild(string.Concat(i)).FindChild(string.Concat(num)).gameObject.SetActive(true);
									}
								}
								this.unbeatabletime2 = 1f;
								this.shiled -= dmg;
								this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<UnityEngine.UI.Image>().fillAmount = (float)this.shiled / (float)this.fshield;
								if (this.shiled <= 0)
								{
									for (int j = 0; j < CPlayerData.Instance.buff.Count; j++)
									{
										if (CPlayerData.Instance.buff[j].buff.Equals("Shiled"))
										{
											this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
											base.transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
											CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[j]);
											this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<UnityEngine.UI.Image>().fillAmount = 0f;
										}
									}
								}
							}
							if (this.shiled <= 0)
							{
								if (this.unbeatabletime <= 0f)
								{
									if (!this.hitudio.isPlaying)
									{
										this.hitudio.Play();
									}
									Camera.main.GetComponent<Animation>().Play("damaged");
									CPlayerData.Instance.vibe();
									this.unbeatabletime = 2f;
									this.changetime = 0;
									this.playercolor.r = 1f;
									this.playercolor.g = 1f;
									this.playercolor.b = 1f;
									GameObject effect1 = (GameObject)UnityEngine.Object.Instantiate(base.transform.FindChild("Effect").FindChild("Effect1").gameObject);
									effect1.transform.parent = base.transform;
									effect1.transform.parent = base.transform;
									effect1.transform.localPosition = new Vector3(0f, 0f, 0f);
									effect1.SetActive(true);
									this.delta = 0f;
									Vector3 vel = base.GetComponent<Rigidbody>().velocity;
									vel.x = 0f;
									base.GetComponent<Rigidbody>().velocity = vel;
									this.weapon.gameObject.SetActive(false);
									int dmgf = 0;
									if (this.shiled >= 0)
									{
										if (collider.transform.parent.GetComponent<InterfaceNonePlayer>() != null)
										{
											// Enemy damage is atk minus armor plus shield (the
											// shield adds nothing at 0), floored at 0. atk 12 and
											// armor 5 give 7.
											dmgf = collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk - this.armor + this.shiled;
											if (dmgf < 0)
											{
												dmgf = 0;
											}
											CPlayerData.Instance.playerHitPoint -= dmgf;
										}
										else if (collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() != null)
										{
											dmgf = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk - this.armor + this.shiled;
											if (dmgf < 0)
											{
												dmgf = 0;
											}
											CPlayerData.Instance.playerHitPoint -= dmgf;
										}
									}
									else
									{
										dmgf = Mathf.Max(0, -this.shiled - this.armor);
										CPlayerData.Instance.playerHitPoint -= dmgf;
										this.shiled = 0;
									}
									GameObject dfont1 = (GameObject)UnityEngine.Object.Instantiate(this.damagefonts);
									dfont1.transform.position = base.transform.position + Vector3.up * 1.6f;
									for (int k = 1; k < 100000; k *= 10)
									{
										if (dmgf / k > 0)
										{
											int num1 = dmgf / k % 10;
											dfont1.transform.FindChild(string.Concat(k)).FindChild(string.Concat(num1)).gameObject.SetActive(true);
										}
									}
									if (CPlayerData.Instance.playerHitPoint < 1)
									{
										CPlayerData.Instance.playerHitPoint = 1;
									}
									((CUIController)this.uiCamera.GetComponent<CUIController>()).setPlayerHitPoint();
								}
							}
						}
					}
				}
			}
			else if (collider.tag.Equals("Boss"))
			{
				// Boss hits ignore shield, armor and the hit-point floor. They push the player
				// away by 250 × knockbackpower, toward whichever side of the collider the bottom
				// child is on.
				if (this.unbeatabletime <= 0f)
				{
					if (!this.hitudio.isPlaying)
					{
						this.hitudio.Play();
					}
					this.unbeatabletime = 2f;
					this.changetime = 0;
					this.playercolor.r = 1f;
					this.playercolor.g = 1f;
					this.playercolor.b = 1f;
					GameObject effect1 = (GameObject)UnityEngine.Object.Instantiate(base.transform.FindChild("Effect").FindChild("Effect1").gameObject);
					effect1.transform.parent = base.transform;
					effect1.transform.parent = base.transform;
					effect1.transform.localPosition = new Vector3(0f, 0f, 0f);
					effect1.SetActive(true);
					this.delta = 0f;
					Vector3 vel = base.GetComponent<Rigidbody>().velocity;
					vel.x = 0f;
					base.GetComponent<Rigidbody>().velocity = vel;
					float f = collider.transform.parent.GetComponent<InterfaceNonePlayer>().knockbackpower;
					if (base.transform.FindChild("bottom").position.x - collider.transform.position.x < 0f)
					{
						base.GetComponent<Rigidbody>().AddForce(new Vector2(-250f * f, 0f));
					}
					else if (base.transform.FindChild("bottom").position.x - collider.transform.position.x > 0f)
					{
						base.GetComponent<Rigidbody>().AddForce(new Vector2(250f * f, 0f));
					}
					CPlayerData.Instance.playerHitPoint -= collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk;
					((CUIController)this.uiCamera.GetComponent<CUIController>()).setPlayerHitPoint();
				}
			}
			else if (collider.tag.Equals("EnemyBullet"))
			{
				// Bullets follow the enemy rules, but read InterfaceNonePlayer from the bullet
				// itself.
				if (CPlayerData.Instance.playerHitPoint <= 1)
				{
					this.unbeatabletime = 2f;
				}
				if (this.unbeatabletime2 > 0f)
				{
					return;
				}
				// The bullet shield display shows the incoming damage, not the remaining shield.
				if (this.shiled > 0)
				{
					int dmg = 0;
					dmg = collider.transform.GetComponent<InterfaceNonePlayer>().atk;
					GameObject dfont = (GameObject)UnityEngine.Object.Instantiate(this.shiledefonts);
					dfont.transform.position = base.transform.position + Vector3.up * 1.6f;
					for (int i = 1; i < 100000; i *= 10)
					{
						if (dmg / i > 0)
						{
							int n = dmg / i % 10;
							dfont.transform.FindChild(string.Concat(i)).FindChild(string.Concat(n)).gameObject.SetActive(true);
						}
					}
					this.unbeatabletime2 = 1f;
					this.shiled -= dmg;
					this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<UnityEngine.UI.Image>().fillAmount = (float)this.shiled / (float)this.fshield;
					if (this.shiled <= 0)
					{
						for (int j = 0; j < CPlayerData.Instance.buff.Count; j++)
						{
							if (CPlayerData.Instance.buff[j].buff.Equals("Shiled"))
							{
								this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
								base.transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
								CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[j]);
								this.uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<UnityEngine.UI.Image>().fillAmount = 0f;
							}
						}
					}
				}
				if (this.shiled <= 0)
				{
					if (this.unbeatabletime <= 0f)
					{
						// Bullets without InterfaceNonePlayer do no damage.
						if (collider.transform.GetComponent<InterfaceNonePlayer>() == null)
						{
							return;
						}
						if (!this.hitudio.isPlaying)
						{
							this.hitudio.Play();
						}
						CPlayerData.Instance.vibe();
						Camera.main.GetComponent<Animation>().Play("damaged");
						this.unbeatabletime = 2f;
						this.changetime = 0;
						GameObject effect1 = (GameObject)UnityEngine.Object.Instantiate(base.transform.FindChild("Effect").FindChild("Effect1").gameObject);
						effect1.transform.parent = base.transform;
						effect1.transform.localPosition = new Vector3(0f, 0f, 0f);
						effect1.SetActive(true);
						this.delta = 0f;
						Vector3 vel = base.GetComponent<Rigidbody>().velocity;
						vel.x = 0f;
						base.GetComponent<Rigidbody>().velocity = vel;
						int dmg1 = 0;
						if (this.shiled >= 0)
						{
							dmg1 = collider.transform.GetComponent<InterfaceNonePlayer>().atk - this.armor + this.shiled;
							if (dmg1 < 0)
							{
								dmg1 = 0;
							}
							CPlayerData.Instance.playerHitPoint -= dmg1;
						}
						else
						{
							dmg1 = Mathf.Max(0, -this.shiled - this.armor);
							CPlayerData.Instance.playerHitPoint -= dmg1;
							this.shiled = 0;
						}
						GameObject dfont1 = (GameObject)UnityEngine.Object.Instantiate(this.damagefonts);
						dfont1.transform.position = base.transform.position + Vector3.up * 1.6f;
						for (int k = 1; k < 100000; k *= 10)
						{
							if (dmg1 / k > 0)
							{
								int num = dmg1 / k % 10;
								dfont1.transform.FindChild(string.Concat(k)).FindChild(string.Concat(num)).gameObject.SetActive(true);
							}
						}
						// A bullet named Push knocks the player back and up with force (300 ×
						// direction.x, 500) and locks input for 800 ms.
						if (collider.transform.name.Equals("Push"))
						{
							this.lostcontrolltime = 800;
							base.GetComponent<Rigidbody>().AddForce(new Vector2(300f * collider.GetComponent<InterfaceNonePlayer>().direction.x, 500f));
						}
						if (CPlayerData.Instance.playerHitPoint < 1)
						{
							CPlayerData.Instance.playerHitPoint = 1;
						}
						((CUIController)this.uiCamera.GetComponent<CUIController>()).setPlayerHitPoint();
						// Single-use bullets are deactivated after hitting; looping ones stay
						// active.
						if (!collider.transform.GetComponent<InterfaceNonePlayer>().isloop)
						{
							collider.gameObject.SetActive(false);
						}
					}
					// A Catch bullet snaps the player's x to its own and sets isnonecontroll,
					// which zeroes movement input. This happens whenever the shield is empty, even
					// during invulnerability.
					if (collider.name.Equals("Catch"))
					{
						base.transform.position = new Vector3(collider.transform.position.x, base.transform.position.y, base.transform.position.z);
						this.isnonecontroll = true;
					}
				}
			}
		}
		else
		{
			// While paused, touching the clear end enters state 1010. The first time only, it
			// starts loading scene 0, refills hit points, records tutorial step 9 and writes saved
			// data.
			if (collider.name.Equals("Clear_DEnd"))
			{
				this.playerstate = 1010;
				this._animation.CrossFade("Idle");
				this._animationstate = this._animation["Idle"];
				base.GetComponent<Rigidbody>().velocity = Vector3.zero;
				if (CPlayerData.Instance.nextlevelprogress == null)
				{
					CPlayerData.Instance.nextlevelprogress = Application.LoadLevelAsync(0);
					CPlayerData.Instance.nextlevelprogress.allowSceneActivation = false;
					GameObject.Find("UICamera").transform.FindChild("NextSeneLoading").gameObject.SetActive(true);
					CPlayerData.Instance.ispause = true;
					CPrefabManager.Instance.isSetting = false;
					CPlayerData.Instance.nextlevelprogress.allowSceneActivation = true;
					CPlayerData.Instance.playerHitPoint = CPlayerData.Instance.playerMaxHitPoint;
					CGameSystemManager.Instance.gameObject.GetComponent<CUILoadingFromCDN>().vd.istutorial = true;
					CGameSystemManager.Instance.gameObject.GetComponent<CUILoadingFromCDN>().vd.tutorialstep = 9;
					CGameSystemManager.Instance.gameObject.GetComponent<CUILoadingFromCDN>().write();
					CGameSystemManager.Instance.writePlayerData();
				}
			}
			return;
		}
	}
}
