/*
 * Switches this object off on any frame where the player's share count is above zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIHide : MonoBehaviour {
    public bool hide = false;
	void Update () {
        if (0 < CPlayerData.Instance.share) {
            gameObject.SetActive(false);
        }
	}
}
