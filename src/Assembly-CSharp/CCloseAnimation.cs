/*
 * Plays the target's "Out" clip when close() is called, then Update polls until that clip's state
 * is no longer enabled before hiding the target and tidying up. The tidy-up closes the optional
 * gacha panels, then either decides whether the shared PopUpUI container stays visible (scene 0)
 * or recomputes the player's pause flag from popups still open.
 */
using UnityEngine;

public class CCloseAnimation : MonoBehaviour {
	public GameObject _target;
	public CUIWeaponGacha _target2;
	public CUIPetGacha _target3;
	Animation _animation;
	AnimationState _animationstate;
	bool isclose = false;
	// Use this for initialization
	void Start () {
		_animation = _target.GetComponent<Animation>();
		// Cached once; close() and Update rely on Start having run, otherwise these fields are
		// null.
		_animationstate = _animation["Out"];
	}
	
	// Update is called once per frame
	void Update () {
		if(isclose)
		{
			if(!_animationstate.enabled)
			{
				isclose = false;
				_target.SetActive(false);
				if(_target2 != null)
				{
					_target2.close();

				}

				if(_target3 != null)
				{
					_target3.close();
				
				}

				// In scene index 0 the container is hidden only when none of Shop, Info, Map or
				// Dragon is active and this object is not named coupon; a save in progress
				// switches it back on.
				if(Application.loadedLevel == 0)
				{
					if(transform.root.FindChild ("PopUpUI/Shop").gameObject.activeInHierarchy)
					{
						
					}
					else if(transform.root.FindChild ("PopUpUI/Info").gameObject.activeInHierarchy)
					{
						
					}
					else if(transform.root.FindChild ("PopUpUI/Map").gameObject.activeInHierarchy)
					{
						
					}
					else if(transform.root.FindChild ("PopUpUI/Dragon").gameObject.activeInHierarchy)
					{
						
					}
					else
					{
						if(gameObject.name.Equals("coupon"))
						{

						}
						else
						{
							transform.root.FindChild ("PopUpUI").gameObject.SetActive(false);
						}

						if(CGooglePlayController.Instance.mSaving)
						{
							transform.root.FindChild ("PopUpUI").gameObject.SetActive(true);
						}
					}
				}
				else
				{
					// Pause is cleared first, then set again if the Charge back panel, Shop or
					// Info is still showing.
					CPlayerData.Instance.ispause = false;
					if(transform.root.FindChild ("PopUpUI/Charge/Back").gameObject.activeInHierarchy)
					{
						CPlayerData.Instance.ispause = true; 
					}

					if(transform.root.FindChild ("PopUpUI/Shop").gameObject.activeInHierarchy)
					{
						CPlayerData.Instance.ispause = true; 
					}
					
					if(transform.root.FindChild ("PopUpUI/Info").gameObject.activeInHierarchy)
					{
						CPlayerData.Instance.ispause = true; 
					}
				}
			}
			
		}
	}

	public void close()
	{
		if(!gameObject.activeInHierarchy)
			return;
		// The flag stops repeated calls during the animation from restarting the clip and sound.
		if(!isclose)
		{
			_animation.Play("Out");
			isclose = true;
			if(transform.FindChild ("Sound").GetComponent<AudioSource>() != null)
			{
				transform.FindChild ("Sound").GetComponent<AudioSource>().Play();
			}
		}
	}
}
