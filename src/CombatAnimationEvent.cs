/// <summary>
/// A combat animation of the player started.
/// </summary>
public struct CombatAnimationEvent : IGameStreamEvent
{
	public enum EventType
	{
		ATTACK_START,
		DASH_START
	}

	public EventType type;
}
