using System;

/// <summary>
/// The size of a WorldGrid: rows x columns cells over a worldWidth x worldHeight area.
/// </summary>
[Serializable]
public class WorldGridSettings
{
	public int rows;
	public int columns;
	public float worldWidth;
	public float worldHeight;
}
