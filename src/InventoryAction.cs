/// <summary>
/// Asks the inventory window to open when closed and close when open.
/// </summary>
public struct InventoryAction : IGameStreamEvent
{
	public enum ActionType
	{
		TOGGLE
	}

	public ActionType type;
}
