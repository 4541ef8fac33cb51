using UnityEngine;

/// <summary>
/// Something kept in a WorldGrid cell (an enemy); it is told when its cell becomes active,
/// inactive or is reset.
/// </summary>
public interface IWorldGridCellElement
{
	/// <summary>
	/// The cell holding the element; set by the cell, null when in none.
	/// </summary>
	WorldGridCell cell { get; set; }

	Vector3 GetPosition();

	void OnGridCellBecameActive();

	void OnGridCellBecameInactive();

	/// <summary>
	/// The grid is being reset; the element is taken out of its cell right after.
	/// </summary>
	void OnGridCellReset();
}
