/// <summary>
/// The player entered or left a trigger on the world map.
/// </summary>
public struct WorldMapTriggerEvent : IGameStreamEvent
{
	public enum EventType
	{
		ENTER,
		EXIT
	}

	public EventType type;
}
