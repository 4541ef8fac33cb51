/// <summary>
/// The panel system's message panel was shown or hidden, or the last panel hid.
/// </summary>
public struct PanelSystemEvent : IGameStreamEvent
{
	public enum EventType
	{
		MESSAGE_SHOWN,
		MESSAGE_HIDDEN,
		HIDDEN
	}

	public EventType type;
}
