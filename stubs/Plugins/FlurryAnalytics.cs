// Stand-in for the Flurry analytics service: no network; it keeps the events it is given (name, parameters, timed, ended) and writes each to the log.
using System.Collections.Generic;
using UnityEngine;

public class FlurryAnalytics
{
	public class Event
	{
		public string Name;
		public Dictionary<string, string> Parameters;
		public bool Timed;
		public bool Ended;
	}

	private static FlurryAnalytics s_Instance;
	public readonly List<Event> Events = new List<Event>();

	public static FlurryAnalytics Instance()
	{
		return s_Instance ?? (s_Instance = new FlurryAnalytics());
	}

	public void LogEvent(string aName) { Keep(aName, null, false, false); }
	public void LogEvent(string aName, Dictionary<string, string> aParameters, bool aTimed) { Keep(aName, aParameters, aTimed, false); }
	public void LogTimedEvent(string aName) { Keep(aName, null, true, false); }
	public void LogTimedEvent(string aName, Dictionary<string, string> aParameters) { Keep(aName, aParameters, true, false); }
	public void EndTimedEvent(string aName) { Keep(aName, null, true, true); }
	public void EndTimedEvent(string aName, Dictionary<string, string> aParameters) { Keep(aName, aParameters, true, true); }

	/// <summary>
	/// Unlike the Flurry SDK, nothing is sent; events only stay in Events and the log.
	/// </summary>
	private void Keep(string aName, Dictionary<string, string> aParameters, bool aTimed, bool aEnded)
	{
		Event lEvent = new Event { Name = aName, Parameters = aParameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(aParameters), Timed = aTimed, Ended = aEnded };
		Events.Add(lEvent);
		List<string> lPairs = new List<string>();
		foreach (KeyValuePair<string, string> lPair in lEvent.Parameters) lPairs.Add(lPair.Key + "=" + lPair.Value);
		Debug.Log("[Flurry] " + (aEnded ? "end " : aTimed ? "timed " : "") + aName + (lPairs.Count > 0 ? " {" + string.Join(", ", lPairs) + "}" : ""));
	}
}
