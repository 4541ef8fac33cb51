using UnityEngine;

/// <summary>
/// Something that attacks or is attacked (the player, an enemy); combat events name their source
/// and target by it.
/// </summary>
public interface ICombatEntity
{
	/// <summary>
	/// Where the entity stands in the world.
	/// </summary>
	Vector3 GetPosition();
}
