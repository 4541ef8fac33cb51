using UniRx;
using CatQuest.Data.Static;

/// <summary>
/// An owned equipment piece: its static data and its level. The stats are the static data's
/// level-1 values grown to the current level by Formula.GetStatValue with the equipment stat
/// multiplier from the game values.
/// </summary>
public class Equipment {
	public int id;
	public IntReactiveProperty level;

	/// <summary>
	/// The level before the last upgrade; equal to level for a piece that was just obtained.
	/// </summary>
	public int prevLevel;

	public EquipData staticData;

	public Equipment(int id, int level) {
		this.id = id;
		this.level = new IntReactiveProperty(level);
		this.prevLevel = level;
		this.staticData = EquipData.Get(id);
	}

	public int health { get { return GetStat(staticData.stats.health); } }

	public int attack { get { return GetStat(staticData.stats.attack); } }

	public int defense { get { return GetStat(staticData.stats.defense); } }

	public int magic { get { return GetStat(staticData.stats.magic); } }

	int GetStat(int baseValue) {
		float multiplier = Game.instance.staticGameData.values.playerStats.equipmentStatMultiplier;
		return Formula.GetStatValue(baseValue, multiplier, level.Value);
	}
}
