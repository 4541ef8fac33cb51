/// <summary>
/// A scene was entered and its objects have started.
/// </summary>
public struct SceneEvent : IGameStreamEvent
{
	public enum EventType
	{
		Entered
	}

	public EventType type;
}
