using UnityEngine;

/// <summary>
/// Keeps the player's running state in game data: whether the player walks and how the current
/// fight stands.
/// </summary>
public class PlayerManager : MonoBehaviour {
	/// <summary>
	/// The player's running state back to a fresh game: standing still, facing right, out of
	/// combat, with full health, mana and defence.
	/// </summary>
	public void Reset() {
		PlayerData player = Game.instance.gameData.player;

		PlayerWorldMapData worldmap = player.worldmap;
		worldmap.isMoving.Value = false;
		worldmap.currentMoveSpeed.baseValue = 0f;
		worldmap.facing.Value = Vector3.right;

		CombatData combat = player.combat;
		combat.isInCombat.Value = false;
		combat.currentHealth.Value = combat.hp.Value;
		combat.currentMana.Value = combat.maxMana.Value;
		combat.currentDefence.Value = combat.defence.Value;
	}
}
