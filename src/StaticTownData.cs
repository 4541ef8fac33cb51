/// <summary>
/// A town: the ids of the quests on its quest board, in board order.
/// </summary>
public class StaticTownData : StaticPlaceData {
	public string[] questIds;
}
