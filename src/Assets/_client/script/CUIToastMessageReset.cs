/*
 * Shows a translated toast and resets it when done. setToastMessage puts the translation of a key
 * into _text. Once the "tost" animation state stops being enabled, Update restores _textmessage
 * and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIToastMessageReset : MonoBehaviour {

    Animation _animation;
    AnimationState _animationstate;

    public Text _text;
    public string _textmessage;
	// Use this for initialization
	void Start () {
        _animation = GetComponent<Animation>();
        _animationstate = _animation["tost"];
	}
	
	// Update is called once per frame
	void Update () {
        if (!_animationstate.enabled)
        {
            _text.text = _textmessage;
            gameObject.SetActive(false);
        }
	}

    public void setToastMessage(string s)
    {
        _text.text = CTransLateSystemManager.Instance.getTransLation(s);
    }
}
