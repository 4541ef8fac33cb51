/*
 * Exercises saving and loading against real files in the persistent data folder. Each test boots a
 * game, changes player data and triggers a save through a level-up or a SaveEvent. It then reads
 * the files directly, or simulates a new start with Host.Reset and BootScene.Load and loads the
 * save back. Failure cases delete, corrupt or edit save.json and check which error SaveUtil.Load
 * reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CatQuest.Data.Static;
using UnityEngine;
using Xunit;
using E = SaveUtil.LoadError.ErrorType;

public class SaveTests
{
	/// <summary>
	/// Full path of a file under Application.persistentDataPath, where the save files are written
	/// and read.
	/// </summary>
	internal static string F(string file) { return Path.Combine(Application.persistentDataPath, file); }

	// A level-up writes the save and its cloud copy; a new start finds it and LoadSavedGame restores it.
	[Fact]
	public void LevelUpSavesAndANewStartLoadsItBack()
	{
		Game game = TestGame.Boot();
		var p = game.gameData.player;
		// A fixed timestamp, so the loaded collection times can be compared exactly.
		var when = new DateTime(2024, 5, 1, 12, 30, 0);
		p.currency.gold.Value = 321;
		p.equipment.obtained[3] = new Equipment(3, 2);
		game.equipmentManager.Equip(3, EquipData.PartType.Head);
		Skill skill = game.skillManager.GetSkill("Skill_03");
		skill.level = 4;
		p.skills.obtained.Add(skill);
		game.skillManager.Equip(skill, 1);
		Quest main = game.questManager.GetQuest("MainQuest_002"), side = game.questManager.GetQuest("SideQuest_001");
		main.Start();
		side.Start();
		main.index = 4; main.subIndex = 1; side.index = 2;
		p.meta.questsCompleted.Add("MainQuest_001");
		p.meta.chestsCollected.Add(new CollectionData { id = "Chest_7", timestamp = when });
		p.meta.cavesCompleted.Add(new CollectionData { id = "Cave_01", timestamp = when });
		p.meta.unlocks.Value = Unlockables.Flying;
		// Minus two thirds has no exact binary form, so the checkpoint shows whether the float
		// survives serialisation unchanged.
		p.worldmap.lastCheckpoint.Value = new Vector3(4.1f, -2f / 3f, 0f);
		// No save exists until the level-up, which writes save.json before the next line runs.
		Assert.False(File.Exists(F("save.json")));
		p.progression.xp.Value = Formula.ExpToNextLevel(1) + 5;
		Assert.True(File.Exists(F("save.json")));
		// Mana changes after the level-up save; FORCE_PLAYER_PROGRESS writes it again, and the
		// local and cloud copies must match.
		p.combat.currentMana.Value = 1;
		Game.gameStream.Publish(new SaveEvent { type = SaveEvent.EventType.FORCE_PLAYER_PROGRESS });
		Assert.Equal(File.ReadAllText(F("save.json")), File.ReadAllText(F("cloud/save.json")));
		Assert.Contains("gold: 321", game.saveManager.GetCurrentSaveObject().ToString());

		Host.Reset();
		game = BootScene.Load();
		p = game.gameData.player;
		Assert.True(game.saveManager.HasSavedGame());
		// Finding a save does not load it: IsSavedGame stays false until LoadSavedGame.
		Assert.False(game.saveManager.HasSavedMewGame() || game.saveManager.IsSavedGame);
		game.saveManager.LoadSavedGame(SaveManager.SAVE_FILE_NAME);
		Assert.True(game.saveManager.IsSavedGame);
		Assert.Equal("save.json", game.saveManager.playerSaveObject.lastSave);
		Assert.Equal((2, 5, 321, 1), (p.progression.level.Value, p.progression.xp.Value, p.currency.gold.Value, p.combat.currentMana.Value));
		// Slot 0 (head) holds equipment 3; -1 marks the other slots as empty.
		Assert.Equal(new[] { 3, -1, -1 }, p.equipment.equipped);
		// The health bonus of equipment 3 at level 2 is applied again when the save loads.
		Assert.Equal((2, new Equipment(3, 2).health), (p.equipment.obtained[3].level.Value, p.combat.hp.bonus));
		Skill loaded = game.skillManager.GetSkill("Skill_03");
		// The equipped skill is the skill manager's own instance, and it keeps level 4.
		Assert.Equal((4, loaded), (Assert.Single(p.skills.obtained).level, p.skills.equipped[1]));
		var q = p.quest;
		Assert.Equal(("MainQuest_002", 4, 1, "SideQuest_001", 2, true), (q.currentMainQuest.id, q.currentMainQuest.index, q.currentMainQuest.subIndex, q.currentSideQuest.id, q.currentSideQuest.index, q.isOnSideQuest.Value));
		Assert.Equal("MainQuest_001", Assert.Single(p.meta.questsCompleted));
		Assert.Equal(("Chest_7", when, "Cave_01", Unlockables.Flying), (p.meta.chestsCollected[0].id, p.meta.chestsCollected[0].timestamp, p.meta.cavesCompleted[0].id, p.meta.unlocks.Value));
		Assert.Equal(new Vector3(4.1f, -2f / 3f, 0f), p.worldmap.lastCheckpoint.Value);
	}

	// Missing, unreadable and edited files are refused with their error, through exactly one callback.
	[Theory]
	[InlineData(null, E.NoFileFoundError)]
	[InlineData("{ not json", E.InvalidFileError)]
	[InlineData("edit", E.ValidationError)]
	public void BadSaveIsRefused(string content, E error)
	{
		Game game = TestGame.Boot();
		game.gameData.player.currency.gold.Value = 40;
		// Saving writes compact JSON, so the gold entry appears as "gold":40.
		Ui.SaveGame();
		string text = File.ReadAllText(F("save.json"));
		Assert.Contains("\"gold\":40", text);
		// Null deletes the file, "edit" raises gold to 9999 and changes nothing else, and any
		// other text replaces the file.
		if (content == null) File.Delete(F("save.json"));
		else File.WriteAllText(F("save.json"), content == "edit" ? text.Replace("\"gold\":40", "\"gold\":9999") : content);
		var errors = new List<SaveUtil.LoadError>();
		int loaded = 0;
		// The success callback never runs and the error callback runs exactly once, naming the
		// file.
		SaveUtil.Load("save.json", s => loaded++, errors.Add);
		Assert.Equal((0, error, "save.json"), (loaded, Assert.Single(errors).type, errors[0].file));
		Assert.False(game.saveManager.HasSavedGame());
		// Gold is set to 0 first, so it shows that the refused load applies nothing.
		game.gameData.player.currency.gold.Value = 0;
		game.saveManager.LoadSavedGame("save.json");
		Assert.False(game.saveManager.IsSavedGame);
		Assert.Equal(0, game.gameData.player.currency.gold.Value);
	}

	// ReloadSave applies the loaded save again (player at its checkpoint); Reset returns a new game.
	[Fact]
	public void ReloadSaveReappliesAndResetStartsNew()
	{
		Game game = TestGame.Boot();
		var p = game.gameData.player;
		var sm = game.saveManager;
		Vector3 start = p.worldmap.lastCheckpoint.Value;
		int hp = p.combat.hp.Value;
		p.equipment.obtained[4] = new Equipment(4, 1);
		game.equipmentManager.Equip(4, EquipData.PartType.Body);
		p.worldmap.lastCheckpoint.Value = new Vector3(3f, 3f, 0f);
		p.currency.gold.Value = 50;
		game.questManager.GetQuest("MainQuest_001").Start();
		p.meta.questsCompleted.Add("SideQuest_001");
		Ui.SaveGame();
		// A loaded save is needed before ReloadSave has anything to apply again.
		sm.LoadSavedGame(SaveManager.SAVE_FILE_NAME);
		p.currency.gold.Value = 0;
		p.worldmap.position.Value = Vector3.zero;
		game.equipmentManager.UnEquip(EquipData.PartType.Body);
		sm.ReloadSave();
		// Reload brings back gold, places the player at the saved checkpoint, equips item 4 in
		// slot 1 again and restores its 5 health.
		Assert.Equal((50, new Vector3(3f, 3f, 0f), 4, hp + 5), (p.currency.gold.Value, p.worldmap.position.Value, p.equipment.equipped[1], p.combat.hp.Value));

		// Reset empties level, gold, equipment, quests and completed quests, and returns the
		// checkpoint to its boot value.
		sm.Reset();
		Assert.False(sm.IsSavedGame);
		Assert.Equal((1, 0, 0, hp, start), (p.progression.level.Value, p.currency.gold.Value, p.equipment.obtained.Count, p.combat.hp.Value, p.worldmap.lastCheckpoint.Value));
		Assert.Equal(new[] { -1, -1, -1 }, p.equipment.equipped);
		Assert.Null(p.quest.currentMainQuest);
		Assert.Empty(p.meta.questsCompleted);
		// After Reset there is no loaded save, so ReloadSave leaves gold at 0.
		sm.ReloadSave();
		Assert.Equal(0, p.currency.gold.Value);
	}

	// Backup copies the save beside it; an unreadable player save is replaced by a new one.
	[Fact]
	public void BackupAndUnreadablePlayerSave()
	{
		// A fresh folder holding an unreadable player file before boot.
		TestGame.Fresh();
		File.WriteAllText(F(SaveManager.PLAYER_SAVE_FILE_NAME), "{{{");
		Game game = BootScene.Load();
		// The unreadable player save is replaced with version 1 and no unlocks.
		Assert.Equal((1, PlayerSaveObject.Unlocks.None), (game.saveManager.playerSaveObject.version, game.saveManager.playerSaveObject.unlocks));
		Ui.SaveGame();
		// The backup is written beside the save as save.json.bak with the same text.
		SaveUtil.Backup("save.json");
		Assert.Equal(File.ReadAllText(F("save.json")), File.ReadAllText(F("save.json.bak")));
		// Unlocking mew mode writes the player file's cloud copy with unlocks set to 1.
		game.UnlockMewGame();
		Assert.Contains("\"unlocks\":1", File.ReadAllText(F("cloud/player.json")));
	}
}
