// Stand-in for the GameAnalytics SDK's GA_Design (design events are kept in order in GA_Design.Events and logged).
using System.Collections.Generic;
using UnityEngine;

public class GA_Design
{
	/// <summary>One design event as the game sent it.</summary>
	public class DesignEvent
	{
		public string EventId { get; private set; }
		public float? Value { get; private set; }

		public DesignEvent(string eventId, float? value)
		{
			EventId = eventId;
			Value = value;
		}

		public override string ToString()
		{
			return Value.HasValue ? EventId + " = " + Value.Value : EventId;
		}
	}

	/// <summary>Every design event sent so far, oldest first (tests may read and clear it).</summary>
	public static readonly List<DesignEvent> Events = new List<DesignEvent>();

	public void NewEvent(string eventName)
	{
		NewEvent(eventName, null);
	}

	public void NewEvent(string eventName, float? eventValue)
	{
		DesignEvent e = new DesignEvent(eventName, eventValue);
		Events.Add(e);
		Debug.Log("GameAnalytics stand-in: design event " + e);
	}
}
