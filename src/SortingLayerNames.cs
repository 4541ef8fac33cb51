/// <summary>
/// Sorting layer names used by the world's renderers.
/// </summary>
public static class SortingLayerNames
{
	/// <summary>
	/// Markers and lines drawn on the ground of the world map.
	/// </summary>
	public const string WorldAssets = "WorldAssets";
}
