using UnityEngine;

// A trigger zone (tagged "ObjectTrigger") where the camera stops following the player.
public class CDontFollow : MonoBehaviour {
	/// <summary>
	/// The zone is recognised by this component; x has no behaviour inside this class.
	/// </summary>
	public int x = 1;
}
