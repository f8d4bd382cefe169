/*
 * Credits a positive _total to the player's gold and saves on Start, then on the first Update
 * shows the total and animates it one decimal digit per child object.
 */
using UnityEngine;

public class CRealTimeSetResult : MonoBehaviour {

    public Transform total;
    int state;
    float timer;
    public int _total;
    // Use this for initialization
    void Start () {
        if (_total > 0)
        {
            CPlayerData.Instance.gold += _total;
        }

        CGameSystemManager.Instance.writePlayerData();
	}
	
	// Update is called once per frame
	void Update () {
        if (state == 0)
        {
            if (timer > 0f)
                timer -= Time.deltaTime;
            else
            {
                state = 1;
                timer = 1f;
                total.gameObject.SetActive(true);
                if (_total <= 0)
                    _total = Mathf.Abs(_total);
                // Handles up to seven digit places named 1 to 1000000; places above the number's
                // highest digit are hidden, so 305 animates 5, 0 and 3 and hides the others.
                for (int i = 1; i <= 1000000; i *= 10)
                {
                    if (_total / i > 0)
                        total.FindChild(i.ToString()).GetComponent<CCountingAnimation>().resultcounting(_total / i % 10);
                    else
                    {
                        for (int j = 0; j < 10; j++)
                            total.FindChild(i.ToString()).FindChild(j.ToString()).gameObject.SetActive(false);
                    }
                }
            }
        }
	}
}
