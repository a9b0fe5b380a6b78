// Stand-in for GoogleAnalyticsV4 (Google Analytics v4 plugin): keeps each hit until dispatched and logs it.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	private readonly List<string> pending = new List<string>();
	private int dispatched;

	public void StartSession()
	{
		Hit("session start");
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Hit("event " + builder);
	}

	public void LogScreen(string title)
	{
		Hit("screen " + title);
	}

	public void DispatchHits()
	{
		dispatched += pending.Count;
		Debug.Log("[GoogleAnalyticsV4] dispatched " + pending.Count + " hit(s), " + dispatched + " in all");
		pending.Clear();
	}

	private void Hit(string hit)
	{
		pending.Add(hit);
		Debug.Log("[GoogleAnalyticsV4] " + hit);
	}
}
