/*
 * Shows a one-shot effect and then removes it. After Start, each frame checks two things:
 * releasing the primary mouse button, or the "Great" animation state no longer being enabled.
 * Either one destroys the GameObject and forces a garbage collection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUISuccessAni : MonoBehaviour {

    Animation _animation;
    AnimationState _animationstate;
	// Use this for initialization
	void Start () {
        _animation = GetComponent<Animation>();
        _animationstate = _animation["Great"];
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonUp(0))
        {
            Destroy(gameObject);
            System.GC.Collect();
        }
        if (!_animationstate.enabled)
        {
            Destroy(gameObject);
            System.GC.Collect();
        }
	}
}
