/*
 * Keeps the camera on the object named "Player" at a vertical offset, and runs three timed
 * effects: queued horizontal shakes, one vertical shake, and the gold toggle popup. Timers count
 * wall-clock milliseconds. starttimer is reset at the end of each Update, so every frame subtracts
 * only the time since the last frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPlayerCamera : MonoBehaviour {

	public float pos_y;
	Transform player;
	bool isInit;

	bool isfixedcamera;
	bool isfixedcameray;

	long starttimer;

	Animation _animation;
	AnimationState _animationstate;

	long toggletime;
	int togglestate;

	public RectTransform toggle;

	List<CameraShake> camerashke = new List<CameraShake>();
	long shaketime = 1000;

	int camerashakestate;
	Vector3 _localpos;
	float angle;

	public bool fixX;

	public float prev_y;

	// Use this for initialization
	void Start () {
		_animation = toggle.parent.GetComponent<Animation>();
		// DateTime ticks are 100 nanoseconds, so dividing by 10000 gives milliseconds.
		starttimer = System.DateTime.Now.Ticks / 10000;
		if(CPlayerData.Instance.isre) {
			pos_y = CPlayerData.Instance.pos_y;
		}
		angle = 0;
	}
	
	// Update is called once per frame
	void Update () {

		if(CPlayerData.Instance.ispause) {

			if(CPlayerData.Instance.playerHitPoint<=0) {
				camerashke.Clear();
			}
			// Resetting the timer while paused keeps the paused time from being taken off the
			// running effects.
			starttimer = System.DateTime.Now.Ticks / 10000;
			return;
		}

			

		// init is retried each frame until "Player" exists. The frame on which it succeeds does no
		// following.
		if(!isInit) {
			init();
			return;
		}

		if(!isfixedcamera && !isfixedcameray) {
			if(!fixX)
				transform.position = new Vector3(player.position.x, player.position.y+pos_y,
			                                 transform.position.z);
			else
				transform.position = new Vector3(transform.position.x, player.position.y+pos_y,
				                                 transform.position.z);
		}

		// Only the first queued shake runs. On its first frame it sets direction to 1 without
		// moving, then each later frame offsets x by length with alternating sign.
		if(camerashke.Count>0) {

			if(camerashke[0].currenttime>0) {
				camerashke[0].currenttime-= ((System.DateTime.Now.Ticks/10000) - starttimer);
				if(camerashke[0].direction == 0) {
					camerashke[0].direction = 1;
				}else {
					transform.position = new Vector3(transform.position.x+(camerashke[0].direction*camerashke[0].length), 
					                                 transform.position.y, transform.position.z);
					camerashke[0].direction *=-1;
				}

			}else {
				camerashke.Remove(camerashke[0]);
			}
		}


		// The vertical shake sets the position outright around _localpos, the position captured by
		// shake(), with 0.5 units of amplitude, for 1000 milliseconds.
		if(camerashakestate==1) {
			if(shaketime>0) {
				angle += Time.fixedDeltaTime*360.0f;
				float y = Mathf.Sin(angle) * 0.5f;
				shaketime -= ((System.DateTime.Now.Ticks/10000) - starttimer);
				transform.position = _localpos + (Vector3.up * y);
			}else {
				camerashakestate =0;
				shaketime = 0;
				transform.position = _localpos;
				angle = 0;
			}


		}

		// The popup closes with Toggle_Off once its 8000-millisecond timer runs out.
		if(togglestate==1) {
			if(toggletime>0) {
				toggletime -= ((System.DateTime.Now.Ticks/10000) - starttimer);
			}else {
				_animation.CrossFade("Toggle_Off");
				_animationstate = _animation["Toggle_Off"];
				togglestate = 0;
				angle = 0;
			}
		}



		starttimer = System.DateTime.Now.Ticks / 10000;
	}

	void init() {

		if(GameObject.Find("Player")==null)
			return;
		player = GameObject.Find("Player").transform;

		isInit = true;

		// With no offset configured, the offset is taken from the current layout. For example,
		// camera y 5 and player y 1 give pos_y 4.
		if(pos_y<=0)
			pos_y = transform.position.y - player.position.y;

		prev_y = player.position.y + pos_y;
	}

	public void shake() {
		camerashakestate = 1;
		shaketime = 1000;
		_localpos = transform.position;
	}

	public void callToggleAnimation() {
		// Toggle_On plays only when no popup is counting down. Each call restarts the
		// 8000-millisecond timer.
		if(toggletime<=0) {
			_animation.CrossFade("Toggle_On");
			_animationstate = _animation["Toggle_On"];
			togglestate = 1;
		}

		

		// Shows the digit slots that addgold reaches, "1" through "10000". For example, 250 turns
		// on "1", "10" and "100".
		for(int i=1;i<10001;i*=10) {
			if(CPlayerData.Instance.addgold/i>0) {
				toggle.transform.parent.FindChild("Fonts").FindChild(i.ToString()).gameObject.SetActive(true);
			}
		}

		toggletime = 8000;

	}

	public void callSetGold() {

		Transform trans = toggle.transform.parent.FindChild("Fonts");
		for(int i=0;i<trans.childCount;i++) {
			trans.GetChild(i).GetComponent<CCountingAnimation>().countingani();
		}
	}

	public void setFix(bool b) {
		isfixedcamera = b;
	}

	public void setFixY(bool b) {
		isfixedcameray = b;
	}

	public void setFix(bool b, float x, float y) {
		isfixedcamera = b;
		transform.position = new Vector3(x, y, transform.position.z);
	}

	public void setFixX(bool b, float x) {
		isfixedcamera = b;
		if(player!= null)
			transform.position = new Vector3(x, player.position.y+pos_y, transform.position.z);
	}

	public void setFixY(bool b, float y) {
		isfixedcameray = b;
		if(player!= null)
			transform.position = new Vector3(player.position.x, y, transform.position.z);
	}

	public void addCameraShake(float t, float l) {
		camerashke.Add(new CameraShake(t,l));
	}
}

public class CameraShake {

	float time;
	public float length;
	public int direction;
	public long currenttime;

	/// <summary>
	/// Duration arrives in seconds and is kept in milliseconds. For example, 0.3 becomes 300.
	/// </summary>
	public CameraShake(float t, float l) {
		time = t;
		length = l;
		currenttime = (long)(t*1000.0f);
	}
}
