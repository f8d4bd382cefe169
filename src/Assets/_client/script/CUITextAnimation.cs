/*
 * Reveals the Text's starting string one character per frame. Start captures the characters, and
 * each Update shows the first count of them, then advances count.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUITextAnimation : MonoBehaviour {

    Text _text;
    char[] s;
    int count;

    long currenttime;
    long starttime;

	// Use this for initialization
	void Start () {
        _text = GetComponent<Text>();
        s = _text.text.ToCharArray();

        starttime = System.DateTime.Now.Ticks / (10 * 1000);
	}
	
	// Update is called once per frame
	void Update () {
        if (currenttime > 0)
        {
            currenttime -= (int)(System.DateTime.Now.Ticks / (10 * 1000) - starttime);
        }
        else
        {
            // count runs from 0 to s.Length, so "Hi" shows "", "H", then "Hi" over three frames
            // and stays there.
            if (count <= s.Length)
            {
                string aa = string.Empty;
                for (var i = 0; i < count; i++)
                {
                    aa += s[i];
                }

                _text.text = aa;

                count++;
            }
        }

        starttime = System.DateTime.Now.Ticks / (10 * 1000);
	}
}
