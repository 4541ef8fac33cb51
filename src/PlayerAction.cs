/// <summary>
/// What the player asks for, by touch, keyboard, controller or a UI button.
/// </summary>
public struct PlayerAction : IGameStreamEvent
{
	public enum ActionType
	{
		ENTER,
		TARGET_ENEMY,
		TOGGLE_FLYING,
		OPEN_INVENTORY,
		CLOSE_INVENTORY,
		OPEN_MINIMAP,
		CLOSE_MINIMAP,
		TOGGLE_MINIMAP,
		UI_YES,
		UI_NO,
		UI_NEXT,
		UI_CLOSE,
		UI_LEFT,
		UI_RIGHT,
		UI_PAGE_LEFT,
		UI_PAGE_RIGHT,
		UI_SYSTEM_UP,
		UI_SYSTEM_DOWN,
		UI_SYSTEM_ENTER,
		UI_SYSTEM_PAUSE
	}

	public ActionType type;

	/// <summary>
	/// The enemy to target, for TARGET_ENEMY.
	/// </summary>
	public Enemy enemy;
}
