/// <summary>
/// The player obtained or upgraded a skill.
/// </summary>
public struct SkillEvent : IGameStreamEvent
{
	public enum EventType
	{
		OBTAINED,
		UPGRADED
	}

	public EventType type;
}
