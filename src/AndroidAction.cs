/*
 * Game-stream event reporting an Android action; BACK is its only type.
 */
using UnityEngine;

public struct AndroidAction : IGameStreamEvent
{
	public enum ActionType
	{
		BACK
	}

	public ActionType type;
}
