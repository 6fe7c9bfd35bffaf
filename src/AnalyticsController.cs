/*
 * Wraps a GoogleAnalyticsV4 component behind static calls that go through the instance set in
 * Awake. Awake keeps both objects alive across scene loads and starts a session, and every call
 * does nothing until it has run.
 */
using UnityEngine;

public class AnalyticsController : MonoBehaviour
{
	public GoogleAnalyticsV4 googleAnalytics;

	private static AnalyticsController instance;

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		DontDestroyOnLoad(googleAnalytics.gameObject);
		googleAnalytics.StartSession();
	}

	public static void LogScreen(string title)
	{
		if (instance == null) return;
		instance.googleAnalytics.LogScreen(title);
	}


	public static void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		if (instance == null) return;
		instance.googleAnalytics.LogEvent(eventCategory, eventAction, eventLabel, value);

	}

	public void LogTransaction(string transID, string affiliation, double revenue)
	{
		if (instance == null) return;
		// Tax and shipping are always passed as zero.
		instance.googleAnalytics.LogTransaction(transID, affiliation, revenue, 0.0, 0.0);

	}

	public static void Dispatch()
	{
		if (instance == null) return;
		instance.googleAnalytics.DispatchHits();

	}
}
