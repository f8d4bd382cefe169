/*
 * Button handlers that switch panels and reset scroll views for menu tabs. Each handler sets one
 * target's active state from isOn, snaps the chosen scroll view's Content back to the origin, sets
 * the weapon frame list's type where a weapon view is involved, and shows or hides that view from
 * its flag. It then plays the root TapSound and finally sets this button's own object active from
 * targetActAfterThis. Handlers differ only in which target, scroll view, type and flag they use.
 */
using UnityEngine;

public class CTargetOnOff : MonoBehaviour {
	public GameObject target;
	public GameObject target2;
	public GameObject target3;
	public GameObject scrollview;
	public GameObject petscrollview;
	public GameObject onenabletogether;
	public bool isOn = true;
	public bool isOnscroll = true;
	public bool isOnscroll2 = true;
	public bool isOnscroll3 = true;
	/// <summary>
	/// False makes every handler hide the button that was pressed.
	/// </summary>
	public bool targetActAfterThis = true;
	public int type1;
	public int type2;
	void Start () {
	
	}
	
	void Update () {
	
	}
	/// <summary>
	/// Uses the weapon view with type1 and isOnscroll.
	/// </summary>
	public void targetAct(){
		if(target != null)
			target.SetActive(isOn);
		if(scrollview != null){
			scrollview.transform.FindChild("Scroll View/Viewport/Content").localPosition = Vector3.zero;
			scrollview.transform.FindChild("Scroll View/Viewport/Content/Frames").GetComponent<CWeaponFrame>().type = type1;
			scrollview.SetActive(isOnscroll);
		}
		transform.root.FindChild("Sound/TapSound").GetComponent<AudioSource>().Play();
		gameObject.SetActive(targetActAfterThis);
	}
	/// <summary>
	/// Same as targetAct, but for target2, type2 and isOnscroll2.
	/// </summary>
	public void targetAct2(){
		if(target2 != null)
			target2.SetActive(isOn);
		if(scrollview != null){
			scrollview.transform.FindChild("Scroll View/Viewport/Content").localPosition = Vector3.zero;
			scrollview.transform.FindChild("Scroll View/Viewport/Content/Frames").GetComponent<CWeaponFrame>().type = type2;
			scrollview.SetActive(isOnscroll2);
		}
		transform.root.FindChild("Sound/TapSound").GetComponent<AudioSource>().Play();
		gameObject.SetActive(targetActAfterThis);
	}
	/// <summary>
	/// Shows the pet view from isOnscroll and the weapon view, with a fixed type 2, from
	/// isOnscroll2.
	/// </summary>
	public void targetAct4(){
		if(target3 != null)
			target3.SetActive(isOn);
		if(petscrollview != null){
			petscrollview.transform.FindChild("Scroll View/Viewport/Content").localPosition = Vector3.zero;
			petscrollview.SetActive(isOnscroll);
		}
		if(scrollview != null){
			scrollview.transform.FindChild("Scroll View/Viewport/Content").localPosition = Vector3.zero;
			scrollview.transform.FindChild("Scroll View/Viewport/Content/Frames").GetComponent<CWeaponFrame>().type = 2;
			scrollview.SetActive(isOnscroll2);
		}
		transform.root.FindChild("Sound/TapSound").GetComponent<AudioSource>().Play();
		gameObject.SetActive(targetActAfterThis);
	}
	/// <summary>
	/// Uses the pet view only; the weapon scroll view is not touched.
	/// </summary>
	public void ptargetAct(){
		if(target != null)
			target.SetActive(isOn);
		if(petscrollview != null){
			petscrollview.transform.FindChild("Scroll View/Viewport/Content").localPosition = Vector3.zero;
			petscrollview.SetActive(isOnscroll);
		}
		transform.root.FindChild("Sound/TapSound").GetComponent<AudioSource>().Play();
		gameObject.SetActive(targetActAfterThis);
	}
	/// <summary>
	/// Uses the pet view from isOnscroll plus the weapon view with type2 from isOnscroll2.
	/// </summary>
	public void ptargetAct2(){
		if(target2 != null)
			target2.SetActive(isOn);
		if(petscrollview != null){
			petscrollview.transform.FindChild("Scroll View/Viewport/Content").localPosition = Vector3.zero;
			petscrollview.SetActive(isOnscroll);
		}
		if(scrollview != null){
			scrollview.transform.FindChild("Scroll View/Viewport/Content").localPosition = Vector3.zero;
			scrollview.transform.FindChild("Scroll View/Viewport/Content/Frames").GetComponent<CWeaponFrame>().type = type2;
			scrollview.SetActive(isOnscroll2);
		}
		transform.root.FindChild("Sound/TapSound").GetComponent<AudioSource>().Play();
		gameObject.SetActive(targetActAfterThis);
	}

	/// <summary>
	/// The pet view follows isOnscroll3, while the weapon view is always hidden, though its type is
	/// still set to type2.
	/// </summary>
	public void targetAct3(){
		if(target3 != null)
			target3.SetActive(isOn);
		if(petscrollview != null){
			petscrollview.transform.FindChild("Scroll View/Viewport/Content").localPosition = Vector3.zero;
			petscrollview.SetActive(isOnscroll3);
		}
		if(scrollview != null){
			scrollview.transform.FindChild("Scroll View/Viewport/Content").localPosition = Vector3.zero;
			scrollview.transform.FindChild("Scroll View/Viewport/Content/Frames").GetComponent<CWeaponFrame>().type = type2;
			scrollview.SetActive(false);
		}
		transform.root.FindChild("Sound/TapSound").GetComponent<AudioSource>().Play();
		gameObject.SetActive(targetActAfterThis);
	}
	/// <summary>
	/// Activating this button also activates the linked object; disabling the button does not turn
	/// it off.
	/// </summary>
	void OnEnable(){
		if(onenabletogether != null)
			onenabletogether.SetActive(true);
	}
}
