/*
 * Shows a countdown as hours:minutes on the attached TextMesh, counting down to h hours past
 * today's UTC midnight.
 */
using UnityEngine;

public class CTimeLimit : MonoBehaviour {

	long ticks;
	long eticks;
	
	// Update is called once per frame
	void Update () {
		// Dividing ticks by 10000 gives milliseconds, the same unit as eticks.
		ticks = System.DateTime.UtcNow.ToUniversalTime().Ticks/10000L;
		int time = (int)((eticks - ticks) / (1000*60*60));
		// For example, 5,400,000 ms left shows 01:30.
		int mint = (int)((eticks - ticks) / (1000 * 60) % 60);
		GetComponent<TextMesh>().text = time.ToString("D2") + ":" + mint.ToString("D2");
	}

	public void settick(int h){
		// Rebuilds today's UTC midnight from year one, then adds h hours, so h=26 means 02:00 UTC
		// tomorrow.
		eticks = new System.DateTime(0, System.DateTimeKind.Utc).ToUniversalTime().AddYears (System.DateTime.UtcNow.ToUniversalTime ().Year - 1).ToUniversalTime().AddMonths (System.DateTime.UtcNow.ToUniversalTime ().Month - 1).ToUniversalTime().AddDays(System.DateTime.UtcNow.ToUniversalTime ().Day - 1).ToUniversalTime().AddHours(h).ToUniversalTime().Ticks / 10000L;
	}
}
