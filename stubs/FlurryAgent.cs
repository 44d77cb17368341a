// Stand-in for the analytics service: records and logs each event instead of sending it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Records analytics events as "name key=value, ...".</summary>
public static class FlurryAgent
{
	public static List<string> loggedEvents = new List<string>();

	public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
	{
		string entry = eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		loggedEvents.Add(entry);
		Debug.Log("FlurryAgent: " + entry);
	}
}
