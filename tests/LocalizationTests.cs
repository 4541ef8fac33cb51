/*
 * Exercises the singleton localization manager: picking the start language from the saved
 * "Language" preference, reading string tables, rewriting bound texts and per-language fonts on a
 * switch, and the cutscene that asks for a language. Texts registered with Bind are rewritten on
 * each language switch. Unbound or destroyed ones drop out of the manager's private bindings list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
	static LocalizationManager L { get { return LocalizationManager.instance; } }

	/// <summary>
	/// Adds a TextMeshPro component of type T to a new object named after the id and registers it
	/// with the manager, so each language switch rewrites its text and font.
	/// </summary>
	static T Text<T>(string id, FontType font) where T : TMP_Text
	{
		T text = new GameObject(id).AddComponent<T>();
		L.Bind(text, id, font);
		return text;
	}

	[Theory]
	[InlineData(null, "en", "New Game")]
	[InlineData("xx", "en", "New Game")]
	[InlineData("fr", "fr", "Nouvelle partie")]
	public void StartTakesTheSavedLanguageWhenSupportedElseEnglish(string saved, string language, string newGame)
	{
		TestGame.Fresh();
		// With null no preference is written, so the manager must fall back to English; an
		// unsupported code such as "xx" ends in English too.
		if (saved != null) PlayerPrefs.SetString("Language", saved);
		BootScene.Load();
		Assert.Equal(language, L.currentLanguage);
		Assert.Equal(newGame, L.GetString(StringKey.TITLESCENE_01));
	}

	[Fact]
	public void StringsKeepQuotedCommasLineBreaksAndQuotesAndMissingIdsAreNull()
	{
		TestGame.Boot();
		// The expected strings carry a comma, a line break and double quotes, each of which must
		// survive loading intact.
		Assert.Equal("Copyright (c) the developers, all rights reserved", L.GetString(StringKey.TITLESCENE_03));
		Assert.Equal("You are on a quest.\nAbandon it to take another.", L.GetString(StringKey.QST_ABANDON_QUEST_NOTICE));
		Assert.Equal("The board says \"no work\" for now, come back later.", L.GetString(StringKey.QST_QUESTS_COMPLETED_NOTICE));
		// An unknown key gives null rather than the key itself.
		Assert.Null(L.GetString("NO_SUCH_ID"));
	}

	[Fact]
	public void ChoosingFrenchInThePanelSwitchesBoundTextsFontsAndTheNextStart()
	{
		TestGame.Boot();
		var panel = Ui.New<LanguageSelectPanel>();
		// Wires the panel's selection event straight to SetLanguage, so clicking a flag button
		// switches the language.
		panel.OnLanguageSelected += L.SetLanguage;
		var buttons = Ui.Get<Transform>(panel, "m_ButtonContainer").GetComponentsInChildren<LanguageSelectButton>();
		// Buttons appear in the order English, French, judged by their flag sprites.
		Assert.Equal(new[] { "flag_en", "flag_fr" }, buttons.Select(b => Ui.Get<Image>(b, "m_CountryIcon").sprite.name));
		var close = Ui.Get<IconButton>(panel, "m_CloseButton");
		panel.ShowCloseButton(false);
		Assert.False(close.gameObject.activeSelf);

		var ui = Text<TextMeshProUGUI>(StringKey.TITLESCENE_01, FontType.Primary);
		var world = Text<TextMeshPro>(StringKey.SYS_QUIT_GAME, FontType.Secondary);
		var copyright = new GameObject("copyright").AddComponent<TextMeshProUGUI>();
		// Binds through a LocalizedTextMeshProUGUI component instead of Bind; the frame below lets
		// it fill its text.
		copyright.gameObject.AddComponent<LocalizedTextMeshProUGUI>().id = StringKey.TITLESCENE_03;
		var unbound = Text<TextMeshProUGUI>(StringKey.GNR_MAX, FontType.Primary);
		unbound.UnbindText();
		// A bound text whose object is destroyed before the switch must not break the switch.
		UnityEngine.Object.Destroy(Text<TextMeshProUGUI>(StringKey.GNR_COMPLETE, FontType.Primary).gameObject);
		Host.Frame();
		var bindings = Ui.Get<IList>(L, "bindings");
		int bound = bindings.Count;
		Assert.StartsWith("Copyright (c) the", copyright.text);

		Ui.Click(buttons[1].GetComponent<Button>());
		Assert.Equal(("Nouvelle partie", "Primary_fr"), (ui.text, ui.font.name));
		Assert.Equal(("Quitter le jeu", "Secondary_fr"), (world.text, world.font.name));
		Assert.Contains("développeurs", copyright.text);
		Assert.Equal("Max", unbound.text);
		// The unbound text had already left the list before bound was counted, so the single entry
		// lost here is the destroyed text's.
		Assert.Equal(bound - 1, bindings.Count);
		// Each shared font asset ends up with exactly one fallback, the French font of its kind.
		Assert.Equal("Primary_fr", Ui.Get<TMP_FontAsset>(L, "primaryFontAsset").fallbackFontAssets.Single().name);
		Assert.Equal("Secondary_fr", Ui.Get<TMP_FontAsset>(L, "secondaryFontAsset").fallbackFontAssets.Single().name);

		panel.ShowCloseButton(true);
		Ui.Click(close);
		Assert.False(panel.gameObject.activeSelf);

		// Booting again after a reset must restore French from the saved preference.
		Host.Reset();
		BootScene.Load();
		Assert.Equal(("fr", "Continuer"), (L.currentLanguage, L.GetString("TITLESCENE_02")));
	}

	[Fact]
	public void UnsupportedLanguageOnlyWarnsAndNewGameGetsPlusOnceMewIsUnlocked()
	{
		Game game = TestGame.Boot();
		var warnings = new List<string>();
		// Collects warning-level log messages so the rejected code can be found in them.
		Application.logMessageReceived += (m, s, type) => { if (type == LogType.Warning) warnings.Add(m); };
		var text = Text<TextMeshProUGUI>(StringKey.TITLESCENE_01, FontType.Primary);
		L.SetLanguage("xx");
		Assert.Contains(warnings, w => w.Contains("xx"));
		// An unsupported code keeps English text and font in place and writes no preference.
		Assert.Equal(("en", "New Game", "Primary_en", false), (L.currentLanguage, text.text, text.font.name, PlayerPrefs.HasKey("Language")));

		game.UnlockMewGame();
		L.UpdateStrings();
		// Calling UpdateStrings twice must still give a single " +" suffix, not two.
		L.UpdateStrings();
		Assert.Equal("New Game +", text.text);
		L.SetLanguage("fr");
		Assert.Equal("Nouvelle partie +", text.text);
	}

	[Theory]
	[InlineData(null, "LanguageSelect", "en")]
	[InlineData("fr", "Cutscene_Prologue", "fr")]
	public void GardaroCutsceneAsksForALanguageUntilOneIsSaved(string saved, string next, string language)
	{
		TestGame.Boot();
		var cutscene = Ui.New<Cutscene_Gardaro>();
		if (saved != null) PlayerPrefs.SetString("Language", saved);
		cutscene.OnCutsceneEnd();
		// Ten frames let the scene change finish before the scene and language are read.
		Host.Frames(10);
		Assert.Equal((next, language), (Ui.Scene, L.currentLanguage));
	}
}
