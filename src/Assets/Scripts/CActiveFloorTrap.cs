using UnityEngine;

public class CActiveFloorTrap : MonoBehaviour {
	GameObject floor;
	GameObject trap;
	// Use this for initialization
	void Start () {
		floor = transform.FindChild ("Floor").gameObject;
		trap = transform.FindChild ("Trap").gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		if(trap==null){
			Destroy(gameObject);
			return;
		}
		if (floor == null){
						trap.SetActive (true);
				}
	}
}
