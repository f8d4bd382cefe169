/*
 * Drives one on-screen tutorial control whose role is chosen by dir. "Attack" and "Jump" forward
 * to the CTutorialPlayerController, while "Skill" and "Skill2" fire skill slot 0 or 1 with a
 * cooldown shown on a "Shadow" fill image. Update finds the player lazily, then reads input only
 * in the Windows editor (mouse) and on Android (touches), raycasting from uiCamera to see whether
 * this object was hit. A hit raises the button to full alpha and triggers its action; a release or
 * a hit elsewhere dims it to 0.5. FixedUpdate counts the cooldown down, and setSkill or setSkill2
 * load the slot's skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class CTutorialButtonGetEventRight : CButtons {
	
	private CTutorialPlayerController player;
	
	long currenttime;
	long currenttime2;
	
	/// <summary>
	/// Compared by exact string. Any value other than "Attack", "Jump", "Skill" or "Skill2" only
	/// changes the button's alpha.
	/// </summary>
	public string dir="Left";
	
	bool touched=false;
	
	Image _button;
	Color _color;
	
	/// <summary>
	/// Holds the finger that pressed this button on Android, or -1 when there is none; only that
	/// finger's release dims the button again.
	/// </summary>
	int touchid=-1;
	
	/// <summary>
	/// Remaining cooldown in seconds; a skill can fire only when this is 0 or below.
	/// </summary>
	float skillcool;
	public float cooltime;
	
	/// <summary>
	/// skill and callskill are filled only by setSkill or setSkill2, so one of them must run before
	/// a Skill press reaches skill.Type.
	/// </summary>
	private CPlayerSkillBullet skill;
	private string callskill=string.Empty;
	
	void Start(){
		
		// Skill buttons tint their child "Image"; other roles tint their own Image.
		if(dir.Equals("Skill")){
			_button=transform.FindChild("Image").GetComponent<Image>();
		}else if(dir.Equals("Skill2")){
			_button=transform.FindChild("Image").GetComponent<Image>();
		}else{
			_button=GetComponent<Image>();
		}
		
		_color=new Color(1,1,1,0.5f);
		// Every raycast in Update is cast from this camera on the root object.
		uiCamera = transform.root.GetComponent<Camera>();
	}
	
	void Update(){
		
		// While no object named "Player" exists, the whole Update is skipped, input included. Once
		// the player is found, skill buttons copy cooltime and icon from their slot, but skill and
		// callskill stay unset until setSkill runs.
		if(player == null){
			if(GameObject.Find("Player") == null)
				return;
			player = GameObject.Find("Player").GetComponent<CTutorialPlayerController>();
			if(dir.Equals("Skill")){
				cooltime=player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>().cooltime;
				transform.FindChild("Image").GetComponent<Image>().sprite=player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}else if(dir.Equals("Skill2")){
				cooltime=player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().cooltime;
				transform.FindChild("Image").GetComponent<Image>().sprite=player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
		}
		// Mouse input is handled only under the Windows editor; platforms other than it and
		// Android get no input here.
		if(Application.platform == RuntimePlatform.WindowsEditor){
			if(Input.GetMouseButtonDown(0)){
				
				ray = uiCamera.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out hit)){
					
					// A press that lands on any other collider dims this button, so every button
					// reacts to the same click.
					if(hit.transform.gameObject != gameObject){
						_color.a=0.5f;
						touched=false;
						_button.color=_color;
					}else{
						_color.a=1f;
						touched=true;
						if(dir.Equals("Attack")){
							player.MeleeAttack();
							if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
								transform.FindChild("Sound").GetComponent<AudioSource>().Play();
							}
						}else if(dir.Equals("Jump")){
							player.Jump();
							if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
								transform.FindChild("Sound").GetComponent<AudioSource>().Play();
							}
						}else if(dir.Equals("Skill")){
							// Buff-type skills go through UserSkill and all others through
							// SkillAttack, with slot index 0. The cooldown restarts and the shadow
							// fills only when the player call returns true, so a refused skill
							// costs no cooldown.
							if(skill.Type != CPlayerSkillBullet.SkillType.Buff){
								if(skillcool<=0){
									if(player.SkillAttack(callskill,0)){
										skillcool=cooltime;
										transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
										if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
											transform.FindChild("Sound").GetComponent<AudioSource>().Play();
										}
									}
								}
							}else{
								if(skillcool<=0){
									if(player.UserSkill(callskill,0)){
										skillcool=cooltime;
										transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
										if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
											transform.FindChild("Sound").GetComponent<AudioSource>().Play();
										}
									}
								}
							}
						}else if(dir.Equals("Skill2")){
							if(skill.Type != CPlayerSkillBullet.SkillType.Buff){
								if(skillcool<=0){
									if(player.SkillAttack(callskill,1)){
										skillcool=cooltime;
										transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
										if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
											transform.FindChild("Sound").GetComponent<AudioSource>().Play();
										}
									}
								}
							}else{
								if(skillcool<=0){
									if(player.UserSkill(callskill,1)){
										skillcool=cooltime;
										transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
										if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
											transform.FindChild("Sound").GetComponent<AudioSource>().Play();
										}
									}
								}
							}
						}
						_button.color=_color;
					}
				}else{
					_color.a=0.5f;
					touched=false;
					_button.color=_color;
				}
			}
			// Any mouse release over a collider dims the button; a release over empty space leaves
			// it lit.
			if(Input.GetMouseButtonUp(0)){
				
				ray = uiCamera.ScreenPointToRay(Input.mousePosition);
				if(Physics.Raycast(ray, out hit)){
					_color.a=0.5f;
					touched=false;
					_button.color=_color;
					
				}
			}
		}else if(Application.platform == RuntimePlatform.Android){
			Touch[] t = Input.touches;
			
			// Each touch is handled on its own. The Moved, Stationary and Canceled phases do
			// nothing.
			for (int i = 0; i < Input.touchCount; i++) {
				
				TouchPhase touchPhase = t[i].phase;
				switch (touchPhase) {
				case TouchPhase.Began:
					ray = uiCamera.ScreenPointToRay(t[i].position);
					if(Physics.Raycast(ray, out hit)){
						
						if(hit.transform.gameObject == gameObject){
							_color.a=1f;
							touched=true;
							if(dir.Equals("Attack")){
								player.MeleeAttack();
								if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
									transform.FindChild("Sound").GetComponent<AudioSource>().Play();
								}
							}else if(dir.Equals("Jump")){
								player.Jump();
								if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
									transform.FindChild("Sound").GetComponent<AudioSource>().Play();
								}
							}else if(dir.Equals("Skill")){
								if(skill.Type != CPlayerSkillBullet.SkillType.Buff){
									if(skillcool<=0){
										
										if(player.SkillAttack(callskill,0)){
											skillcool=cooltime;
											transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
											if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
												transform.FindChild("Sound").GetComponent<AudioSource>().Play();
											}
										}
									}
								}else{
									if(skillcool<=0){
										if(player.UserSkill(callskill,0)){
											skillcool=cooltime;
											transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
											if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
												transform.FindChild("Sound").GetComponent<AudioSource>().Play();
											}
										}
									}
								}
							}else if(dir.Equals("Skill2")){
								if(skill.Type != CPlayerSkillBullet.SkillType.Buff){
									if(skillcool<=0){
										if(player.SkillAttack(callskill,1)){
											skillcool=cooltime;
											transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
											if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
												transform.FindChild("Sound").GetComponent<AudioSource>().Play();
											}
										}
									}
								}else{
									if(skillcool<=0){
										if(player.UserSkill(callskill,1)){
											skillcool=cooltime;
											transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
											if(transform.FindChild("Sound").GetComponent<AudioSource>()!=null){
												transform.FindChild("Sound").GetComponent<AudioSource>().Play();
											}
										}
									}
								}
							}
							_button.color=_color;
							// Storing the finger lets the Ended phase below dim the button only
							// for the touch that pressed it.
							touchid=t[i].fingerId;
						}
						// Runs for a Began touch that hit another collider. If that touch carries
						// the stored finger id, the button is dimmed and released.
						if(touched){
							if(hit.transform.gameObject != gameObject){
								if(t[i].fingerId==touchid){
									_color.a=0.5f;
									touched=false;
									_button.color=_color;
									touchid=-1;
								}
							}
						}
					}
					break;
				case TouchPhase.Moved:
					break;
				case TouchPhase.Stationary:
					
					break;
				case TouchPhase.Ended:
					// Dims only when the ending touch is the stored finger and its ray still hits
					// some collider; a touch that ends over empty space leaves the button lit.
					if(touched){
						ray = uiCamera.ScreenPointToRay(t[i].position);
						if(Physics.Raycast(ray, out hit)){
							if(t[i].fingerId==touchid){
								_color.a=0.5f;
								touched=false;
								_button.color=_color;
								touchid=-1;
							}
						}
					}
					break;
				case TouchPhase.Canceled:
					break;
				}
			}
		}
	}
	
	void FixedUpdate(){
		// The cooldown is frozen while CPlayerData reports a pause.
		if(CPlayerData.Instance.ispause){
			return;
		}
		if(skillcool>0){
			skillcool-=Time.fixedDeltaTime;
			// The shadow fill shows the fraction of cooldown left. With cooltime 5, after 2 s of
			// fixed steps it is 3/5 = 0.6, and the countdown stops once the value reaches zero or
			// below.
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount=skillcool/cooltime;
		}
		
	}
	/// <summary>
	/// Reloads this button's slot from the player's weaponecollision: cooltime, icon, skill
	/// component and animation name. It then starts a full cooldown, so a newly set skill can't be
	/// used for cooltime seconds. Non-skill roles only clear skill and callskill. If no Player
	/// exists yet, it returns early with both still cleared.
	/// </summary>
	public void setSkill(){
		skill = null;
		callskill=string.Empty;
		
		if(dir.Equals("Skill")){
			if(player == null){
				if(GameObject.Find("Player") == null)
					return;
				player = GameObject.Find("Player").GetComponent<CTutorialPlayerController>();
			}
			cooltime=player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>().cooltime;
			transform.FindChild("Image").GetComponent<Image>().sprite=player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			skill=player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>();
			callskill=player.weaponecollision.callSkillAnimation[0];
			skillcool=cooltime;
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
		}else if(dir.Equals("Skill2")){
			if(player == null){
				if(GameObject.Find("Player") == null)
					return;
				player = GameObject.Find("Player").GetComponent<CTutorialPlayerController>();
			}
			cooltime=player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().cooltime;
			transform.FindChild("Image").GetComponent<Image>().sprite=player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			skill=player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>();
			callskill=player.weaponecollision.callSkillAnimation[1];
			skillcool=cooltime;
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
		}
		System.GC.Collect();
	}
	
	/// <summary>
	/// Same as setSkill, but the controller is passed in. p is used only when no player is cached;
	/// otherwise the cached one is read.
	/// </summary>
	public void setSkill2(CTutorialPlayerController p){
		skill = null;
		callskill=string.Empty;
		if(dir.Equals("Skill")){
			if(player == null){
				player = p;
			}
			cooltime=player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>().cooltime;
			transform.FindChild("Image").GetComponent<Image>().sprite=player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			skill=player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>();
			callskill=player.weaponecollision.callSkillAnimation[0];
			skillcool=cooltime;
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
		}else if(dir.Equals("Skill2")){
			if(player == null){
				player = p;
			}
			cooltime=player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().cooltime;
			transform.FindChild("Image").GetComponent<Image>().sprite=player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			skill=player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>();
			callskill=player.weaponecollision.callSkillAnimation[1];
			skillcool=cooltime;
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount=1f;
		}
		System.GC.Collect();
	}
	
	/// <summary>
	/// Left empty: this button acts from its own Update rather than through Action.
	/// </summary>
	public override void Action(){
	}
}
