using UnityEngine;

// The princess a boss holds: the bosses (CBossFirst, CBossDoctor, CBossSimple, CCatcherBoss, CGolem)
// read princessidx when they die; if she is rescued already they show the result at once,
// otherwise they fade out and play their clear direction (enddirection). The princess of the
// direction (a CPrincessInGame under this object) is given the same index, so the one the
// player frees is the one the boss checked; CNextScene.setclear adds her to CPlayerData.princess.
public class CClearBossDirection : MonoBehaviour {
	public string princessidx = string.Empty;

	void Awake () {
		CPrincessInGame[] princess = GetComponentsInChildren<CPrincessInGame>(true);
		for(int i = 0; i < princess.Length; i++){
			princess[i].index = princessidx;
		}
	}
}
