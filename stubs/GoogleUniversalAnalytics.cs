// Stand-in for the analytics plug-in: it sends nothing and logs each hit.
using UnityEngine;

public class GoogleUniversalAnalytics
{
	public static readonly GoogleUniversalAnalytics Instance = new GoogleUniversalAnalytics();

	public void sendAppScreenHit(string screenName)
	{
		Debug.Log("Analytics screen: " + screenName);
	}

	public void sendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		Debug.Log("Analytics event: " + eventCategory + "/" + eventAction + (eventLabel == null ? "" : "/" + eventLabel) + (eventValue < 0 ? "" : "/" + eventValue));
	}
}
