/*
 * Shows the description for one quest icon when it is tapped. Start caches the select marker and
 * text from the grandparent CUIHeroNoteFrameManager, so select depends on Start having run. select
 * moves the marker onto this icon and fills the Note_0005 template. The translated idx replaces
 * [Item], literal \n becomes a line break, and getItemText(idx) replaces [chapter].
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.Effects;

public class CUIHeroNoteIcon : MonoBehaviour {
	public string idx;
	Transform _select;
	TextMesh _text;
	string str;
	// Use this for initialization
	void Start () {
		_select = transform.parent.parent.GetComponent<CUIHeroNoteFrameManager>().select.transform;
		_text =  transform.parent.parent.GetComponent<CUIHeroNoteFrameManager>()._text;
		str = CTransLateSystemManager.Instance.getTransLation("Note_0005");
	}

	public void select () {
		_select.position = transform.position;
		// The template is read again on each call, so it follows the current translation.
		str = CTransLateSystemManager.Instance.getTransLation("Note_0005");
		string tmp = str.Replace("[Item]", CTransLateSystemManager.Instance.getTransLation(idx)).Replace("\\n", "\n");
		string tmp2 = tmp.Replace("[chapter]", CGameSystemManager.Instance.getItemText(idx));
		_text.text = tmp2;
		_text.gameObject.SetActive(true);
		_select.gameObject.SetActive(true);
	}
}
