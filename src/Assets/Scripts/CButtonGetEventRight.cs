/*
 * Handles the action buttons Attack, Jump, Skill and Skill2, chosen by dir, for the
 * CPlayerController on the object named Player. A mouse press in the Windows editor, or an Android
 * touch in its Began phase, that raycasts onto this button runs its action once, raises the alpha
 * from 0.5 to 1 and keeps it pressed until release. Skill buttons take their cooldown, icon,
 * bullet component and animation name from the player's weaponecollision through setSkill or
 * setSkill2, which must run before a skill press. FixedUpdate counts the cooldown down and draws
 * it on a Shadow child image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class CButtonGetEventRight : CButtons {

	CPlayerController player = null;
	
	public string dir = "Left";
	
	long currenttime = 0;
	long currenttime2 = 0;
	
	bool touched = false;
	
	// 버튼 밝기
	private Image _button;
	private Color _color;
	
	/// <summary>
	/// fingerId of the Android touch that pressed the button, or -1; only that finger releases it.
	/// </summary>
	private int touchid = -1;
	
	/// <summary>
	/// Remaining cooldown in seconds; a skill may fire only once this is zero or below.
	/// </summary>
	private float skillcool = 0;
	public float cooltime = 0;
	/// <summary>
	/// Animation name passed to SkillAttack or UserSkill, read from callSkillAnimation at the
	/// button's index.
	/// </summary>
	private string callskill = string.Empty;
	CPlayerSkillBullet skill = null;
	
	void Start()
	{
		// Skill buttons tint and swap the icon on their Image child; other buttons tint their own
		// Image.
		if(dir.Equals ("Skill"))
		{
			_button = transform.FindChild("Image").GetComponent<Image>();
		}
		else if(dir.Equals ("Skill2"))
		{
			_button = transform.FindChild("Image").GetComponent<Image>();
		}
		else
		{
			_button = GetComponent<Image>();
		}
		
		// White at half alpha is the released look; pressing only raises alpha to 1.
		_color = new Color (1f, 1f, 1f, 0.5f);
		
		uiCamera = transform.root.GetComponent<Camera>();
	}

	void Update()
	{		
		// Cooldown and icon are read as soon as the player exists, but skill and callskill are
		// left for setSkill or setSkill2 to fill.
		if(player == null)
		{
			if(GameObject.Find("Player") == null)
				return;
			player = GameObject.Find("Player").GetComponent<CPlayerController>();
			if(dir.Equals ("Skill"))
			{
				// Skill uses index 0 and Skill2 index 1 of skillbullet; the same index is passed
				// to SkillAttack or UserSkill.
				cooltime = player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>().cooltime;
                transform.FindChild("Image").GetComponent<Image>().sprite = player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}
			else if(dir.Equals ("Skill2"))
			{
				cooltime = player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().cooltime;
                transform.FindChild("Image").GetComponent<Image>().sprite = player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			}

		}
		
		if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			if (Input.GetMouseButtonDown(0))
			{
				//Ray로 터치됐을때 그 위치가 버튼인지 확인
				ray = uiCamera.ScreenPointToRay(Input.mousePosition);
				
				// A hit on another object, or no hit, releases. A hit on this button presses it
				// and runs its action once, and holding does not repeat it.
				if(Physics.Raycast(ray, out hit))
				{				
					//버튼이 아닐때
					if( hit.transform.gameObject != gameObject)
					{
						_color.a = 0.5f;
						touched = false;
						_button.color = _color;
					}
					//버튼일때
					else
					{
						_color.a = 1f;
						touched =true;
						if(dir.Equals ("Attack"))
                        {
							player.MeleeAttack();
							// The Sound child is looked up on each press and played if it carries
							// an AudioSource.
							if(transform.FindChild("Sound").GetComponent<AudioSource>() != null)
							{
									transform.FindChild("Sound").GetComponent<AudioSource>().Play ();
							}
						}
						else if(dir.Equals ("Jump"))
                        {
							player.Jump();
							if(transform.FindChild("Sound").GetComponent<AudioSource>() != null)
							{
									transform.FindChild("Sound").GetComponent<AudioSource>().Play ();
							}
						}
						else if(dir.Equals ("Skill"))
						{
                            // Non-buff skills go through SkillAttack and buffs through UserSkill.
                            // Either way the cooldown starts only if skillcool has run out and the
                            // call returns true, so a refused cast costs no cooldown.
                            if (skill.Type != CPlayerSkillBullet.SkillType.Buff)
                            {
							    if( skillcool <= 0 && player.SkillAttack(callskill, 0))
								{
									// Restarting at the full cooltime with the shadow fill at 1
									// covers the whole icon; FixedUpdate then shrinks it.
									skillcool = cooltime;
									transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
									if(transform.FindChild("Sound").GetComponent<AudioSource>() != null)
									{
										transform.FindChild("Sound").GetComponent<AudioSource>().Play ();
									}
								}
                            }
                            else
                            {
                                if (skillcool <= 0 && player.UserSkill(callskill, 0))
                                {
                                    skillcool = cooltime;
                                    transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
                                    if (transform.FindChild("Sound").GetComponent<AudioSource>() != null)
                                    {
                                        transform.FindChild("Sound").GetComponent<AudioSource>().Play();
                                    }
                                }
                            }
						}
						else if(dir.Equals ("Skill2"))
						{
                            // Same as the Skill branch but with index 1.
                            if (skill.Type != CPlayerSkillBullet.SkillType.Buff)
                            {
                                if (skillcool <= 0 && player.SkillAttack(callskill, 1))
                                {
                                    skillcool = cooltime;
                                    transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
                                    if (transform.FindChild("Sound").GetComponent<AudioSource>() != null)
                                    {
                                        transform.FindChild("Sound").GetComponent<AudioSource>().Play();
                                    }
                                }
                            }
                            else
                            {
                                if (skillcool <= 0 && player.UserSkill(callskill, 1))
                                {
                                    skillcool = cooltime;
                                    transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
                                    if (transform.FindChild("Sound").GetComponent<AudioSource>() != null)
                                    {
                                        transform.FindChild("Sound").GetComponent<AudioSource>().Play();
                                    }
                                }
                            }
						}
						_button.color = _color;
					}
				}
				else
				{
					_color.a = 0.5f;
					touched = false;
					_button.color = _color;
				}
			}
			// Mouse up releases whenever the ray hits something, wherever it lands.
			if(Input.GetMouseButtonUp(0))
			{
				ray = uiCamera.ScreenPointToRay(Input.mousePosition);
				
				if(Physics.Raycast(ray, out hit))
				{
					_color.a = 0.5f;
					touched = false;
					_button.color = _color;
				}
			}
		}
		
		if(Application.platform == RuntimePlatform.Android)
		{	
			
			Touch[] myTouches = Input.touches;
			
			for (int i = 0; i < Input.touchCount; i++)
			{ 
				switch(myTouches[i].phase)
				{
				// Only Began triggers an action, so holding or sliding a finger never fires it
				// again.
				case TouchPhase.Began :
					ray = uiCamera.ScreenPointToRay(myTouches[i].position);
					
					if(Physics.Raycast(ray, out hit))
					{
						//버튼일때
						if( hit.transform.gameObject == gameObject)
						{
							
							_color.a = 1f;
							touched =true;
							if(dir.Equals ("Attack"))
		                    {
								player.MeleeAttack();
								if(transform.FindChild("Sound").GetComponent<AudioSource>() != null)
								{
										transform.FindChild("Sound").GetComponent<AudioSource>().Play ();
								}
							}
							else if(dir.Equals ("Jump"))
		                    {
								player.Jump();
								if(transform.FindChild("Sound").GetComponent<AudioSource>() != null)
								{
										transform.FindChild("Sound").GetComponent<AudioSource>().Play ();
								}
							}
							else if(dir.Equals ("Skill"))
							{
                                if (skill.Type != CPlayerSkillBullet.SkillType.Buff)
                                {
                                    if (skillcool <= 0 && player.SkillAttack(callskill, 0))
        							{
        								skillcool = cooltime;
        								transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
        								if(transform.FindChild("Sound").GetComponent<AudioSource>() != null)
        								{
        										transform.FindChild("Sound").GetComponent<AudioSource>().Play ();
        								}
        							}
                                }
                                else
                                {
                                    if (skillcool <= 0 && player.UserSkill(callskill, 0))
                                    {
                                        skillcool = cooltime;
                                        transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
                                        if (transform.FindChild("Sound").GetComponent<AudioSource>() != null)
                                        {
                                            transform.FindChild("Sound").GetComponent<AudioSource>().Play();
                                        }
                                    }
                                }
							}
							else if(dir.Equals ("Skill2"))
							{
                                if (skill.Type != CPlayerSkillBullet.SkillType.Buff)
                                {
                                    if (skillcool <= 0 && player.SkillAttack(callskill, 1))
                                    {
                                        skillcool = cooltime;
                                        transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
                                        if (transform.FindChild("Sound").GetComponent<AudioSource>() != null)
                                        {
                                            transform.FindChild("Sound").GetComponent<AudioSource>().Play();
                                        }
                                    }
                                }
                                else
                                {
                                    if (skillcool <= 0 && player.UserSkill(callskill, 1))
                                    {
                                        skillcool = cooltime;
                                        transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
                                        if (transform.FindChild("Sound").GetComponent<AudioSource>() != null)
                                        {
                                            transform.FindChild("Sound").GetComponent<AudioSource>().Play();
                                        }
                                    }
                                }
							}
							_button.color = _color;
							// Recording the finger lets Ended release the button only for this
							// touch.
							touchid = myTouches[i].fingerId;
						}
						//다른 버튼을 막 누르면 끄기
						if(touched && hit.transform.gameObject != gameObject && myTouches[i].fingerId == touchid ) 
						{
							_color.a = 0.5f;
							touched = false;
							_button.color = _color;
							touchid = -1;
						}
					}
					
					break;
					
				// Held or moving fingers change nothing; the pressed look stays until Ended.
				case TouchPhase.Stationary :
				case TouchPhase.Moved :
					break;
					
				case TouchPhase.Ended :
					if(touched) //버튼이 눌려져 있을때
					{
						ray = uiCamera.ScreenPointToRay(myTouches[i].position);
						if(Physics.Raycast(ray, out hit))
						{
							// Ended releases only if the ray hits some object and the finger
							// matches; the hit object need not be this button.
							if(myTouches[i].fingerId == touchid)
					    	{
					    		_color.a = 0.5f;
								touched = false;
								_button.color = _color;
								touchid = -1;
							}
						}
					}
					break;
				}
			}			
		}
	}
	void FixedUpdate()
	{
		// The cooldown is frozen while CPlayerData reports a pause.
		if(CPlayerData.Instance.ispause) return;
		
		// Example: with cooltime 5, skillcool is 3 after two seconds, giving fill 3/5 = 0.6. The
		// last step can take skillcool slightly below zero, which still counts as ready.
		if(skillcool > 0)
		{
			skillcool -= Time.fixedDeltaTime;
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount = skillcool/cooltime;
		}		
	}
	
	/// <summary>
	/// Loads the skill for this button's index from the player and resets its state. A button whose
	/// dir is neither Skill nor Skill2 ends with skill null and callskill empty. If no Player
	/// object exists, it returns early with both cleared and without the collection.
	/// </summary>
	public void setSkill()
	{
		skill = null;
		callskill = string.Empty;
		if(dir.Equals("Skill"))
		{
			if(player == null)
			{
				if(GameObject.Find("Player") == null)
					return;
				player = GameObject.Find("Player").GetComponent<CPlayerController>();
			}
			cooltime = player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>().cooltime;
			transform.FindChild("Image").GetComponent<Image>().sprite = player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			skill = player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>();
			callskill = player.weaponecollision.callSkillAnimation[0];
			// A freshly set skill starts on a full cooldown, so it cannot be cast at once.
			skillcool = cooltime;
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
		}
		else if(dir.Equals("Skill2"))
		{
			if(player == null)
			{
				if(GameObject.Find("Player") == null)
					return;
				player = GameObject.Find("Player").GetComponent<CPlayerController>();
			}
			cooltime = player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().cooltime;
			transform.FindChild("Image").GetComponent<Image>().sprite = player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
            skill = player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>();
			callskill = player.weaponecollision.callSkillAnimation[1];
			skillcool = cooltime;
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
		}
		
		// Forces a full garbage collection after the skill is swapped.
		System.GC.Collect ();
	}
	
	/// <summary>
	/// Same as setSkill but takes the controller directly instead of finding Player. p is used only
	/// when no player is cached yet; otherwise the cached one supplies the skills.
	/// </summary>
	public void setSkill2(CPlayerController p)
	{
		skill = null;
		callskill = string.Empty;
		if(dir.Equals("Skill"))
		{
			if(player == null)
			{
				player = p;
			}
			cooltime = player .weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>().cooltime;
			transform.FindChild("Image").GetComponent<Image>().sprite = player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>()._skillIcon;
			skill = player.weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>();
			callskill = player.weaponecollision.callSkillAnimation[0];
			skillcool = cooltime;
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
		}
		else if(dir.Equals("Skill2"))
		{
			if(player == null)
			{
				player = p;
			}
			cooltime = player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().cooltime;
			transform.FindChild("Image").GetComponent<Image>().sprite = player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>()._skillIcon;
			skill = player.weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>();
			callskill = player.weaponecollision.callSkillAnimation[1];
			skillcool = cooltime;
			transform.FindChild("Shadow").GetComponent<Image>().fillAmount = 1.0f;
		}
		
		System.GC.Collect ();
	}


	/// <summary>
	/// Left empty: every action here runs from Update rather than through this override.
	/// </summary>
	public override void Action()
	{
        
	}
}
