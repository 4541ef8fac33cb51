/*
 * Tests CoreLoopDemoWindow, a dungeon loop where a cat fights waves of enemies, and the xp
 * arithmetic of CatEntity. Window builds the screen from named children, fills its private fields
 * through BootScene.Set and then calls Initialize with the booted game. The tests advance time
 * with Host, click through Host.Pointer and read the Text children. State joins five texts with
 * "|", so its fields are: 0 status, 1 wave, 2 cat hp, 3 enemy hp, 4 max wave.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CoreLoopTests
{
	// The window as its screen would hold it, on a booted game whose Game object has the "Cat" child.
	static GameObject Window(Game game)
	{
		var go = new GameObject("CoreLoop");
		// Kept inactive while every field is filled, and activated only once the wiring is
		// complete.
		go.SetActive(false);
		var w = go.AddComponent<CoreLoopDemoWindow>();
		// Each name is both a child's name and, with "m_" in front, the field it fills.
		foreach (var f in new[] { "DungeonButtonText", "StatusText", "PointsText", "LevelText", "HpText", "DmgText", "WaveText", "XpProgressText", "MaxWaveText" })
			BootScene.Set(w, "m_" + f, BootScene.Child<Text>(go, f));
		foreach (var f in new[] { "DungeonButton", "AddHpButton", "AddDmgButton" })
			BootScene.Set(w, "m_" + f, BootScene.Child<Button>(go, f));
		BootScene.Set(w, "m_CharHpTexts", new[] { BootScene.Child<Text>(go, "CatHp"), BootScene.Child<Text>(go, "EnemyHp") });
		BootScene.Set(w, "m_XpProgressBar", BootScene.Child<Image>(go, "Xp"));
		go.SetActive(true);
		w.Initialize(game);
		return go;
	}

	static Text T(GameObject go, string n) { return go.transform.Find(n).GetComponent<Text>(); }
	static void Click(GameObject go, string n) { Host.Pointer(go.transform.Find(n).gameObject, PointerKind.Click); }
	static string State(GameObject go) { return string.Join("|", new[] { "StatusText", "WaveText", "CatHp", "EnemyHp", "MaxWaveText" }.Select(n => T(go, n).text)); }

	[Fact]
	public void DungeonRunsStrongerWavesWithLevelUpsUntilTheCatDies()
	{
		Game game = TestGame.Boot();
		GameObject w = Window(game);
		Assert.Equal("Start\nDungeon", T(w, "DungeonButtonText").text);
		Assert.Equal("Hp: 10/10", T(w, "CatHp").text);
		Assert.False(T(w, "EnemyHp").gameObject.activeSelf);
		Click(w, "DungeonButton");
		Assert.Equal("Exit\nDungeon", T(w, "DungeonButtonText").text);
		var seen = new List<string>();
		bool leveled = false;
		// 120 half-seconds is one simulated minute. seen records each state that differs from the
		// one before.
		for (int i = 0; i < 120; i++) {
			Host.Seconds(0.5f);
			if (seen.Count == 0 || seen[^1] != State(w))
				seen.Add(State(w));
			// On the first level-up, one point is spent on hp and one on damage.
			if (!leveled && w.transform.Find("AddHpButton").gameObject.activeSelf) {
				leveled = true;
				Assert.Equal("Level Up!!!", T(w, "StatusText").text);
				string catHp = T(w, "CatHp").text;
				Click(w, "AddHpButton");
				Click(w, "AddDmgButton");
				// Expected after spending: hp 11, damage 3, no points left, level 2 and xp 1 of 4.
				Assert.Equal("Hp: 11|Dmg: 3|Points: 0|Lv: 2|1/4", string.Join("|", new[] { "HpText", "DmgText", "PointsText", "LevelText", "XpProgressText" }.Select(n => T(w, n).text)));
				// Max hp rises from 10 to 11 while current hp stays the same.
				Assert.Equal(catHp.Replace("/10", "/11"), T(w, "CatHp").text);
				Assert.False(w.transform.Find("AddHpButton").gameObject.activeSelf);
			}
		}
		Assert.True(leveled);
		Assert.StartsWith("Entering Dungeon..|Wave: 1|Hp: 10/10|Hp: 1/1", seen[0]);
		// The enemy strikes first; each wave's enemy is one step stronger.
		Assert.Equal("Hp: 9/10|Hp: 1/1", seen.Select(s => string.Join("|", s.Split('|')[2..4])).Distinct().ElementAt(1));
		// Enemy max hp is expected to be 1, 2 and 3 for the first three waves.
		Assert.Equal(new[] { "1", "2", "3" }, seen.Select(s => s.Split('|')[3].Split('/')[1]).Distinct().Take(3));
		Assert.Contains(seen, s => s.StartsWith("Exiting Dungeon..") && s.Contains("|Hp: 0/"));
		// Substring(6) drops "Wave: ", and the highest wave reached must be what MaxWaveText
		// shows.
		string maxWave = seen.Select(s => s.Split('|')[1]).Max(s => int.Parse(s.Substring(6))).ToString();
		Assert.Equal("Max Wave: " + maxWave, T(w, "MaxWaveText").text);
		Assert.Equal("Wave: 1", T(w, "WaveText").text);
		// The backreference requires current hp to equal max hp, so the cat is healed on exit.
		Assert.Matches(@"^Hp: (\d+)/\1$", T(w, "CatHp").text);
		Assert.Equal("Start\nDungeon", T(w, "DungeonButtonText").text);
		Assert.False(T(w, "EnemyHp").gameObject.activeSelf);
	}

	[Fact]
	public void ExitEndsAfterTheRoundHealsResetsWaveAndKeepsBest()
	{
		Game game = TestGame.Boot();
		GameObject w = Window(game);
		var monster = Host.NewPrefab("Monster");
		BootScene.Child<SpriteRenderer>(monster, "Body");
		// Gives enemies a Body sprite so their fade-in can be checked.
		Host.RegisterPrefab("Prefabs/Entity/Monster", monster.AddComponent<CharController>());
		Click(w, "DungeonButton");
		Host.Frames(10);
		var body = game.GetComponentInChildren<SpriteRenderer>();
		// Ten frames in, the body is partly transparent, and 0.5 s later it is fully opaque.
		Assert.InRange(body.color.a, 0.1f, 0.9f);
		Host.Seconds(0.5f);
		Assert.Equal(1f, body.color.a);
		Transform cat = game.transform.Find("Cat");
		float lunge = 0f;
		// Exit clicked once the wave-2 enemy has struck: the cat still strikes back and the round ends.
		while (T(w, "CatHp").text != "Hp: 7/10") {
			Host.Frame();
			// Records how far the cat moves forward during its strike. The lunge must reach 0.15
			// to 0.2 and end back at zero.
			lunge = Mathf.Max(lunge, cat.localPosition.x);
		}
		Assert.InRange(lunge, 0.15f, 0.2f);
		Assert.Equal(Vector3.zero, cat.localPosition);
		Click(w, "DungeonButton");
		Host.Seconds(2f);
		// Clicking exit mid-round still lets the round finish: the wave-2 enemy drops to 0 of 2,
		// and a "-2" damage text appears.
		Assert.Equal("Hp: 0/2", T(w, "EnemyHp").text);
		Assert.Contains(game.guiSystem.GetComponentsInChildren<Text>(), t => t.text == "-2");
		while (T(w, "StatusText").text != "Exiting Dungeon..")
			Host.Frame();
		// 1.6 s after "Exiting Dungeon..", wave is back to 1 and the best wave of 3 is kept.
		Host.Seconds(1.6f);
		Assert.Equal("Wave: 1|Max Wave: 3", T(w, "WaveText").text + "|" + T(w, "MaxWaveText").text);
		Assert.Matches(@"^Hp: (\d+)/\1$", T(w, "CatHp").text);
		Assert.Equal("Start\nDungeon", T(w, "DungeonButtonText").text);
		Click(w, "DungeonButton");
		Host.Frames(5);
		// A new run starts again at the 1-hp first-wave enemy.
		Assert.Equal("Hp: 1/1", T(w, "EnemyHp").text);
	}

	[Fact]
	public void CatXpCarriesOverLevelsAndStopsAtTheTop()
	{
		TestGame.Fresh();
		var cat = new CatEntity();
		// AddHp does not raise max hp, which stays 10.
		cat.AddHp(5);
		Assert.Equal(10, cat.data.stats.maxhp);
		// 100 xp is expected to give level 8 with 9 xp carried over and 19 stat points.
		cat.AddXp(100);
		Assert.True(cat.wasLeveledUp);
		Assert.Equal((8, 9, 19), (cat.data.stats.level, cat.data.stats.xp, cat.extraStatPoints));
		// A gain that crosses no level clears wasLeveledUp.
		cat.AddXp(1);
		Assert.False(cat.wasLeveledUp);
		// A further 1000 xp stops at level 10, keeping 56 xp and 27 points.
		cat.AddXp(1000);
		Assert.Equal((10, 56, 27), (cat.data.stats.level, cat.data.stats.xp, cat.extraStatPoints));
		// 50 damage leaves hp at 0, not negative.
		cat.TakeDamage(50);
		Assert.False(cat.IsAlive());
		Assert.Equal(0, cat.data.stats.hp);
	}
}
