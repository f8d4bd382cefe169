/*
 * Opens or closes a door through switchControll, where 0 closes and 1 opens, recording the value
 * in state.
 */
using UnityEngine;

public class CSimpleDoor : InterfaceMapObject {
	private Animation _animation;
	// Use this for initialization
	void Start () {
		if (GetComponent<Animation> () != null)
			_animation = GetComponent<Animation> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void switchControll (int i)
	{
		
			// Without an Animation component, the Image child is shown for closed and hidden for
			// open, and state is always updated.
			if (GetComponent<Animation> () != null) {
			if(i == 0)
			{
				// A clip that is already playing is not restarted, and state changes only when a
				// clip actually starts.
				if(!_animation["door_close"].enabled)
				{
					state = i;
					_animation.Play("door_close");
				}
			}
			else if(i == 1)
			{
				if(!_animation["door_open"].enabled)
				{
					state = i;
					_animation.Play ("door_open");
				}
			}
			}
			else
			{
				state = i;
				if(i == 0)
				{
					transform.FindChild("Image").gameObject.SetActive(true);
				}
				else if(i == 1)
				{
					transform.FindChild("Image").gameObject.SetActive(false);
				}
			}
	}
}
