/*
 * Language option buttons: the parent's name is the language code and the parent's Text is the
 * display name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIChangeLangague : MonoBehaviour {
	public Transform onbutton;

	/// <summary>
	/// When shown, the option matching the saved code moves the marker onto itself and sets the
	/// current language label.
	/// </summary>
	void OnEnable(){
		if(CTransLateSystemManager.Instance.laniso.Equals(transform.parent.name)){
			CTransLateSystemManager.Instance.langauge = transform.parent.GetComponent<Text>().text;
			onbutton.position = transform.position;
			onbutton.FindChild("Text").GetComponent<Text>().text = transform.parent.GetComponent<Text>().text;
		}
	}

	/// <summary>
	/// Selecting an option stores its code and name, calls write on CUILoadingFromCDN, then moves
	/// the marker.
	/// </summary>
	public void setLanague(){
		CTransLateSystemManager.Instance.langauge = transform.parent.GetComponent<Text>().text;
		CTransLateSystemManager.Instance.laniso = transform.parent.name;
		CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write();
		onbutton.position = transform.position;
		onbutton.FindChild("Text").GetComponent<Text>().text = transform.parent.GetComponent<Text>().text;
	}
}
