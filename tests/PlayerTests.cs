/*
 * Drives the player through a newly booted game for each test, via mouse input, PlayerActions and
 * EnemyEvents, then checks the shared world-map, combat and progression data and the animator.
 * Time moves only through Host.Frame, Frames and Seconds. Animation callbacks such as
 * OnAttackAnimationStart or OnDeathAnimationEnd are called directly, in the order each test needs.
 * Send and Close come from BootTests through the static import.
 */
using System.Linq;
using CatQuest.Data.Static;
using UniRx;
using UnityEngine;
using Xunit;
using static BootTests;
using static PlayerEvent.EventType;
using static PlayerAction.ActionType;

public class PlayerTests
{
	/// <summary>
	/// Returns the first Animator found on the player or its children; every trigger and bool check
	/// below reads this one.
	/// </summary>
	static Animator Anim(Player p) { return p.GetComponentInChildren<Animator>(); }

	[Fact]
	public void ClickOnWorldWalksPlayerThere()
	{
		Game game = TestGame.Boot();
		Player player = game.player;
		var wm = game.gameData.player.worldmap;
		// Two units to the left, so the walk must end with a negative facing.
		Vector3 target = player.transform.position + Vector3.left * 2f;
		// Turns the world target into screen pixels, so the click lands on that point through the
		// world camera.
		Host.mousePosition = game.worldCamera.WorldToScreenPoint(target);
		// Held for exactly one frame and then released, which makes a single click rather than a
		// held drag.
		Host.SetMouseButton(0, true);
		Host.Frame();
		Host.SetMouseButton(0, false);
		// Keeps the highest speed seen over 90 frames, because by the end the player has stopped
		// and the current speed alone would show nothing.
		float top = 0f;
		for (int i = 0; i < 90; i++) {
			Host.Frame();
			top = Mathf.Max(top, wm.currentMoveSpeed.Value);
		}
		// Exact equality: the speed reaches maxMoveSpeed and never rises above it.
		Assert.Equal(wm.maxMoveSpeed.Value, top);
		Close(target, wm.position.Value);
		Assert.False(wm.isMoving.Value);
		Assert.True(wm.facing.Value.x < 0f);
		// Facing left flips the sprite's parent with a negative x scale, not the sprite's own
		// transform.
		Assert.True(player.GetComponentInChildren<SpriteRenderer>().transform.parent.localScale.x < 0f);
	}

	[Fact]
	public void WalkCoversMaxMoveSpeedUnitsASecond()
	{
		Game game = TestGame.Boot();
		var wm = game.gameData.player.worldmap;
		// Twelve units away, so the walk is still under way when the second measured second ends.
		Host.mousePosition = game.worldCamera.WorldToScreenPoint(game.player.transform.position + Vector3.right * 12f);
		Host.SetMouseButton(0, true);
		Host.Frame();
		Host.SetMouseButton(0, false);
		// The first second absorbs acceleration; only the distance covered in the following second
		// is measured.
		Host.Seconds(1f);
		float x = wm.position.Value.x;
		Host.Seconds(1f);
		// Compared to one decimal place, so frame-step rounding of the distance still passes.
		Assert.Equal(wm.maxMoveSpeed.Value, wm.position.Value.x - x, 1);
	}

	[Fact]
	public void MoveDuringAttackWaitsForAttackEnd()
	{
		Game game = TestGame.Boot();
		Player player = game.player;
		var isMoving = game.gameData.player.worldmap.isMoving;
		Vector3 start = player.transform.position;
		// The attack starts before the move request, so the request has to wait.
		player.OnAttackAnimationStart();
		player.MoveTowards(start + Vector3.right, false, true);
		Host.Frames(3);
		Assert.False(isMoving.Value);
		// The request is held as the WantsToMove trigger while the player stays still.
		Assert.True(Anim(player).IsTriggerSet("WantsToMove"));
		// Ending the attack releases the held move, which reaches the point within 60 frames.
		player.OnAttackAnimationEnd();
		Host.Frames(60);
		Close(start + Vector3.right, player.transform.position);
	}

	[Fact]
	public void TargetedEnemyIsChasedAttackedAndDropped()
	{
		Game game = TestGame.Boot();
		Player player = game.player;
		Vector3 p = player.transform.position;
		// Both radii are 2.5, so the near enemy at 2 units is in range and the far one at 5 units
		// is not.
		player.attackRange.radius = player.chargeRange.radius = 2.5f;
		Enemy near = WorldTests.NewEnemy(p + Vector3.right * 2f);
		Enemy far = WorldTests.NewEnemy(p + Vector3.up * 5f);
		Host.Frame();

		// An out-of-range target is walked to: moveTarget becomes its position and movement
		// starts.
		Send(new PlayerAction { type = TARGET_ENEMY, enemy = far });
		Host.Frame();
		Assert.True(far.IsTargeted);
		Assert.Equal(far.GetPosition(), player.moveTarget);
		Assert.True(game.gameData.player.worldmap.isMoving.Value);

		// Retargeting drops the old target; the new one is in range, so IsAttacking is set.
		Send(new PlayerAction { type = TARGET_ENEMY, enemy = near });
		Host.Frame();
		Assert.False(far.IsTargeted);
		Assert.True(near.IsTargeted);
		Assert.True(Anim(player).GetBool("IsAttacking"));

		// The attack start lunges until the hitboxes touch: 2 - 0.5 - 0.5.
		player.OnAttackAnimationStart();
		Host.Frames(30);
		Close(p + Vector3.right, player.transform.position);
		// Facing holds the full offset to the enemy, (2,0,0), not a unit vector.
		Close(Vector3.right * 2f, game.gameData.player.worldmap.facing.Value);

		// These events act without a frame: a death of an enemy that is not targeted leaves the
		// target alone, while deactivating the target clears it.
		Send(new EnemyEvent { type = EnemyEvent.EventType.DIE, enemy = far });
		Assert.True(near.IsTargeted);
		Send(new EnemyEvent { type = EnemyEvent.EventType.DEACTIVATED, enemy = near });
		Assert.False(near.IsTargeted);
	}

	[Fact]
	public void FlyingTogglesOnlyWhenAllowed()
	{
		Game game = TestGame.Boot();
		Player player = game.player;
		var wm = game.gameData.player.worldmap;
		var values = game.staticGameData.values.playerStats;
		var toggle = new PlayerAction { type = TOGGLE_FLYING };
		// On the main world map but before Flying is unlocked, the toggle sets no Fly trigger.
		game.sceneManager.ChangeScene("MainWorldMap");
		Host.Frames(5);
		Send(toggle);
		Assert.False(Anim(player).IsTriggerSet("Fly"));

		game.Unlock(Unlockables.Flying);
		// Unlocked but in combat is still refused.
		game.gameData.player.combat.isInCombat.Value = true;
		Send(toggle);
		Assert.False(Anim(player).IsTriggerSet("Fly"));
		game.gameData.player.combat.isInCombat.Value = false;
		Send(toggle);
		Assert.True(Anim(player).IsTriggerSet("Fly"));
		// Max speed switches as soon as the toggle is accepted, before the takeoff callbacks run.
		Assert.Equal(values.flyingMoveSpeed, wm.maxMoveSpeed.Value);
		// Takeoff enter then exit; only after exit is isFlying true and the hit box switched off.
		player.OnTakeOffAnimationEnter();
		player.OnTakeOffAnimationExit();
		Assert.True(wm.isFlying.Value);
		Assert.False(player.hitBox.gameObject.activeSelf);

		Send(toggle);
		Assert.True(Anim(player).IsTriggerSet("Land"));
		Assert.Equal(values.moveSpeed, wm.maxMoveSpeed.Value);

		// A cave scene clears flying and landing, restores the hit box and speed, and refuses the
		// toggle even though Flying is unlocked.
		game.sceneManager.ChangeScene("Cave_01");
		Host.Frames(5);
		Assert.False(wm.isFlying.Value || wm.isLanding.Value);
		Assert.True(player.hitBox.gameObject.activeSelf);
		Assert.Equal(values.moveSpeed, wm.maxMoveSpeed.Value);
		Send(toggle);
		Assert.False(Anim(player).IsTriggerSet("Fly"));
	}

	[Fact]
	public void XpForThreeLevelsRaisesThreeLevels()
	{
		Game game = TestGame.Boot();
		var prog = game.gameData.player.progression;
		var combat = game.gameData.player.combat;
		var stats = game.staticGameData.values.playerStats;
		var levels = TestGame.Record<PlayerEvent>();
		var saves = TestGame.Record<SaveEvent>();
		// Health at 1 makes the full heal on level-up visible.
		combat.currentHealth.Value = 1;
		// XP for three level steps plus a remainder of 7, set in a single assignment.
		int xp = Formula.ExpToNextLevel(1) + Formula.ExpToNextLevel(2) + Formula.ExpToNextLevel(3);
		prog.xp.Value = xp + 7;

		// Level 4 with 7 left over: the cost of each level is subtracted in turn and the remainder
		// is kept.
		Assert.Equal((4, 7), (prog.level.Value, prog.xp.Value));
		// One PlayerEvent for each level gained, in ascending order.
		Assert.Equal(new[] { 2, 3, 4 }, levels.Select(e => e.levelUpInfo.newLevel));
		Assert.Equal(3, saves.Count(e => e.type == SaveEvent.EventType.LEVELED_UP));
		int hp = Formula.GetStatValue(stats.baseHealth, stats.healthMultiplierPerLevel, 4);
		Assert.Equal(hp, levels.Last().levelUpInfo.newHealth);
		// Each event's old health equals the previous event's new health, so the stats are raised
		// step by step.
		Assert.Equal(levels[1].levelUpInfo.newHealth, levels[2].levelUpInfo.oldHealth);
		Assert.Equal((hp, hp), (combat.hp.Value, combat.currentHealth.Value));
		Assert.Equal(Formula.GetStatValue(stats.baseAttack, stats.attackMultiplierPerLevel, 4), combat.attack.Value);

		// Mana grows with level: 4 at level 10, and stats.maxMana at the level cap.
		prog.level.Value = 10;
		Assert.Equal(4, combat.maxMana.Value);
		prog.level.Value = stats.levelCap;
		Assert.Equal(stats.maxMana, combat.maxMana.Value);
		// XP beyond the cap is kept as it is, while the level stays at levelCap.
		prog.xp.Value = 1000000;
		Assert.Equal((stats.levelCap, 1000000), (prog.level.Value, prog.xp.Value));
	}

	[Fact]
	public void NakedCatLevelsOnMewCurve()
	{
		Game game = TestGame.Boot();
		// Mew mode with NakedCat switches levelling to the MewExpToNextLevel curve.
		game.gameData.mew.isMewGame = true;
		game.gameData.mew.modifiers = MewGameModifiers.NakedCat;
		game.gameData.player.progression.xp.Value = Formula.MewExpToNextLevel(1);
		Assert.Equal(2, game.gameData.player.progression.level.Value);
	}

	[Fact]
	public void DeathAndRespawn()
	{
		Game game = TestGame.Boot();
		Player player = game.player;
		var c = game.gameData.player.combat;
		var events = TestGame.Record<PlayerEvent>();
		// A known checkpoint, so the teleport on respawn can be checked.
		game.gameData.player.worldmap.lastCheckpoint.Value = new Vector3(5f, -5f, 0f);
		// Health, mana and defence all at zero, so the refill on respawn shows on each one.
		c.currentHealth.Value = c.currentMana.Value = c.currentDefence.Value = 0;
		player.Lose();
		Assert.True(player.IsDead && Anim(player).IsTriggerSet("Die"));
		player.OnDeathAnimationStart();
		player.OnDeathAnimationEnd();
		Assert.False(player.canMove);
		bool deadAtRespawn = false;
		// Records whether IsDead is still true at the moment RESPAWNED is published, which means
		// the event comes before the flag clears.
		Game.gameStream.EventsOfType<PlayerEvent>().Subscribe(e => deadAtRespawn |= e.type == RESPAWNED && player.IsDead);
		player.Respawn();
		Assert.True(deadAtRespawn && !player.IsDead);
		Assert.Equal((new Vector3(5f, -5f, 0f), c.hp.Value, c.maxMana.Value, c.defence.Value),
			(player.transform.position, c.currentHealth.Value, c.currentMana.Value, c.currentDefence.Value));
		Assert.Equal(new[] { DIE, DIED, TELEPORTED, RESPAWNED }, events.Select(e => e.type));

		// Sleep reuses OnDeathAnimationEnd, which then publishes SLEEP_ANIM_END instead of DIED.
		player.Sleep();
		player.OnDeathAnimationEnd();
		Assert.Equal(SLEEP_ANIM_END, events.Last().type);
		player.Wake();
		// Movement is locked between wake start and wake end.
		player.OnWakeAnimationStart();
		Assert.False(player.canMove);
		player.OnWakeAnimationEnd();
		Assert.True(player.canMove);
		Assert.Equal(WOKE, events.Last().type);
	}

	[Fact]
	public void LowHealthTintPulsesBelowThreshold()
	{
		Game game = TestGame.Boot();
		var combat = game.gameData.player.combat;
		var body = game.player.GetComponentInChildren<SpriteRenderer>();
		Color normal = body.color;
		// One below a quarter of max health, with integer division: at hp 40 this is 9.
		combat.currentHealth.Value = combat.hp.Value / 4 - 1;
		// 0.3 seconds lets the pulse move the colour away from normal.
		Host.Seconds(0.3f);
		Assert.NotEqual(normal, body.color);
		// Full health restores the colour at once, with no frame in between.
		combat.currentHealth.Value = combat.hp.Value;
		Assert.Equal(normal, body.color);
	}

	[Fact]
	public void EquipmentBonusOutlastsLevelUp()
	{
		Game game = TestGame.Boot();
		var combat = game.gameData.player.combat;
		game.gameData.player.equipment.obtained[4] = new Equipment(4, 1);
		int hp = combat.hp.Value, def = combat.defence.Value;
		int changes = 0;
		// A UniRx ReactiveProperty emits its current value on Subscribe, so the count of 2 below
		// is that value plus one change from equipping.
		combat.hp.Subscribe(_ => changes++);
		game.equipmentManager.Equip(4, EquipData.PartType.Body);
		// Equipment id 4 at level 1 adds 5 health and 3 defence in one hp update.
		Assert.Equal((hp + 5, def + 3, 2), (combat.hp.Value, combat.defence.Value, changes));

		game.gameData.player.progression.level.Value = 2;
		// The level-2 health from base 40 and multiplier 0.1; the equipment bonus stays on top
		// after the level-up.
		int hp2 = Formula.GetStatValue(40, 0.1f, 2);
		Assert.Equal(hp2 + 5, combat.hp.Value);
		game.equipmentManager.UnEquip(EquipData.PartType.Body);
		Assert.Equal((hp2, def), (combat.hp.Value, combat.defence.Value));

		// A bonus of -50 floors defence at 0, and a base of 500 caps physical resistance at 100.
		combat.defence.bonus = -50;
		combat.physicalResistance.baseValue = 500;
		Assert.Equal((0, 100), (combat.defence.Value, combat.physicalResistance.Value));
	}
}
