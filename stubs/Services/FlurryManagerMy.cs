// Stands in for the Flurry analytics wrapper: logs each event.
using UnityEngine;

public static class FlurryManagerMy
{
	public static void logEvent(string eventName)
	{
		Debug.Log("Flurry: " + eventName);
	}

	public static void logEventWithParameter(string eventName, string paramName, string paramValue)
	{
		Debug.Log("Flurry: " + eventName + " " + paramName + "=" + paramValue);
	}
}
