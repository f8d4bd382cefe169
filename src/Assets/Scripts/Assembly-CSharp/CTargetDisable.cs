/*
 * Keeps _target hidden while this object is enabled, shown while disabled.
 */
using UnityEngine;

public class CTargetDisable : MonoBehaviour {

    public GameObject _target;
    void OnEnable()
    {
        _target.SetActive(false);
    }

    void OnDisable()
    {
        _target.SetActive(true);
    }
}
