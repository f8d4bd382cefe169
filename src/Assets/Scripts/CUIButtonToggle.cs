using UnityEngine;

public class CUIButtonToggle : MonoBehaviour {
	public bool b = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void toggle(){
		if(!b){
			transform.parent.FindChild("On").gameObject.SetActive(true);			
			transform.parent.FindChild("Off").gameObject.SetActive(false);
			b = true;
		}else{
			transform.parent.FindChild("On").gameObject.SetActive(false);			
			transform.parent.FindChild("Off").gameObject.SetActive(true);
			b = false;
		}
	}
}
