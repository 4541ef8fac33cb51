/*
 * Game-stream event reporting that the cave named by caveId was entered, exited or cleared.
 */
using UnityEngine;

public struct CaveEvent : IGameStreamEvent
{
	public enum EventType
	{
		ENTERED,
		EXITED,
		CLEARED
	}

	public EventType type;
	public string caveId;
}
