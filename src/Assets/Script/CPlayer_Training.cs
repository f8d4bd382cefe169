/*
 * Drives the player in a vertical training run: it runs sideways, stops to fight enemies, swims in
 * water, takes bullet damage, dies and revives. Update runs a state machine in `state`: 0 runs, 1
 * counts down before an attack, 2 attacks, 3 plays a skill, 10 waits for an animation to end
 * before running again, and 100, 101 and 103 cover death and revival. Trigger contacts start
 * fights, spawn the next tile below, and apply damage. Timers are in milliseconds taken from
 * DateTime ticks, and `starttime` is reset at the end of every Update, so each subtraction removes
 * one frame's elapsed time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CPlayer_Training : MonoBehaviour {

	public int maxHitPoint;
	public Vector3 dir;
	public float speed = 1f;
	public CCheckWeapontoMob wapone;
	public Image hpbar;
	public Camera uicamera,mainCamera;
	/// <summary>
	/// Both a hit and retry drive it to zero or below, and Update then takes over with the death or
	/// revival branch.
	/// </summary>
	int hitpoint;
	int state;
	/// <summary>
	/// A millisecond timestamp that is reset at the end of each Update; the countdowns subtract the
	/// time elapsed since it.
	/// </summary>
	long starttime;
	long currenttime;
	/// <summary>
	/// The blink countdown in milliseconds; each time it runs out, the "L" sprites toggle and it is
	/// set back to 100.
	/// </summary>
	long changetime;
	long restoretime;
	long timerrestore;
	long revivetime;
	/// <summary>
	/// Seconds of invulnerability after a hit; it counts down by deltaTime scaled by game speed.
	/// </summary>
	float unbeatabletime;
	/// <summary>
	/// Set by a successful jump and cleared by ground contact in OnCollisionStay; while it is set,
	/// enemy bullets do nothing.
	/// </summary>
	bool isjumping;
	
	AudioSource attackaudio;
	AudioSource hitudio;
	AudioSource jumpaudio;
	private Vector3 startpos;
	private Transform _coll;
	private Camera maincamera;
	Animation _animation;
	AnimationState _animationstate;
	Rigidbody _rigidbody;
	Ray jumpray;
	RaycastHit outjumpray;
	GameObject re;
	public GameObject reviveeffect;
	public GameObject revibebutton;
	public GameObject damagefonts;
	public GameObject tileset;
	private float  regenerationrate = 1f;
	/// <summary>
	/// The height for the next spawned tile; it starts at -8 and drops by 8 for each tile.
	/// </summary>
	private float y;
	/// <summary>
	/// The child sprites named "L" that are toggled for the hit blink; Update fills the list
	/// whenever it is empty.
	/// </summary>
	List<SpriteRenderer> srs = new List<SpriteRenderer>();
	public int maxTile = 10;
	public int setcycle = 1;
	/// <summary>
	/// Starts at 1 and rises by 2 per spawned tile, so the tiles get floors 3, 5, 7 and so on.
	/// </summary>
	private int gencount=1;
	private int tilesetcount = 1;
	bool islockbutton = false;
	bool isskill;
	bool isswim;
	void Start () {
		maxHitPoint = CPlayerData.Instance.playerMaxHitPoint;
		CPlayerData.Instance.trainningcount = 1;
		// Unless the setting flag is on, the Body child is replaced by the default body clone and
		// the default weapon is attached, and `wapone` is rebound to that weapon's WeaponArea.
		if(!CPrefabManager.Instance.isSetting){
			if(transform.FindChild("Body")!=null){
				Destroy(transform.FindChild("Body").gameObject);

				GameObject a = Instantiate(CPrefabManager.Instance.default_body_clone);
				a.name = "Body";
				a.transform.parent = transform;
				a.transform.localPosition = new Vector3(-4.06f,1.776f,0);
				
				GameObject b = Instantiate(CPrefabManager.Instance.weapone[CPrefabManager.Instance.default_w_idx]);
				b.transform.parent = a.transform.FindChild("Body").FindChild("Weapon");
				b.transform.localPosition = Vector3.zero;
				b.transform.localRotation = Quaternion.identity;
				b.transform.localScale = new Vector3(1,1,1);
				wapone = b.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>();
				wapone.setweapone();
				wapone.GetComponent<BoxCollider>().enabled = false;
			}
		}

		// The three sounds are found by clip name among this object's AudioSources.
		foreach (AudioSource s in GetComponents<AudioSource>()) {
			if(s.clip.name.Equals("SMS02")){
				attackaudio = s;
			}else if(s.clip.name.Equals("SCF03")){
				hitudio = s;
			}else if(s.clip.name.Equals("jump2")){
				jumpaudio = s;
			}
		}
		startpos = this.transform.position;
		hitpoint = maxHitPoint;
		state = 0;
		_rigidbody = GetComponent<Rigidbody>();
		_animation = transform.FindChild("Body").GetComponent<Animation>();
		_animation.Play("Run");
		_animationstate = _animation["Run"];
		jumpray.direction = Vector3.down;
		_coll = this.transform.FindChild("Coll");
		maincamera = Camera.main.GetComponent<Camera>();
		// DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds.
		starttime = System.DateTime.Now.Ticks/10000;
		y = -8f;
		// Tile list indices run from 0 to rows-1; OnTriggerStay wraps `tilesetcount` when it
		// reaches this value.
		maxTile = CGameSystemManager.Instance.TrainningFile.Table.Rows.Length-1;
		CPlayerData.Instance.prevgold = 0;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

	}
	
	void Update () {


		// The list is built lazily, and each "L" sprite is hidden as it is added; clearsrs empties
		// the list so the next frame rebuilds it.
		if(srs.Count<=0){
			SpriteRenderer [] a = GetComponentsInChildren<SpriteRenderer>();
			for(int i=0;i<a.Length;i++){
				if(a[i].name.Equals("L")){
					a[i].gameObject.SetActive(false);
					srs.Add(a[i]);
				}
			}
		}

		if(_animation == null){
			_animation = transform.FindChild("Body").GetComponent<Animation>();
			_animation.Play("Run");
			_animationstate = _animation["Run"];
		}

		
		
		// While dead, the game is held paused and the hit timers are cleared each frame. State 100
		// moves to 101 and shows the revive button once the Dead animation ends. State 103 waits
		// until the revive effect object is gone, then restores full HP at the last checkpoint.
		if(hitpoint<=0){

			unbeatabletime = 0f;
			restoretime = 0;
			timerrestore=0;
			CPlayerData.Instance.ispause = true;
			if(state == 100){
				if(!_animationstate.enabled){
					state = 101;
					if(!revibebutton.transform.FindChild("On").gameObject.activeInHierarchy){
						revibebutton.transform.FindChild("On").gameObject.SetActive(true);
						revibebutton.transform.FindChild("Off").gameObject.SetActive(false);
					}
				}

			}else if(state == 103){
				if(re == null){
					state = 0;
					_animation.Play("Run");
					_animationstate = _animation["Run"];
					if(isswim){
						_animation.Play("Swim");
						_animationstate = _animation["Swim"];
					}
					this.transform.position = startpos;
					hitpoint = maxHitPoint;
					hpbar.fillAmount = 1;
					_rigidbody.isKinematic = false;
					CPlayerData.Instance.ispause = false;
					wapone.GetComponent<BoxCollider>().enabled = false;
					transform.FindChild("Coll").gameObject.SetActive(true);
					transform.FindChild("Trigger").gameObject.SetActive(true);
				}
			}
		}
		// The option popup toggles are forced to "Off" every frame while sound or vibration is
		// disabled.
		if(!CPlayerData.Instance.isSound){
			GameObject.Find("UICamera").transform.FindChild("PopUpUI/OptionPopup/Option/Sound/On").gameObject.SetActive(false);
			GameObject.Find("UICamera").transform.FindChild("PopUpUI/OptionPopup/Option/Sound/Off").gameObject.SetActive(true);
		}
		if(!CPlayerData.Instance.isVibe){
			GameObject.Find("UICamera").transform.FindChild("PopUpUI/OptionPopup/Option/Vibe/On").gameObject.SetActive(false);
			GameObject.Find("UICamera").transform.FindChild("PopUpUI/OptionPopup/Option/Vibe/Off").gameObject.SetActive(true);
		}
		// During invulnerability the "L" sprites flip visibility about every 100 ms. Because
		// `changetime` is zeroed on a hit, the first flip comes at once. Once the time runs out,
		// all of them are hidden.
		if(unbeatabletime>0){
			unbeatabletime -= Time.deltaTime*CGameSystemManager.Instance.gamespeed;
			
			if(changetime>0){
				changetime -= (System.DateTime.Now.Ticks/10000)-starttime;
				
			}else{
				changetime = 100;
				for(int i=0;i<srs.Count;i++){
					srs[i].transform.gameObject.SetActive(!srs[i].transform.gameObject.activeInHierarchy);
				}
			}
			
		}else{
			for(int i=0;i<srs.Count;i++){
				if(srs[i] == null){
					srs.Remove(srs[i]);
				}else{
					srs[i].transform.gameObject.SetActive(false);
				}
			}
		}
		// In state 0 only horizontal velocity is driven, so gravity and jumps keep control of y.
		if(state == 0){
			Vector3 v = _rigidbody.velocity;
			v.x = dir.x*speed*2;
			_rigidbody.velocity = v;
		}else if(state == 1){
			// The wait speeds up with game speed, but any speed above 1 counts as 3.5. At speed 1,
			// 1000 ms lasts about one second; at speed 2 it lasts about 1000/3.5 ≈ 286 ms.
			float x = CGameSystemManager.Instance.gamespeed;
			if(x>1){
				x = 3.5f;
			}
			if(currenttime>0){
				currenttime -= (long)(((System.DateTime.Now.Ticks/10000)-starttime)*x);
			}else{
				state = 2;
				_animation.Play("Attack");
				_animationstate = _animation["Attack"];
				if(isswim){
					_animation.Play("Swim_Attack");
					_animationstate = _animation["Swim_Attack"];
				}
				wapone.GetComponent<BoxCollider>().enabled = true;
			}
		}else if(state == 2){
			// The attack sound starts just after the clip begins. The weapon object is activated
			// from the halfway point. When the clip ends, control returns to state 1 with another
			// 1000 ms wait, so attacks repeat while the player stays in the enemy trigger.
			if(_animationstate.normalizedTime>0.05f){
				if(!attackaudio.isPlaying){
					attackaudio.Play();
				}
			}
			if(!_animationstate.enabled){
				state  = 1;

				_animation.Play("Idle");
				_animationstate = _animation["Idle"];
				if(isswim){
					_animation.Play("Swim");
					_animationstate = _animation["Swim"];
				}
				currenttime = 1000;
				if(wapone.transform.parent.FindChild("Effect")!=null){
					wapone.transform.parent.FindChild("Effect").gameObject.SetActive(false);
				}
				wapone.removecolls();
				wapone.gameObject.SetActive(false);

			}else if(_animationstate.normalizedTime>=0.5f){
				wapone.gameObject.SetActive(true);
			}
		}else if(state == 3){
			// The skill holds the player in place until its clip ends, then goes back to running
			// with the weapon collider enabled.
			if(!_animationstate.enabled){
				state = 0;
				_animation.Play("Run");
				_animationstate = _animation["Run"];
				if(isswim){
					_animation.Play("Swim");
					_animationstate = _animation["Swim"];
				}
				if(wapone.transform.parent.FindChild("Effect")!=null){
					wapone.transform.parent.FindChild("Effect").gameObject.SetActive(false);
				}
				wapone.GetComponent<BoxCollider>().enabled = true;
				wapone.removecolls();
				wapone.gameObject.SetActive(false);
			}else{
				Vector3 v = _rigidbody.velocity;
				v.x = 0;
				_rigidbody.velocity = v;
				if(_animationstate.normalizedTime>=0.5f){
					wapone.gameObject.SetActive(true);
				}
				// Past 80% of the clip, the effect and the first skill bullet spawn. Clearing
				// `isskill` limits this to once per skill.
				if(_animationstate.normalizedTime>0.8f){
					if(isskill){
						transform.FindChild("Skill").gameObject.SetActive(true);
						transform.FindChild("Skill").GetComponent<Animation>().Play();
						GameObject skill = Instantiate(wapone.skilleffect);
						skill.transform.position = wapone.transform.position;
						skill.transform.parent = this.transform;
						skill.transform.localEulerAngles = Vector3.zero;
						if(wapone.skillbullet!=null){
							GameObject bullet = Instantiate(wapone.skillbullet[0]);
							bullet.transform.position = wapone.transform.parent.FindChild("Point").position;
							
							if(bullet.GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Lazer){
								bullet.transform.position = wapone.transform.parent.FindChild("Point_L").position;
							}
							
							bullet.transform.eulerAngles = this.transform.eulerAngles;
							// A y rotation of 0 or less fires to the right (dir.x = 1), and 90 or
							// more fires to the left.
							if(this.transform.eulerAngles.y <= 0){
								
								bullet.GetComponent<CPlayerSkillBullet>().dir.x=1;
							}else if(this.transform.eulerAngles.y >= 90){
								
								bullet.GetComponent<CPlayerSkillBullet>().dir.x=-1;
							}
							bullet.GetComponent<CPlayerSkillBullet>().power = wapone.power;
							
							bullet.GetComponent<CPlayerSkillBullet>().weaponedmg = 1;
							bullet.SetActive(true);
						}
						isskill =false;
					}
				}
			}
		}else if(state == 10){
		
		// In state 10 the current animation finishes before the player crossfades back to running.
		if(!_animationstate.enabled){
			state = 0;
			_animation.CrossFade("Run");
			_animationstate = _animation["Run"];
			if(isswim){
				_animation.Play("Swim");
				_animationstate = _animation["Swim"];
			}
			if(wapone.transform.parent.FindChild("Effect")!=null){
				wapone.transform.parent.FindChild("Effect").gameObject.SetActive(false);
			}
			wapone.GetComponent<BoxCollider>().enabled = false;
		}
	}
	
		
		// This resets the frame timestamp, so the next Update's countdowns subtract only the
		// milliseconds of one frame.
		starttime = System.DateTime.Now.Ticks/10000;
	}

	/// <summary>
	/// At speeds above 1, the animations are fixed at 2.5 rather than f, and the Trigger box is
	/// widened from 0.6 to 1.8 on x. Gravity is always scaled by f (48·f).
	/// </summary>
	public void setGamespeed(float f){
		CGameSystemManager.Instance.gamespeed = f;
		speed = f;
		_animation["Dead"].speed = f;
		_animation["Idle"].speed = f;
		_animation["Attack"].speed = f;
		_animation["Run"].speed = f;
		if(f>1){
			transform.FindChild("Trigger").GetComponent<BoxCollider>().size = new Vector3(1.8f,1.675206f,10);
			_animation["Dead"].speed = 2.5f;
			_animation["Idle"].speed = 2.5f;
			_animation["Attack"].speed = 2.5f;
			_animation["Run"].speed = 2.5f;
		}else{
			transform.FindChild("Trigger").GetComponent<BoxCollider>().size = new Vector3(0.6f,1.675206f,10);
		}
		Physics.gravity = Vector3.down*48*f;
	}
	public void setunpause(){
		// The game is not unpaused while dead, because Update's death branch expects the pause.
		if(hitpoint>0){
			CPlayerData.Instance.ispause = false;
		}
	}
	public void setpause(){
		CPlayerData.Instance.ispause = true;
	}

	/// <summary>
	/// Each revive costs one ticket, and the charge popup opens instead when none are left. Setting
	/// state 103 with hitpoint 0 sends Update into the revive wait until the spawned effect `re` is
	/// destroyed.
	/// </summary>
	public void retry(){
		if(CPlayerData.Instance.ticektcount<=0){
			GameObject.Find("UICamera").transform.FindChild("PopUpUI/Charge").GetComponent<CUICharge>().onGoldTap();
			return;
		}
		CPlayerData.Instance.ticektcount--;
		CGameSystemManager.Instance.writePlayerData();
		state = 103;
		hitpoint = 0;
		CPlayerData.Instance.ispause = false;
		re = Instantiate(reviveeffect);
		re.transform.position = this.transform.position;
		re.SetActive(true);
		revibebutton.transform.FindChild("On").gameObject.SetActive(false);
		revibebutton.transform.FindChild("Off").gameObject.SetActive(true);
	}
	public void result(){
		revivetime = 4000;
		int ttt = CPlayerData.Instance.addgold;
		CPlayerData.Instance.ispause = true;
	}

	void LateUpdate(){
		// While paused, horizontal velocity is zeroed after Update has set it, but vertical motion
		// is left to physics.
		if(CPlayerData.Instance.ispause){
			Vector3 v = _rigidbody.velocity;
			v.x = 0;
			_rigidbody.velocity = v;
		}

		// The camera follows downward whenever the player sinks below 20% of the viewport height.
		if(mainCamera.WorldToViewportPoint(transform.position).y <0.2f){
			mainCamera.transform.position += Vector3.down*Time.fixedDeltaTime*CGameSystemManager.Instance.gamespeed;
		}
	}

	void OnCollisionStay(Collision coll) {//충돌했을떄발생
		 // A downward ray from the Coll child within 0.66 units counts as standing on ground.
		 jumpray.origin = _coll.position;
		 if(Physics.Raycast(jumpray,out outjumpray)){
			 if(outjumpray.distance<=0.66f){
				isjumping = false;

				return;
			 }

		 }
 
	 }
 
	public void jump(){
	 
	 	if(islockbutton){
			return;
		}
		jumpray.origin = _coll.position;
		if(Physics.Raycast(jumpray,out outjumpray)){
			if(outjumpray.distance<=0.66f){
				// Jumps are allowed only when the same 0.66-unit ground ray hits, so there is no
				// air jump.
				_rigidbody.AddForce(new Vector3(0f, 400.0f, 0f));
				isjumping = true;
				return;
			}
		}
		 
	 }
 	public bool isAllive(){
		if(hitpoint>0){
			return true;
		}		
		return false;
	}

	/// <summary>
	/// Ignored while stunned or mid-attack. From states 0 or 1 it switches to state 3 with the
	/// Skill clip, or Swim_Attack when swimming, unless that clip is already playing. The weapon
	/// collider is disabled in every case that passes the first two checks.
	/// </summary>
	public void SkillAttack(){
		if(CPlayerData.Instance.issturn){
			return;
		}
		if(state==2){return;}
		isskill = true;
		if(state<3){
			if(isswim){
				if(!_animationstate.clip.name.Equals("Swim_Attack")){
					wapone.gameObject.SetActive(true);
					state = 3;
					_animation.Play("Swim_Attack");
					_animationstate = _animation["Swim_Attack"];
				}
			}else{

				if(!_animationstate.clip.name.Equals("Skill")){
					wapone.gameObject.SetActive(true);
					state = 3;
					_animation.Play("Skill");
					_animationstate = _animation["Skill"];
					if(wapone.transform.parent.FindChild("Effect")!=null){
						wapone.transform.parent.FindChild("Effect").gameObject.SetActive(true);
						wapone.transform.parent.FindChild("Effect").GetComponent<Animation>().Play();
					}
				}
			}
		}
		wapone.GetComponent<BoxCollider>().enabled = false;
	}

	public void clearsrs(){
		srs.Clear();
	}
	public void viberationOn(){
		CPlayerData.Instance.isVibe = true;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.vibe = true;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();
	}
	public void viberationOff(){
		CPlayerData.Instance.isVibe = false;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.vibe = false;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();
	}
	public void soundOn(){
		CPlayerData.Instance.isSound = true;
		AudioListener.pause  = false;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.sound = true;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();
	}
	public void soundOff(){
		CPlayerData.Instance.isSound = false;
		AudioListener.pause  = true;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.sound = false;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();
	}

	/// <summary>
	/// This sets the run direction and animation for a new section. When `b` is false, jumps
	/// unlock, the training count rises, the current position becomes the revive point, and the
	/// count is posted to the leaderboard.
	/// </summary>
	public void setBehavior(bool b,Vector3 v,string s,float f){

		regenerationrate += 0.1f;
		islockbutton = b;
		dir = v;
		_animation.Play(s);
		_animationstate = _animation[s];
		if(isswim){
			_animation.Play("Swim");
			_animationstate = _animation["Swim"];
		}
		hpbar.transform.parent.eulerAngles = Vector3.zero;
		if(b){
		}else{
			CPlayerData.Instance.trainningcount++;
			startpos = this.transform.position;
			CGooglePlayController.Instance.posLeaderBoard(CPlayerData.Instance.trainningcount,"LEADERBOARD_ID_PLACEHOLDER");
		}
	}
	
	public void goOn(){
		if(hitpoint>0){
			state = 10;
		}
	}
	/// <summary>
	/// When a "Generate" marker is touched, a tile spawns 8 units below the last one and the marker
	/// is disabled so it fires once. With maxTile 4, listcount goes 1, 2, 3, then wraps to 0 and
	/// `setcycle` increases.
	/// </summary>
	private void OnTriggerStay(Collider collider) {
		if(collider.name.Equals("Generate")){
			gencount += 2;
			GameObject tile = Instantiate(tileset);
			tile.transform.position = new Vector3(0f,y,0f);
			y -= 8f;
			tile.SetActive(true);
			collider.gameObject.SetActive(false);
			tile.GetComponent<CTrainningTile>().listcount = tilesetcount;
			tile.GetComponent<CTrainningTile>().floor = gencount;
			tilesetcount++;
			if(tilesetcount >= maxTile){
				tilesetcount = 0;
				setcycle++;
			}
		}

		if(collider.name.Equals("PrincessColl")){
			collider.transform.root.GetComponent<CTrainning_Princess>().setstate();
			collider.gameObject.SetActive(false);
		}


		if(collider.tag.Equals("Enemy")){
			// Touching an enemy while running stops the player and starts the 1000 ms pre-attack
			// wait in state 1.
			if(state == 0){
				_rigidbody.velocity = Vector3.zero;
				state = 1;
				_animation.Play("Idle");
				_animationstate = _animation["Idle"];
				if(isswim){
					_animation.Play("Swim");
					_animationstate = _animation["Swim"];
				}
				currenttime = 1000;
			}
		}else if(collider.tag.Equals("WaterZone")){
			_rigidbody.drag = 20;
			if(!isswim){
				// Swimming starts once the computed top of the water zone reaches the Up child's
				// height. Speed is doubled once, because `isswim` is never cleared here.
				if((collider.bounds.center.y-collider.transform.position.y)+(collider.bounds.max.y*0.5f)>=transform.FindChild("Up").position.y){
					isswim = true;
					_animation.Play("Swim");
					_animationstate = _animation["Swim"];
					speed *= 2;
					Camera.main.transform.FindChild("Mask").gameObject.SetActive(true);
				}
			}
		}else if(collider.tag.Equals("EnemyBullet")){
			if(isjumping){return;}
			if(hitpoint<=0){
				return;
			}


			restoretime = 0;
			timerrestore=0;
			// Damage is taken only when the player is not invulnerable, and the HP bar is updated
			// even when no damage applies.
			if(unbeatabletime<=0){
				if(!hitudio.isPlaying){
					hitudio.Play();
				}
				if(collider.transform.GetComponent<InterfaceNonePlayer>()==null){
					
					return;
				}
				hitpoint -= collider.transform.GetComponent<InterfaceNonePlayer>().atk;
				unbeatabletime = 1f;
				changetime=0;
				GameObject go = Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject) as GameObject;
				go.transform.parent = this.transform;
				go.transform.localPosition = new Vector3(0f,0f,0f);
				go.SetActive(true);



				int damage = collider.transform.GetComponent<InterfaceNonePlayer>().atk;
				GameObject scorefont = Instantiate(damagefonts);
				scorefont.transform.position = this.transform.position+Vector3.up*1.6f;
				// Each decimal digit of the damage turns on a matching child under the place-value
				// node "1", "10", "100" and so on, up to 5 digits. For example, 235 activates 1/5,
				// 10/3 and 100/2, then stops when 235/1000 is 0.
				for(int i=1;i<100000;i*=10){
					if(damage/i>0){
						int a1 = (damage/i%10);
						
						scorefont.transform.FindChild(i.ToString()).FindChild(a1.ToString()).gameObject.SetActive(true);
					}
				}
			}
			hpbar.fillAmount = (float)hitpoint/(float)maxHitPoint;
			
			// A lethal hit starts the Dead animation once, and Update handles the rest of the
			// death sequence.
			if(hitpoint<=0){
				if(state<100){
					state = 100;
					_animation.Play("Dead");
					_animationstate = _animation["Dead"];
				}
			}
		}
	}
}
