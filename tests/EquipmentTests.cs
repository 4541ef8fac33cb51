/*
 * Checks that equipping a weapon through the equipment manager adds its attack and magic to the
 * player's combat stats and fills weapon slot 2 of equipped. It also checks that a better piece in
 * that slot swaps its stats for the first's, and that unequipping or equipping an unavailable id
 * leaves base values.
 */
using CatQuest.Data.Static;
using UnityEngine;
using Xunit;
using P = CatQuest.Data.Static.EquipData.PartType;

public class EquipmentTests
{
	// A better piece in the same part replaces the first; unequip goes back to base.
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
		// atk + 9 + (b - 9) is atk + b: the first weapon's 9 attack is taken off and the new
		// piece's b is added.
		Assert.Equal((atk + 9 + (b - 9), 17), (c.attack.Value, eq.equipped[2]));
		Assert.Equal(b, em.GetEquipment(17).attack);

		// Raising the worn piece's level before unequipping must not leave extra attack behind.
		eq.obtained[17].level.Value = 6;
		em.UnEquip(P.Weapon);
		Assert.Equal((atk, mag, -1), (c.attack.Value, c.magic.Value, eq.equipped[2]));
		em.UnEquip(P.Weapon);
		Assert.Equal(atk, c.attack.Value);

		Assert.Null(em.GetEquipment(23));
		em.Equip(23, P.Weapon);
		Assert.Equal((atk, -1), (c.attack.Value, eq.equipped[2]));
	}
}
