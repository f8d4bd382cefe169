using UnityEngine;

// The princess a boss holds: the bosses (CBossFirst, CBossDoctor, CBossSimple, CCatcherBoss, CGolem)
// read princessidx when they die; if she is rescued already (in CPlayerData.princess) they show
// the result at once, otherwise they fade out and play their clear direction (enddirection).
public class CClearBossDirection : MonoBehaviour {
	public string princessidx = string.Empty;
}
