using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one Skill per skill id (gameData.world.skills), their icons, upgrade costs and the
/// equipped slots (gameData.player.skills.equipped).
/// </summary>
public class SkillManager : MonoBehaviour {
	public const string DATA_PATH = "Data/skills";
	public const string ICON_SHEET = "Sprites/ui";

	[Serializable]
	class SkillDataList {
		public StaticSkillData[] skills;
	}

	StaticSkillData[] m_SkillData = new StaticSkillData[0];

	#region Public Methods

	public void LoadSkillData() {
		TextAsset asset = Resources.Load<TextAsset>(DATA_PATH);
		if(asset == null) {
			Debug.LogErrorFormat("SkillManager::LoadSkillData - no skill data at {0}", DATA_PATH);
			return;
		}

		m_SkillData = JsonUtility.FromJson<SkillDataList>(asset.text).skills;
	}

	/// <summary>
	/// Makes a level-1 Skill for each loaded skill.
	/// </summary>
	public void Initialize() {
		Dictionary<string, Skill> skills = Game.instance.gameData.world.skills;
		skills.Clear();
		foreach(StaticSkillData data in m_SkillData) {
			skills[data.skillId] = new Skill(data);
		}
	}

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public Skill GetSkill(string id) {
		Skill skill;
		Game.instance.gameData.world.skills.TryGetValue(id, out skill);
		return skill;
	}

	/// <summary>
	/// Takes a skill id (the icon of that skill) or an icon id.
	/// </summary>
	public Sprite GetSkillIcon(string id) {
		Skill skill = GetSkill(id);
		string iconId = skill != null ? skill.data.iconId : id;
		return SpriteLoader.Get(ICON_SHEET, iconId);
	}

	/// <summary>
	/// The gold the skill's next upgrade costs at its current level.
	/// </summary>
	public int GetSkillUpgradeCost(Skill skill) {
		return Formula.GetSkillUpgradeCost(skill.data.costBase, skill.data.costGrowth, skill.level);
	}

	public void Equip(Skill skill, int slot) {
		Game.instance.gameData.player.skills.equipped[slot] = skill;
	}

	/// <summary>
	/// Every skill back to level 1 and every slot empty.
	/// </summary>
	public void ResetSkills() {
		foreach(Skill skill in Game.instance.gameData.world.skills.Values) {
			skill.level = 1;
		}

		var equipped = Game.instance.gameData.player.skills.equipped;
		for(int i = 0; i < equipped.Count; i++) {
			equipped[i] = null;
		}
	}

	#endregion
}
