using UnityEngine;

/// <summary>
/// The cat of the core-loop demo: its stats, xp and levels from the level table, and the stat
/// points a level-up gives to spend on max hp or damage.
/// </summary>
public class CatEntity {
	public Persistent.CatData data;

	public int extraStatPoints { get; private set; }

	/// <summary>
	/// Whether the last AddXp reached at least one new level.
	/// </summary>
	public bool wasLeveledUp { get; private set; }

	private readonly Persistent.LevelData[] m_Levels;

	public CatEntity() {
		var config = Persistent.catConfig;
		data.stats = config.startStats;
		m_Levels = config.levels;
	}

	public Persistent.LevelData currentLevelData {
		get { return m_Levels[Mathf.Clamp(data.stats.level - 1, 0, m_Levels.Length - 1)]; }
	}

	/// <summary>
	/// Spends one stat point to raise max hp; hp itself is left for RestoreHp.
	/// </summary>
	public void AddHp(int amount) {
		if (extraStatPoints <= 0) {
			return;
		}

		--extraStatPoints;
		data.stats.maxhp += amount;
	}

	public void AddPDmg(int amount) {
		if (extraStatPoints <= 0) {
			return;
		}

		--extraStatPoints;
		data.stats.pdmg += amount;
	}

	public void RestoreHp() {
		data.stats.hp = data.stats.maxhp;
	}

	public void TakeDamage(int amount) {
		data.stats.hp = Mathf.Max(0, data.stats.hp - amount);
	}

	public bool IsAlive() {
		return data.stats.hp > 0;
	}

	/// <summary>
	/// Xp past a level's nextXp carries into the next level, so one kill can give several levels.
	/// At the highest level xp stops at that level's nextXp.
	/// </summary>
	public void AddXp(int amount) {
		wasLeveledUp = false;
		data.stats.xp += amount;

		while (data.stats.level < m_Levels.Length && data.stats.xp >= currentLevelData.nextXp) {
			data.stats.xp -= currentLevelData.nextXp;
			extraStatPoints += currentLevelData.statPoints;
			++data.stats.level;
			wasLeveledUp = true;
		}

		if (data.stats.level >= m_Levels.Length) {
			data.stats.xp = Mathf.Min(data.stats.xp, currentLevelData.nextXp);
		}
	}
}
