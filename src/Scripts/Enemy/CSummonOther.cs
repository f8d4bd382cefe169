/*
 * Spawns summoned enemies each time this object is enabled, reusing inactive objects from the pool
 * at the summon's root under "Copyed/<summon name>". Each summon is placed on a different random
 * point from points. Each summon gets atk, maxhitpoint and a facing direction through
 * InterfaceNonePlayer, and is added to CheckObjectRemove.removeTargets. That list is cleared at
 * the start of each enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSummonOther : MonoBehaviour {
    public int summoncount = 3;
    public List<Transform> points;
    public GameObject summon;

    public int damage = 1;

    [Range(1, 20)]
    public int damageRange;

    public int hitPoint = 1;

    [Range(1, 20)]
    public int hitPointRange;

    Transform pool;
    int atk;
    int maxHitPoint;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// maxHitPoint is rolled once per enable and shared by every summon; the int Random.Range
    /// excludes its max, so hitPoint 0 with hitPointRange 5 gives 1 to 4.
    /// </summary>
    void OnEnable() {
        if( hitPoint > 0 )
            maxHitPoint = hitPoint;
        else
            maxHitPoint = Random.Range(1, hitPointRange);

        GetComponent<CheckObjectRemove>().clearList();
        
        // Works on a copy, so used points are removed without touching the inspector list, and the
        // next enable starts again with all points.
        List<Transform> tmppoints = new List<Transform>();
        pool = summon.transform.root.FindChild("Copyed").FindChild(summon.name);
        for (int i = 0; i < points.Count; i++)
            tmppoints.Add(points[i]);

        // Once every point is used, tmppoints.Count is 0, Random.Range(0, 0) returns 0 and the
        // inner loop never runs; with summoncount 3 and 2 points, only 2 summons appear.
        for(int i = 0; i < summoncount; i++) {
            int random = Random.Range(0, tmppoints.Count);

            for(int j = 0; j < tmppoints.Count; j++) {
                if (j == random) {
                    // Takes the first inactive pool child; if none is free, no summon appears here
                    // but the point is still consumed.
                    for (int k = 0; k < pool.childCount; k++ ) {
                        if(pool.GetChild(k).gameObject.active == false) {
                            if( GetComponent<CheckObjectRemove>() != null ) 
                                GetComponent<CheckObjectRemove>().removeTargets.Add(pool.GetChild(k).gameObject);
                            pool.GetChild(k).gameObject.SetActive(true);
                            if (pool.GetChild(k).gameObject.GetComponent<InterfaceNonePlayer>() != null) {
                                // Unlike maxHitPoint, atk is rolled again for each summon when
                                // damage is 0 or less.
                                if (damage > 0)
                                    atk = damage;
                                else
                                    atk = Random.Range(1, damageRange);

                                pool.GetChild(k).GetComponent<InterfaceNonePlayer>().atk = atk;
                                pool.GetChild(k).GetComponent<InterfaceNonePlayer>().maxhitpoint = maxHitPoint;
                                pool.GetChild(k).GetComponent<InterfaceNonePlayer>().direction.x = 1f;
                                pool.GetChild(k).GetComponent<InterfaceNonePlayer>().getHitPoint();
                                pool.GetChild(k).GetComponent<InterfaceNonePlayer>().reset();
                            }
                            pool.GetChild(k).transform.position = tmppoints[j].position;
                            break;
                        }
                    }

                    
                    // Removing the chosen point keeps two summons of one enable from sharing a
                    // position.
                    tmppoints.Remove(tmppoints[j]);
                    break;
                }
            }
        }
    }
}
