/*
 * Drives a booted game through the world map scene, quest rules and the town quest board,
 * asserting on recorded stream events, audio, camera depth, pause state and quest data. Enter is
 * the shared entry path: it changes scene, waits, adds MainWorldMap and Tutorial, steps one frame,
 * and can then announce SCENE_ACTIVATED with a quest id. Event recorders from TestGame.Record only
 * see what is published after they are created, so each is made before the step it observes. Board
 * and Town build an in-memory TownPanel with a sized scroll viewport, and StaticTownData holding
 * the given quest ids.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using S = SystemEvent.EventType;

public class WorldMapTests
{
	// The scene's objects appear once it is loaded, before it is announced; a given quest id comes with a later announcement.
	static void Enter(Game game, string scene, string questId = null)
	{
		game.sceneManager.ChangeScene(scene);
		if (questId != null) Host.Frames(10);
		else while (game.sceneManager.currentScene.name != scene) Host.Frame();
		// These components are added only once the scene is current, and a frame is stepped before
		// the announcement so their startup has already run when SCENE_ACTIVATED arrives.
		new GameObject("MainWorldMap").AddComponent<MainWorldMap>();
		new GameObject("Tutorial").AddComponent<Tutorial>();
		Host.Frame();
		if (questId != null) Game.gameStream.Publish(new SystemEvent { type = S.SCENE_ACTIVATED, info = new SystemEvent.EventInfo { questId = questId } });
	}

	/// <summary>
	/// The camera's local z works as a depth probe: entering the map leaves it below -5.9, and the
	/// pan ends with it at -3.5.
	/// </summary>
	static float CamZ() { return Game.instance.worldCamera.transform.localPosition.z; }

	// A new game reaches the world map, pans, wakes and runs MainQuest_001.
	[Fact]
	public void NewGamePansThenWakesIntoFirstQuest()
	{
		Game game = TestGame.Boot();
		var sys = game.gameData.system;
		var events = TestGame.Record<SystemEvent>();
		Enter(game, "MainWorldMap");
		Assert.Equal((SoundEffect.OverworldMusic2, SoundEffect.OverworldAmbience), (game.audioManager.music.id, game.audioManager.ambience.id));
		// The pan phase: game started, camera pulled back, ProCamera2D switched off and the game
		// paused.
		Assert.True(sys.GameStarted && CamZ() < -5.9f && !ProCamera2D.Instance.enabled && game.IsPaused);
		// 3.1 seconds covers the whole pan, after which camera control returns and the game
		// unpauses.
		Host.Seconds(3.1f);
		Assert.Equal((-3.5f, true, false), (CamZ(), ProCamera2D.Instance.enabled, game.IsPaused));
		// The sequence must match exactly, so any extra or reordered system event fails the test.
		Assert.Equal(new[] { S.SCENE_ACTIVATED, S.MODAL_WINDOW_OPENED, S.MODAL_WINDOW_CLOSED, S.UPDATE_WORLD_UI }, events.Select(e => e.type));
		Assert.False(sys.CanOpenMinimap || sys.CanOpenInventory);
		Assert.Null(game.gameData.player.quest.currentMainQuest);
		// Quest start and the minimap and inventory unlocks wait on this call, which the test
		// makes directly rather than playing the wake animation.
		game.player.OnWakeAnimationEnd();
		Assert.True(sys.CanOpenMinimap && sys.CanOpenInventory);
		Quest q = game.gameData.player.quest.currentMainQuest;
		Assert.Equal(("MainQuest_001", 0, true), (q.id, q.index, q.isRunning));
	}

	// Mew picks its own first quest, an announced quest id wins, and RESET drops the waiting start.
	[Theory]
	[InlineData(true, null, false, "MainQuest_001_Mew")]
	[InlineData(false, "MainQuest_002", false, "MainQuest_002")]
	[InlineData(false, null, true, null)]
	public void FirstQuestFollowsModeEventAndReset(bool mew, string questId, bool reset, string expected)
	{
		Game game = TestGame.Boot();
		if (mew) game.saveManager.InitMewGame(MewGameModifiers.None);
		// Row one picks the mew scene and expects MainQuest_001_Mew; row two announces
		// MainQuest_002, which wins over the default; row three expects null because of the reset.
		Enter(game, mew ? "MainWorldMap_MewGame" : "MainWorldMap", questId);
		// A reset between entering and the wake clears the start that was waiting for the wake.
		if (reset) game.Reset();
		game.player.OnWakeAnimationEnd();
		Assert.Equal(expected, game.gameData.player.quest.currentMainQuest?.id);
	}

	// With a save: back at the saved place with the saved quest, which runs again after the wake;
	// a mew game saved at the questline's last step completes it and Tutorial pushes the cutscene.
	[Fact]
	public void SavedGameResumesAtSavedPlaceAndQuest()
	{
		Game game = TestGame.Boot();
		game.saveManager.InitMewGame(MewGameModifiers.None);
		Quest q = game.questManager.GetQuest("MainQuest_012_Mew");
		q.Start();
		// Step 19 is the state written into the save below.
		q.index = 19;
		game.gameData.player.worldmap.lastCheckpoint.Value = new Vector3(6f, 2f, 0f);
		Ui.SaveGame();
		game.saveManager.Reset();
		game.saveManager.LoadSavedGame(SaveManager.MEW_SAVE_FILE_NAME);
		// Moving the player and zeroing the index after loading proves that the asserted position
		// and step come from the save on entering, not from leftover state.
		game.player.TeleportTo(Vector3.zero);
		q.index = 0;
		Enter(game, "MainWorldMap_MewGame");
		Assert.Equal(new Vector3(6f, 2f, 0f), game.player.transform.position);
		// The loaded quest is current but not running until the wake.
		Assert.Equal((q, 19, false), (game.gameData.player.quest.currentMainQuest, q.index, q.isRunning));
		Host.Seconds(3.1f);
		game.player.OnWakeAnimationEnd();
		Assert.True(q.isRunning);
		// Tutorial needs a few frames to push the cutscene scene.
		Host.Frames(10);
		Assert.Equal("Cutscene_LeaveFoundersIsle", Ui.Scene);
	}

	// A map entered again pushes the cutscene once.
	[Fact]
	public void LeaveIsleCutsceneIsPushedOnceAfterTheMapIsEnteredAgain()
	{
		Game game = TestGame.Boot();
		new GameObject("Tutorial").AddComponent<Tutorial>();
		game.sceneManager.ChangeScene("MainWorldMap");
		Host.Frames(10);
		// A second Tutorial is added after the scene change, yet Assert.Single below shows only
		// one scene is pushed.
		new GameObject("Tutorial").AddComponent<Tutorial>();
		Host.Frame();
		// Recorded only after entering, so the scene change itself is not counted.
		var entered = TestGame.Record<SceneEvent>();
		Game.gameStream.Publish(new QuestEvent { type = QuestEvent.EventType.QUESTLINE_COMPLETE });
		Host.Frames(10);
		Assert.Single(entered);
		Assert.Equal("Cutscene_LeaveFoundersIsle", Ui.Scene);
	}

	// Quest rules: prerequisites, level, completion, one running main quest; a game reset stops them.
	[Fact]
	public void QuestRulesAndReset()
	{
		Game game = TestGame.Boot();
		var qm = game.questManager;
		var done = game.gameData.player.meta.questsCompleted;
		Quest q = qm.GetQuest("MainQuest_002"), first = qm.GetQuest("MainQuest_001");
		Assert.Equal(("The Road North", 120, 300, 3), (q.title, q.reward.gold, q.reward.exp, q.prereq.level));
		Assert.False(q.isUnlocked || q.isLevelPrereqMet || q.isComplete);
		// Marking MainQuest_001 completed and reaching level 3 meets both prerequisites;
		// isComplete reads the same completed list.
		done.Add("MainQuest_001");
		game.gameData.player.progression.level.Value = 3;
		Assert.True(q.isUnlocked && q.isLevelPrereqMet && first.isComplete);
		first.Start();
		first.index = 2;
		// Starting a second main quest stops the first and replaces it as current.
		q.Start();
		Assert.Equal((q, false, true), (game.gameData.player.quest.currentMainQuest, first.isRunning, q.isRunning));
		Assert.Null(qm.GetQuest("MainQuest_999"));
		// Both reset phases run; afterwards the current main quest is null, the index is back at 0
		// and nothing runs.
		game.Reset();
		game.LateReset();
		Assert.Equal((null, 0, false), (game.gameData.player.quest.currentMainQuest, first.index, q.isRunning));
	}

	static T F<T>(Component c, string f) { return Ui.Get<T>(c, f); }

	/// <summary>
	/// Each list item is 300x100 and the viewport is 150 high; the inner viewport is anchored to
	/// fill it, and the content is the panel's contentTransform.
	/// </summary>
	static TownPanel Board()
	{
		var item = Host.NewPrefab("QuestListItem");
		item.AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 100f);
		Ui.Fill(item.AddComponent<QuestListItem2>());
		return Ui.New<TownPanel>(b => {
			BootScene.Set(b, "questListItemPrefab", item);
			var view = BootScene.Child<RectTransform>(b.scrollRect.gameObject, "Viewport");
			view.sizeDelta = new Vector2(300f, 150f);
			b.scrollRect.viewport = BootScene.Child<RectTransform>(view.gameObject, "Inner");
			b.scrollRect.viewport.anchorMin = Vector2.zero;
			b.scrollRect.viewport.anchorMax = Vector2.one;
			b.scrollRect.content = b.contentTransform;
		});
	}

	static StaticTownData Town(params string[] questIds)
	{
		var town = (StaticTownData)ScriptableObject.CreateInstance(typeof(StaticTownData));
		town.questIds = questIds;
		return town;
	}

	// Town board: stamped completed quests, red unmet levels, select -> abandon layout -> abandon, empty board, close.
	[Fact]
	public void TownBoardSelectsAndAbandonsSideQuest()
	{
		Game game = TestGame.Boot();
		var data = game.gameData.player.quest;
		var town = TestGame.Record<TownAction>();
		var actions = TestGame.Record<PlayerAction>();
		TownPanel board = Board();
		var bg = F<GameObject>(board, "backgroundLayout");
		var abandon = F<Button>(board, "backgroundButton");
		// A town whose quests are all shown as finished gets the background text and no list.
		board.SetData(Town("SideQuest_004", "SideQuest_005"));
		Assert.True(bg.activeSelf && !abandon.gameObject.activeSelf && !F<GameObject>(board, "questList").activeSelf);
		Assert.Equal("All quests completed", F<TextMeshProUGUI>(board, "backgroundText").text);

		var first = Town("SideQuest_001", "SideQuest_002", "SideQuest_003");
		game.gameData.player.meta.questsCompleted.Add("SideQuest_001");
		board.SetData(first);
		Host.Frame();
		var items = board.contentTransform.GetComponentsInChildren<QuestListItem2>().Where(i => i.gameObject.activeSelf).ToList();
		Assert.Equal(new[] { "SideQuest_001", "SideQuest_002", "SideQuest_003" }, items.Select(i => i.quest.id));
		Assert.False(bg.activeSelf);
		// With three 100-high items in a 150-high viewport the content sits at y 150.
		Assert.Equal(150f, board.contentTransform.anchoredPosition.y);
		var typo = game.staticGameData.values.typography;
		Assert.Equal(("Complete", typo.mediumGreenTextColor, false), (F<TextMeshProUGUI>(items[0], "questLevel").text, F<TextMeshProUGUI>(items[0], "questLevel").color, F<Button>(items[0], "button").interactable));
		Assert.Equal(("4", typo.redTextColor), (F<TextMeshProUGUI>(items[1], "questLevel").text, F<TextMeshProUGUI>(items[1], "questLevel").color));
		// Quest 001 is completed and its button is not interactable, so the click sends no
		// TownAction.
		Host.Pointer(F<Image>(items[0], "panel").gameObject, PointerKind.Click);
		Assert.Empty(town);

		// Quest 002 can still be picked though its level text is red; picking it sends one
		// TownAction and makes it the running side quest.
		Host.Pointer(F<Image>(items[1], "panel").gameObject, PointerKind.Click);
		Assert.Equal("SideQuest_002", Assert.Single(town).questId);
		Assert.Equal(("SideQuest_002", true, true), (data.currentSideQuest.id, data.currentSideQuest.isRunning, data.isOnSideQuest.Value));
		Assert.True(bg.activeSelf && abandon.gameObject.activeSelf && !F<GameObject>(board, "foregroundLayout").activeSelf);
		Assert.Equal("Abandon quest", F<TextMeshProUGUI>(board, "backgroundText").text);

		// Abandoning sends ABANDON_QUEST, clears the side quest and hides the background again.
		Host.Pointer(abandon.gameObject, PointerKind.Click);
		Assert.Equal(TownAction.ActionType.ABANDON_QUEST, town.Last().type);
		Assert.Equal((null, false), (data.currentSideQuest, data.isOnSideQuest.Value));
		Assert.False(bg.activeSelf);
		Host.Pointer(board.closeAction.gameObject, PointerKind.Click);
		Assert.Equal(PlayerAction.ActionType.UI_CLOSE, actions.Single().type);
		game.gameData.player.meta.questsCompleted.Add("SideQuest_003");
		board.SetData(first);
		Assert.Equal(75f, board.contentTransform.anchoredPosition.y);

		// After the board is destroyed, a confirmation window event with a side quest active
		// leaves its background and abandon button as they were, so the destroyed board no longer
		// reacts to the stream.
		var abandonTransform = abandon.transform;
		Object.Destroy(board.gameObject);
		Host.Frame();
		abandonTransform.localScale = Vector3.zero;
		data.isOnSideQuest.Value = true;
		Game.gameStream.Publish(new SystemEvent { type = SystemEvent.EventType.CONFIRMATION_WINDOW_OPENED });
		Assert.Equal((false, Vector3.zero), (bg.activeSelf, abandonTransform.localScale));
	}
}
