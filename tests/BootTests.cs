/*
 * Tests booting the game and the behaviour every scene shares: startup choices, input, pausing,
 * resets and error logging. Each test starts from TestGame.Boot, or from TestGame.Fresh plus
 * BootScene.Load when settings must be in place before the boot. It then drives the game either by
 * advancing Host frames with keys, mouse or joystick names set, or by publishing events on
 * Game.gameStream. Results are read back from Game, gameData.system, Application and Time, and
 * events are caught with TestGame.Record. Press, Send and Close at the end are shared with other
 * test classes.
 */
using System.IO;
using System.Linq;
using CatQuest.UI;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using Xunit;
using static PlayerEvent.EventType;
using static PlayerAction.ActionType;
using static SystemEvent.EventType;

public class BootTests
{
	[Fact]
	public void BootCreatesManagersAndGui()
	{
		// GetComponentInChildren with true also finds inactive children, so the inventory window
		// only has to exist, not be shown.
		Game game = TestGame.Boot();

		Assert.Same(game, Game.instance);
		Assert.NotNull(game.saveManager);
		Assert.NotNull(game.input);
		Assert.True(game.guiSystem.gameObject.activeSelf);
		Assert.NotNull(game.guiSystem.panelSystem);
		Assert.NotNull(game.guiSystem.GetComponentInChildren<InventoryWindow>(true));
		Assert.True(game.worldCamera.enabled);
		// Right after a boot there is no save file yet.
		Assert.False(game.saveManager.HasSavedGame());
	}

	// Force flags win over the size; the listed models win over both.
	[Theory]
	[InlineData(1080, 1920, 401f, false, false, "P", true)]
	[InlineData(2048, 2732, 264f, false, false, "P", false)]
	[InlineData(2048, 2732, 264f, true, false, "P", true)]
	[InlineData(1080, 1920, 401f, false, true, "P", false)]
	[InlineData(1080, 1920, 401f, true, true, "P", true)]
	[InlineData(2048, 2732, 264f, false, true, "iPhone10,5", true)]
	public void BootPicksCameraForDeviceSize(int w, int h, float dpi, bool forceSmall, bool forceLarge, string model, bool small)
	{
		// Screen size, dpi, device model and the GameValues flags are all set between Fresh and
		// BootScene.Load, so the boot sees them.
		TestGame.Fresh();
		Screen.width = w; Screen.height = h; Screen.dpi = dpi;
		SystemInfo.deviceModel = model;
		var values = Resources.Load<GameValues>("GameValues");
		values.cameraForceSmallDevice = forceSmall;
		values.cameraForceLargeDevice = forceLarge;
		Game game = BootScene.Load();

		// Rows one and two differ only in screen: 1080x1920 at 401 dpi gives the small camera and
		// 2048x2732 at 264 dpi the large one. Row five has both flags on and still expects small.
		// Row six turns forceLarge on for a large screen, yet model iPhone10,5 gives small.
		var config = small ? values.smallMobileCamera : values.largeMobileCamera;
		var sys = game.gameData.system;
		// One tuple checks that the chosen config reaches every consumer: field of view, UI scale,
		// the ProCamera2D overall offset and the camera rotation built from the config's Euler
		// angles.
		Assert.Equal((small, config, config.fieldOfView, config.uiScale, config.offset, Quaternion.Euler(config.rotation)),
			(sys.IsSmallDevice, sys.currentCameraConfig, game.worldCamera.fieldOfView, game.uiScale, ProCamera2D.Instance.OverallOffset, game.worldCamera.transform.localRotation));
	}

	[Fact]
	public void FrameRateFollowsPowerSavingSetting()
	{
		// A default boot targets 60 fps. With PlayerPrefs PowerSaving set to 1 before the load,
		// both Application.targetFrameRate and Game.TargetFPS drop to 30.
		TestGame.Boot();
		Assert.Equal(60, Application.targetFrameRate);
		TestGame.Fresh();
		PlayerPrefs.SetInt("PowerSaving", 1);
		Game game = BootScene.Load();
		Assert.Equal((true, 30, 30), (game.settings.IsPowerSaving, Application.targetFrameRate, Game.TargetFPS));
	}

	[Fact]
	public void InputHandlerSeesControllerAndStopsOnNone()
	{
		// A joystick list holding only an empty name counts as no controller. Adding a named pad
		// turns HasController on at the next frame.
		Game game = TestGame.Boot();
		var actions = TestGame.Record<PlayerAction>();
		Host.joystickNames = new[] { "" };
		Host.Frame();
		Assert.False(game.input.HasController.Value);
		Host.joystickNames = new[] { "", "Pad" };
		Host.Frame();
		Assert.True(game.input.HasController.Value);

		// While input is live, one Down press yields exactly one UI_SYSTEM_DOWN. After
		// SetInputState(None), neither Down nor Return adds any action.
		Press(KeyCode.DownArrow);
		Assert.Equal(UI_SYSTEM_DOWN, actions.Single().type);
		game.input.SetInputState(InputHandler.InputState.None);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return);
		Assert.Single(actions);
	}

	[Fact]
	public void TouchResetDropsTouchInProgress()
	{
		// Holding mouse button 0 one unit above the player counts as a touch and sets the player's
		// move target there.
		Game game = TestGame.Boot();
		Vector3 start = game.player.transform.position;
		Host.mousePosition = game.worldCamera.WorldToScreenPoint(start + Vector3.up);
		Host.SetMouseButton(0, true);
		Host.Frame();
		Assert.True(game.gameData.system.IsTouchDown);
		Close(start + Vector3.up, game.player.moveTarget);
		// After Reset the button is still held, but moving the pointer below the player for two
		// frames leaves the move target where it was. So the held button does not start a new
		// touch.
		game.touchManager.Reset();
		Assert.False(game.gameData.system.IsTouchDown);
		Host.mousePosition = game.worldCamera.WorldToScreenPoint(start + Vector3.down);
		Host.Frames(2);
		Close(start + Vector3.up, game.player.moveTarget);
		Host.SetMouseButton(0, false);
	}

	[Fact]
	public void PauseRoutingSetsFlagsTimeAndTouch()
	{
		Game game = TestGame.Boot();
		var sys = game.gameData.system;
		// Checks six values in one compare. Touch input is expected to be on exactly when the game
		// is not paused.
		void Is(bool paused, bool modal, bool anim, float scale, int fps) {
			Assert.Equal((paused, modal, anim, !paused, scale, fps),
				(game.IsPaused, sys.IsPaused.Value, sys.IsAnimationPaused.Value, game.touchManager.enabled, Time.timeScale, Application.targetFrameRate));
		}
		// A modal window pauses the game and sets the modal flag, but animation, time scale and
		// frame rate stay untouched.
		Send(new SystemEvent { type = MODAL_WINDOW_OPENED });
		Is(true, true, false, 1f, 60);
		Send(new SystemEvent { type = MODAL_WINDOW_CLOSED });
		Is(false, false, false, 1f, 60);
		// The system menu pauses animation, stops time (scale 0) and drops to 30 fps.
		Send(new PlayerEvent { type = OPENED_SYSTEM_MENU });
		Is(true, false, true, 0f, 30);
		Send(new PlayerEvent { type = CLOSED_SYSTEM_MENU });
		Is(false, false, false, 1f, 60);
		// The skill UI pauses animation while time keeps running at full rate.
		Send(new PlayerEvent { type = OPENED_SKILL_UI });
		Is(true, false, true, 1f, 60);
		Send(new PlayerEvent { type = CLOSED_SKILL_UI });
		// The OPEN_MINIMAP action alone pauses at 60 fps, and only the OPENED_MINIMAP event drops
		// it to 30. CLOSE_MINIMAP restores 60 while the pause lasts until CLOSED_MINIMAP.
		Send(new PlayerAction { type = OPEN_MINIMAP });
		Is(true, false, true, 1f, 60);
		Send(new PlayerEvent { type = OPENED_MINIMAP });
		Is(true, false, true, 1f, 30);
		Send(new PlayerAction { type = CLOSE_MINIMAP });
		Is(true, false, true, 1f, 60);
		Send(new PlayerEvent { type = CLOSED_MINIMAP });
		Is(false, false, false, 1f, 60);
	}

	[Fact]
	public void BackClosesOpenInventory()
	{
		Game game = TestGame.Boot();
		var inventory = game.guiSystem.GetComponentInChildren<InventoryWindow>(true);
		var toggles = TestGame.Record<InventoryAction>();
		var events = TestGame.Record<PlayerEvent>();
		var actions = TestGame.Record<PlayerAction>();
		// Opening is done by hand here; the recorder was attached first, so this TOGGLE is counted
		// too.
		Send(new InventoryAction { type = InventoryAction.ActionType.TOGGLE });
		Assert.True(inventory.gameObject.activeSelf && game.gameData.system.IsInventoryOpened);
		Assert.Equal(OPENED_INVENTORY, events.Last().type);

		// Escape with the inventory open publishes a second TOGGLE (count 2) that closes it, and
		// raises no pause.
		Press(KeyCode.Escape);
		Assert.Equal(2, toggles.Count);
		Assert.False(inventory.gameObject.activeSelf || game.gameData.system.IsInventoryOpened);
		Assert.Equal(CLOSED_INVENTORY, events.Last().type);
		Assert.DoesNotContain(actions, a => a.type == UI_SYSTEM_PAUSE);
	}

	[Fact]
	public void BackPausesOnlyWithNothingOpen()
	{
		Game game = TestGame.Boot();
		var actions = TestGame.Record<PlayerAction>();
		// While PanelSystemStack is nonzero, Escape raises nothing. At 0, it raises exactly one
		// UI_SYSTEM_PAUSE.
		game.gameData.system.PanelSystemStack = 1;
		Press(KeyCode.Escape);
		Assert.Empty(actions);
		game.gameData.system.PanelSystemStack = 0;
		Press(KeyCode.Escape);
		Assert.Equal(UI_SYSTEM_PAUSE, actions.Single().type);

		// During a scene transition, Escape adds no further action.
		game.sceneManager.ChangeScene("Title");
		Press(KeyCode.Escape);
		Assert.True(game.sceneManager.IsInTransition);
		Assert.Single(actions);
	}

	[Fact]
	public void UnlocksAndFeatureFlags()
	{
		Game game = TestGame.Boot();
		// After unlocking Flying and WaterWalking, undoing Flying twice leaves only WaterWalking.
		// So a second undo does not turn Flying back on.
		game.Unlock(Unlockables.Flying);
		game.Unlock(Unlockables.WaterWalking);
		Assert.True(game.IsUnlocked(Unlockables.Flying));
		game.UndoUnlock(Unlockables.Flying);
		game.UndoUnlock(Unlockables.Flying);
		Assert.Equal(Unlockables.WaterWalking, game.gameData.player.meta.unlocks.Value);

		// Disabling the Triggers control also hides meta markers, and resetting it brings both
		// back.
		game.DisableFeatureControl(FeatureControls.Triggers);
		Assert.False(game.HasFeatureControlFlag(FeatureControls.Triggers) || game.gameData.system.ShowMetaMarkers.Value);
		game.ResetFeatureControl(FeatureControls.Triggers);
		Assert.True(game.HasFeatureControlFlag(FeatureControls.Triggers) && game.gameData.system.ShowMetaMarkers.Value);
	}

	[Fact]
	public void MewGameUnlockSurvivesRestart()
	{
		// Host.Reset followed by a new BootScene.Load must still see the mew game as unlocked, so
		// the unlock has to outlive the running game.
		Game game = TestGame.Boot();
		Assert.False(game.gameData.mew.isUnlocked.Value);
		game.UnlockMewGame();
		Assert.True(game.gameData.mew.isUnlocked.Value);
		Host.Reset();
		Assert.True(BootScene.Load().gameData.mew.isUnlocked.Value);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ResetReturnsGameToFresh(bool ignoreAudio)
	{
		// Every value changed below is expected back at its start after Reset then LateReset,
		// which publish RESET and LATE_RESET in that order.
		Game game = TestGame.Boot();
		var events = TestGame.Record<SystemEvent>();
		var data = game.gameData;
		game.audioManager.PlayMusicImmediate("Overworld");
		data.world.currentWorldId = "Cave_01";
		data.mew.isMewGame = true;
		data.mew.livesLeft.Value = 3;
		data.system.ShowObjectiveTrackers.Value = false;
		data.player.worldmap.isFlying.Value = true;
		VFXSystem.current.Play(1, Vector3.zero, false);

		game.Reset();
		game.LateReset(ignoreAudio);
		Assert.Equal(new[] { RESET, LATE_RESET }, events.Select(e => e.type));
		Assert.Null(data.world.currentWorldId);
		Assert.False(data.mew.isMewGame || data.player.worldmap.isFlying.Value || data.mew.livesLeft.Value != 0);
		Assert.True(data.system.ShowObjectiveTrackers.Value);
		// With ignoreAudio true the music survives LateReset; with false it is cleared.
		Assert.Equal(ignoreAudio, game.audioManager.music != null);
		// The VFX children are only expected gone after one more frame has run.
		Host.Frame();
		Assert.Equal(0, VFXSystem.current.transform.childCount);
	}

	[Fact]
	public void ErrorsAreLoggedWithSaveDump()
	{
		// Fresh returns the data folder, and error.log is expected there.
		string dir = TestGame.Fresh();
		Game game = BootScene.Load();
		string log = Path.Combine(dir, "error.log");
		// A warning writes no file. An error writes a log starting with "Exception " that holds
		// the device model, the OS, the save data as JSON (level 7 shows as "level":7) and the
		// message.
		Debug.LogWarning("just a warning");
		Assert.False(File.Exists(log));
		game.gameData.player.progression.level.Value = 7;
		Debug.LogError("boom happened");
		string text = File.ReadAllText(log);
		Assert.StartsWith("Exception ", text);
		foreach (string part in new[] { "Device Model: " + SystemInfo.deviceModel, SystemInfo.operatingSystem, "\"level\":7", "boom happened" })
			Assert.Contains(part, text);

		// The file logger hands each message on to the handler it replaced.
		var seen = new System.Collections.Generic.List<string>();
		Application.logMessageReceived += (message, stack, type) => seen.Add(message);
		// RunClassConstructor runs Logger's static constructor if it has not run yet. The single
		// expected entry shows that a Debug.Log reaches the earlier handler exactly once.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Logger).TypeHandle);
		Debug.Log("through the file logger");
		Assert.Equal(new[] { "through the file logger" }, seen);
	}

	/// <summary>
	/// One frame with the key down and one with it up, so each call is a single press and release.
	/// </summary>
	internal static void Press(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Frame();
		Host.SetKey(key, false);
		Host.Frame();
	}

	/// <summary>
	/// The checks right after each Send rely on the subscribers having already run by the time
	/// Publish returns.
	/// </summary>
	internal static void Send(IGameStreamEvent e) { Game.gameStream.Publish(e); }

	/// <summary>
	/// Positions within 0.01 units count as equal. The failure message shows both vectors.
	/// </summary>
	internal static void Close(Vector3 a, Vector3 b) { Assert.True((a - b).magnitude < 0.01f, a + " != " + b); }
}
