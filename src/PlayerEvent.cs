/// <summary>
/// What happened to the player or the player's menus.
/// </summary>
public struct PlayerEvent : IGameStreamEvent
{
	public enum EventType
	{
		LEVELED_UP,
		DIE,
		DIED,
		RESPAWNED,
		SLEEP_ANIM_END,
		WAKE_ANIM_END,
		WOKE,
		TELEPORTED,
		OPENED_INVENTORY,
		CLOSED_INVENTORY,
		OPENED_MINIMAP,
		CLOSED_MINIMAP,
		OPENED_SKILL_UI,
		CLOSED_SKILL_UI,
		OPENED_SYSTEM_MENU,
		CLOSED_SYSTEM_MENU
	}

	/// <summary>
	/// The stats before and after a level up, for LEVELED_UP.
	/// </summary>
	public struct LevelUpInfo
	{
		public int newLevel;
		public int oldHealth;
		public int oldAttack;
		public int oldMagic;
		public int newHealth;
		public int newAttack;
		public int newMagic;
	}

	public EventType type;
	public LevelUpInfo levelUpInfo;
}
