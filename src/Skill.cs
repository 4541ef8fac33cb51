using System;

/// <summary>
/// The fixed data of one skill, read from the skill data in Resources. The upgrade cost at a level
/// is costBase + (level - 1) * costGrowth (Formula.GetSkillUpgradeCost).
/// </summary>
[Serializable]
public class StaticSkillData {
	public string skillId;
	public string iconId;
	public string name;
	public int rageCost;
	public int maxLevel;
	public int costBase;
	public int costGrowth;
}

/// <summary>
/// A skill of the current game: its static data and the level it has reached. SkillManager keeps
/// one per skill id.
/// </summary>
public class Skill {
	public StaticSkillData data;
	public int level;

	public Skill(StaticSkillData data) {
		this.data = data;
		this.level = 1;
	}
}
