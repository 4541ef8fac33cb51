/*
 * Tests choosing between a local save and a copy in the "cloud" folder under
 * Application.persistentDataPath, and the reporting of achievements. Put writes the current game
 * as a save with a chosen level into either folder or both. Ui.Title then opens the title screen,
 * whose TitleCloudPanel compares the two copies, and Host.Seconds gives it time to decide. Choose
 * clicks one side and confirms. Private fields of the panels are read by name through Ui.Get. The
 * achievement tests read the steps and unlocks recorded on PlayGamesPlatform.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CatQuest.Data.Static;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using A = PlayerAction.ActionType;

public class CloudTests
{
	const string Normal = SaveManager.SAVE_FILE_NAME, Mew = SaveManager.MEW_SAVE_FILE_NAME;

	/// <summary>A save of the current game at this level, written locally and / or to the cloud folder.</summary>
	static SaveObject Put(int level, bool local, bool cloud, string file = Normal)
	{
		// The level is changed only while the save object is built and is then put back, so the
		// running game keeps its own level.
		var data = Game.instance.gameData.player.progression.level;
		int was = data.Value;
		data.Value = level;
		SaveObject so = Game.instance.saveManager.GetCurrentSaveObject();
		data.Value = was;
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "cloud"));
		// An empty string maps to persistentDataPath itself and "cloud" to its subfolder, and
		// nulls are dropped. With both flags false, only the cloud folder gets created.
		foreach (var dir in new[] { local ? "" : null, cloud ? "cloud" : null }.Where(d => d != null))
			File.WriteAllText(Path.Combine(Application.persistentDataPath, dir, file), JsonUtility.ToJson(so));
		return so;
	}

	static int LocalLevel(string file = Normal)
	{
		// Stays 0 if SaveUtil.Load never calls the callback, for example when the file is missing.
		int level = 0;
		SaveUtil.Load(file, so => level = so.level, null);
		return level;
	}

	static string Text(Component c, string f) { return Ui.Get<TextMeshProUGUI>(c, f).text; }
	static TitleCloudPanel Panel { get { return Ui.Of<TitleCloudPanel>("titleCloudPanel"); } }
	/// <summary>
	/// Shown needs both the panel's shown flag and a fully opaque CanvasGroup.
	/// </summary>
	static bool Shown { get { return Ui.Get<bool>(Panel, "shown") && Ui.Get<CanvasGroup>(Panel, "cg").alpha == 1f; } }
	static CloudInfoPanel Info(string side) { return Ui.Get<CloudInfoPanel>(Panel, side + "Info"); }
	/// <summary>
	/// Returns the sprite name on the renderer for that equipment part, or null when it has no
	/// sprite.
	/// </summary>
	static string Part(string side, EquipData.PartType part) { return Ui.Get<SpriteRenderer[]>(Ui.Get<PlayerEquip>(Panel, side + "PlayerEquip"), "m_PartRenderers")[(int)part].sprite?.name; }

	static void Choose(string side)
	{
		// Clicks the side's button, checks the confirmation title, then presses Yes.
		Ui.Click(Ui.Get<Button>(Info(side), "btn"));
		var confirm = Ui.Of<ConfirmationPanel>("confirmationPanel");
		Assert.Equal("Choose a save file", Ui.Get<TextMeshProUGUI>(confirm, "m_Title").text);
		Ui.Click(Ui.Get<Button>(confirm, "m_YesButton"));
	}

	[Theory]
	[InlineData("cloud", 9)]
	[InlineData("local", 4)]
	public void DifferingCloudSaveShowsBothSidesAndTheChosenOneBecomesTheLocalFile(string side, int level)
	{
		// The level 9 cloud save is made with equipment 72 on the head. It is taken off before the
		// level 4 local save, so only the cloud side shows the head sprite.
		Game game = TestGame.Boot();
		game.gameData.player.equipment.obtained.Add(72, new Equipment(72, 1));
		game.equipmentManager.Equip(72, EquipData.PartType.Head);
		SaveObject cloud = Put(9, false, true);
		game.equipmentManager.UnEquip(EquipData.PartType.Head);
		Put(4, true, false);
		var saves = TestGame.Record<SaveEvent>();
		Ui.Title();
		Host.Seconds(0.5f);
		Assert.True(Shown);
		Assert.Equal(("Lv. 9", "Lv. 4"), (Text(Info("cloud"), "levelText"), Text(Info("local"), "levelText")));
		// The cloud timestamp is expected as day/month/year and 24-hour time.
		Assert.Equal(SaveUtil.GetDateTime(cloud.timestamp).ToString("dd/MM/yyyy HH:mm"), Text(Info("cloud"), "timestampText"));
		Assert.Equal(("equip_72_head", null), (Part("cloud", EquipData.PartType.Head), Part("local", EquipData.PartType.Head)));

		// Cleared so that only events from the choice are counted. Either side leaves its level in
		// the local file and raises exactly one CLOUD_DOWNLOADED.
		saves.Clear();
		Choose(side);
		Assert.False(Shown);
		Assert.Equal(level, LocalLevel());
		Assert.Equal(SaveEvent.EventType.CLOUD_DOWNLOADED, Assert.Single(saves).type);
	}

	[Fact]
	public void MissingLocalFileTakesTheCloudCopyEqualSavesAskNothingAndAPageChangeFetchesAgain()
	{
		// With no local normal save, the level 7 cloud copy is taken without asking. The Mew files
		// differ: 3 locally, 5 in the cloud.
		Game game = TestGame.Boot();
		game.UnlockMewGame();
		Put(7, false, true);
		Put(3, true, false, Mew);
		Put(5, false, true, Mew);
		Ui.Title();
		Host.Seconds(0.5f);
		Assert.False(Shown);
		Assert.Equal(7, LocalLevel());
		// The second title entry is expected not to be grayed once the mew game is unlocked.
		Assert.NotEqual(Color.gray, Ui.Entries()[1].color);

		// Paging right fetches the Mew save, whose copies differ, so the panel opens.
		Ui.Act(A.UI_PAGE_RIGHT);
		Assert.True(Shown);
		Assert.Equal(("Lv. 5", "Lv. 3"), (Text(Info("cloud"), "levelText"), Text(Info("local"), "levelText")));
		Choose("cloud");
		Assert.Equal(5, LocalLevel(Mew));
		// After choosing, both Mew copies match, so paging away and back shows no panel.
		Ui.Act(A.UI_PAGE_LEFT);
		Ui.Act(A.UI_PAGE_RIGHT);
		Assert.False(Shown);
	}

	[Fact]
	public void UnreadableCloudSaveOrTamperedLocalSaveOpensNoPanelAndOverwritesNothing()
	{
		TestGame.Boot();
		string cloud = Path.Combine(Application.persistentDataPath, "cloud", Normal), local = Path.Combine(Application.persistentDataPath, Normal);
		Put(6, true, false);
		// Unparsable cloud JSON: no panel opens and the local level stays 6.
		File.WriteAllText(cloud, "{ level: 9,");
		Ui.Title();
		Host.Seconds(0.5f);
		Assert.False(Shown);
		Assert.Equal(6, LocalLevel());

		Put(9, false, true);
		// Only the level text is changed, from 6 to 60. Even against a different cloud level of 9,
		// no panel opens and the local file is left exactly as written.
		File.WriteAllText(local, File.ReadAllText(local).Replace("\"level\":6", "\"level\":60"));
		string tampered = File.ReadAllText(local);
		Panel.FetchSavedGame();
		Host.Seconds(0.5f);
		Assert.False(Shown);
		Assert.Equal(tampered, File.ReadAllText(local));
	}

	/// <summary>
	/// Numbers from 01: enum value 0 gives ..._01 and value 9 gives ..._10.
	/// </summary>
	static string Id(AchievementId id) { return "ACHIEVEMENT_ID_PLACEHOLDER_" + ((int)id + 1).ToString("00"); }

	[Fact]
	public void AchievementsWaitForSignInAndFollowLevelCavesQuestsSkillsAndGear()
	{
		Game game = TestGame.Boot();
		var p = game.gameData.player;
		var steps = PlayGamesPlatform.achievementSteps;
		PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build());
		PlayGamesPlatform.Activate();
		var fetched = new List<(bool, string, string)>();
		MelreRio.GooglePlaySavedGame.OnSavedGameFetched += (ok, file, data) => fetched.Add((ok, file, data));
		MelreRio.GooglePlaySavedGame.instance.FetchSavedGame(Normal);
		// Before sign-in, a saved-game fetch reports failure with no data.
		Assert.Equal((false, Normal, (string)null), Assert.Single(fetched));
		// Before sign-in, level 10 leaves the Level99 step count at 1. After Authenticate, level
		// 50 is reported as 50 steps.
		p.progression.level.Value = 10;
		Assert.Equal(1, steps[Id(AchievementId.Level99)]);
		bool signedIn = false;
		GBSocialManager.instance.Authenticate(ok => signedIn = ok);
		Assert.True(signedIn);

		p.progression.level.Value = 50;
		p.meta.cavesCompleted.Add(new CollectionData { id = "Cave_01" });
		foreach (var q in new[] { "MainQuest_001", "SideQuest_001", "SideQuest_002" }) p.meta.questsCompleted.Add(q);
		p.skills.obtained.Add(game.skillManager.GetSkill("Skill_01"));
		foreach (int id in new[] { 70, 71 }) p.equipment.obtained.Add(id, new Equipment(id, 1));
		// Nothing unlocks with two pieces of gear. Adding the third, 72, unlocks only
		// MewTheOldMaster, while the step counts follow each collection's size.
		Assert.Empty(PlayGamesPlatform.unlockedAchievements);
		p.equipment.obtained.Add(72, new Equipment(72, 1));
		Assert.Equal(new[] { 50, 1, 1, 2, 1, 3 }, new[] { AchievementId.Level99, AchievementId.ClearAllDungeons, AchievementId.CompleteAllMQ,
			AchievementId.CompleteAllSQ, AchievementId.ObtainedAllSkills, AchievementId.ObtainedAllEquipments }.Select(a => steps[Id(a)]));
		Assert.Equal(new[] { Id(AchievementId.MewTheOldMaster) }, PlayGamesPlatform.unlockedAchievements);
	}

	[Fact]
	public void QuestlineCompleteInAMewGameUnlocksTheAchievementOfEachActiveModifier()
	{
		Game game = TestGame.Boot();
		var done = new QuestEvent { type = QuestEvent.EventType.QUESTLINE_COMPLETE };
		// A modifier set directly on gameData, without a mew game started, unlocks nothing. After
		// StartMewGame with two modifiers, one achievement is unlocked per modifier; both sides
		// are sorted, so order does not matter.
		game.gameData.mew.modifiers = MewGameModifiers.NakedCat;
		Game.gameStream.Publish(done);
		Assert.Empty(PlayGamesPlatform.unlockedAchievements);
		game.mewManager.StartMewGame(MewGameModifiers.LevelOne | MewGameModifiers.NineLives);
		Game.gameStream.Publish(done);
		Assert.Equal(new[] { Id(AchievementId.MewLevelOne), Id(AchievementId.MewNineLives) }.OrderBy(s => s), PlayGamesPlatform.unlockedAchievements.OrderBy(s => s));
	}
}
