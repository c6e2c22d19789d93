// Stand-in for the Adjust attribution SDK: tracked events are kept in memory and logged.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		public string eventToken;

		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}
	}

	public static class Adjust
	{
		public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			trackedEvents.Add(adjustEvent);
			Debug.Log("Adjust event: " + adjustEvent.eventToken);
		}
	}
}
