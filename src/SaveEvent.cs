/// <summary>
/// Asks for the game to be saved (LEVELED_UP, FORCE_PLAYER_PROGRESS) or tells that a cloud save
/// was downloaded.
/// </summary>
public struct SaveEvent : IGameStreamEvent
{
	public enum EventType
	{
		LEVELED_UP,
		FORCE_PLAYER_PROGRESS,
		CLOUD_DOWNLOADED
	}

	public EventType type;
}
