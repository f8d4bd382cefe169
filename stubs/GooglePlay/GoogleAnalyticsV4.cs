// Stand-in for the GoogleAnalyticsV4 plugin component: hits are recorded and printed, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public readonly List<string> hits = new List<string>();

	void Record(string hit)
	{
		hits.Add(hit);
		Debug.Log("Analytics: " + hit);
	}

	public void StartSession() { Record("session start"); }
	public void LogScreen(string title) { Record("screen " + title); }
	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { Record("event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value); }
	public void DispatchHits() { }
}
