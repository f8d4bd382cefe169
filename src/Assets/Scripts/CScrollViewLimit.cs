using UnityEngine;

public class CScrollViewLimit : MonoBehaviour {
	Vector3 pos;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void checklimit(){
		float limit = transform.GetChild(0).childCount - 3;
		if(limit <= 0){
			transform.localPosition = Vector3.zero;
			return;
		}else{
			pos.y = limit * 74;
			if(transform.localPosition.y > pos.y)
				transform.localPosition = pos;
		}
	}
}
