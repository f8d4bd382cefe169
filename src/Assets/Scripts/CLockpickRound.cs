/*
 * Lock-picking minigame in which a bar spins around the lock and each click counts _count down. A
 * click while the bar touches the UnlockArea trigger reshuffles and spins faster. A miss costs
 * failture HP and closes the panel. At zero, the unlock animation plays, the trigger is removed
 * and objectItem is switched; the game stays paused while the panel is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


//락피킹을 모바일로 합니다. 회전하는 이미지가 지정한 지역에 걸리면 성공 그렇지 않으면 실패 
public class CLockpickRound: MonoBehaviour
{
    public Transform bar;  //움직일 바
    public Transform Area;  //성공 지역
    public Text fonts;

	public float speed; //회전속도
    bool istouched; //터치했는가 
	int _count;  
	long starttimer;
	public InterfaceMapObject objectItem;
	public GameObject trigger;
	bool isbar;
	float _speed;
	Animation _animation;
	AnimationState _animationstate;

	/// <summary>
	/// Clicks needed. _count restarts from it on each enable, or when a miss leaves the player with
	/// 0 HP or less.
	/// </summary>
	public int count = 1;

	int direction = -1;

	bool ischeck = true;

	public int failture = 20;

    void Start()
    {
		_count = count;
        fonts.text = _count.ToString();
        Suffle();
		_speed = speed;
		CPlayerData.Instance.ispause = false;
		GameObject.Find("Player").GetComponent<CPlayerController> ().idleset ();
		_animation =transform.parent.GetComponent<Animation>();
		_animationstate = _animation["loackanimation"];
		CPlayerData.Instance.ispause = true;


    }

    void Update()
    {

		if (_animation == null) {
			_animation =transform.parent.GetComponent<Animation>();
			_animationstate = _animation["loackanimation"];

		}


        // At zero, the first frame starts "unlock"; later frames close the panel once that state
        // stops playing.
        if (_count <= 0)
        {
			if (_animationstate.clip.name.Equals ("loackanimation")) {
				_animation.Play("unlock");
				_animationstate = _animation["unlock"];
			} else if (_animationstate.enabled == false) {
				transform.parent.gameObject.SetActive (false);
			}
			trigger.SetActive(false);
			objectItem.switchControll(1);
			CPlayerData.Instance.ispause = false;
			Time.timeScale = 1;

            return;
        }

		// Spin per frame is elapsed ms × _speed × 0.1 × direction degrees: a speed of 5 over 16 ms
		// turns 8 degrees.
		bar.Rotate(0, 0, (DateTime.Now.Ticks / 10000 - starttimer) * _speed *0.1f * direction );	

		if (Input.GetMouseButtonDown(0))
		{


			_count--;

	
			if( isbar){
				fonts.text = _count.ToString();

				Suffle();
				GetComponent<AudioSource> ().Play ();
			}else{
				GetComponent<AudioSource> ().Play ();
				CPlayerData.Instance.ispause = false;
				fonts.text = _count.ToString();
				CPlayerData.Instance.playerHitPoint -= failture;
				// The first tutorial stage clamps HP at 1, so a miss there cannot kill.
				if(Application.loadedLevelName.Equals("Chapter0 Stage 1_0") && CPlayerData.Instance.playerHitPoint <1){
					CPlayerData.Instance.playerHitPoint = 1;
				}
				GameObject.Find("UICamera").GetComponent<CUIController>().setPlayerHitPoint();
				
				if(CPlayerData.Instance.playerHitPoint <= 0 ){
					_count = count;
					_speed = speed;
				}
				transform.parent.gameObject.SetActive (false);

				if(transform.root.FindChild("HUD/Canvas2/Resource_tap/Toggle") != null){
					transform.root.FindChild("HUD/Canvas2/Resource_tap/Toggle").GetComponent<Animation>().Play();
				}
				Time.timeScale = 1;

			}
				
		}
		if (Input.GetMouseButtonUp (0)) {
						ischeck = true;
				}


		starttimer = System.DateTime.Now.Ticks / 10000;
    }

    /// <summary>
    /// Flips the spin direction, places the area and the bar at random angles and raises _speed by
    /// 1, so each success spins faster.
    /// </summary>
    void Suffle()
    {
        direction *= -1;

        int rand = UnityEngine.Random.Range(0, 360);
		Area.localRotation = Quaternion.identity;
		Area.Rotate(0, 0, rand);	

		rand = UnityEngine.Random.Range(0, 360);
		bar.localRotation = Quaternion.identity;
		bar.Rotate(0, 0, rand);
		_speed += 1;
    }

	/// <summary>
	/// isbar follows trigger contact: Stay sets it on each physics step and Exit clears it.
	/// </summary>
	void OnTriggerExit(Collider collider){
		if (collider.tag.Equals("UnlockArea")) {
			isbar = false;
			
		}
	}
	void OnTriggerStay(Collider collider){
		if(collider.tag.Equals("UnlockArea")){
			isbar = true;

		}
	}
	/// <summary>
	/// On first enable this runs before Start, and Start then resets _speed after its own Suffle.
	/// ispause is lifted only around the idleset call.
	/// </summary>
	void OnEnable(){
		_count = count;
		_speed = speed;
		fonts.text = _count.ToString();
		Suffle();
		ischeck = true;
		CPlayerData.Instance.ispause = false;
		GameObject.Find("Player").GetComponent<CPlayerController> ().idleset ();
		_animation =transform.parent.GetComponent<Animation>();
		_animationstate = _animation["loackanimation"];
		CPlayerData.Instance.ispause = true;
	}

}
