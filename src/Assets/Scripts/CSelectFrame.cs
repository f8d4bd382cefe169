/*
 * Slides a shared selection frame to the pressed button's row height; an instance with no frame
 * assigned borrows the frame from the first row's SelectButton.
 */
using UnityEngine;

public class CSelectFrame : MonoBehaviour {
	public Transform _SelectFrame;
	void Start () {
		if(_SelectFrame == null){
			_SelectFrame = transform.parent.parent.GetChild(0).FindChild("SelectButton").GetComponent<CSelectFrame>()._SelectFrame;
		}
	}
	
	void Update () {
	
	}
	public void pick(){
		_SelectFrame.position = new Vector3(_SelectFrame.position.x, transform.parent.position.y, _SelectFrame.position.z);
	}
}
