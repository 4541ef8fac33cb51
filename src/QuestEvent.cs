/// <summary>
/// A quest asks for a message to be shown, or the questline is complete.
/// </summary>
public struct QuestEvent : IGameStreamEvent
{
	public enum EventType
	{
		SHOW_MESSAGE,
		QUESTLINE_COMPLETE
	}

	public EventType type;

	/// <summary>
	/// The lines to show, for SHOW_MESSAGE.
	/// </summary>
	public string[] messages;
}
