/*
 * Drains a fill image from full to empty over the duration passed to settime, measured in
 * wall-clock milliseconds; it freezes while paused and hides the parent once time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUITimerFillAmount : MonoBehaviour {

    Image _image;

    float time;

    long starttime;
    long currenttime;

	// Use this for initialization
	void Start () {
        _image = GetComponent<Image>();

        // Ticks are 100 ns each, so dividing by 10,000 gives milliseconds.
        starttime = System.DateTime.Now.Ticks / (10 * 1000);
	}
	
	// Update is called once per frame
	void Update () {
        if (CPlayerData.Instance.ispause)
        {
            // Resetting here keeps paused time out of the next subtraction.
            starttime = System.DateTime.Now.Ticks / (10 * 1000);
            return;
        }

        if (currenttime > 0)
        {
            currenttime -= (int)(System.DateTime.Now.Ticks / (10 * 1000) - starttime);
            // Remaining over total milliseconds, e.g. 1500 of 3000 gives 0.5.
            _image.fillAmount = currenttime / (time * 1000);
        }
        else
        {
            transform.parent.gameObject.SetActive(false);
        }

        starttime = System.DateTime.Now.Ticks / (10 * 1000);
	}

    public void settime(float t, Sprite s)
    {
        time = t;

        currenttime = (long)(time * 1000);

        transform.parent.FindChild("Image").GetComponent<Image>().sprite = s;

        starttime = System.DateTime.Now.Ticks / (10 * 1000);
    }
}
