/*
 * Runs the local player's avatar in a real-time raid. It turns the base controller's move, jump,
 * attack and skill calls into animation and Rigidbody motion for the body and an optional pet. The
 * integer playerstate is the state machine shared by every method: 0 idle, 1 moving, 4 melee, 6
 * skill, 20 user skill, 100 dead, and 1000 or more for clear or victory. Input methods refuse to
 * act above set thresholds. Update counts down millisecond timers from wall-clock ticks,
 * FixedUpdate expires buffs, and trigger contacts apply shield, armor and hit-point damage.
 * Position is broadcast every 0.03 seconds and damage is broadcast as it happens, both through
 * CRealTimeRaidManager.sendAll.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CRealTimeRaidPlayerController : CPlayerController {
	/// <summary>
	/// Update calls setInit on any frame where this is false, and setInit sets it to true, so the
	/// UI lookups run once.
	/// </summary>
	bool isInit = false;
	Animation _animation;
	AnimationState _animationstate;
	bool isClks;
	Ray ray;
	RaycastHit hit;
	Transform Joystick_Base;
	Transform Joystick_Stick;
	Camera uiCamera;
	bool isswim;
	bool isoriginice;
	float prevx, prevy;
	/// <summary>
	/// Values written in this class are 0, 1, 4, 6, 20, 100, 1000, 1010 and 1011, and Update also
	/// reads 1001. Movement and idle input return above 1000, Jump and MeleeAttack return above 10,
	/// SkillAttack returns above 4 and UserSkill returns above 5.
	/// </summary>
	int playerstate;
	/// <summary>
	/// Seconds of hit immunity that start after a shield absorbs a hit. Each shield path sets it to
	/// 1, Update lowers it by Time.deltaTime, and every damage path except Boss returns early while
	/// it is positive.
	/// </summary>
	float unbeatabletime2 = 0.0f;
	/// <summary>
	/// Seconds of breath left under water. Update drains it while isswim is true, and
	/// setSwim(false) refills it to breathtimer.
	/// </summary>
	float breathtime;
	Color playercolor;
	int joysticktouch;
	float delta = 0.0f;
	/// <summary>
	/// Jump multiplier used by Jump. setSwim switches it between playerJumpPower and
	/// waterJumpPower, and petjump is added on top.
	/// </summary>
	float playerjmp;
	/// <summary>
	/// Blocks Jump while true. Jump sets it, and OnCollisionStay clears it when a ground ray hits
	/// within 0.1 units; setSwim(true) and setJump also write it.
	/// </summary>
	bool isjumping = false;
	Ray jumpray;
	RaycastHit outjumpray;
	Ray upray;
	RaycastHit uprayhit;
	Ray shadowray;
	RaycastHit shadowhit;
	/// <summary>
	/// The "Jump" child, used as the origin of the downward landing ray in OnCollisionStay.
	/// </summary>
	Transform RayBottom;
	AudioSource attackaudio;
	AudioSource hitudio;
	AudioSource jumpaudio;
	/// <summary>
	/// Skill name passed to SkillAttack or UserSkill. It picks the Skill2 branch in Update, the
	/// "Effect/&lt;buff&gt;" child, and the stat change applied when a user skill finishes.
	/// </summary>
	string buff;
	int nextcombo;
	/// <summary>
	/// Victory countdown in milliseconds. setVictory sets it to 5000 and Update lowers it while
	/// playerstate is 1010.
	/// </summary>
	long currenttime = 0;
	/// <summary>
	/// Wall-clock milliseconds (Ticks / 10000, since a tick is 100 ns) taken at the end of the last
	/// Update. Every millisecond countdown subtracts now minus this value.
	/// </summary>
	long starttime;
	/// <summary>
	/// Milliseconds until the next blink toggle of the srs sprites while unbeatabletime runs.
	/// Damage sets it to 0 so the first toggle happens at once.
	/// </summary>
	long changetime;
	bool bclk;
	bool isOngame = true;
	Rigidbody _rigidbody;
	bool isskill = false;
	/// <summary>
	/// Flat damage reduction set by the Defence buff and cleared to 0 when that buff expires.
	/// </summary>
	int armor;
	/// <summary>
	/// Ice flag captured in Start and restored by setSwim(false) when leaving water.
	/// </summary>
	bool tempisonice;
	/// <summary>
	/// Milliseconds set to 800 by a "Push" enemy bullet. OnCollisionStay zeroes it once it has
	/// fallen to 600 or less, so at least about 200 ms must pass before contact clears it.
	/// </summary>
	long lostcontrolltime;
	/// <summary>
	/// Velocity forced every frame while playerstate is 1001. Its x is set when a Clear_DStart
	/// trigger is touched.
	/// </summary>
	Vector3 dir;
	CNextScene next;
	long checkcurrent;
	/// <summary>
	/// Remaining shield points. Each hit subtracts from it and it may go negative, in which case
	/// the overflow becomes hit-point damage.
	/// </summary>
	int shiled;
	/// <summary>
	/// Shield value at activation, used as the denominator of the shield bar fill.
	/// </summary>
	int fshield;
	/// <summary>
	/// Weapon atk before AtkUp raised it. FixedUpdate writes it back when AtkUp expires.
	/// </summary>
	int prevatk;
	/// <summary>
	/// Speed bonus of 0.02 from a pet "Speed" skill, added to playerSpeed in every velocity
	/// formula. Update resets it to 0 once the pet child is gone.
	/// </summary>
	float petspeed = 0.0f;
	/// <summary>
	/// Jump bonus of 0.02 from a pet "Jump" skill, added to playerjmp. It is reset the same way as
	/// petspeed.
	/// </summary>
	float petjump = 0.0f;
	CPlayerSkillBullet useskill;
	/// <summary>
	/// Absolute horizontal knockback speed. While it is above 0.1, movement, idle and jump input
	/// are ignored. setpush sets it and FixedUpdate decays it.
	/// </summary>
	float pushvelocity = 0.0f;
	public Transform skills;
	/// <summary>
	/// Millisecond cooldown after a MoveDoor teleport. Update counts it down.
	/// </summary>
	long doortime;
	Vector3 prevpos;

	System.Collections.Generic.List<Touch> touches = new System.Collections.Generic.List<Touch>();
	/// <summary>
	/// Child sprites named "L", hidden on collection and toggled on and off to blink the player
	/// while unbeatabletime is positive.
	/// </summary>
	System.Collections.Generic.List<SpriteRenderer> srs = new System.Collections.Generic.List<SpriteRenderer> ();

	/// <summary>
	/// Action codes sent in the position broadcast: ID, ML, MR, AK, SK, SK2, VC, DD, or a user
	/// skill's buff name. onact is the current one.
	/// </summary>
	string prevact = "ID";
	string onact = "ID";
	string prevdir = "ID";


	/// <summary>
	/// Builds the avatar when needed, caches components, picks audio sources, starts the network
	/// broadcast and resets per-run state.
	/// </summary>
	void Start(){
		// Only when CPrefabManager is not in setting mode is the existing Body replaced by
		// default_body_clone, given the default weapon, and given a pet if one is configured.
		if (!CPrefabManager.Instance.isSetting && transform.FindChild ("Body")!=null) { 		
			Destroy(transform.FindChild("Body").gameObject);
			GameObject Body = Instantiate(CPrefabManager.Instance.default_body_clone) as GameObject;
			Body.name = "Body";
			Body.transform.parent = transform;
			Body.transform.localPosition = new Vector3 (-4.06f, 1.776f, 0f);
			GameObject weapon = Instantiate(CPrefabManager.Instance.weapone[CPrefabManager.Instance.default_w_idx]) as GameObject;
			weapon.transform.parent = Body.transform.FindChild("Body").FindChild("Weapon") ;
			weapon.transform. localPosition = Vector3.zero;
			weapon.transform.localRotation = Quaternion.identity;
			weapon.transform.localScale = new Vector3(1f,1f,1f);
			// this.weapon is the WeaponArea transform that gets toggled on and off.
			// weaponecollision is its CCheckWeapontoMob, which holds atk, skills and hit colliders
			// for the rest of the class.
			this.weapon = weapon.transform.FindChild("WeaponArea");
			weaponecollision = weapon.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>();

			// A pet is attached only if a default pet prefab exists and its hit points are above
			// zero. Pet types 0, 1 and 2 each get a fixed local offset, rotation and scale.
			if(CPrefabManager.Instance.default_pet != null && CPlayerData.Instance.petHitPoint >0) {
				GameObject pet = Instantiate(CPrefabManager.Instance.default_pet) as GameObject;
				pet.transform.parent = transform;
				if(pet.GetComponent<CPetFollowplayer>().type == 0) {
					pet.transform.localPosition = new Vector3(0f, 0.173f, 0);
					pet.transform.localEulerAngles = new Vector3(25.6884f, 90f, 0f);
					pet.transform.localScale = new Vector3(0.007864715f,0.09094495f,0.09094495f);
				} else if(pet.GetComponent<CPetFollowplayer>().type == 1) {
					pet.transform.localPosition = new Vector3(-0.107f, 0.039f, 0f);
					pet.transform.localEulerAngles = new Vector3(0, 90f, 0f);
					pet.transform.localScale = new Vector3(0.007864715f,2f,2f);
				} else if(pet.GetComponent<CPetFollowplayer>().type == 2) {
					pet.transform.localPosition = new Vector3(0f, 0.04f, 0f);
					pet.transform.localEulerAngles = new Vector3(0, 90f, 0f);
					pet.transform.localScale = new Vector3(0.007864715f,2f,2f);
				}
				pet.name = "Pet";
				pet.GetComponent<Animation>().Play("idle");
				pet.SetActive(true);
			}
		}
		// The jump multiplier starts at the land value; setSwim swaps it while in water.
		playerjmp = playerJumpPower;
		_animation = transform.FindChild ("Body").GetComponent<Animation> ();
		_animation.Play ("Idle");
		_animationstate = _animation ["Idle"];
		currenttime = 0;
		playerstate = 0;
		playercolor.r = 1.0f;
		playercolor.g = 1.0f;
		playercolor.b = 1.0f;
		System.GC.Collect ();
		RayBottom = transform.FindChild("Jump");
		_rigidbody = GetComponent<Rigidbody>();

		// Audio sources are matched by clip name. A source whose clip matches none of the three
		// names is left unassigned.
		AudioSource[] audiosources = GetComponents<AudioSource> ();
		for (int i = 0; i < audiosources.Length; i++) {
			if(audiosources[i].clip.name.Equals("SMS02")) {
				attackaudio = audiosources[i];
			} else if(audiosources[i].clip.name.Equals("SCF03")) {
				hitudio = audiosources[i];
			} else if(audiosources[i].clip.name.Equals("jump2")) {
				jumpaudio = audiosources[i];
			}
		}

		// The broadcast coroutine starts only when a raid manager exists.
		if(CRealTimeRaidManager.Instance!=null) {
			StartCoroutine("sendAll");
		}

		breathtime = breathtimer;
		CPlayerData.Instance.addgold = 0;
		// When isre is set, the player is moved back to the position stored in CPlayerData.
		if(CPlayerData.Instance.isre) {
			transform.position = CPlayerData.Instance.prevpos;
		}
		dir = Vector3.zero;
		checkcurrent = 1000;
		// Wall-clock milliseconds. Update measures elapsed time against this value.
		starttime = System.DateTime.Now.Ticks/10000;
		// Both copies of the starting ice flag are kept, so pet, buff and water overrides can be
		// undone later.
		isoriginice = isonice;
		tempisonice = isonice;
		// Buffs from an earlier run are cleared so FixedUpdate does not expire stale entries on
		// this player.
		CPlayerData.Instance.buff.Clear();
	}

	/// <summary>
	/// Per-frame driver. In order, it applies pet and ice modifiers, HUD locks, the shadow, sprite
	/// collection and the clear or victory states, then runs the timers, breath, friction, attack
	/// and skill timing, and user-skill completion. starttime is refreshed last.
	/// </summary>
	void Update() {
		// In level 0 the pet is destroyed and the rest of this frame is skipped.
		if(transform.FindChild("Pet") != null) {
			if(Application.loadedLevel == 0) {
				Destroy(transform.FindChild("Pet").gameObject);
				return;
			}
			if(transform.FindChild("Pet").gameObject.activeInHierarchy) {
				Vector3 temppos = transform.FindChild("Body").localPosition;
				// Start places Body at local y 1.776, below 2, so the first frame with an active
				// pet lifts the body by a fixed height for that pet type. That takes local y past
				// the check, so the lift and the skill scan do not repeat. setDead restores 1.776.
				if(temppos.y < 2.0f) {
					if(transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 0) {
						transform.FindChild("Body").position = transform.FindChild("Body").position + Vector3.up * 0.556f;
					}  else if(transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 1) {
						transform.FindChild("Body").position = transform.FindChild("Body").position + Vector3.up * 0.792f;
					}  else if(transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 2) {
						transform.FindChild("Body").position = transform.FindChild("Body").position + Vector3.up * 0.664f;
					}
					transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
					for(int k = 0; k < transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length;k++) {
						if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[k].Equals("Speed")) {
							petspeed = 0.02f;
						} else if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[k].Equals("Jump")) {
							petjump = 0.02f;
						} else if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[k].Equals("IceBreak")) {
							isonice = false;
						}
					}
				}

			}

			// This check runs every frame, even when the pet is inactive, so a pet with IceBreak
			// keeps ice sliding off.
			for(int k = 0; k < transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length;k++) {
				if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[k].Equals("IceBreak")) {
					isonice = false;
				}
			}
		}

		// Pet bonuses are dropped once the pet child no longer exists, for example after setDead
		// destroys it.
		if(petspeed > 0 && transform.FindChild("Pet") == null) {
			petspeed = 0.0f;
		}
		if(petjump > 0.0f && transform.FindChild("Pet") == null) {
			petjump = 0.0f;
		}

		// Out of water, ice comes back from the starting flag when there is no pet, and then any
		// IceBreak buff that is still running forces it off again.
		if(! isswim) {
			if(!isonice && transform.FindChild("Pet") == null) {
				isonice = isoriginice;
			}

			for(int i = 0; i< CPlayerData.Instance.buff.Count; i++) {
				if(CPlayerData.Instance.buff[i].currenttime > 0 && CPlayerData.Instance.buff[i].buff.Equals("IceBreak")) {
					isonice = false;
				}
			}
		}

		// In the clear, victory and result states, the character icon and option buttons are
		// disabled and popups are closed every frame.
		if(playerstate >= 1000) {
			uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Cha_Icon").GetComponent<Button>().enabled = false;
			uiCamera.transform.FindChild("PopUpUI/Info").gameObject.SetActive(false);
			uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Option/Button").GetComponent<Button>().enabled = false;
			uiCamera.transform.FindChild("PopUpUI/OptionPopup/Option/Button_Close/Button").GetComponent<CCloseAnimation>().close();
		}
		// The shadow snaps to the nearest solid, non-Enemy surface below. Example: the ray starts
		// 1 unit above the player; if the floor is hit at distance 3, the shadow goes 2 units
		// below the player, which is the floor. With no hit, mindistance stays 100000 and the
		// shadow is sent far below.
		if(_shadow != null) {
			shadowray.origin = transform.position + Vector3.up* 1;
			shadowray.direction = Vector3.down;
			float mindistance = 100000;
			RaycastHit[] hits = Physics.RaycastAll(shadowray);
			for(int j = 0; j < hits.Length; j++) {
				if(!hits[j].transform.tag.Equals("Enemy")) {
					if(!hits[j].collider.isTrigger) {
						if(hits[j].distance < mindistance) {
							mindistance = hits[j].distance;
						}
					}
				}
			}

			_shadow.transform.position = transform.position + Vector3.down * (mindistance -1);
		}
		// Rescans until 9 sprites are held. Found "L" sprites are hidden, and Contains stops them
		// being added twice.
		if(srs.Count < 9) {
			SpriteRenderer[] s = GetComponentsInChildren<SpriteRenderer> ();
			for(int i = 0 ; i < s.Length; i ++) {
				if(s[i].name.Equals("L")) {
					s[i].gameObject.SetActive(false);
					if(! srs.Contains(s[i])) {
						srs.Add(s[i]);
					}
				}
			}
		}
		// In state 1001 the stored clear velocity is reapplied every frame. In state 1010 the
		// victory timer runs down by elapsed milliseconds, and at zero the result popup opens and
		// the manager is set to Resulting.
		if(playerstate == 1001) {
			GetComponent<Rigidbody>().velocity = dir;
		} else if(playerstate == 1010) {
			if(currenttime > 0) {
				currenttime -= (System.DateTime.Now.Ticks/10000) - starttime;
			} else {
				playerstate = 1011;
				GameObject.Find("UICamera").transform.FindChild("PopUpUI/Result").gameObject.SetActive(true);
				CRealTimeRaidManager.Instance.state = CRealTimeRaidManager.State.Resulting ;
			}
			// starttime is refreshed here so the 1010 countdown is not charged the same interval
			// again; the final line of Update refreshes it too.
			starttime = System.DateTime.Now.Ticks/10000;
		}
		// If the Animation reference was lost, for example because Body was replaced, it is
		// fetched again and reset to Idle.
		if(_animation == null) {
			_animation = transform.FindChild ("Body").GetComponent<Animation> ();
			_animation.Play("Idle");
			_animationstate = _animation ["Idle"];
			if(transform.FindChild("Pet") != null) {
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
			}
		}
		if (!isInit) {
			setInit();
		}

		if (this.lostcontrolltime > 0) {
			this.lostcontrolltime -= System.DateTime.Now.Ticks/10000-starttime;
		}		
		if(unbeatabletime2 > 0.0f) {
			unbeatabletime2 -= Time.deltaTime;
		}

		// While invulnerable, the "L" sprites flip every 100 ms. Afterwards they are forced
		// hidden, and destroyed entries are dropped from the list.
		if(unbeatabletime > 0.0f) {
			unbeatabletime -= Time.deltaTime;
			if(changetime > 0) {
				changetime -= (System.DateTime.Now.Ticks/10000) - starttime;
			} else {
				changetime = 100;
				for(int i = 0 ; i < srs.Count; i ++) {
					srs[i].transform.gameObject.SetActive(! srs[i].transform.gameObject.activeInHierarchy);
				}
			}
		} else {
			for(int i = 0 ; i < srs.Count; i ++) {
				if(srs[i] ==null) {
					srs.Remove (srs[i]);
				} else {
					srs[i].transform.gameObject.SetActive(false);
				}
			}
		}
		// _current is a millisecond countdown; gravity is turned back on once it reaches zero.
		if(_current <=0) {
			GetComponent<Rigidbody>().useGravity = true;
		} else {
			_current -= System.DateTime.Now.Ticks/10000-starttime;
		}
		// Breath drains by Time.deltaTime, scaled by a LongBreath buff's value. Example: value 0.5
		// halves the drain, so a 10 s breathtimer lasts 20 s. The bar fill is breathtime /
		// breathtimer. At zero the player drowns: Swim_Dead plays, physics and the collider stop,
		// and hit points become 0.
		if(isswim) {
			if(breathtime > 0.0f) {
				bool islongtimer = false;
				float timervalue = 1.0f;
				for(int i = 0 ; i < CPlayerData.Instance.buff.Count; i++) {
					if(CPlayerData.Instance.buff[i].buff.Equals("LongBreath")) {
						islongtimer = true;
						timervalue = CPlayerData.Instance.buff[i].value;
					}
				}
				if(!islongtimer) {
					breathtime -= Time.deltaTime;
				} else {
					breathtime -= Time.deltaTime *timervalue;
				}
				breath.GetComponent<Image>().fillAmount = breathtime /breathtimer;
			} else {
				breath.GetComponent<Image>().fillAmount = 0.0f;
				_animation.Play("Swim_Dead");
				_animationstate = _animation["Swim_Dead"];
				GetComponent<Rigidbody>().isKinematic = true;
				GetComponent<CapsuleCollider>().enabled  = false;
				CPlayerData.Instance.playerHitPoint = 0;
				breatheffect.gameObject.SetActive(false);
				uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
			}
		}

		// Ground friction. Off ice and idle, horizontal speed keeps 90% each frame, so 5 becomes
		// 4.5 and then 4.05.
		if(!isonice && playerstate == 0) {
			Vector3 v = GetComponent<Rigidbody>().velocity;
			v.x *= 0.9f;
			GetComponent<Rigidbody>().velocity = v;
		}

		// In attack states, horizontal speed is cut to 30% each frame unless a knockback is still
		// above 0.1.
		if(playerstate >= 4 && playerstate <= 6) {

			if(pushvelocity <= 0.1f) {
				Vector2 vec =  GetComponent<Rigidbody> ().velocity;
				vec.x *= 0.3f;
				GetComponent<Rigidbody> ().velocity = vec;
			}
			// The melee hit collider is live only after the first 5% of the clip, and the swing
			// sound plays from that point.
			if (playerstate == 4) {
				if (_animationstate.normalizedTime < 0.05f ) {
					weaponecollision.gameObject.SetActive(false);
				} else {
					weaponecollision.gameObject.SetActive(true);
				}

				if(_animationstate.normalizedTime > 0.05f && !attackaudio.isPlaying) {
					attackaudio.Play();
				}

			}
			// isskill stays true until the firing point of the skill clip is reached, and it is
			// then cleared so the skill fires only once per activation.
			if(isskill) {
				if(buff.Equals("Skill2")) {

					// Skill2 fires at 52% of its clip. The secondary "Iamge/WeaponArea" collider
					// takes weapon atk times skilldmg (atk 100, skilldmg 1.5 gives 150), the
					// primary collider is shut off, and a bullet copy of useskill is spawned.
					if (_animationstate.normalizedTime > 0.52f ) {
						if(weaponecollision.skillbullet != null) {
							weaponecollision.transform.parent.FindChild ("Iamge/WeaponArea").
								GetComponent<CCheckWeapontoMob> ().removecolls ();
							weaponecollision.transform.parent.FindChild ("Iamge/WeaponArea").
								GetComponent<CCheckWeapontoMob> ().isskilluse = true;
							weaponecollision.transform.parent.FindChild ("Iamge/WeaponArea").
								GetComponent<CCheckWeapontoMob> ().atk = (int)(weaponecollision.atk  * useskill.skilldmg);

						
							weaponecollision.removecolls();
							weaponecollision.gameObject.SetActive (false);

							GameObject bullet = Instantiate (useskill.gameObject) as GameObject;

							bullet.transform.position = weaponecollision.transform.parent.FindChild ("Point").position;
							// Lazer bullets start from "Point_L" instead of "Point".
							if(bullet.GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Lazer) {
								bullet.transform.position = weaponecollision.transform.parent.FindChild ("Point_L").position;
							}
							bullet.transform.eulerAngles = transform.eulerAngles;
							// The facing from moveright (y = 0) gives bullet dir.x +1, and the
							// facing from moveleft (y = 180) gives -1.
							if (transform.eulerAngles.y <= 0f) {
								bullet.GetComponent<CPlayerSkillBullet> ().dir.x = 1f;
							} else if (transform.eulerAngles.y >= 90f) {
								bullet.GetComponent<CPlayerSkillBullet> ().dir.x = -1f;
							}

							bullet.GetComponent<CPlayerSkillBullet> ().power = weaponecollision.power;
							bullet.GetComponent<CPlayerSkillBullet> ().weaponedmg = weaponecollision.atk;


							bullet.SetActive (true);
							// isorigin marks this bullet as spawned by the local player.
							bullet.GetComponent<CRealTimePlayerSkillBullet>().isorigin = true;
						}


						isskill = false;
						attackaudio.Play();
					}
				} else {
					// Other skills fire at 80% of the clip. The "Skill" child animation plays, the
					// weapon's skill effect spawns at the weapon, and then either the Earthquake
					// effect collider takes the scaled atk or a bullet is spawned as for Skill2.
					if(_animationstate.normalizedTime > 0.8f) {
						transform.FindChild("Skill").gameObject.SetActive (true);
						transform.FindChild("Skill").GetComponent<Animation> ().Play();
						GameObject effect = Instantiate (weaponecollision.skilleffect) as GameObject;
						effect.transform.position = weapon.position;
						effect.transform.parent = transform;
						effect.transform.localEulerAngles = Vector3.zero;
						if(weaponecollision.skillbullet != null) {
							if (weaponecollision.skillbullet [0].GetComponent<CPlayerSkillBullet> ().Type == CPlayerSkillBullet.SkillType.Earthquake) {
								effect.transform.FindChild ("spark 08s/effect").GetComponent<CCheckWeapontoMob> ().atk = (int)(weaponecollision.atk * useskill.skilldmg);
								weaponecollision.removecolls ();
								weaponecollision.gameObject.SetActive (false);
							} else {
								GameObject bullet = Instantiate (useskill.gameObject) as GameObject;
								bullet.transform.position = weaponecollision.transform.parent.FindChild ("Point").position;
								if(bullet.GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Lazer) {
									bullet.transform.position = weaponecollision.transform.parent.FindChild ("Point_L").position;
								}
								bullet.transform.eulerAngles = transform.eulerAngles;
								if (transform.eulerAngles.y <= 0f) {
									bullet.GetComponent<CPlayerSkillBullet> ().dir.x = 1f;
								} else if (transform.eulerAngles.y >= 90f) {
									bullet.GetComponent<CPlayerSkillBullet> ().dir.x = -1f;
								}
								
								bullet.GetComponent<CPlayerSkillBullet> ().power = weaponecollision.power;
								bullet.GetComponent<CPlayerSkillBullet> ().weaponedmg = weaponecollision.atk;
								bullet.SetActive (true);
								bullet.GetComponent<CRealTimePlayerSkillBullet>().isorigin = true;
							}
						}

						isskill = false;

						attackaudio.Play();
					}
				}
			}
			// When the attack or skill clip stops playing, the weapon and its Effect are hidden
			// and the player returns to Idle (or Swim in water) in state 0.
			if(! _animationstate.enabled) {
				weaponecollision.removecolls();
				weapon.gameObject.SetActive(false);
				if(weaponecollision.transform.parent.FindChild("Effect") != null) {
					weaponecollision.transform.parent.FindChild("Effect").gameObject.SetActive(false);
				}
				_animation.Play("Idle");
				_animationstate = _animation["Idle"];
				onact = "ID";
				if(isswim) {
					_animation.Play("Swim");
					_animationstate = _animation["Swim"];
				}
				playerstate = 0;
			}
		}

		// User skill. While UserSkill2 plays, movement is frozen unless the player is being
		// pushed, and "use:<buff>:<range>" is broadcast every frame. When the clip ends, the buff
		// is applied once.
		if(playerstate == 20) {
			if(pushvelocity <= 0.1f) {
				Vector3 vec =  GetComponent<Rigidbody> ().velocity;
				vec.x = 0f;
				GetComponent<Rigidbody> ().velocity = vec;
			}
			CRealTimeRaidManager.Instance.sendAll(false, "use:" + buff + ":" + useskill.range);
			if(! _animationstate.enabled) {
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff/Shadow").GetComponent<CUITimerFillAmount>().settime(useskill.range,useskill._skillIcon);
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(true);


				// The translated skill text has its [time] and [value] placeholders filled with
				// the skill's range and power.
				uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/SkillToggle/Text").GetComponent<Text>().text = 
					CTransLateSystemManager.Instance.getTransLation(useskill.skilltext).Replace("[time]", useskill.range.ToString()).Replace("[value]",useskill.power.ToString());
				uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/SkillToggle").GetComponent<Animation> ().Play();

				transform.FindChild("Effect/" + buff).gameObject.SetActive(true);
				transform.FindChild("Effect/" + buff).GetComponent<CTimerEmit>().timer = useskill.range;
				// The buff lasts useskill.range milliseconds, counted down in FixedUpdate, which
				// also reverts the stat changes below.
				CPlayerData.Instance.buff.Add(new UserBuff(buff, useskill.range, useskill.power));
				if(buff.Equals("Shiled")) {
					// Example: max HP 1000 and power 0.3 give a 300-point shield with a full bar.
					fshield = shiled = (int)(CPlayerData.Instance.playerMaxHitPoint * useskill.power);
					uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 1.0f;
				} else if(buff.Equals("Defence")) {
					armor = (int)(weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().power);
				} else if(buff.Equals("AddAtk")) {
					weaponecollision.addatk =  (int)(weaponecollision.atk * useskill.power);
				}else if(buff.Equals("AtkUp")) {
					prevatk = weaponecollision.atk;
					// Example: atk 100 and power 0.2 give 120; prevatk keeps 100 for the revert.
					weaponecollision.atk += (int)(weaponecollision.atk * useskill.power);
				} else if(buff.Equals("AntiRegiest")) {
					weaponecollision.regiest = (int)useskill.power;
				} else if(buff.Equals("Unbeatable")) {
					unbeatabletime = useskill.range;
				} else if(buff.Equals("IceBreak")) {
					isonice = false;
				}
				
				_animation.Play("Idle");
				_animationstate = _animation["Idle"];
				if(isswim) {
					_animation.Play("Swim");
					_animationstate = _animation["Swim"];
				}
				playerstate = 0;
			}
		}
		// starttime must be refreshed after all countdowns, or the next frame would subtract this
		// interval twice.
		if(doortime > 0) { doortime-= System.DateTime.Now.Ticks/10000-starttime; }
		starttime = System.DateTime.Now.Ticks/10000;
	}


	/// <summary>
	/// Moves left on each call while input is held. It returns when cleared, pushed or dead; it
	/// starts run or swim from idle and sets the velocity.
	/// </summary>
	public override void moveleft() {
		if(playerstate >1000) return;
		if (pushvelocity > 0.1f) {
			return;
		}

		if(CPlayerData.Instance.playerHitPoint <= 0) {
			return;
		}
		// Only from idle does this start the run: footsteps play if grounded, and the run or swim
		// animation starts along with the pet's run animation.
		if(playerstate == 0) {
			playerstate = 1;

			if(!isjumping) {transform.FindChild("FootStep").gameObject.SetActive(true);}
			if(isswim) {
				_animation.CrossFade("Swim");
				_animationstate = _animation["Swim"];
			} else {
				_animation.CrossFade("Run");
				_animationstate = _animation["Run"];
			}
			if(transform.FindChild("Pet") != null) {
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");
			}
			onact = "ML";
			prevdir = "ML";
		}

		if(playerstate == 1) {
			if(isswim) {
				if(!_animationstate.clip.name.Equals("Swim")) {
					_animation.CrossFade("Swim");
					_animationstate = _animation["Swim"];
				}
			} else {
				if(!_animationstate.clip.name.Equals("Run")) {
					_animation.CrossFade("Run");
					_animationstate = _animation["Run"];
				}
			}
			if(transform.FindChild("Pet") != null) {
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");
			}
			onact = "ML";
			prevdir = "ML";
		}
		

		// Faces left (yaw 180) and mirrors the breath bar to match.
		transform.eulerAngles = Vector3.up * 180;
		breath.transform.localScale = new Vector3(1.763097f, 0.1552903f, 0.7752128f);
		Vector2 vec = (Vector2)GetComponent <Rigidbody>().velocity;

		// On ice the speed builds by 0.5 × speed per call until past -4, then snaps to -5 × speed.
		// Example: with speed 1, nine calls reach -4.5 and the tenth sets -5. Off ice it is -5 ×
		// speed at once, or -5.1 with the pet's 0.02 bonus.
		if(isonice) {
			if(vec.x < -4.0f) {
				vec.x = (playerSpeed + petspeed) * -5.0f;
			} else {
				vec.x += (playerSpeed + petspeed) * -0.5f;
			}
		} else {
			vec.x =(playerSpeed + petspeed) * -5.0f;
		}

		// vec is a Vector2, so assigning it back also zeroes z velocity. With isnonecontroll set,
		// all motion stops.
		if(isnonecontroll) {
			vec = Vector3.zero;
		}
		GetComponent<Rigidbody>().velocity = vec;
	}
	
	/// <summary>
	/// Mirror of moveleft for the right direction, with yaw 0 and a breath bar scaled by -1.
	/// </summary>
	public override void moveright() {
		if(playerstate >1000) return;
		if (pushvelocity > 0.1f) {
			return;
		}
		if(CPlayerData.Instance.playerHitPoint <= 0) {
			return;
		}
		if(playerstate == 0) {
			playerstate = 1;
			if(!isjumping) { transform.FindChild("FootStep").gameObject.SetActive(true); }

			if(isswim) {
				_animation.CrossFade("Swim");
				_animationstate = _animation["Swim"];
			} else {
				_animation.CrossFade("Run");
				_animationstate = _animation["Run"];
			}
			if(transform.FindChild("Pet") != null) {
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");
			}

			onact = "MR";
			prevdir = "MR";
		}
		
		if(playerstate == 1) {
			if(isswim) {
				if(!_animationstate.clip.name.Equals("Swim")) {
					_animation.CrossFade("Swim");
					_animationstate = _animation["Swim"];
				}
			} else {
				if(!_animationstate.clip.name.Equals("Run")) {
					_animation.CrossFade("Run");
					_animationstate = _animation["Run"];
				}
			}
			if(transform.FindChild("Pet") != null) {
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");
			}
			onact = "MR";
			prevdir = "MR";
		}
		

		transform.eulerAngles = Vector3.zero;
		breath.transform.localScale = new Vector3(-1.763097f, 0.1552903f, 0.7752128f);
		Vector2 vec = (Vector2)GetComponent <Rigidbody>().velocity;

		// The ice threshold here is 5.0, compared with -4.0 in moveleft. Past it, the speed is set
		// to 5 × speed.
		if(isonice) {
			if(vec.x > 5.0f) {
				vec.x = (playerSpeed + petspeed) * 5.0f;
			} else {
				vec.x += (playerSpeed + petspeed) * 0.5f;
			}
		} else {
			vec.x = (playerSpeed + petspeed) * 5.0f;
		}
		if(isnonecontroll) {
			vec = Vector3.zero;
		}
		GetComponent<Rigidbody>().velocity = vec;
	}

	/// <summary>
	/// Stops running. It acts only in state 1, so it cannot cancel attacks or skills. On ice the
	/// horizontal velocity is kept, so the player slides.
	/// </summary>
	public override void setIdle() {
		if(playerstate >1000) return;
		if (pushvelocity > 0.1f) {
			return;
		}
		if(CPlayerData.Instance.playerHitPoint <= 0) {
			return;
		}
		if(playerstate == 1) {
			if(isswim) {
				if(!_animationstate.clip.name.Equals("Swim")) {
					_animation.CrossFade("Swim");
					_animationstate = _animation["Swim"];
				}
			} else {
				if(!_animationstate.clip.name.Equals("Idle")) {
					_animation.CrossFade("Idle");
					_animationstate = _animation["Idle"];
				}
					
			}
			if(transform.FindChild("Pet") != null) {
				transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
			}

			Vector3 vec = GetComponent<Rigidbody>().velocity;
			vec.x = 0.0f;
			if(!isonice)GetComponent<Rigidbody>().velocity = vec;
			playerstate = 0;
			onact = "ID";
			prevdir = "ID";
			transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
			transform.FindChild("FootStep").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Broadcasts "set:pos:&lt;yaw&gt;:&lt;x&gt;:&lt;y&gt;:&lt;state&gt;:&lt;act&gt;:&lt;hp&gt;"
	/// with positions to two decimals, for example "set:pos:180:12.35:-3.10:1:ML:250". After a 0.03
	/// s wait it starts a new copy of itself, so the chain ends only when the manager is null.
	/// </summary>
	IEnumerator sendAll() {
		if(CRealTimeRaidManager.Instance != null) {
			if(CPlayerData.Instance.playerHitPoint <= 0) {
				onact = "DD";
			}
			CRealTimeRaidManager.Instance.sendAll(false, "set:pos:" + transform.eulerAngles.y + ":" + transform.position.x.ToString("F2") + ":" + 
				transform.position.y.ToString("F2") + ":" + playerstate+ ":" + onact + ":" + CPlayerData.Instance.playerHitPoint);
			prevact =onact;
			prevpos = transform.position;
			yield return new WaitForSeconds(0.03f);
			StartCoroutine("sendAll");
		} else {
			yield return null;
		}
	}

	/// <summary>
	/// Knockback slows by 5% per physics step, and pushvelocity follows it. Example: 9 becomes 8.55
	/// and then 8.12, and input returns once it falls to 0.1.
	/// </summary>
	void FixedUpdate() {
		if(pushvelocity > 0.0f) {
			Vector3 vec = GetComponent<Rigidbody>().velocity;
			vec.x *= 0.95f;
			GetComponent<Rigidbody> ().velocity = vec;
			pushvelocity = Mathf.Abs(vec.x);
		}
		// Buff timers drop by fixedDeltaTime in milliseconds (20 per step at 0.02 s). An expired
		// buff reverts its stat, hides its effect and is removed.
		for(int i = 0; i < CPlayerData.Instance.buff.Count; i++) {
			if(CPlayerData.Instance.buff[i].currenttime > 0) {
				CPlayerData.Instance.buff[i].currenttime -= (long)(Time.fixedDeltaTime * 1000);
			} else {
				if(CPlayerData.Instance.buff[i].buff.Equals("Shiled")) {
					shiled = 0;
					uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0f;
				} else if(CPlayerData.Instance.buff[i].buff.Equals("Defence")) {
					armor = 0;
				} else if(CPlayerData.Instance.buff[i].buff.Equals("AddAtk")) {
					weaponecollision.addatk = 0;
				} else if(CPlayerData.Instance.buff[i].buff.Equals("AtkUp")) {
					weaponecollision.atk = prevatk;
				} else if(CPlayerData.Instance.buff[i].buff.Equals("AntiRegiest")) {
					weaponecollision.regiest = 0;
				} else if(CPlayerData.Instance.buff[i].buff.Equals("IceBreak")) {
					isonice = isoriginice;
				}
				transform.FindChild("Effect/" + CPlayerData.Instance.buff[i].buff).gameObject.SetActive(false);
				CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
			}
		}
	}

	/// <summary>
	/// Caches the UI camera and joystick, then shows a skill button for each skill bullet the
	/// weapon has (up to two), outside level 0 only.
	/// </summary>
	void setInit() {
		uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		GameObject.Find ("UICamera").transform.FindChild ("HUD").FindChild ("Joystick").gameObject.SetActive (true);
		Joystick_Base = GameObject.Find ("UICamera").transform.FindChild ("HUD").FindChild ("Joystick").FindChild ("Base");
		Joystick_Stick = GameObject.Find ("UICamera").transform.FindChild ("HUD").FindChild ("Joystick").FindChild ("Base").FindChild ("Addtive");
		uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(false);
		uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(false);

		if(Application.loadedLevel > 0) {
			if(weaponecollision.skillbullet.Length > 0) {
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight>().setSkill2(this);
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(true);
			}

			if(weaponecollision.skillbullet.Length > 1) {
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").GetComponent<CButtonGetEventRight>().setSkill2(this);
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(true);
			}

			if(transform.FindChild("Pet") != null){
				uiCamera.GetComponent<CUIController>().setPetHitPoint();
			}
		}
		_animation = transform.FindChild ("Body").GetComponent<Animation> ();
		_animationstate = _animation ["Idle"];
		isInit = true;
	}

	/// <summary>
	/// Knockback. Velocity is cleared and then pushed with force (300f, 200). pushvelocity
	/// estimates the resulting horizontal speed as |300f × fixedDeltaTime / mass|. Example: f -1.5,
	/// step 0.02, mass 1 gives 9. f is ignored when the player is dead.
	/// </summary>
	public void setpush(float f) {
		if(CPlayerData.Instance.playerHitPoint <= 0) {
			return;
		}
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		GetComponent<Rigidbody>().AddForce(300f * f, 200f, 0f);
		pushvelocity = Mathf.Abs(300f * f * Time.fixedDeltaTime / GetComponent<Rigidbody>().mass);
	}

	/// <summary>
	/// Called from outside with the airborne state; footsteps are silenced either way.
	/// </summary>
	public override void setJump(bool b) {
		isjumping = b;
		transform.FindChild("FootStep").gameObject.SetActive(false);
	}

	/// <summary>
	/// Jumps only when alive, not stunned, at playerstate 10 or below, grounded and not being
	/// pushed.
	/// </summary>
	public override void Jump() {
		if(CPlayerData.Instance.playerHitPoint <= 0) {
			return;
		}
		if(CPlayerData.Instance.issturn) {
			return;
		} 

		if(playerstate > 10) {return;}

		if(!isjumping && pushvelocity <= 0.1f) {
			// Vertical speed is cleared first so the impulse gives the same height whether rising
			// or falling.
			Vector3 vec = GetComponent<Rigidbody>().velocity;
			vec.y = 0f;
			GetComponent<Rigidbody>().velocity = vec;
			// Drag at or below 1 means out of water (water sets drag up to 20), so the jump sound
			// plays only on land.
			if(GetComponent<Rigidbody> ().drag <= 1.0f) {
				jumpaudio.Play();
			}
			GetComponent<Rigidbody>().AddForce(new Vector3(0, 500.0f * (playerjmp + petjump) ,0));
			isjumping = true;
			transform.FindChild("FootStep").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Players who are on the ground when this is called get DeBuff(1, 2.0f); jumping players are
	/// unaffected.
	/// </summary>
	public void checkEarthquke() {
		if(!isjumping) {
			CPlayerData.Instance.addDeBuff(new DeBuff (1, 2.0f));
		}
	}

	/// <summary>
	/// Damage dealt by another participant senderid. A shield absorbs first; any overflow or
	/// unshielded hit, minus armor, reduces hit points, triggers knockback f, and is broadcast with
	/// the sender and self IDs.
	/// </summary>
	public void damage(string senderid, int d, float f) {
		if(unbeatabletime2 > 0.0f) {
			return;
		}

		if(shiled > 0) {
			GameObject damagefont = Instantiate(shiledefonts) as GameObject;
			damagefont.transform.position = transform.position + Vector3.up * 2.0f;
			// Digits are shown by enabling child "<place>/<digit>" for places 1 through 10000. The
			// amount shown is the absorbed part, min(d, shiled). Example: d 37 against shield 50
			// enables "10/3" and "1/7".
			for(int i = 1; i < 100000; i *= 10) {
				if(d >= shiled) {
					if(shiled / i > 0) {
						int j = (shiled / i) %10;
						damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
					}
				} else {
					if(d / i > 0) {
						int j = (d / i) %10;
						damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
					}	
				}
			}
			unbeatabletime2 = 1.0f;
			shiled -= d;
			uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled/(float)fshield;
			if(shiled <= 0) {
				for(int i = 0; i< CPlayerData.Instance.buff.Count; i++) {
					if(CPlayerData.Instance.buff[i].buff.Equals("Shiled")) {
						uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
						transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
						CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
						uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0f;
					}
				}
			}
		}

		// A shield that survived the hit ends the call here.
		if(shiled > 0) { return; }
		// Hits are skipped during the 1.5 s blink window. Otherwise the hit sound, camera shake,
		// vibration, hit effect and blink restart.
		if(unbeatabletime <= 0) {
			if(!hitudio.isPlaying) {
				hitudio.Play();
			}
			Camera.main.GetComponent<Animation>().Play("damaged");
			CPlayerData.Instance.vibe();
			unbeatabletime = 1.5f;
			changetime = 0;
			playercolor.r = 1.0f;
			playercolor.g = 1.0f;
			playercolor.b = 1.0f;

			GameObject effect = Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject) as GameObject;
			effect.transform.parent = transform;
			effect.transform.localPosition = new Vector3(0,0,0);
			effect.SetActive (true);

			delta = 0.0f;
			Vector3 v = GetComponent <Rigidbody>().velocity;
			v.x = 0;
			GetComponent <Rigidbody> ().velocity = v;
			weapon.gameObject.SetActive (false);
			int hp = 0;
			// A negative shield means the hit broke through, so only the overflow counts. Example:
			// shield 20, d 50 gives shield -30; with armor 5, hp is 25. Without a shield, hp is d
			// minus armor, never below 0.
			if(shiled < 0) {
				hp = Mathf.Max(0, -shiled - armor);
				CPlayerData.Instance.playerHitPoint -= hp;
				shiled = 0;
			} else {
				hp = d - armor + shiled;
				if(hp < 0) {
					hp = 0;
				}
				CPlayerData.Instance.playerHitPoint -= hp ;
			}
			setpush(f);
			GameObject damagefont = Instantiate(damagefonts) as GameObject;
			damagefont.transform.position = transform.position + Vector3.up * 1.6f;
			for(int i = 1; i < 100000; i *= 10) {
				if(hp / i > 0) {
					int j = (hp / i) %10;
					damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
				}
			}
			uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
			CRealTimeRaidManager.Instance.sendAll(true, "set:damage:" + senderid + ":" + CRealTimeRaidManager.Instance.getSelfID() +":" + hp);
		}
	}


	/// <summary>
	/// Starts a melee swing from idle or moving (state below 4). A swing whose clip is already
	/// current is not restarted.
	/// </summary>
	public override void MeleeAttack() {
		if(playerstate > 10) {return;}
		if(CPlayerData.Instance.playerHitPoint <= 0) {
			return;
		}
		if(playerstate < 4) {
			if(isswim) {
				if(!_animationstate.clip.name.Equals("Swim_Attack")) {
					weapon.gameObject.SetActive (true);
					playerstate = 4;
					_animation.Play("Swim_Attack");
					_animationstate = _animation ["Swim_Attack"];
				}
			} else {
				// With no cached animation state, the swing starts at once and the method returns
				// before the clip-name check.
				if(_animationstate == null) {
					weapon.gameObject.SetActive (true);
					playerstate = 4;
					_animation.Play("Attack");
					_animationstate = _animation ["Attack"];
					if(CRealTimeRaidManager.Instance !=null) {
						onact = "AK";
					}
					return;
				}
				if(!_animationstate.clip.name.Equals("Attack"))
				{
					weapon.gameObject.SetActive (true);
					playerstate = 4;
					_animation.Play("Attack");
					_animationstate = _animation ["Attack"];
					if(CRealTimeRaidManager.Instance !=null) {
						onact = "AK";
					}
				}
			}
		}

	}
	
	/// <summary>
	/// Starts weapon skill i. It is allowed up to state 4, so it can interrupt a melee swing. It
	/// returns true even when the clip is already playing. isskill is set either way, and Update
	/// fires the skill at the clip's firing point.
	/// </summary>
	public override bool SkillAttack(string s, int i) {

		if(playerstate > 4) {return false;}
		if(CPlayerData.Instance.playerHitPoint <= 0) {
			return false;
		}
		isskill = true;
				if(!_animationstate.clip.name.Equals(weaponecollision.callSkillAnimation[i]))
				{
					weapon.gameObject.SetActive (true);
					playerstate = 6;
					buff = s;
					// useskill becomes the child of skills whose name matches the weapon's
					// skillbullet[i].
					for(int a = 0; a < skills.childCount; a++) {
						if(skills.GetChild(a).name.Equals(weaponecollision.skillbullet[i].name)) {
							useskill = skills.GetChild(a).GetComponent<CPlayerSkillBullet>();
						}
					}
		
					_animation.Play(weaponecollision.callSkillAnimation[i]);
					_animationstate = _animation [weaponecollision.callSkillAnimation[i]];
					// Skill2 reveals the weapon's parent chain and plays its animation. Skill
					// shows and plays the weapon's Effect.
					if(weaponecollision.callSkillAnimation[i].Equals("Skill2")) {
						weaponecollision.gameObject.SetActive (true);
						weapon.parent.parent.gameObject.SetActive(true);
						weapon.parent.gameObject.SetActive(true);
						weapon.parent.GetComponent<Animation>().Play();
						onact = "SK2";
					} else if(weaponecollision.callSkillAnimation[i].Equals("Skill")) {
						weaponecollision.transform.parent.FindChild("Effect").gameObject.SetActive(true);
						weaponecollision.transform.parent.FindChild("Effect").GetComponent<Animation>().Play();
						onact = "SK";
					}


					if(transform.FindChild("Pet") != null) {
						transform.FindChild("Pet").GetComponent<CPetFollowplayer>().skillbullet();
					}
				}
		return true;
	}

	/// <summary>
	/// Starts user skill i up to state 5. Update applies the buff once UserSkill2 finishes. The
	/// buff name is also sent as the action code.
	/// </summary>
	public override bool UserSkill(string s, int i) {
		if(playerstate > 5) {return false;}
		if(CPlayerData.Instance.playerHitPoint <= 0) {
			return false;
		}
		if(! _animationstate.clip.name.Equals("UserSkill2")) {
			playerstate = 20;
			useskill = weaponecollision.skillbullet[i].GetComponent<CPlayerSkillBullet>();
			_animation.Play("UserSkill2");	
			_animationstate = _animation ["UserSkill2"];
			buff = s;
			onact = buff;
		}
		return true;
	}

	public override void clearsrs() {
		srs.Clear();
	}
	void OnCollisionEnter(Collision coll) {
	}

	/// <summary>
	/// Contact ends a knockback-driven loss of control once 600 ms or less remain, and a solid
	/// surface within 0.1 units under RayBottom counts as landing.
	/// </summary>
	void OnCollisionStay(Collision coll) {
		if(this.lostcontrolltime > 0 && lostcontrolltime <= 600) {
			lostcontrolltime = 0;
		}
		if(isjumping) {
			jumpray.direction = Vector3.down;
			jumpray.origin = RayBottom.position;
			RaycastHit[] outjumprays = Physics.RaycastAll(jumpray);
			for(int i = 0; i < outjumprays.Length; i++) {
				if(!outjumprays[i].collider.isTrigger &&  outjumprays[i].distance <= 0.1f) {
					isjumping = false;
				}	
			}
		}
	}

	/// <summary>
	/// In level 0 only, entering the mailbox trigger opens the mission popup and stops the player.
	/// </summary>
	void OnTriggerEnter(Collider collider) {
		if(Application.loadedLevel == 0 && collider.name.Equals("MailBoxTrigger")) {
			uiCamera.transform.FindChild("MissionPopup").gameObject.SetActive(true);
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Leaving water resets drag. Leaving a CDontFollow trigger puts the follow camera back in
	/// state 0.
	/// </summary>
	void OnTriggerExit(Collider collider) {
		if(collider.tag.Equals("WaterZone")) {
			GetComponent<Rigidbody>().drag = 0;
		}
		if(collider.tag.Equals("ObjectTrigger")) {
			if(collider.GetComponent<CDontFollow>() != null) {
				Camera.main.GetComponent<CFollowCamera>().state = 0;
			}
		}
	}

	/// <summary>
	/// Enters victory once. It plays the animation, stops the player and starts the 5000 ms
	/// countdown that Update turns into the result screen.
	/// </summary>
	public void setVictory() {
		if(playerstate >= 1010) {return;}
		playerstate = 1010;
		_animation.CrossFade("Victory");
		_animationstate = _animation ["Victory"];
		GetComponent<Rigidbody> ().velocity = Vector3.zero;
		onact = "VC";
		currenttime = 5000;
		if(transform.FindChild("Pet") != null) {
			transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
		}
	}

	/// <summary>
	/// Marks death locally and in the manager. Physics freeze, the pet is destroyed with the body
	/// returned to its unmounted height, and DD is broadcast through onact.
	/// </summary>
	public void setDead() {
		CPlayerData.Instance.playerHitPoint = 0;
		CRealTimeRaidManager.Instance.state = CRealTimeRaidManager.State.Finished;
		transform.FindChild("FootStep").gameObject.SetActive(false);
		GetComponent<Rigidbody> ().velocity = Vector3.zero;
		GetComponent<Rigidbody> ().isKinematic = true;
		playerstate = 100;
		if(transform.FindChild("Pet") != null) {
			transform.FindChild("Body").localPosition = new Vector3(-4.06f,1.776f,0);
			Destroy (transform.FindChild("Pet").gameObject);
		}
		_animation.Play("Dead");
		_animationstate = _animation ["Dead"];
		uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
		onact = "DD";
	}

	/// <summary>
	/// Runs every physics step for each trigger the player is inside. Everything stops once the
	/// raid is Finished or Resulting.
	/// </summary>
	void OnTriggerStay(Collider collider) {
		if(CRealTimeRaidManager.Instance.state == CRealTimeRaidManager.State.Finished) {return;}
		if(CRealTimeRaidManager.Instance.state == CRealTimeRaidManager.State.Resulting) {return;}
		// Hitting a Switch while attacking turns on its lock object.
		if(collider.name.Equals("Switch") && collider.GetComponent<CSimpleLock>() != null && playerstate >= 4) {
			collider.GetComponent<CSimpleLock>().lockobject.SetActive(true);
			weapon.gameObject.SetActive(false);
			idleset();
		}
		if(collider.tag.Equals("PoisionFog") && CRealTimeRaidManager.Instance.state != CRealTimeRaidManager.State.Finished) {
			CPlayerData.Instance.playerHitPoint = 0;
			setDead();
			CRealTimeRaidManager.Instance.state = CRealTimeRaidManager.State.Finished;
			collider.enabled = false;
		}
		// In water, drag is 20. A pet's FastSwim lowers it, and a FastSwim buff, checked last,
		// takes precedence. Example: buff value 8 gives drag 12. Ice is also turned off.
		if(collider.tag.Equals("WaterZone") && isswim) {
			if(transform.FindChild("Pet") != null) {
				for(int i = 0; i < transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length; i++) {
					if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("FastSwim")) {
						GetComponent<Rigidbody>().drag = 20 - transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skills[i].power;
					}
				}
			} else {
				
				GetComponent<Rigidbody>().drag = 20;
			}

			for(int i = 0; i< CPlayerData.Instance.buff.Count; i++) {
				if(CPlayerData.Instance.buff[i].buff.Equals("FastSwim")) {
					GetComponent<Rigidbody>().drag = 20 - CPlayerData.Instance.buff[i].value;
				}
			}
			isonice = false;
		}


		// Attacking a MoveDoor teleports the player to its target. doortime blocks another
		// teleport for 1000 ms.
		if(collider.name.Equals("MoveDoor") && playerstate ==4 && collider.GetComponent<CNextMoveTarget>() != null && doortime <= 0) {
			doortime = 1000;
			transform.position = collider.GetComponent<CNextMoveTarget>().target.transform.position;
			weaponecollision.gameObject.SetActive(false);
			if(isswim) {
				if(!_animationstate.clip.name.Equals("Swim")) {
					_animation.CrossFade("Swim");
					_animationstate = _animation["Swim"];
				}
			} else {
				if(!_animationstate.clip.name.Equals("Idle")) {
					_animation.CrossFade("Idle");
					_animationstate = _animation["Idle"];
				}
			}
			
			Vector3 vec = GetComponent<Rigidbody>().velocity;
			vec.x = 0.0f;
			if(!isonice)GetComponent<Rigidbody>().velocity = vec;
			playerstate = 0;
			onact = "ID";
			prevdir = "ID";
			transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
			transform.FindChild("FootStep").gameObject.SetActive(false);
		}

		if(collider.name.Equals("PrincessColl")) {
			collider.transform.root.GetComponent<CPrincessInGame>().setstate();
			collider.gameObject.SetActive(false);
		}

		// Reaching the clear trigger pauses the game and enters state 1000. dir.x points right
		// when the trigger's local x is 0 or less and left otherwise, and the clear scene is
		// notified.
		if(collider.name.Equals("Clear_DStart")) {
			CPlayerData.Instance.ispause = true;
			playerstate = 1000 ;
			_animation.CrossFade("Idle");
			_animationstate = _animation ["Idle"];
			CPlayerData.Instance.finishlaptime = CPlayerData.Instance.laptime;
			Vector3 v = GetComponent<Rigidbody>().velocity;
			v.x = 0;
			GetComponent<Rigidbody>().velocity = v;
			transform.FindChild ("FootStep").GetComponent<AudioSource> ().Stop ();
			transform.FindChild ("FootStep").gameObject.SetActive(false);

			if (collider.transform.localPosition.x <= 0) {
				dir.x = (playerSpeed + petspeed)   * 5;
			} else {
				dir.x = (playerSpeed + petspeed)  * -5;
			}
			uiCamera.transform.FindChild("FireWork").gameObject.SetActive(true);
			collider.transform.root.FindChild("ClearSound").gameObject.SetActive(true);
			collider.gameObject.SetActive(false);
			next = collider.transform.root.GetComponent<CNextScene>();
			next.setclear();


		}
		// A CDontFollow trigger sets the camera follow state. Attacking a Shop or Hospital opens
		// its popup and pauses the game.
		if(collider.tag.Equals("ObjectTrigger")) {
			if(collider.GetComponent<CDontFollow>() != null) {
				Camera.main.GetComponent<CFollowCamera>().state = collider.GetComponent<CDontFollow>().x;
			}
			if(playerstate == 4) {
				if(collider.name.Equals("Shop")) {
					uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
					uiCamera.transform.FindChild("PopUpUI").FindChild("Shop").gameObject.SetActive(true);
					uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Complete").gameObject.SetActive(false);
					collider.transform.parent.FindChild("Sound/Open").GetComponent<AudioSource>().Play();
					CPlayerData.Instance.ispause = true;
					playerstate = 0;
					_animation.CrossFade("Idle");
					_animationstate = _animation ["Idle"];
				} else if(collider.name.Equals("Hospital")) {
					uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
					uiCamera.transform.FindChild("PopUpUI").FindChild("Hospital").gameObject.SetActive(true);
					uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Complete").gameObject.SetActive(false);
					CPlayerData.Instance.ispause = true;
					playerstate = 0;
					_animation.CrossFade("Idle");
					_animationstate = _animation ["Idle"];
				}
			}
		}
		// Trap damage comes from an InterfaceTrap on the parent or the grandparent. It follows the
		// same shield and blink flow as damage(), but armor is not subtracted from the unshielded
		// hit.
		if(collider.tag.Equals("Trap")) {
			if(unbeatabletime2 > 0.0f) {
				return;
			}
			if(shiled > 0 ) {
				int d = 0;
				if(collider.transform.parent.GetComponent<InterfaceTrap>() != null) {
					d = collider.transform.parent.GetComponent<InterfaceTrap>().damage;
				} else if(collider.transform.parent.parent.GetComponent<InterfaceTrap>() != null) {
					d = collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
				}
				GameObject damagefont = Instantiate(shiledefonts) as GameObject;
				damagefont.transform.position = transform.position + Vector3.up * 2.0f;
				for(int i = 1; i < 100000; i *= 10) {
					if(d >= shiled) {
						if(shiled / i > 0) {
							int j = (shiled / i) %10;
							damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
						}
					} else {
						if(d / i > 0) {
							int j = (d / i) %10;
							damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
						}	
					}
				}
				unbeatabletime2 = 1.0f;
				shiled -= d;
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled/(float)fshield;
				if(shiled <= 0) {
					for(int i = 0; i< CPlayerData.Instance.buff.Count; i++) {
						if(CPlayerData.Instance.buff[i].buff.Equals("Shiled")) {
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
							transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
							CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0f;
						}
					}
				}
			}
			if(shiled > 0) { return; }
			if(unbeatabletime <= 0) {
				if(!hitudio.isPlaying) {
					hitudio.Play();
				}
				CPlayerData.Instance.vibe();
				Camera.main.GetComponent<Animation>().Play("damaged");
				unbeatabletime = 1.5f;
				changetime = 0;
				playercolor.r = 1.0f;
				playercolor.g = 1.0f;
				playercolor.b = 1.0f;
				GameObject effect = Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject) as GameObject;
				effect.transform.parent = transform;
				effect.transform.parent =transform;
				effect.transform.localPosition = new Vector3(0,0,0);
				effect.SetActive (true);
				
				delta = 0.0f;

				int hp = 0;
				if(shiled < 0) {
					hp = Mathf.Max(0, -shiled - armor);
					CPlayerData.Instance.playerHitPoint -= hp;
					shiled = 0;
				} else {
					if(collider.transform.parent.GetComponent<InterfaceTrap>() != null) {
						hp = collider.transform.parent.GetComponent<InterfaceTrap>().damage;
					} else if(collider.transform.parent.parent.GetComponent<InterfaceTrap>()) {
						hp = collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
					}

					if(collider.transform.parent.GetComponent<InterfaceTrap>() != null) {
						CPlayerData.Instance.playerHitPoint -= collider.transform.parent.GetComponent<InterfaceTrap>().damage ;
					} else if(collider.transform.parent.parent.GetComponent<InterfaceTrap>() != null) {
						CPlayerData.Instance.playerHitPoint -= collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage ;
					}
				}
				GameObject damagefont = Instantiate(damagefonts) as GameObject;
				damagefont.transform.position = transform.position + Vector3.up * 1.6f;
				for(int i = 1; i < 100000; i *= 10) {
					if(hp  / i > 0) {
						int j = (hp  / i) %10;
						damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
					}
				}
				// Unlike damage(), this message has no sender ID.
				CRealTimeRaidManager.Instance.sendAll(true, "set:damage:" + CRealTimeRaidManager.Instance.getSelfID() +":" + hp);
				uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
				if(CPlayerData.Instance.playerHitPoint <= 0) {
					setDead();
				}
			}
			
		} else if(collider.tag.Equals("Enemy")) {
			if(collider.name.Equals("TedColl")) {
				return;
			}
			if(collider.transform.parent.GetComponent<InterfaceNonePlayer>() != null ) {
				if(collider.transform.parent.GetComponent<InterfaceNonePlayer>().getHitPoint() <= 0) {
					return;
				}
			}
			if(collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() != null ) {
				if(collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().getHitPoint() <= 0) {
					return;
				}

			}
			if(unbeatabletime2 > 0.0f) {
				return;
			}
			if(shiled > 0 ) {
				int d = 0;
				if(collider.transform.parent.GetComponent<InterfaceNonePlayer>() != null) {
					d = collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk;
				} else if(collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() != null) {
					d = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk;
				}
				GameObject damagefont = Instantiate(shiledefonts) as GameObject;
				damagefont.transform.position = transform.position + Vector3.up * 2.0f;
				for(int i = 1; i < 100000; i *= 10) {
					if(d >= shiled) {
						if(shiled / i > 0) {
							int j = (shiled / i) %10;
							damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
						}
					} else {
						if(d / i > 0) {
							int j = (d / i) %10;
							damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
						}	
					}
				}
				unbeatabletime2 = 1.0f;
				shiled -= d;
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled/(float)fshield;
				if(shiled <= 0) {
					for(int i = 0; i< CPlayerData.Instance.buff.Count; i++) {
						if(CPlayerData.Instance.buff[i].buff.Equals("Shiled")) {
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
							transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
							CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0f;
						}
					}
				}
			}
			if(shiled > 0) { return; }
			if(unbeatabletime <= 0) {
				if(!hitudio.isPlaying) {
					hitudio.Play();
				}
				Camera.main.GetComponent<Animation>().Play("damaged");
				CPlayerData.Instance.vibe();
				unbeatabletime = 1.5f;
				changetime = 0;
				playercolor.r = 1.0f;
				playercolor.g = 1.0f;
				playercolor.b = 1.0f;
				GameObject effect = Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject) as GameObject;
				effect.transform.parent = transform;
				effect.transform.parent =transform;
				effect.transform.localPosition = new Vector3(0,0,0);
				effect.SetActive (true);

				delta = 0.0f;
				Vector3 v = GetComponent <Rigidbody>().velocity;
				v.x = 0;
				GetComponent <Rigidbody> ().velocity = v;
				weapon.gameObject.SetActive (false);
				int hp = 0;
				if(shiled < 0) {
					hp = Mathf.Max(0, -shiled - armor);
					CPlayerData.Instance.playerHitPoint -= hp;
					shiled = 0;
				} else {
					if(collider.transform.parent.GetComponent<InterfaceNonePlayer>() != null) {
						hp =  collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk - armor + shiled;
						if(hp < 0) {
							hp = 0;
						}
						CPlayerData.Instance.playerHitPoint -= hp ;
					} else if(collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() != null) {
						hp = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk - armor + shiled;
						if(hp < 0) {
							hp = 0;
						}
						CPlayerData.Instance.playerHitPoint -= hp ;
					}
				}
				GameObject damagefont = Instantiate(damagefonts) as GameObject;
				damagefont.transform.position = transform.position + Vector3.up * 1.6f;
				for(int i = 1; i < 100000; i *= 10) {
					if(hp  / i > 0) {
						int j = (hp  / i) %10;
						damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
					}
				}


				setpush(-1.5f);
				CRealTimeRaidManager.Instance.sendAll(true, "set:damage:" + CRealTimeRaidManager.Instance.getSelfID() +":" + hp);
				uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
				if(CPlayerData.Instance.playerHitPoint <= 0) {
					setDead();
				}
			}
		} else if(collider.tag.Equals("Boss")) {
			if(unbeatabletime <= 0) {
				if(!hitudio.isPlaying) {
					hitudio.Play();
				}
				unbeatabletime = 1.5f;
				changetime = 0;
				playercolor.r = 1.0f;
				playercolor.g = 1.0f;
				playercolor.b = 1.0f;
				GameObject effect = Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject) as GameObject;
				effect.transform.parent = transform;
				effect.transform.parent =transform;
				effect.transform.localPosition = new Vector3(0,0,0);
				effect.SetActive (true);
				
				delta = 0.0f;
				Vector3 v = GetComponent <Rigidbody>().velocity;
				v.x = 0;
				GetComponent <Rigidbody> ().velocity = v;
				float knockpower = collider.transform.parent.GetComponent<InterfaceNonePlayer>().knockbackpower;
				if(transform.FindChild("bottom").position.x - collider.transform.position.x < 0) {
					GetComponent<Rigidbody>().AddForce(new Vector2(-250 * knockpower, 0));
				} else if(transform.FindChild("bottom").position.x - collider.transform.position.x > 0) {
					GetComponent<Rigidbody>().AddForce(new Vector2(250 * knockpower, 0));
				}
				CPlayerData.Instance.playerHitPoint -= collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk;
				uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
			}
		} else if(collider.tag.Equals("EnemyBullet")) {
			if(unbeatabletime2 > 0.0f) {
				return;
			}
			if(shiled > 0 ) {
				int d = 0;
				d = collider.transform.GetComponent<InterfaceNonePlayer>().atk;
				GameObject damagefont = Instantiate(shiledefonts) as GameObject;
				damagefont.transform.position = transform.position + Vector3.up * 1.6f;
				for(int i = 1; i < 100000; i *= 10) {
					if(d / i > 0) {
						int j = (d / i) %10;
						damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
					}
				}
				unbeatabletime2 = 1.0f;
				shiled -= d;
				uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled/(float)fshield;
				if(shiled <= 0) {
					for(int i = 0; i< CPlayerData.Instance.buff.Count; i++) {
						if(CPlayerData.Instance.buff[i].buff.Equals("Shiled")) {
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
							transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
							CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
							uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0f;
						}
					}
				}
			}
			if(shiled > 0) { return; }
			if(unbeatabletime <= 0) {
				if(collider.transform.GetComponent<InterfaceNonePlayer>() == null) {
					return;
				}
				if(!hitudio.isPlaying) {
					hitudio.Play();
				}
				CPlayerData.Instance.vibe();
				Camera.main.GetComponent<Animation>().Play("damaged");
				unbeatabletime = 1.5f;
				changetime = 0;

				GameObject effect = Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject) as GameObject;
				effect.transform.parent = transform;
				effect.transform.localPosition = new Vector3(0,0,0);
				effect.SetActive (true);
				delta = 0.0f;
				Vector3 v = GetComponent <Rigidbody>().velocity;
				v.x = 0;
				GetComponent <Rigidbody> ().velocity = v;

				int hp = 0;
				if(shiled < 0) {
					hp = Mathf.Max(0, -shiled - armor);
					CPlayerData.Instance.playerHitPoint -= hp;
					shiled = 0;
				} else {
					hp = collider.transform.GetComponent<InterfaceNonePlayer>().atk - armor + shiled;
					if(hp < 0) {
						hp = 0;
					}
					CPlayerData.Instance.playerHitPoint -= hp ;
				}
				GameObject damagefont = Instantiate(damagefonts) as GameObject;
				damagefont.transform.position = transform.position + Vector3.up * 1.6f;
				for(int i = 1; i < 100000; i *= 10) {
					if(hp / i > 0) {
						int j = (hp / i) %10;
						damagefont.transform.FindChild("" + i).FindChild("" + j).gameObject.SetActive(true);
					}
				}
				// A "Push" bullet adds an extra shove along its direction and sets 800 ms of lost
				// control.
				if(collider.transform.name.Equals("Push")) {
					lostcontrolltime = 800;
					GetComponent<Rigidbody>().AddForce(new Vector2(300 * 
						collider.GetComponent<InterfaceNonePlayer>().direction.x,500));
				}
				setpush(-1.5f);
				CRealTimeRaidManager.Instance.sendAll(true, "set:damage:" + CRealTimeRaidManager.Instance.getSelfID() +":" + hp);
				uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
				if(CPlayerData.Instance.playerHitPoint <= 0) {
					setDead();
				}

				// Non-looping bullets are deactivated after landing a hit.
				if(!collider.transform.GetComponent<InterfaceNonePlayer>().isloop) {
					collider.gameObject.SetActive(false);
				}
			}
		}
	}
	/// <summary>
	/// Hides every child sprite and takes the body out of physics and collision; setSpriteOn
	/// reverses both.
	/// </summary>
	public override void setSpriteOff() {
		GetComponent <Rigidbody>().isKinematic = true;
		GetComponent <CapsuleCollider>().enabled = false;
		
		SpriteRenderer[] sr = GetComponentsInChildren<SpriteRenderer> ();
		for (int i = 0; i < sr.Length; i++) {
			sr[i].enabled = false;
		}
	}
	
	public override void setSpriteOn() {
		GetComponent <Rigidbody>().isKinematic = false;
		GetComponent <CapsuleCollider>().enabled = true;
		SpriteRenderer[] sr = GetComponentsInChildren<SpriteRenderer> ();
		for (int i = 0; i < sr.Length; i++) {
			sr[i].enabled = true;
		}
	}

	/// <summary>
	/// Enters or leaves water. Entering sets swim animation, the breath UI, drag and the water jump
	/// power. Leaving restores idle, refills breath, and restores jump power, the ice flag and zero
	/// drag.
	/// </summary>
	public override void setSwim(bool b) {

		isswim = b;
		if(b)  {
			// Animation is switched only from idle or moving, so attacks in progress are not cut
			// off.
			if(playerstate < 2) {
				_animation.Play("Swim");
				_animationstate = _animation ["Swim"];
			}
			breath.transform.parent.gameObject.SetActive(true);
			breatheffect.emit = true;
			int drag = 0;
			// FastSwim lowers the drag of 20 by its value. A pet's FastSwim, checked afterwards,
			// overrides the buff here.
			for(int j = 0 ; j < CPlayerData.Instance.buff.Count; j++) {
				if(CPlayerData.Instance.buff[j].buff.Equals("FastSwim")) {
					drag = (int)CPlayerData.Instance.buff[j].value;
				}
			}
			GetComponent<Rigidbody>().drag = 20 - drag;

			if(transform.FindChild("Pet") != null) {
				for(int i = 0; i < transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length; i++) {
					if(transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("FastSwim")) {
						GetComponent<Rigidbody>().drag = 20 - transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skills[i].power;
					}
				}
			}
			playerjmp = waterJumpPower;
			isonice = false;
			isjumping = false;
		} else {
			if(playerstate < 2) {
				_animation.Play("Idle");
				_animationstate = _animation ["Idle"];
				playerstate = 0 ;
			}
			breath.transform.parent.gameObject.SetActive(false);
			breatheffect.emit = false;
			breathtime = breathtimer;
			playerjmp = playerJumpPower;
			isonice = tempisonice; 
			GetComponent<Rigidbody>().drag = 0;
		}
	}
}
