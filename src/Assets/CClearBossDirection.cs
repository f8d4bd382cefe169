using UnityEngine;

// The princess a boss holds (princessidx), read by the bosses when they die.
public class CClearBossDirection : MonoBehaviour {
	public string princessidx = string.Empty;
}
