/*
 * Opens url when confirmed and plays the Out clip on confirm or cancel. Update then deactivates
 * the object once the Out state has stopped playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIOpenUrl : MonoBehaviour {


	public string url;
	public Text _text;
	
	Animation _animation;
	AnimationState _animationstate;
	// Use this for initialization
	void Start () {
		_animation = GetComponent<Animation>();
		_animationstate = _animation["Start"]; 
	}
	
	public void openurl(){
		Application.OpenURL(url);
		_animation.Play("Out");
		_animationstate = _animation["Out"]; 
	}
	public void cancel(){
		_animation.Play("Out");
		_animationstate = _animation["Out"]; 
	}
		
	// Update is called once per frame
	void Update () {
		
		
		if(_animationstate.clip.name.Equals("Out")){
			
			if(_animationstate.enabled == false){
				gameObject.SetActive(false);
			}
		}
	}
}
