// Stand-in for the analytics service's component (GoogleAnalyticsV4): prints every session, screen, event and transaction as an "Analytics: ..." line.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void StartSession()
	{
		Debug.Log("Analytics: session started");
	}

	public void LogScreen(string title)
	{
		Debug.Log("Analytics: screen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("Analytics: event " + eventCategory + " / " + eventAction + " / " + eventLabel + " = " + value);
	}

	public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
	{
		Debug.Log("Analytics: transaction " + transID + " (" + affiliation + ") revenue " + revenue + ", tax " + tax + ", shipping " + shipping);
	}

	public void DispatchHits()
	{
		Debug.Log("Analytics: hits dispatched");
	}
}
