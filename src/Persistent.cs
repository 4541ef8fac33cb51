using System;
using UnityEngine;

/// <summary>
/// Data of the core-loop demo battle: the stat block that the cat and the enemies share, and the
/// cat's start stats and level table, read from Resources "Data/CoreLoop/catLevels".
/// </summary>
public static class Persistent {
	[Serializable]
	public struct Stats {
		public int level;
		public int xp;
		public int hp;
		public int maxhp;
		public int pdmg;
	}

	[Serializable]
	public struct EnemyData {
		public Stats stats;
	}

	[Serializable]
	public struct CatData {
		public Stats stats;
	}

	/// <summary>
	/// One row of the cat's level table: the xp that finishes the level and the stat points that
	/// reaching the next level gives.
	/// </summary>
	[Serializable]
	public class LevelData {
		public int nextXp;
		public int statPoints;
	}

	[Serializable]
	public class CatConfig {
		public Stats startStats;
		/// <summary>
		/// Row i is level i + 1; the last row is the highest level.
		/// </summary>
		public LevelData[] levels;
	}

	private static CatConfig s_CatConfig;

	public static CatConfig catConfig {
		get {
			if (s_CatConfig == null) {
				s_CatConfig = JsonUtility.FromJson<CatConfig>(Resources.Load<TextAsset>("Data/CoreLoop/catLevels").text);
			}

			return s_CatConfig;
		}
	}
}
