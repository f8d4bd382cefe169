/*
 * Plays the default clip of _animation when playanimation is called.
 */
using UnityEngine;

public class CTargetPlayAnimation : MonoBehaviour {

    public Animation _animation;
    public void playanimation()
    {
        _animation.Play();
    }
}
