using UnityEngine;

/// <summary>
/// The fixed data of a place on the world map (an asset); a world map object points at its place.
/// Towns extend it with their quest board.
/// </summary>
public class StaticPlaceData : ScriptableObject {
}
