/*
 * Toggles the lever when a PlayerWeapone collider enters its trigger. Turning it off closes
 * objectItem and deactivates mapobject. Turning it on opens objectItem, activates mapobject and
 * can hand over once to a direction camera while pausing the game. A cooldown of about one second,
 * counted down in Update from wall-clock milliseconds, blocks repeated toggles.
 */
using UnityEngine;
using System;

public class CSimpleLever : InterfaceSwitchButton {
	Transform point;
	public bool onStart;
	long opentimer;
	long closetimer;
	long starttimer;
	public CBaseObject mapobject;
	public GameObject directioncamera;
	// Use this for initialization
	void Start () {
		isActivity = onStart;
		// Dividing Ticks by 10000 converts 100-nanosecond ticks into milliseconds.
		starttime = DateTime.Now.Ticks/10000;
	}
	
	// Update is called once per frame
	void Update () {
		if (currenttime > 0)
		{
			// Subtracts the milliseconds elapsed since the previous frame; for example, a 16 ms
			// frame takes 1000 down to 984.
			currenttime -= (DateTime.Now.Ticks / 10000)-starttime;
		}
		starttime = DateTime.Now.Ticks/10000;
	}
	void OnTriggerEnter (Collider collider)
	{
		if(currenttime <= 0)
		{
			if (isActivity) {
				// An active lever whose waittime is zero or less cannot be switched off.
				if(waittime <= 0)
					return;
				if (collider.tag.Equals ("PlayerWeapone")) {
					transform.FindChild("On").gameObject.SetActive(false);
					transform.FindChild("Off").gameObject.SetActive(true);
					// objectItem is switched only when its state is the opposite one, so a door
					// that is already closed is left alone.
					if(objectItem !=null && objectItem.state == 1)
						objectItem.switchControll(0);
					if(mapobject != null)
						mapobject.deactive();
					isActivity = false;
					transform.FindChild("Sound/Button").GetComponent<AudioSource>().Play();
					currenttime = 1000;
				}
			} else {
				if (collider.tag.Equals ("PlayerWeapone")) {
					transform.FindChild("On").gameObject.SetActive(true);
					transform.FindChild("Off").gameObject.SetActive(false);
			
					if(objectItem !=null && objectItem.state == 0)
						objectItem.switchControll(1);
					if(mapobject != null)
						mapobject.active();
					isActivity = true;
					if(directioncamera != null)
					{
						System.GC.Collect();
						if(Camera.main.transform.FindChild("Monster Camera") != null)
							Camera.main.transform.FindChild("Monster Camera").gameObject.SetActive(false);
						CPlayerData.Instance.ispause = true;
						Camera.main.enabled = false;
						directioncamera.SetActive(true);
						// Clearing the reference means the camera handover happens only on the
						// first activation.
						directioncamera = null;
					}
					
					transform.FindChild("Sound/Button").GetComponent<AudioSource>().Play();
					currenttime = 1000;
					
				}
			}
		}
	}
}
