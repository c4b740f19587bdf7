// Replacement for the Google Analytics V3 plug-in: it keeps the hits it would send and says each one.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	public List<string> hits = new List<string>();

	public void LogScreen (string title) {
		Hit("screen " + title);
	}
	public void LogEvent (EventHitBuilder builder) {
		Hit("event " + builder.category + " / " + builder.action);
	}
	void Hit (string hit) {
		hits.Add(hit);
		Debug.Log("Analytics: " + hit);
	}
}

public class EventHitBuilder {
	internal string category, action;

	public EventHitBuilder SetEventCategory (string category) {
		this.category = category;
		return this;
	}
	public EventHitBuilder SetEventAction (string action) {
		this.action = action;
		return this;
	}
}
