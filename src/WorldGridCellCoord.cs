/// <summary>
/// A cell's row (r) and column (c) in a WorldGrid; rows grow downward, columns to the right.
/// </summary>
public struct WorldGridCellCoord
{
	public int r;
	public int c;

	/// <summary>
	/// Row 0, column 0: the top-left cell.
	/// </summary>
	public static WorldGridCellCoord origin {
		get { return new WorldGridCellCoord(); }
	}

	public static WorldGridCellCoord operator +(WorldGridCellCoord a, WorldGridCellCoord b) {
		return new WorldGridCellCoord { r = a.r + b.r, c = a.c + b.c };
	}

	/// <summary>
	/// Same row and same column.
	/// </summary>
	public static bool Equals(WorldGridCellCoord a, WorldGridCellCoord b) {
		return a.r == b.r && a.c == b.c;
	}
}
