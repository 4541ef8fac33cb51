/// <summary>
/// An enemy starts dying (DIE), has died (DIED) or was deactivated, e.g. when its world grid cell
/// went inactive.
/// </summary>
public struct EnemyEvent : IGameStreamEvent
{
	public enum EventType
	{
		DIE,
		DIED,
		DEACTIVATED
	}

	public EventType type;
	public Enemy enemy;
}
