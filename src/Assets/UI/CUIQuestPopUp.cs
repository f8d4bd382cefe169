using UnityEngine;

public class CUIQuestPopUp : MonoBehaviour {

    private Animation _animation;
    private AnimationState _animationstate;

	// Use this for initialization
	void Start () {
		_animation = GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () {

    }

    public void close() {
        this._animation.Play("Out");
        this._animationstate = _animation["Out"];
    }
}
