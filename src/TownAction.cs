/// <summary>
/// The player picks or abandons a quest in a town.
/// </summary>
public struct TownAction : IGameStreamEvent
{
	public enum ActionType
	{
		SELECT_QUEST,
		ABANDON_QUEST
	}

	public ActionType type;
	public string questId;
}
