/// <summary>
/// Orders within the WorldAssets sorting layer, back to front: the blocked part of the move line,
/// the move line, the move marker, then enemy attack tells on top.
/// </summary>
public static class SortingLayerOrder
{
	public const int BackLine = 1;
	public const int FrontLine = 2;
	public const int MoveMarker = 3;
	public const int EnemyTell = 4;
}
