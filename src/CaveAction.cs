/*
 * Game-stream event for entering or exiting the cave that caveId names.
 */
using UnityEngine;

public struct CaveAction : IGameStreamEvent
{
	public enum ActionType
	{
		ENTER,
		EXIT
	}

	public ActionType type;
	public string caveId;
}
