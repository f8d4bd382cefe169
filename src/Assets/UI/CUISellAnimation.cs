/*
 * Closes a popup by playing a named animation on _target and waiting until that animation state
 * stops. It then hides _target and notifies _target2, if one is set. In scene 0 it may also hide
 * the shared PopUpUI root. In other scenes it updates the pause flag according to which popups are
 * still showing.
 */
using UnityEngine;

public class CUISellAnimation : MonoBehaviour
{

    public GameObject _target;
    public CUIWeaponGacha _target2;
    private Animation _animation;
    private AnimationState _animationstate;

    public string animationname;
    private bool isclose = false;


    // Use this for initialization
    void Start()
    {
        this._animation = _target.GetComponent<Animation>();
        // The state is looked up only once here, so animationname must be set before Start runs.
        this._animationstate = _animation[this.animationname];
    }

    // Update is called once per frame
    void Update()
    {
        if (this.isclose && !this._animationstate.enabled)
        {
            // The flag is cleared first so the cleanup runs once per close.
            this.isclose = false;
            this._target.SetActive(false);
            if (_target2 != null)
            {
                // A Strength animation carries on into strengthening the weapon, and any other
                // name closes the gacha view.
                if (this.animationname.Equals("Strength"))
                {
                    _target2.strengthWeapone();
                }
                else
                {
                    _target2.close();
                }
            }
            

            // In scene 0 the PopUpUI root is hidden only if no Shop, Info or Map popup is still
            // open and this object is not the coupon popup.
            if (Application.loadedLevel == 0)
            {
                if (this.transform.root.FindChild("PopUpUI/Shop").gameObject.activeInHierarchy)
                {
                    return;
                }
                
                if (this.transform.root.FindChild("PopUpUI/Info").gameObject.activeInHierarchy)
                {
                    return;
                }
                if (this.transform.root.FindChild("PopUpUI/Map").gameObject.activeInHierarchy)
                {
                    return;
                }
                if (this.gameObject.name.Equals("coupon"))
                {
                    return;
                }
                this.transform.root.FindChild("PopUpUI").gameObject.SetActive(false);
            }
            else
            {
                // In other scenes the game is unpaused unless a Charge, Shop or Info popup is
                // still showing.
                CPlayerData.Instance.ispause = false;

                if (this.transform.root.FindChild("PopUpUI/Charge/Back").gameObject.activeInHierarchy)
                {
                    CPlayerData.Instance.ispause = true;
                }
                else if (this.transform.root.FindChild("PopUpUI/Shop").gameObject.activeInHierarchy)
                {
                    CPlayerData.Instance.ispause = true;
                }
                else if (this.transform.root.FindChild("PopUpUI/Info").gameObject.activeInHierarchy)
                {
                    CPlayerData.Instance.ispause = true;
                }
            }

        }
    }

    public void close()
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        // Repeat calls are ignored while the animation is running, so the clip and its sound do
        // not restart.
        if (!this.isclose)
        {
            this._animation.Play(animationname);
            this.isclose = true;
            if (this.transform.FindChild("Sound").GetComponent<AudioSource>() != null)
                this.transform.FindChild("Sound").GetComponent<AudioSource>().Play();
        }
    }
}
