/*
 * Drives the title screen, the console menu and the settings panel as a player would. Ui builds a
 * component with every empty serialized reference filled by a new child, then tests click through
 * Host pointer events, press keys or publish PlayerActions, and advance time. Results are checked
 * through scene names, panel visibility, audio and saved preferences. Ui keeps the last Title
 * built in a static field: Of and Entries read it, so they only work after Title() has run, and
 * Fill hands it to any Title reference. TitleTests.Boot can first write a save at a given level
 * with the live level put back to 1, and can unlock mew mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using A = PlayerAction.ActionType;

/// <summary>Builds objects as their scene holds them: each empty serialized reference gets a child holding that component.</summary>
public static class Ui
{
	/// <summary>
	/// DeclaredOnly stops GetField from looking at base types, so Get and Fill walk the base chain
	/// themselves and also reach private fields of base classes.
	/// </summary>
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	/// <summary>
	/// Set by Title() before filling, so Title references inside its children resolve to the root.
	/// </summary>
	static Title s_Title;

	/// <summary>
	/// Returns the first field with this name found from the runtime type upward; a name absent
	/// everywhere throws MissingFieldException.
	/// </summary>
	public static T Get<T>(object o, string name)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
			if (t.GetField(name, All) is FieldInfo f) return (T)f.GetValue(o);
		throw new MissingFieldException(name);
	}

	/// <summary>
	/// Makes a child GameObject under the parent without keeping world position, adds the component
	/// and fills it while depth is below 4. Passing 9 adds the component without filling it.
	/// </summary>
	static Component Child(Component parent, string name, Type type, int depth)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		// These two types get a Button first, so the pointer clicks in the tests have a Button to
		// reach.
		if (type == typeof(IconButton) || type == typeof(LanguageSelectButton)) go.AddComponent<Button>();
		// Every GameObject already has a Transform, so that one is reused rather than added.
		var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
		if (depth < 4) Fill(c, depth + 1);
		return c;
	}

	public static T Fill<T>(T c, int depth = 0) where T : Component
	{
		// Stops at MonoBehaviour or Component, so only the game's own fields are filled.
		for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			foreach (var f in t.GetFields(All)) {
				Type ft = f.FieldType;
				object v = null;
				// Skips private fields not marked SerializeField, and fields that already hold a
				// value. An empty list counts as unset and is filled.
				if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || (f.GetValue(c) != null && !(f.GetValue(c) is IList l && l.Count == 0))) continue;
				if (ft == typeof(Title)) v = s_Title;
				else if (f.Name == "cg") v = c.GetComponent<CanvasGroup>() ?? c.gameObject.AddComponent<CanvasGroup>();
				else if (f.Name == "optionsContainer") {
					var go = new GameObject("options");
					go.transform.SetParent(c.transform, false);
					for (int i = 0; i < 8; i++) Child(go.transform, "option" + i, typeof(TextMeshProUGUI), 9);
					v = go;
				}
				else if (f.Name == "m_ButtonPrefab") {
					var b = Host.NewPrefab("LanguageButton");
					b.AddComponent<Button>();
					Fill(b.AddComponent<LanguageSelectButton>(), 9);
					v = b;
				}
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) v = Child(c, f.Name, ft, depth);
				else if (ft == typeof(GameObject)) v = Child(c, f.Name, typeof(Transform), 9).gameObject;
				else if (ft.IsGenericType && typeof(Component).IsAssignableFrom(ft.GetGenericArguments()[0])) {
					// Component lists get three children each.
					var list = (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < 3; i++) list.Add(Child(c, f.Name + i, ft.GetGenericArguments()[0], depth));
					v = list;
				}
				else if (ft.IsArray && typeof(Component).IsAssignableFrom(ft.GetElementType())) {
					// m_PartRenderers gets three entries and any other component array gets five.
					var arr = Array.CreateInstance(ft.GetElementType(), f.Name == "m_PartRenderers" ? 3 : 5);
					for (int i = 0; i < arr.Length; i++) arr.SetValue(Child(c, f.Name + i, ft.GetElementType(), depth), i);
					v = arr;
				}
				if (v != null) f.SetValue(c, v);
			}
		// A MessagePanel always gets a CanvasGroup, even when no field asked for one.
		if (c.GetComponent<MessagePanel>() && !c.GetComponent<CanvasGroup>()) c.gameObject.AddComponent<CanvasGroup>();
		return c;
	}

	/// <summary>A scene object holding T, its fields filled, then activated (Awake runs) after setup.</summary>
	public static T New<T>(Action<T> setup = null) where T : Component
	{
		// Created inactive, so Awake waits until the fields are filled and setup has run.
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T c = Fill(go.AddComponent<T>());
		setup?.Invoke(c);
		go.SetActive(true);
		// One frame after activation before the component is handed back.
		Host.Frame();
		return c;
	}

	/// <summary>The title scene: the settings panel shares the title's language panel; mew panel and credits start hidden.</summary>
	public static Title Title()
	{
		var root = new GameObject("Title");
		root.SetActive(false);
		Fill(s_Title = root.AddComponent<Title>());
		BootScene.Set(Get<SettingsPanel>(s_Title, "settingsPanel"), "languageSelectPanel", Get<LanguageSelectPanel>(s_Title, "languageSelectPanel"));
		foreach (var f in new[] { "mewGamePanel", "confirmationPanel", "messagePanel" }) Get<Component>(s_Title, f).gameObject.SetActive(false);
		Get<GameObject>(Get<SettingsPanel>(s_Title, "settingsPanel"), "creditsPage").SetActive(false);
		root.SetActive(true);
		// Two frames before the tests act on the title.
		Host.Frames(2);
		return s_Title;
	}

	public static T Of<T>(string field) { return Get<T>(s_Title, field); }
	/// <summary>
	/// Text entries of the mobile menu; the tests use 0 as new game, 1 as continue and 2 as
	/// settings.
	/// </summary>
	public static List<TextMeshProUGUI> Entries(string field = "texts") { return Get<List<TextMeshProUGUI>>(Of<Title_Menu_Mobile>("mobileMenu"), field); }

	/// <summary>
	/// Down, up and then click, followed by a wait so transitions and scene loads can finish.
	/// </summary>
	public static void Click(Component c, float seconds = 0.5f)
	{
		foreach (var k in new[] { PointerKind.Down, PointerKind.Up, PointerKind.Click }) Host.Pointer(c.gameObject, k);
		Host.Seconds(seconds);
	}

	public static void Act(A type, float seconds = 0.5f)
	{
		Game.gameStream.Publish(new PlayerAction { type = type });
		Host.Seconds(seconds);
	}

	/// <summary>
	/// Held for one frame, then two more frames after release.
	/// </summary>
	public static void Key(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Frame();
		Host.SetKey(key, false);
		Host.Frames(2);
	}

	public static string Scene { get { return Game.instance.sceneManager.currentScene.name; } }

	/// <summary>
	/// A LEVELED_UP SaveEvent, which writes save.json as SaveTests shows.
	/// </summary>
	public static void SaveGame() { Game.gameStream.Publish(new SaveEvent { type = SaveEvent.EventType.LEVELED_UP }); }

	public static bool Shown(string field) { return Of<Component>(field).gameObject.activeSelf; }
}

public class TitleTests
{
	static Game Boot(int savedLevel = 0, bool mew = false)
	{
		Game game = TestGame.Boot();
		if (savedLevel > 0) {
			// The save holds savedLevel while the live level goes back to 1, so only a load can
			// bring the saved level back.
			game.gameData.player.progression.level.Value = savedLevel;
			Ui.SaveGame();
			game.gameData.player.progression.level.Value = 1;
		}
		if (mew) game.UnlockMewGame();
		return game;
	}

	[Fact]
	public void TitleShowsLanguageMusicAndNewGameWithoutSaveStartsIntro()
	{
		Game game = Boot();
		Ui.Title();
		Assert.Equal("title_en", Ui.Of<Image>("title").sprite.name);
		Assert.StartsWith("Copyright", Ui.Of<TextMeshProUGUI>("copyright").text);
		Assert.Equal(SoundEffect.OverworldMusic, game.audioManager.music.id);
		// Continue is grey when there is no save.
		Assert.Equal(Color.gray, Ui.Entries()[1].color);
		Assert.False(Ui.Shown("settingsPanel") || Ui.Shown("languageSelectPanel"));

		// New game without a save goes straight to the intro, stops the music and plays the start
		// effect.
		Ui.Click(Ui.Entries()[0], 1f);
		Assert.Equal("Cutscene_Intro", Ui.Scene);
		Assert.Null(game.audioManager.music);
		Assert.Contains("sfx_start_game", game.audioManager.effects);
	}

	[Fact]
	public void NewGameWithSaveAsksFirstNoOrBackCloseYesStartsNew()
	{
		Game game = Boot(savedLevel: 5);
		var windows = TestGame.Record<SystemEvent>();
		Ui.Title();
		var panel = Ui.Of<ConfirmationPanel>("confirmationPanel");
		Assert.NotEqual(Color.gray, Ui.Entries()[1].color);

		Ui.Click(Ui.Entries()[0]);
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal("New Game", Ui.Get<TextMeshProUGUI>(panel, "m_Title").text);
		Assert.Equal("Are you sure?", Ui.Get<TextMeshProUGUI>(panel, "m_Confirmation").text);
		Ui.Click(Ui.Get<Button>(panel, "m_NoButton"));
		Assert.False(panel.gameObject.activeSelf);
		// Only the confirmation events are compared: one opened, then one closed.
		Assert.Equal(new[] { SystemEvent.EventType.CONFIRMATION_WINDOW_OPENED, SystemEvent.EventType.CONFIRMATION_WINDOW_CLOSED },
			windows.Select(e => e.type).Where(t => t.ToString().StartsWith("CONFIRMATION")));

		Ui.Click(Ui.Entries()[0]);
		// Escape closes the confirmation too, and the scene stays Boot.
		Ui.Key(KeyCode.Escape);
		Host.Seconds(0.5f);
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal("Boot", Ui.Scene);

		Ui.Click(Ui.Entries()[0]);
		// Yes discards the save: a new game at level 1 with IsSavedGame false.
		Ui.Click(Ui.Get<Button>(panel, "m_YesButton"), 1f);
		Assert.Equal("Cutscene_Intro", Ui.Scene);
		Assert.False(game.saveManager.IsSavedGame);
		Assert.Equal(1, game.gameData.player.progression.level.Value);
	}

	[Fact]
	public void NewGamePlusCarriesLevelGoldGearAndSkillsOfTheSave()
	{
		Game game = TestGame.Boot();
		var p = game.gameData.player;
		p.progression.level.Value = 7;
		p.progression.xp.Value = 30;
		p.currency.gold.Value = 500;
		p.equipment.obtained.Add(3, new Equipment(3, 2));
		game.equipmentManager.Equip(3, CatQuest.Data.Static.EquipData.PartType.Head);
		Skill skill = game.skillManager.GetSkill("Skill_01");
		skill.level = 3;
		p.skills.obtained.Add(skill);
		game.skillManager.Equip(skill, 0);
		Ui.SaveGame();
		game.UnlockMewGame();
		// Reset after saving and unlocking, so what new game plus carries over comes only from the
		// save file.
		game.saveManager.Reset();
		Ui.Title();

		Ui.Click(Ui.Entries()[0]);
		Assert.Equal("New Game +", Ui.Get<TextMeshProUGUI>(Ui.Of<ConfirmationPanel>("confirmationPanel"), "m_Title").text);
		// UI_YES confirms through the stream without a click.
		Ui.Act(A.UI_YES, 1f);
		Assert.Equal("Cutscene_Intro", Ui.Scene);
		Assert.Equal((7, 30, 500), (p.progression.level.Value, p.progression.xp.Value, p.currency.gold.Value));
		Assert.Equal(3, p.equipment.equipped[0]);
		Assert.Equal(2, p.equipment.obtained[3].level.Value);
		Assert.Equal(3, Assert.Single(p.skills.obtained).level);
		Assert.Same(skill, p.skills.equipped[0]);
	}

	[Fact]
	public void ContinueLoadsTheSaveIntoTheWorldMapAndDoesNothingWithout()
	{
		Game game = Boot();
		Ui.Title();
		// Without a save, continue does nothing and the scene stays Boot.
		Ui.Click(Ui.Entries()[1], 1f);
		Assert.Equal("Boot", Ui.Scene);

		game.gameData.player.progression.level.Value = 4;
		Ui.SaveGame();
		game.gameData.player.progression.level.Value = 1;
		Ui.Click(Ui.Entries()[1], 1f);
		Assert.Equal("MainWorldMap", Ui.Scene);
		Assert.True(game.saveManager.IsSavedGame);
		Assert.Equal(4, game.gameData.player.progression.level.Value);
	}

	[Fact]
	public void MewUnlockedShowsMessageOpensOnLastSavesPageArrowsFlipAndMewContinueLoadsMewSave()
	{
		Game game = Boot(mew: true);
		// A mew save at level 9, followed by Reset, so only the save holds level 9.
		game.saveManager.InitMewGame(MewGameModifiers.NineLives);
		game.gameData.player.progression.level.Value = 9;
		Ui.SaveGame();
		game.saveManager.Reset();
		Ui.Title();
		var message = Ui.Of<MessagePanel>("messagePanel");
		Assert.True(message.gameObject.activeSelf);
		Assert.Equal("A new mode is unlocked!", message.message.text);
		// After a second the message can be finished with Next, and UI_NEXT then hides it and
		// clears isFirstUnlocked.
		Host.Seconds(1f);
		message.Next();
		Assert.True(message.HasEnded());
		Ui.Act(A.UI_NEXT, 1f);
		Assert.False(message.gameObject.activeSelf);
		Assert.False(game.gameData.mew.isFirstUnlocked);

		var menu = Ui.Of<Title_Menu_Mobile>("mobileMenu");
		var right = Ui.Get<IconButton>(menu, "rightArrow");
		Assert.True(right.gameObject.activeSelf);
		// The menu opens on page 1, the page of the mew save that was written last.
		Assert.Equal(1, menu.PageIndex);
		// With two pages the arrows wrap: right from page 1 goes to 0, and left goes back to 1.
		Ui.Click(right);
		Assert.Equal(0, menu.PageIndex);
		Ui.Click(Ui.Get<IconButton>(menu, "leftArrow"));
		Assert.Equal(1, menu.PageIndex);

		// Continue on the mew page loads the mew save into the mew world map.
		Ui.Click(Ui.Entries("mewGameTexts")[1], 1f);
		Assert.Equal("MainWorldMap_MewGame", Ui.Scene);
		Assert.True(game.gameData.mew.isMewGame);
		Assert.Equal(9, game.gameData.player.progression.level.Value);
	}

	[Fact]
	public void SettingsAndLanguageButtonsOpenTheirPanelsAndAChoiceRelocalizesTheTitle()
	{
		Boot();
		Ui.Title();
		Ui.Click(Ui.Entries()[2]);
		Assert.True(Ui.Shown("settingsPanel"));

		var panel = Ui.Of<LanguageSelectPanel>("languageSelectPanel");
		Ui.Click(Ui.Of<LanguageSelectButton>("selectLanguageButton"));
		Assert.True(panel.gameObject.activeSelf && Ui.Get<IconButton>(panel, "m_CloseButton").gameObject.activeSelf);
		Ui.Click(Ui.Get<Transform>(panel, "m_ButtonContainer").GetChild(1).GetComponent<Button>());
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal("fr", LocalizationManager.instance.currentLanguage);
		Assert.Contains("développeurs", Ui.Of<TextMeshProUGUI>("copyright").text);
		Assert.Equal("flag_fr", Ui.Get<Image>(Ui.Of<LanguageSelectButton>("selectLanguageButton"), "m_CountryIcon").sprite.name);
		Assert.Equal("title_fr", Ui.Of<Image>("title").sprite.name);
	}

	[Fact]
	public void BackClosesLanguagePanelElseAsksToQuitAndYesQuits()
	{
		Boot();
		Ui.Title();
		var panel = Ui.Of<ConfirmationPanel>("confirmationPanel");
		// Escape first closes the open language panel and does not ask to quit.
		Ui.Of<LanguageSelectPanel>("languageSelectPanel").Show();
		Ui.Key(KeyCode.Escape);
		Assert.False(Ui.Shown("languageSelectPanel") || panel.gameObject.activeSelf);

		// With nothing open, escape asks to quit; a second escape closes the dialog without
		// quitting.
		Ui.Key(KeyCode.Escape);
		Assert.Equal("Quit Game", Ui.Get<TextMeshProUGUI>(panel, "m_Title").text);
		Ui.Key(KeyCode.Escape);
		Host.Seconds(0.5f);
		Assert.False(panel.gameObject.activeSelf || Host.quitRequested);
		Ui.Key(KeyCode.Escape);
		Ui.Click(Ui.Get<Button>(panel, "m_YesButton"));
		Assert.True(Host.quitRequested);
	}

	[Fact]
	public void ConsoleMenuTakesPlayerActionsFromTheStream()
	{
		Game game = Boot();
		// The divider prefab is set in setup, before activation runs Awake.
		var menu = Ui.New<Title_Menu_Console>(m => BootScene.Set(m, "HGroupDividerPrefab", BootScene.Prefab<Image>("Divider").gameObject));
		int newGames = 0;
		menu.OnNormalNewGameSelect += () => newGames++;
		menu.Init();
		// The first step lands on 0, the next skips the disabled continue at 1 and reaches 2, and
		// a third wraps to 0 on the same page.
		Ui.Act(A.UI_RIGHT);
		Assert.Equal(0, menu.SelectionIndex);
		Ui.Act(A.UI_RIGHT);
		Assert.Equal(2, menu.SelectionIndex);
		Ui.Act(A.UI_RIGHT);
		Assert.Equal((0, 0), (menu.SelectionIndex, menu.PageIndex));
		Ui.Act(A.UI_NEXT);
		Assert.Equal(1, newGames);

		game.UnlockMewGame();
		// Page right only moves once mew mode is unlocked.
		Ui.Act(A.UI_PAGE_RIGHT);
		Assert.Equal(1, menu.PageIndex);

		// Landing on a page whose continue is disabled moves the selection to new game.
		Ui.SaveGame();
		Ui.Act(A.UI_PAGE_RIGHT);
		Ui.Act(A.UI_RIGHT);
		Ui.Act(A.UI_PAGE_LEFT);
		Assert.Equal((1, 0), (menu.PageIndex, menu.SelectionIndex));
		// Moving the save to the mew name disables the normal continue and enables the mew one, so
		// landing on page 0 drops the selection to 0.
		File.Move(Path.Combine(Application.persistentDataPath, SaveManager.SAVE_FILE_NAME), Path.Combine(Application.persistentDataPath, SaveManager.MEW_SAVE_FILE_NAME));
		Ui.Act(A.UI_RIGHT);
		Ui.Act(A.UI_PAGE_RIGHT);
		Assert.Equal((0, 0), (menu.PageIndex, menu.SelectionIndex));
	}

	static SettingsPanel Settings()
	{
		// The credits page is hidden in setup, before the panel becomes active.
		return Ui.New<SettingsPanel>(p => Ui.Get<GameObject>(p, "creditsPage").SetActive(false));
	}

	static bool Highlighted(SettingsPanel panel, int i)
	{
		var option = Ui.Get<List<TextMeshProUGUI>>(panel, "options")[i];
		// A highlighted option is drawn at font size 65 in the gold text colour.
		return option.fontSize == 65f && option.color == Game.instance.staticGameData.values.typography.goldTextColor;
	}

	[Fact]
	public void SettingsSlidersStepsWindowModeResolutionAndBackKeepThem()
	{
		TestGame.Fresh();
		// A music volume stored before boot is read into the audio manager.
		PlayerPrefs.SetFloat("MusicVolume", 0.4f);
		Game game = BootScene.Load();
		// Two resolutions, so a resolution step has somewhere to move.
		Screen.resolutions = new[] { new Resolution { width = 1080, height = 1920 }, new Resolution { width = 720, height = 1280 } };
		var panel = Settings();
		Assert.Equal(0.4f, game.audioManager.musicVolume.Value);
		Ui.Get<Slider>(panel, "sfxSlider").value = 0.2f;
		Assert.Equal(0.2f, game.audioManager.effectsVolume.Value);

		// Nine steps each way stop at option 7 and option 0: the selection clamps rather than
		// wraps.
		for (int i = 0; i < 9; i++) Ui.Act(A.UI_SYSTEM_DOWN, 0f);
		Assert.True(Highlighted(panel, 7) && !Highlighted(panel, 6));
		for (int i = 0; i < 9; i++) Ui.Act(A.UI_SYSTEM_UP, 0f);
		Assert.True(Highlighted(panel, 0));

		Ui.Act(A.UI_SYSTEM_ENTER);
		Ui.Act(A.UI_SYSTEM_DOWN);
		Ui.Act(A.UI_SYSTEM_ENTER);
		// The chosen width is stored in settings, while Screen stays at 1080 until the panel
		// closes.
		Assert.Equal(720, game.settings.Resolution.width);
		Ui.Act(A.UI_SYSTEM_ENTER);
		Ui.Act(A.UI_SYSTEM_ENTER);
		Assert.Equal(720, game.settings.Resolution.width);
		Assert.Equal(1080, Screen.width);

		// Option 7 closes the panel, applies windowed 720x1280 and writes the preferences.
		Ui.Click(Ui.Get<List<TextMeshProUGUI>>(panel, "options")[7]);
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal((720, 1280, false), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.Equal((0.2f, 0, 720), (PlayerPrefs.GetFloat("SFXVolume"), PlayerPrefs.GetInt("FullScreen"), PlayerPrefs.GetInt("ResolutionWidth")));
	}

	[Fact]
	public void SettingsOpensLanguageAndCreditsPauseHidesAndExitSavesThenQuits()
	{
		Game game = TestGame.Boot();
		var panel = Settings();
		var options = Ui.Get<List<TextMeshProUGUI>>(panel, "options");
		var credits = Ui.Get<GameObject>(panel, "creditsPage");
		// Pointer hover moves the highlight.
		Host.Pointer(options[4].gameObject, PointerKind.Enter);
		Assert.True(Highlighted(panel, 4));
		Ui.Click(options[4]);
		Assert.True(Ui.Get<LanguageSelectPanel>(panel, "languageSelectPanel").gameObject.activeSelf);

		Ui.Click(options[5]);
		Assert.True(credits.activeSelf);
		// Inside credits, the close button hides them; enter opens them again through the
		// still-highlighted option 5 and does not quit.
		Ui.Act(A.UI_SYSTEM_DOWN);
		Ui.Click(Ui.Get<IconButton>(panel, "closeButton"));
		Assert.False(credits.activeSelf);
		Ui.Act(A.UI_SYSTEM_ENTER);
		Assert.True(credits.activeSelf && !Host.quitRequested);
		Ui.Act(A.UI_CLOSE);
		Assert.False(credits.activeSelf);

		game.settings.MusicVolume = 0.5f;
		Host.Pointer(options[6].gameObject, PointerKind.Enter);
		// Pause hides the panel and writes the settings to PlayerPrefs.
		Ui.Act(A.UI_SYSTEM_PAUSE);
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
		// Hidden, it takes no menu keys.
		Ui.Key(KeyCode.Return);
		Ui.Act(A.UI_SYSTEM_UP);
		Assert.False(Host.quitRequested);

		// Showing the panel again keeps the highlight on option 6.
		panel.Show();
		Assert.True(Highlighted(panel, 6));
		game.settings.IsPowerSaving = true;
		// Option 6 saves the power-saving setting and then quits.
		Ui.Click(options[6]);
		Assert.True(Host.quitRequested);
		Assert.Equal(1, PlayerPrefs.GetInt("PowerSaving"));
	}
}
