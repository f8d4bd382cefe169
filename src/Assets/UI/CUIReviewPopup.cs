/*
 * Review prompt that plays its Out animation on accept or cancel and deactivates itself once that
 * animation stops. Accept also opens a store page and sets the review flag, and both choices save
 * player data.
 */
using UnityEngine;

public class CUIReviewPopup : MonoBehaviour {

    private Animation _animation;
    private AnimationState _animationstate;

    int state = 0;

	// Use this for initialization
	void Start () {
        this._animation = this.GetComponent<Animation>();
        this._animationstate = _animation["Start"];     
    }
	
	// Update is called once per frame
	void Update () {
	    // The Out state is checked only after accept or cancel. Its enabled flag turns false when
	    // the clip finishes.
	    if(this.state == 1)
        {
            if(!this._animationstate.enabled)
                this.gameObject.SetActive(false);
        }
	}

    public void accept()
    {
        this.state = 1;
        this._animation.Play("Out");
        this._animationstate = this._animation["Out"];

        Application.OpenURL("market://details?id=com.ixdelia.elitehero01");

        CGameSystemManager.Instance.isreview = true;
        CGameSystemManager.Instance.writePlayerData();
    }

    public void cancel()
    {
        this.state = 1;
        this._animation.Play("Out");
        this._animationstate = _animation["Out"];
        CGameSystemManager.Instance.writePlayerData();
    }

}
