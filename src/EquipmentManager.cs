using UnityEngine;
using CatQuest.Data.Static;

/// <summary>
/// Puts owned equipment in the three part slots (gameData.player.equipment.equipped, -1 for an
/// empty slot) and keeps the player's combat stats in step: a piece's health, attack, defense and
/// magic are added while it is equipped and taken away when it comes off.
/// </summary>
public class EquipmentManager : MonoBehaviour {
	public const string DATA_PATH = "Data/CSV/equipments";

	public const int PART_COUNT = 3;

	// What each slot's piece added to hp, attack, defence and magic, so exactly that is taken
	// away again even if the piece's level changed meanwhile.
	int[][] m_Added = new int[PART_COUNT][];

	#region Public Methods

	public void LoadData() {
		EquipData.Load(DATA_PATH);
	}

	/// <summary>
	/// Adds the stats of the pieces that the game data already has equipped.
	/// </summary>
	public void Initialize() {
		int[] equipped = Game.instance.gameData.player.equipment.equipped;
		for(int i = 0; i < PART_COUNT; i++) {
			m_Added[i] = null;

			int id = equipped[i];
			if(id != -1) {
				equipped[i] = -1;
				Equip(id, (EquipData.PartType)i);
			}
		}
	}

	/// <summary>
	/// Null when the piece is not owned.
	/// </summary>
	public Equipment GetEquipment(int id) {
		Equipment equipment;
		Game.instance.gameData.player.equipment.obtained.TryGetValue(id, out equipment);
		return equipment;
	}

	/// <summary>
	/// Puts the owned piece in the part's slot, replacing what was there.
	/// </summary>
	public void Equip(int id, EquipData.PartType part) {
		Equipment equipment = GetEquipment(id);
		if(equipment == null) {
			Debug.LogWarningFormat("EquipmentManager::Equip - equipment {0} is not owned", id);
			return;
		}

		UnEquip(part);

		int slot = (int)part;
		CombatData combat = Game.instance.gameData.player.combat;
		int[] added = new int[] { equipment.health, equipment.attack, equipment.defense, equipment.magic };
		combat.hp.bonus += added[0];
		combat.attack.bonus += added[1];
		combat.defence.bonus += added[2];
		combat.magic.bonus += added[3];

		m_Added[slot] = added;
		Game.instance.gameData.player.equipment.equipped[slot] = id;
	}

	/// <summary>
	/// Empties the part's slot (-1) and takes its piece's stats away.
	/// </summary>
	public void UnEquip(EquipData.PartType part) {
		int slot = (int)part;
		int[] added = m_Added[slot];
		if(added != null) {
			CombatData combat = Game.instance.gameData.player.combat;
			combat.hp.bonus -= added[0];
			combat.attack.bonus -= added[1];
			combat.defence.bonus -= added[2];
			combat.magic.bonus -= added[3];
			m_Added[slot] = null;
		}

		Game.instance.gameData.player.equipment.equipped[slot] = -1;
	}

	#endregion
}
