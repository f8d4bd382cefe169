using UnityEngine;

public class CRealTimeSetTimer : CTimerEmit {
    float _timer;
    // Use this for initialization
    void Start () {
        _timer = timer;
    }
	
	// Update is called once per frame
	void Update () {

        if (_timer > 0f)
            _timer -= Time.unscaledDeltaTime;
        else
            this.gameObject.SetActive(false);
	}

    /// <summary>
    /// Re-enabling the object restarts the countdown.
    /// </summary>
    void OnEnable()
    {
        _timer = timer;
    }
}
