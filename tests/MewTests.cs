/*
 * Covers the mew game mode: choosing modifiers on the title panel and the reward each set shows,
 * confirming into the mew world map, and lives spent on death. It also covers what a mew game
 * carries over from the normal save, unlocking by completing the questline, the play timer and the
 * detail view's lives counter. Tests drive the game through gameStream events, clicks and
 * simulated time, and modifiers combine as flags.
 */
using System.Linq;
using CatQuest.EventSystem;
using CatQuest.GameInstance;
using CatQuest.UI.Panels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using M = MewGameModifiers;
using PE = PlayerEvent.EventType;

public class MewTests
{

	/// <summary>
	/// Opens the title screen, finds its mew panel and gives it a list item prefab prepared by
	/// Ui.Fill before the panel builds its modifier list.
	/// </summary>
	static MewGamePanel TitleWithMewPanel()
	{
		Ui.Title();
		var panel = Ui.Of<MewGamePanel>("mewGamePanel");
		BootScene.Set(panel, "modifierListItemPrefab", Ui.Fill(BootScene.Prefab<ModifierScrollListItem>("ModifierItem"), 9).gameObject);
		return panel;
	}

	static string Text(Component c, string f) { return Ui.Get<TextMeshProUGUI>(c, f).text; }

	[Fact]
	public void PanelPicksModifiersShowsRewardAndConfirmationStartsMewGameWithLives()
	{
		Game game = TestGame.Boot();
		game.UnlockMewGame();
		var panel = TitleWithMewPanel();
		Ui.Click(Ui.Entries("mewGameTexts")[0]);
		Assert.True(panel.gameObject.activeSelf);
		var items = Ui.Get<Transform>(panel, "contentTransform").Cast<Transform>().Select(t => t.GetComponent<ModifierScrollListItem>()).ToList();
		// The list holds exactly these five modifiers in this order, and later picks rely on the
		// indexes: 0 FurryArmored, 1 LevelOne, 3 NineLives, 4 StrongerEnemies.
		Assert.Equal(new[] { M.FurryArmored, M.LevelOne, M.NakedCat, M.NineLives, M.StrongerEnemies }, items.Select(i => i.modifier));
		Assert.Equal("Nine Lives", Text(items[3], "nameText"));
		Assert.Equal("No rewards", Text(panel, "rewardName"));
		// Clicks an item's panel image and lets 0.1 s pass.
		void Pick(int i) { Ui.Click(Ui.Get<Image>(items[i], "panel"), 0.1f); }
		// Gives "name/sprite", with nothing after the slash when the reward icon has no sprite.
		string Reward() { return Text(panel, "rewardName") + "/" + Ui.Get<Image>(panel, "rewardIcon").sprite?.name; }
		var confirm = Ui.Of<MewConfirmationPanel>("mewConfirmationPanel");
		var start = Ui.Get<Button>(panel, "startButton");
		// Starting with nothing picked must open the confirmation without its modifier icons.
		// Escape closes it within 0.5 s, and no scene loads.
		confirm.gameObject.SetActive(false);
		Ui.Click(start);
		Assert.True(confirm.gameObject.activeSelf && !Ui.Get<GameObject>(confirm, "modifierIconGroup").activeSelf);
		Ui.Key(KeyCode.Escape);
		Host.Seconds(0.5f);
		Assert.False(confirm.gameObject.activeSelf);
		Assert.Equal("Boot", Ui.Scene);

		// Picks add up: NineLives alone gives the hat, adding LevelOne gives the vest with a count
		// of 2, and adding StrongerEnemies gives the blade. Adding FurryArmored as a fourth leaves
		// no reward.
		Pick(3);
		Assert.Equal("Veteran Hat/equip_72_head", Reward());
		Pick(1);
		Assert.Equal("Veteran Vest/equip_71_body", Reward());
		Assert.Equal("Modifiers x <size=60>2</size>", Text(panel, "modCountRewardLabel"));
		Pick(4);
		Assert.StartsWith("Veteran Blade", Reward());
		Pick(0);
		Assert.Equal("No rewards/", Reward());
		Ui.Click(Ui.Get<Button>(panel, "closeButton"));
		Assert.False(panel.gameObject.activeSelf);
		Ui.Click(Ui.Entries("mewGameTexts")[0]);
		// Closing and reopening clears every checkbox and the reward.
		Assert.True(panel.gameObject.activeSelf && items.All(i => !Ui.Get<Toggle>(i, "checkbox").isOn));
		Assert.Equal("No rewards/", Reward());
		Pick(0);
		Pick(3);

		// Furry Armored without a normal save: still a mew game.
		Ui.Click(start);
		Assert.Equal(("Mew Game", "Modifiers x <size=60>2</size>"), (Text(confirm, "m_Title"), Text(confirm, "modifierCount")));
		// Icons 0 and 3 light up, matching the FurryArmored and NineLives picks.
		Assert.Equal(new[] { true, false, false, true, false }, Ui.Get<Image[]>(confirm, "modifierIcons").Select(i => i.gameObject.activeSelf));
		Assert.True(Ui.Get<GameObject>(confirm, "modifierIconGroup").activeSelf);
		Ui.Click(Ui.Get<Button>(confirm, "m_YesButton"), 1f);
		Assert.Equal("MainWorldMap_MewGame", Ui.Scene);
		var mew = game.gameData.mew;
		// The two picks are stored OR-ed together, and Nine Lives starts with 9 lives.
		Assert.Equal((true, M.FurryArmored | M.NineLives, 9), (mew.isMewGame, mew.modifiers, mew.livesLeft.Value));
		Die(game.player);
		Assert.Equal(8, mew.livesLeft.Value);
		// Only the mew save exists; starting the mew game wrote no normal save.
		Assert.True(game.saveManager.HasSavedMewGame() && !game.saveManager.HasSavedGame());
	}

	static void Send(IGameStreamEvent e, float seconds = 1f) { Game.gameStream.Publish(e); Host.Seconds(seconds); }

	/// <summary>
	/// Runs one death from the loss through the end of the death animation.
	/// </summary>
	static void Die(Player p) { p.Lose(); p.OnDeathAnimationStart(); p.OnDeathAnimationEnd(); }

	[Fact]
	public void DeathsInNineLivesCostLivesTheSaveHoldsAndTheLastEndsInDefeat()
	{
		Game game = TestGame.Boot();
		var mew = game.gameData.mew;
		var hidden = new PanelSystemEvent { type = PanelSystemEvent.EventType.HIDDEN };
		game.mewManager.StartMewGame(M.LevelOne);
		Die(game.player);
		// Without NineLives the counter stays at 0 after a death, and the HIDDEN panel event does
		// not end the game.
		game.player.Respawn();
		Assert.Equal(0, mew.livesLeft.Value);
		Send(hidden);
		Assert.Equal("Boot", Ui.Scene);

		game.mewManager.StartMewGame(M.NineLives);
		// Sleep followed by a death animation start costs no life, since the two full deaths below
		// take 9 to 7.
		game.player.Sleep();
		game.player.OnDeathAnimationStart();
		for (int i = 0; i < 2; i++) {
			Die(game.player);
			Send(hidden);
			game.player.Respawn();
		}
		int saved = 0;
		// The mew save file holds the same 7 lives.
		SaveUtil.Load(SaveManager.MEW_SAVE_FILE_NAME, so => saved = so.mew.livesLeft, null);
		Assert.Equal((7, 7, "Boot"), (mew.livesLeft.Value, saved, Ui.Scene));

		// On the last life a death alone does not end the game within a second. Health at 0 plus
		// the HIDDEN event does, as a defeat that leaves the player alive at full health.
		mew.livesLeft.Value = 1;
		Die(game.player);
		Host.Seconds(1f);
		Assert.Equal("Boot", Ui.Scene);
		game.gameData.player.combat.currentHealth.Value = 0;
		Send(hidden);
		Assert.Equal(("MewGameEnd", false, false), (Ui.Scene, mew.isComplete.Value, game.player.IsDead));
		Assert.Equal(game.gameData.player.combat.hp.Value, game.gameData.player.combat.currentHealth.Value);
	}

	[Theory]
	[InlineData(M.FurryArmored, 6, true)]
	[InlineData(M.FurryArmored | M.LevelOne, 1, true)]
	[InlineData(M.FurryArmored | M.NakedCat, 6, false)]
	[InlineData(M.NineLives, 1, false)]
	public void MewGameCarriesLevelAndGearOfTheNormalSaveOnlyWithFurryArmored(M mods, int level, bool gear)
	{
		Game game = TestGame.Boot();
		var p = game.gameData.player;
		p.progression.level.Value = 6;
		p.equipment.obtained.Add(72, new Equipment(72, 2));
		game.equipmentManager.Equip(72, CatQuest.Data.Static.EquipData.PartType.Head);
		Ui.SaveGame();
		p.combat.currentHealth.Value = 1;
		game.mewManager.StartMewGame(mods);
		// equipped[0] is the head slot piece 72 went into. Level and gear come over only in the
		// FurryArmored cases, with LevelOne still forcing level 1 and NakedCat dropping the gear.
		Assert.Equal((level, gear ? 72 : -1, gear), (p.progression.level.Value, p.equipment.equipped[0], p.equipment.obtained.ContainsKey(72)));
		// Starting a mew game also refills the health set to 1 above.
		Assert.Equal(p.combat.hp.Value, p.combat.currentHealth.Value);
		Assert.Equal((true, mods), (game.gameData.mew.isMewGame, game.gameData.mew.modifiers));
		Ui.SaveGame();
		Assert.True(game.saveManager.HasSavedMewGame());
		int normalLevel = 0;
		SaveUtil.Load(SaveManager.SAVE_FILE_NAME, so => normalLevel = so.level, null);
		// Saving the mew game leaves the normal save's level of 6 untouched.
		Assert.Equal(6, normalLevel);
	}

	[Fact]
	public void QuestlineCompleteUnlocksMewModeOnceInANormalGameAndWinsAMewGame()
	{
		Game game = TestGame.Boot();
		var messages = TestGame.Record<MessageEvent>();
		var done = new QuestEvent { type = QuestEvent.EventType.QUESTLINE_COMPLETE };
		Send(done);
		// The first completion in a normal game shows one two-line message on a single panel and
		// marks the mode unlocked.
		Assert.Equal(new[] { "A new mode is unlocked!", "Find it on the title screen, on the next page." }, Assert.Single(messages).block.lines.Select(l => l.text));
		Assert.Equal(1, game.guiSystem.panelSystem.StackCount);
		Assert.True(game.gameData.mew.isUnlocked.Value && !game.gameData.mew.isFirstUnlocked);
		// A second completion adds no message and loads no scene.
		Send(done);
		Assert.Single(messages);
		Assert.Equal("Boot", Ui.Scene);

		game.mewManager.StartMewGame(M.StrongerEnemies);
		// In a mew game the same event wins it: the end scene loads, marked complete, with the
		// teleport sound.
		Send(done);
		Assert.Equal(("MewGameEnd", true), (Ui.Scene, game.gameData.mew.isComplete.Value));
		Assert.Contains(SoundEffect.Teleport, game.audioManager.effects);
	}

	[Fact]
	public void PlayTimerCountsRealSecondsFromEachOverworldActivationOfAMewGame()
	{
		Game game = TestGame.Boot();
		var time = game.gameData.mew.timePlayed;
		game.sceneManager.ChangeScene(GardaroConstants.MainWorldMap);
		Host.Seconds(3f);
		// Outside a mew game the overworld adds no time.
		Assert.Equal(0f, time.Value);

		game.mewManager.StartMewGame(M.None);
		time.Value = 100f;
		game.sceneManager.ChangeScene("Cave_01");
		// In a mew game a cave scene adds nothing either.
		Host.Seconds(3f);
		Assert.Equal(100f, time.Value);
		game.sceneManager.ChangeScene(GardaroConstants.MainWorldMap_MewGame);
		Host.Seconds(5f);
		// Five seconds on the mew map add between 3 and 5.1 seconds.
		Assert.InRange(time.Value, 103f, 105.1f);
		Time.timeScale = 0f;
		Host.Seconds(2f);
		// With timeScale 0 the timer still grows by about 2 seconds, so it counts unscaled time.
		Assert.InRange(time.Value, 105f, 107.1f);
		Time.timeScale = 1f;
		game.mewManager.EndMewGame(true);
		float end = time.Value;
		Host.Seconds(3f);
		// After EndMewGame the timer no longer grows.
		Assert.Equal(end, time.Value);
	}

	[Fact]
	public void DetailLivesCounterFollowsLivesAndShowsOnlyWithNineLivesActive()
	{
		Game game = TestGame.Boot();
		var mew = game.gameData.mew;
		var v = Ui.New<EquipmentDetailView>();
		var group = Ui.Get<CanvasGroup>(v, "nineLivesGroup");
		mew.livesLeft.Value = 4;
		mew.modifiers = M.NineLives;
		v.SetData(null);
		// The counter shows the lives even outside a mew game. The group stays at alpha 0 until
		// isMewGame is set with NineLives among the modifiers.
		Assert.Equal(("4", 0f), (Text(v, "lifeCounter"), group.alpha));
		mew.isMewGame = true;
		mew.livesLeft.Value = 3;
		v.SetData(null);
		Assert.Equal(("3", 1f), (Text(v, "lifeCounter"), group.alpha));
		mew.modifiers = M.LevelOne;
		v.SetData(null);
		Assert.Equal(0f, group.alpha);
	}
}
