using CatQuest.Data.Static;
using UnityEngine;
using Xunit;
using P = CatQuest.Data.Static.EquipData.PartType;

public class EquipmentTests
{
	// Issue 15 flow: a better piece in the same part replaces the first; unequip goes back to base.
	[Fact]
	public void BetterPieceReplacesTheFirstAndUnequipRestoresBase()
	{
		Game game = TestGame.Boot();
		var c = game.gameData.player.combat;
		var eq = game.gameData.player.equipment;
		var em = game.equipmentManager;
		eq.obtained[11] = new Equipment(11, 1);
		eq.obtained[17] = new Equipment(17, 3);
		int atk = c.attack.Value, mag = c.magic.Value;
		em.Equip(11, P.Weapon);
		Assert.Equal((atk + 9, mag + 3), (c.attack.Value, c.magic.Value));
		em.Equip(17, P.Weapon);
		int b = Formula.GetStatValue(15, 0.1f, 3);
		Assert.Equal((atk + 9 + (b - 9), 17), (c.attack.Value, eq.equipped[2]));
		Assert.Equal(b, em.GetEquipment(17).attack);

		eq.obtained[17].level.Value = 6;
		em.UnEquip(P.Weapon);
		Assert.Equal((atk, mag, -1), (c.attack.Value, c.magic.Value, eq.equipped[2]));
		em.UnEquip(P.Weapon);
		Assert.Equal(atk, c.attack.Value);

		Assert.Null(em.GetEquipment(23));
		em.Equip(23, P.Weapon);
		Assert.Equal((atk, -1), (c.attack.Value, eq.equipped[2]));
	}

	// Equipment data rows, chest costs and skills: lookups, upgrade cost, slots and reset.
	[Fact]
	public void DataChestCostsAndSkills()
	{
		Game game = TestGame.Boot();
		EquipData vest = EquipData.Get(4);
		Assert.Equal(("Cloth Vest", P.Body, "equip_04_body", 5, 3), (vest.name, vest.partType, vest.GetFirstSpriteName(), vest.stats.health, vest.stats.defense));
		Assert.Null(EquipData.Get(999));
		var chests = game.chestManager;
		Assert.Equal((100, 400, 1500), (chests.GetChestCost(ChestType.Wood), chests.GetChestCost(ChestType.Iron), chests.GetChestCost(ChestType.Gold)));

		var sm = game.skillManager;
		Skill skill = sm.GetSkill("Skill_02");
		Assert.Equal(("Healing Light", 3, 150), (skill.data.name, skill.data.rageCost, sm.GetSkillUpgradeCost(skill)));
		skill.level = 2;
		Assert.Equal(150 + 75, sm.GetSkillUpgradeCost(skill));
		Assert.Equal(("UI_skill_02", "UI_skill_05"), (sm.GetSkillIcon("Skill_02").name, sm.GetSkillIcon("UI_skill_05").name));
		Assert.Null(sm.GetSkill("Skill_99"));
		var slots = game.gameData.player.skills.equipped;
		sm.Equip(skill, 1);
		Assert.Same(skill, slots[1]);
		sm.ResetSkills();
		Assert.Equal((1, null), (skill.level, slots[1]));
	}
}
