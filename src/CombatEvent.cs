/// <summary>
/// An attack made (ATTACK) or resolved (ATTACK_RESOLVED, SKILL_RESOLVED) between two combat entities.
/// </summary>
public struct CombatEvent : IGameStreamEvent
{
	public enum EventType
	{
		ATTACK,
		ATTACK_RESOLVED,
		SKILL_RESOLVED
	}

	/// <summary>
	/// How much an entity's stats changed; a loss is negative.
	/// </summary>
	public struct Change
	{
		public int health;
		public int defence;
	}

	/// <summary>
	/// The outcome of a resolved attack.
	/// </summary>
	public struct Summary
	{
		public Change target;
	}

	public EventType type;
	public ICombatEntity source;
	public ICombatEntity target;
	public Attack attack;
	public Summary summary;
}
