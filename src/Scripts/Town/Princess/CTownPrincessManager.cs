/*
 * Spawns the town's princesses and refreshes their tribute data. On the first Update, init clones
 * the princess prefab once per distinct name in the player's princess list. Each clone gets the
 * matching body template from bodys and is placed at a spawn point with a random facing, speed
 * sign, path width and first standing length. Whenever CGameSystemManager raises redataprincess,
 * Update re-spawns if the manager holds two or fewer children, then calls setInit on every child
 * princess and clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTownPrincessManager : MonoBehaviour {
    public GameObject princessprefb;
    public GameObject bodys;
    public GameObject events;
    private bool isinit = false;
    public List<Transform> points = new List<Transform>();
    
    // Update is called once per frame
    void Update() {
        // events is re-activated on every frame.
        events.SetActive(true);
        if (isinit==false) {
            init();
        }
        if (CGameSystemManager.Instance.redataprincess) {
            if (transform.childCount <= 2) {
                init();
            }
            for (int i = 0; i < transform.childCount; i++) {
                if (transform.GetChild(i).GetComponent<CTownPrincess>() != null) {
                    transform.GetChild(i).GetComponent<CTownPrincess>().setInit();
                }
            }
            CGameSystemManager.Instance.redataprincess = false;
        }
    }
	void init()
	{
        
		
		// Spawn point for princesses not tied to a point slot; it is re-rolled after each such
		// spawn.
		int pointnum = Random.Range (0, points.Count);
		// dir is 0 or 1, from the parity of a 0 to 99 roll. 0 gives scale x 1, speed -0.1 and path
		// angle 0; 1 gives scale x -1, speed 0.1 and path angle 180.
		int dir = Random.Range (0, 100);
		dir %= 2;
		float scale = Random.Range (0.5f, 1f);
		Vector3 pathscale = new Vector3 (1, 1, 1);
		pathscale.x = scale;
		// Integer Random.Range excludes the upper bound, so cycle is 0, 1 or 2 seconds of first
		// standing time.
		float cycle = Random.Range (0, 3);
		List<string> ntmp = new List<string> ();
		// Copies the player's princess names without duplicates, so each name spawns once.
		for (int i = 0; i < CPlayerData.Instance.princess.Count; i++) {
						bool ck = false;
						for (int j = 0; j < ntmp.Count; j++) {
								if (ntmp [j].Equals (CPlayerData.Instance.princess [i])) {
										ck = true;
								}
						}
						if (!ck) {
								ntmp.Add (CPlayerData.Instance.princess [i]);
						}
				}
		
        // With at least as many names as points, every point gets one randomly chosen princess,
        // removed from ntmp, and the rest go to random points. Otherwise all of them go to random
        // points.
        if (ntmp.Count >= points.Count)
        {
			for (int j = 0; j < points.Count; j++) {
					int princessnum = Random.Range (0, ntmp.Count);
					GameObject mons = GameObject.Instantiate (princessprefb) as GameObject;
					
					mons.transform.parent = this.transform;
					string princessstr = string.Empty;
					// Clones the body template whose name matches, and uses that name as the
					// princess's index for the table lookups in setInit.
					for (int i = 0; i < bodys.transform.childCount; i++) {
							if (bodys.transform.GetChild (i).name.Equals (ntmp [princessnum])) {
									GameObject princess = GameObject.Instantiate (bodys.transform.GetChild (i).gameObject) as GameObject;
									princess.transform.parent = mons.transform.FindChild("Body");
									princess.transform.localPosition = new Vector3 (-4.2f, 0, 0);
									princess.SetActive (true);
									princessstr = bodys.transform.GetChild (i).name;
							}
					}
					CTownPrincess mtmp = mons.GetComponent<CTownPrincess> ();
					foreach (SpriteRenderer images in mtmp.GetComponentsInChildren<SpriteRenderer>())
					{
						// Offsets sorting order by slot, 5 per slot plus 100, so later princesses
						// draw over earlier ones; for example, slot 2 adds 110.
						images.sortingOrder += j * 5 + 100;
					}
					mtmp.transform.position = points [j].position;
					mtmp.transform.localScale = new Vector3 (1 + (-2) * dir, 1, 1);
					mtmp.transform.FindChild ("Body").GetComponent<CPathFallow> ().Speed = -0.1f + dir * 0.2f;
					mtmp.transform.FindChild ("Path").localScale = pathscale;
					mtmp.transform.FindChild ("Path").eulerAngles = Vector3.up * dir * 180;
					mtmp.cycle = cycle;
					mtmp.index = princessstr;
			        mtmp.gameObject.SetActive(true);
					
					ntmp.Remove (ntmp [princessnum]);
					
					princessnum = Random.Range (0, ntmp.Count);
					
					
					dir = Random.Range (0, 100);
					dir %= 2;
					scale = Random.Range (0.5f, 1f);
					pathscale.x = scale;
					cycle = Random.Range (0, 3);
					mons.SetActive (true);
				}
				for (int j = 0; j < ntmp.Count; j++) {
					GameObject mons = GameObject.Instantiate (princessprefb) as GameObject;
					
					mons.transform.parent = this.transform;
					string princessstr = string.Empty;
					for (int i = 0; i < bodys.transform.childCount; i++) {
							if (bodys.transform.GetChild (i).name.Equals (ntmp [j])) {
									GameObject princess = GameObject.Instantiate (bodys.transform.GetChild (i).gameObject) as GameObject;
						
									princess.transform.parent = mons.transform.FindChild("Body");
									princess.transform.localPosition = new Vector3 (-4.2f, 0, 0);
									princess.SetActive (true);
									princessstr = bodys.transform.GetChild (i).name;
							}
					}
					CTownPrincess mtmp = mons.GetComponent<CTownPrincess> ();
					foreach (SpriteRenderer images in mtmp.GetComponentsInChildren<SpriteRenderer>())
					{
						// Leftover princesses continue the numbering after the point slots: with 3
						// points, the first leftover adds (0+3)*5+100 = 115.
						images.sortingOrder += (j + points.Count) * 5 + 100;
					}
					mtmp.transform.position = points [pointnum].position;
					mtmp.transform.localScale = new Vector3 (1 + (-2) * dir, 1, 1);
					mtmp.transform.FindChild ("Body").GetComponent<CPathFallow> ().Speed = -0.1f + dir * 0.2f;
					mtmp.transform.FindChild ("Path").localScale = pathscale;
					mtmp.transform.FindChild ("Path").eulerAngles = Vector3.up * dir * 180;
					mtmp.cycle = cycle;
					mtmp.index = princessstr;
					mtmp.gameObject.SetActive(true);
					
					
					pointnum = Random.Range (0, points.Count);
					dir = Random.Range (0, 100);
					dir %= 2;
					scale = Random.Range (0.5f, 1f);
					pathscale.x = scale;
					cycle = Random.Range (0, 3);
					mons.SetActive (true);
				}
        }
        else
        {
        	
        	for (int j = 0; j < ntmp.Count; j++) {
        		GameObject mons = GameObject.Instantiate (princessprefb) as GameObject;
        		
        		mons.transform.parent = this.transform;
        		string princessstr = string.Empty;
        		for (int i = 0; i < bodys.transform.childCount; i++) {
							if (bodys.transform.GetChild (i).name.Equals (ntmp [j])) {
									GameObject princess = GameObject.Instantiate (bodys.transform.GetChild (i).gameObject) as GameObject;
									princess.transform.parent = mons.transform.FindChild("Body");
									princess.transform.localPosition = new Vector3 (-4.2f, 0, 0);
									princess.SetActive (true);
									princessstr = bodys.transform.GetChild (i).name;
							}
					}
					CTownPrincess mtmp = mons.GetComponent<CTownPrincess> ();
					foreach (SpriteRenderer images in mtmp.GetComponentsInChildren<SpriteRenderer>())
					{
						// Uses the same offset formula as the leftover spawns above.
						images.sortingOrder += (j + points.Count) * 5 + 100;
					}
					mtmp.transform.position = points [pointnum].position;
					mtmp.transform.localScale = new Vector3 (1 + (-2) * dir, 1, 1);
					mtmp.transform.FindChild ("Body").GetComponent<CPathFallow> ().Speed = -0.1f + dir * 0.2f;
					mtmp.transform.FindChild ("Path").localScale = pathscale;
					mtmp.transform.FindChild ("Path").eulerAngles = Vector3.up * dir * 180;
					mtmp.cycle = cycle;
					mtmp.index = princessstr;
			        mtmp.gameObject.SetActive(true);
        		
        		
        		pointnum = Random.Range (0, points.Count);
        		dir = Random.Range (0, 100);
        		dir %= 2;
        		scale = Random.Range (0.5f, 1f);
        		pathscale.x = scale;
        		cycle = Random.Range (0, 3);
        		mons.SetActive (true);
        	}
        }
        // Set last so that Update does not call init again.
        isinit = true;
	}
}
