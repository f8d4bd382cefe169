using UnityEngine;

// A trigger zone (tagged "ObjectTrigger") where the camera stops following the player.
// The player controllers hand x to CFollowCamera.state on entering and set 0 again on leaving;
// CFollowCamera follows only while state is 0.
public class CDontFollow : MonoBehaviour {
	public int x = 1;
}
