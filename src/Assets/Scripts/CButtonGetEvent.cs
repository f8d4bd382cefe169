/*
 * Drives an on-screen left/right movement button. Each frame it turns mouse clicks (in the Windows
 * editor) or Android touches into a pressed or released state, and while pressed it calls moveleft
 * or moveright on the player. Presses are tested by raycasting from the UI camera, and only hits
 * in the left half of the viewport are handled. The button image is shown at full brightness while
 * pressed and half grey otherwise, and each release also puts the player back to idle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class CButtonGetEvent : CButtons {

	/// <summary>
	/// Only one of player and tplayer is used: tplayer when the object named Player carries a
	/// CTutorialPlayerController, otherwise player.
	/// </summary>
	CPlayerController player = null;
	CTutorialPlayerController tplayer = null;
	
	public string dir = "Left";
	
	long currenttime = 0;
	long currenttime2 = 0;
	
	bool touched = false;
	
	// 버튼 밝기
	private Image _button;
	private Color _color;
		
	/// <summary>
	/// fingerId of the Android touch holding the button, or -1 when none does; only that finger can
	/// release it.
	/// </summary>
	private int touchid = -1;
	
	void Start()
	{
		_button = GetComponent<Image>();
		// Grey 0.5 is the released tint and 1 the pressed one; the same Color is changed in place
		// and reassigned to the image on each switch.
		_color = new Color (0.5f, 0.5f, 0.5f);
				
		// uiCamera, ray and hit are not declared here and come from CButtons; the camera is taken
		// from the root of this object's hierarchy.
		uiCamera = transform.root.GetComponent<Camera>();
	}

	void Update()
	{
		// With the tutorial controller, player stays null, so this lookup runs again every frame
		// and simply reassigns tplayer.
		if(player == null)
		{
			if(GameObject.Find("Player") == null)
				return;
			if( GameObject.Find("Player").GetComponent<CTutorialPlayerController>() != null)
				tplayer = GameObject.Find("Player").GetComponent<CTutorialPlayerController>();
			else
				player = GameObject.Find("Player").GetComponent<CPlayerController>();
		}
		
		if(Application.platform == RuntimePlatform.WindowsEditor)
		{
			if (Input.GetMouseButtonDown(0))
			{
				//Ray로 터치됐을때 그 위치가 버튼인지 확인
				ray = uiCamera.ScreenPointToRay(Input.mousePosition);
				
				if(Physics.Raycast(ray, out hit))
				{				
					Vector3 temp = uiCamera.WorldToViewportPoint(hit.point);
					// Viewport x runs from 0 to 1 across the camera, so a hit at x 0.5 or more,
					// for example 0.7, lies in the right half and the whole click is ignored.
					if(temp.x >= 0.5f)
					{
						return;
					}		
				}
				
				// A hit on another object or no hit at all releases; only a hit on this object
				// presses.
				if(Physics.Raycast(ray, out hit))
				{				
					//버튼이 아닐때
					if( hit.transform.gameObject != gameObject)
					{
						_color.r = _color.g = _color.b = 0.5f;
						touched = false;
						if(tplayer != null)
							tplayer.setIdle();
						else
							player.setIdle();
						_button.color = _color;
					}
					//버튼일때
					else
					{
						_color.r = _color.g = _color.b = 1f;
						touched =true;
						_button.color = _color;
					}
				}
				else
				{
					_color.r = _color.g = _color.b = 0.5f;
					touched = false;
					if(tplayer != null)
							tplayer.setIdle();
						else
							player.setIdle();
					_button.color = _color;
				}
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				ray = uiCamera.ScreenPointToRay(Input.mousePosition);
				
				//hit한 위치의 UI Camera에서의 좌표
				if(Physics.Raycast(ray, out hit))
				{				
					Vector3 temp = uiCamera.WorldToViewportPoint(hit.point);
					if(temp.x >= 0.5f)
					{
						return;
					}		
				}				
				// Releasing on mouse up needs a hit; if the ray hits nothing the button stays
				// pressed.
				if(Physics.Raycast(ray, out hit))
				{
					_color.r = _color.g = _color.b = 0.5f;
					touched = false;
					if(tplayer != null)
							tplayer.setIdle();
						else
							player.setIdle();
					_button.color = _color;
				}
			}
		}
		
		if(Application.platform == RuntimePlatform.Android)
		{	
			
			Touch[] myTouches = Input.touches;
			
			// Began is not handled, so a press registers on the first Stationary or Moved frame of
			// a finger that is over the button.
			for (int i = 0; i < Input.touchCount; i++)
			{ 
				switch(myTouches[i].phase)
				{
				case TouchPhase.Stationary :
				case TouchPhase.Moved :
					ray = uiCamera.ScreenPointToRay(myTouches[i].position);
					
					if(Physics.Raycast(ray, out hit))
					{
						Vector3 temp = uiCamera.WorldToViewportPoint(hit.point);
						if(temp.x < 0.5f)
						{
							if(touched) //버튼이 눌려져 있을때
					    	{
								// A pressed button is released only when the finger that pressed
								// it slides onto another object in the left half.
								if(hit.transform.gameObject != gameObject && myTouches[i].fingerId == touchid) 
								{
									_color.r = _color.g = _color.b = 0.5f;
									touched = false;
									if(tplayer != null)
										tplayer.setIdle();
									else
										player.setIdle();
									_button.color = _color;
									touchid = -1;
								}
							}
							else //버튼이 눌려져있지 않을때
							{
								if(hit.transform.gameObject == gameObject)
								{
									_color.r = _color.g = _color.b = 1f;
									touched = true;
									_button.color = _color;
									touchid = myTouches[i].fingerId;
								}
							}
						}
					}
					else 
					{
						// Sliding the holding finger off every collider also releases.
						if(myTouches[i].fingerId == touchid)
						{
							_color.r = _color.g = _color.b = 0.5f;
							touched = false;
							if(tplayer != null)
								tplayer.setIdle();
							else
								player.setIdle();
							_button.color = _color;
							touchid = -1;
						}
					}
					
					break;
					
				case TouchPhase.Canceled :
				case TouchPhase.Ended :
					if(touched) //버튼이 눌려져 있을때
					{
						ray = uiCamera.ScreenPointToRay(myTouches[i].position);
						if(Physics.Raycast(ray, out hit))
						{
							Vector3 temp = uiCamera.WorldToViewportPoint(hit.point);
							if(temp.x < 0.5f)
							{
								if(myTouches[i].fingerId == touchid)
						    	{
									_color.r = _color.g = _color.b = 0.5f;
									touched = false;
									if(tplayer != null)
										tplayer.setIdle();
									else
										player.setIdle();
									_button.color = _color;
									touchid = -1;
								}
							}
						}
					}
					// This releases on the holding finger's end even when the ray above missed or
					// landed in the right half.
					if(touched && myTouches[i].fingerId == touchid)
					{
						_color.r = _color.g = _color.b = 0.5f;
						touched = false;
						if(tplayer != null)
							tplayer.setIdle();
						else
							player.setIdle();
						_button.color = _color;
						touchid = -1;
					}
					break;
				}
			}			
		}
		
		// Movement repeats every frame while pressed; a dir other than Right or Left moves
		// nothing.
		if(touched)
		{
			if(dir.Equals ("Right"))
			{
				if(tplayer != null)
					tplayer.moveright();
				else
					player.moveright();
			}
			else if(dir.Equals ("Left"))
			{
				if(tplayer != null)
					tplayer.moveleft();
				else
					player.moveleft();
			}
		}		
	}
	
	public override void Action()
	{

	}
}
