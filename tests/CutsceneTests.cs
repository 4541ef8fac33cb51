/*
 * Tests the audio manager and the cutscene and demo-end screens. Ui.New creates a screen component
 * in the booted game. Host then advances real time, holds the mouse or sends pointer events, and
 * TestGame.Record catches scene and system events. Several tests set Time.timeScale to 0 to show
 * that fades and timers run on unscaled time.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using S = SystemEvent.EventType;

public class CutsceneTests
{
	/// <summary>
	/// A down then an up on the same object, with no click event.
	/// </summary>
	static void Press(Component c)
	{
		Host.Pointer(c.gameObject, PointerKind.Down);
		Host.Pointer(c.gameObject, PointerKind.Up);
	}

	[Fact]
	public void MusicCrossFadesInRealTimeAmbienceReplacesAndEffectsKeepTheLastSixteen()
	{
		Game game = TestGame.Boot();
		var audio = game.audioManager;
		// Time is stopped, yet the fade still completes within 0.6 s, so it runs on unscaled time.
		Time.timeScale = 0f;
		audio.PlayMusic(SoundEffect.OverworldMusic);
		var first = audio.music;
		Assert.True(first.volume < 1f);
		Host.Seconds(0.6f);
		Assert.Equal(1f, first.volume);
		// Asking for the track already playing keeps the same source.
		audio.PlayMusic(SoundEffect.OverworldMusic);
		Assert.Same(first, audio.music);
		// A new track crossfades: after 0.6 s the old one has stopped and the new one is at full
		// volume.
		audio.PlayMusic(SoundEffect.OverworldMusic2);
		var second = audio.music;
		Host.Seconds(0.6f);
		Assert.Equal((false, true, 1f), (first.isPlaying, second.isPlaying, second.volume));

		var victory = audio.PlayMusicImmediate(SoundEffect.VictoryMusic);
		Assert.Equal((victory, 1f), (audio.music, victory.volume));
		// Halfway through a 1 s stop, the music is still playing and quieter. After 1.1 s it has
		// stopped and music is null.
		audio.StopMusic(1f);
		Host.Seconds(0.5f);
		Assert.True(victory.isPlaying && victory.volume < 1f && !second.isPlaying);
		Host.Seconds(0.6f);
		Assert.False(victory.isPlaying);
		Assert.Null(audio.music);

		audio.PlayAmbience(SoundEffect.OverworldAmbience);
		var ambience = audio.ambience;
		// 20 speech effects plus three button sounds make 23, and only the last 16 are kept.
		// Skip(13) leaves the button sounds, where PlayButtonPress() means the positive press.
		for (int i = 0; i < 20; i++) audio.PlayEffect(SoundEffect.Speech);
		audio.PlayButtonPress();
		audio.PlayButtonPress(false);
		audio.PlayButtonSelect();
		Assert.Equal(16, audio.effects.Count);
		Assert.Equal(new[] { SoundEffect.ButtonPressPositive, SoundEffect.ButtonPress, SoundEffect.ButtonSelect }, audio.effects.Skip(13));
		audio.PlayMusic(SoundEffect.OverworldMusic);
		// LateReset plus one frame clears music, ambience and every kept effect.
		audio.LateReset();
		Host.Frame();
		Assert.Equal((null, null, false, 0), (audio.music, audio.ambience, ambience.isPlaying, audio.effects.Count));
	}

	[Fact]
	public void IntroSkipsOnlyWhenTheMouseIsHeldLongEnoughThenFadesMusicIntoTheWorldMap()
	{
		Game game = TestGame.Boot();
		var scenes = TestGame.Record<SceneEvent>();
		var intro = Ui.New<Cutscene_Intro>();
		var hint = Ui.Get<CanvasGroup>(intro, "bottomCenterGroup");
		var music = game.audioManager.music;
		Assert.Equal("drakoth", music.id);
		Assert.False(Ui.Get<GamepadButton>(intro, "buttonHint").gameObject.activeSelf);

		// Holding for 0.7 s shows the skip hint, and releasing for 0.6 s hides it.
		Host.SetMouseButton(0, true);
		Host.Seconds(0.7f);
		Assert.Equal(1f, hint.alpha);
		Host.SetMouseButton(0, false);
		Host.Seconds(0.6f);
		Assert.Equal(0f, hint.alpha);
		// The earlier hold does not count. The new hold has not skipped after 0.9 s but has after
		// 1.9 s, with one scene change and the intro music stopped.
		Host.SetMouseButton(0, true);
		Host.Seconds(0.9f);
		Assert.Empty(scenes);
		Host.Seconds(1f);
		Assert.Equal("MainWorldMap", Ui.Scene);
		Assert.Single(scenes);
		Assert.False(music.isPlaying);
	}

	[Fact]
	public void PrologueClickSkipsWithTeleportAndChangesToTitleOnce()
	{
		Game game = TestGame.Boot();
		var scenes = TestGame.Record<SceneEvent>();
		var prologue = Ui.New<Cutscene_Prologue>();
		Assert.Same(game.audioManager.music, game.gameData.system.currentMusic);
		Assert.Equal(SoundEffect.OverworldMusic, game.audioManager.music.id);
		// A click and OnCutsceneEnd both lead to Title, but only one scene change is expected,
		// along with the teleport sound.
		Host.SetMouseButton(0, true);
		Host.Frame();
		Host.SetMouseButton(0, false);
		prologue.OnCutsceneEnd();
		Host.Seconds(1f);
		Assert.Equal("Title", Ui.Scene);
		Assert.Single(scenes);
		Assert.Contains(SoundEffect.Teleport, game.audioManager.effects);
	}

	[Fact]
	public void CutsceneEndsChangeOrPushTheirScenesAndTitleAnimationStartsTheGame()
	{
		TestGame.Boot();
		var leave = Ui.New<Cutscene_LeaveFoundersIsle>();
		// The leaving cutscene still exists after Cutscene_EnterFelingard opens, and is gone once
		// that one ends.
		leave.OnCutsceneEnd();
		Host.Frames(10);
		Assert.Equal("Cutscene_EnterFelingard", Ui.Scene);
		Assert.True(leave != null);
		Ui.New<Cutscene_EnterFelingard>().OnCutsceneEnd();
		Host.Frames(10);
		Assert.Equal("MainWorldMap", Ui.Scene);
		Assert.True(leave == null);

		Title title = Ui.Title();
		// The animation is wired to the title through its "script" field, and its end opens
		// Cutscene_Intro.
		Ui.New<TitleAnimation>(a => BootScene.Set(a, "script", title)).OnTitleAnimationEnd();
		Host.Frames(10);
		Assert.Equal("Cutscene_Intro", Ui.Scene);
	}

	[Fact]
	public void DemoEndHighlightsOnHoverAndReturnToTitleResetsOnce()
	{
		Game game = TestGame.Boot();
		var events = TestGame.Record<SystemEvent>();
		var scenes = TestGame.Record<SceneEvent>();
		var demo = Ui.New<DemoEnd>();
		Color gold = game.staticGameData.values.typography.goldTextColor;
		var buy = Ui.Get<TextMeshProUGUI>(demo, "buyNowText");
		var back = Ui.Get<TextMeshProUGUI>(demo, "returnToTitleText");
		Assert.Equal("title_en", Ui.Get<Image>(demo, "title").sprite.name);
		Assert.Equal(SoundEffect.VictoryMusic, game.audioManager.music.id);

		// Hovering for 0.3 s turns the text gold at 1.25 scale, and leaving restores light brown
		// at scale 1.
		Host.Pointer(back.gameObject, PointerKind.Enter);
		Host.Seconds(0.3f);
		Assert.Equal((gold, 1.25f), (back.color, back.transform.localScale.x));
		Host.Pointer(back.gameObject, PointerKind.Exit);
		Host.Seconds(0.3f);
		Assert.Equal((game.staticGameData.values.typography.lightBrownTextColor, 1f), (back.color, back.transform.localScale.x));

		Host.Pointer(buy.gameObject, PointerKind.Enter);
		// Pressing buy changes no scene.
		Press(buy);
		Host.Frames(10);
		Assert.Equal("Boot", Ui.Scene);
		Host.Pointer(back.gameObject, PointerKind.Enter);
		// Two presses still give one Title change and a single RESET then LATE_RESET, with the
		// music cleared.
		Press(back);
		Press(back);
		Host.Frames(10);
		Assert.Equal("Title", Ui.Scene);
		Assert.Single(scenes);
		Assert.Equal(new[] { S.RESET, S.LATE_RESET }, events.Select(e => e.type).Where(t => t == S.RESET || t == S.LATE_RESET));
		Assert.Null(game.audioManager.music);
	}

	[Fact]
	public void TimedDemoEndTurnsInputOffAndReturnsToTitleAfterFiveRealSeconds()
	{
		Game game = TestGame.Boot();
		var actions = TestGame.Record<PlayerAction>();
		var events = TestGame.Record<SystemEvent>();
		Ui.Key(KeyCode.Return);
		Assert.Single(actions);
		var demo = Ui.New<TimedDemoEnd>();
		Assert.Equal(SoundEffect.VictoryMusic, game.audioManager.music.id);
		// Once the screen opens, Return yields no action.
		Ui.Key(KeyCode.Return);
		Assert.Single(actions);

		demo.OnTitleAppeared();
		Time.timeScale = 0f;
		// With time stopped, the scene is still Boot at 4.8 s and is Title by 5.3 s. After one
		// LATE_RESET, Return yields an action again.
		Host.Seconds(4.8f);
		Assert.Equal("Boot", Ui.Scene);
		Host.Seconds(0.5f);
		Assert.Equal("Title", Ui.Scene);
		Assert.Equal(1, events.Count(e => e.type == S.LATE_RESET));
		Ui.Key(KeyCode.Return);
		Assert.Equal(2, actions.Count);
	}
}
