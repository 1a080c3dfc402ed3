// Stand-in for the Metaps analytics and push-notification plug-in (MetapsAnalyticsScript): the service is
// not rebuilt; the push opt-in and the events are recorded and printed.
using System;
using System.Collections.Generic;

public static class MetapsAnalyticsScript
{
	/// <summary>The push opt-in last set (null until the game sets it).</summary>
	public static bool? PushNotificationEnabled { get; private set; }

	/// <summary>Every event tracked: category, name, value.</summary>
	public static readonly List<string[]> TrackedEvents = new List<string[]>();

	public static void SetPushNotificationEnabled(bool enabled)
	{
		PushNotificationEnabled = enabled;
		Console.WriteLine("[Metaps] push notification " + (enabled ? "on" : "off"));
	}

	public static void TrackEvent(string category, string name, string value)
	{
		TrackedEvents.Add(new[] { category, name, value });
		Console.WriteLine("[Metaps] event " + category + " " + name + "=" + value);
	}
}
