/*
 * Covers the world grid's activation window, enemy activation as the player moves, stat and reward
 * formulas, the game stream's type filtering, several test scenes, and small world and UI widgets.
 * NewEnemy and Make build a component on an inactive GameObject, set private fields through
 * BootScene.Set and only then activate it, so activation code finds the fields wired. Element
 * counts each grid callback so tests check how often each fired, not just the final state; At
 * places elements by row and column and Near models which cells should be active. Host steps
 * frames, time and pointer events for the scene tests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CatQuest.UI;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using static BootTests;
using static PlayerAction.ActionType;

public class WorldTests
{
	/// <summary>
	/// The hitbox sits on the EnemyHitBox layer and base hp is 10, the value that
	/// enemyManager.Reset later restores as current health.
	/// </summary>
	internal static Enemy NewEnemy(Vector3 pos)
	{
		var go = new GameObject("Enemy");
		go.SetActive(false);
		go.transform.position = pos;
		var enemy = go.AddComponent<Enemy>();
		var hit = BootScene.Child<CircleCollider2D>(go, "HitBox");
		hit.gameObject.layer = LayerMask.NameToLayer("EnemyHitBox");
		BootScene.Set(enemy, "m_HitBox", hit);
		enemy.data.combat.hp.baseValue = 10;
		go.SetActive(true);
		return enemy;
	}

	class Element : IWorldGridCellElement
	{
		public Vector3 pos;
		public int on, off, reset;
		public bool active;
		public WorldGridCell cell { get; set; }
		public Vector3 GetPosition() { return pos; }
		public void OnGridCellBecameActive() { on++; active = true; }
		public void OnGridCellBecameInactive() { off++; active = false; }
		public void OnGridCellReset() { reset++; }
	}

	// 10 rows x 8 columns of 10x10 cells; rows go down (negative y).
	static Vector3 At(int r, int c) { return new Vector3(c * 10 + 5, -r * 10 - 5); }

	// Two rows above the player's cell, one below, one column each side.
	static bool Near(Element e, int r, int c)
	{
		// Inverts At: At(5,4) is (45,-55), giving row 5 and column 4.
		int er = (int)(-e.pos.y / 10), ec = (int)(e.pos.x / 10);
		return er >= r - 2 && er <= r + 1 && ec >= c - 1 && ec <= c + 1;
	}

	[Fact]
	public void GridKeepsCellsAroundPlayerActive()
	{
		// Width 80 and height 100 match 8 columns and 10 rows of the 10-unit cells At assumes.
		var grid = new WorldGrid(10, 8, 80f, 100f);
		var all = Enumerable.Range(0, 80).Select(i => new Element { pos = At(i / 8, i % 8) }).ToList();
		all.ForEach(grid.AddElement);
		// Adding an element fires one inactive callback and no active one.
		Assert.All(all, e => Assert.Equal((0, 1), (e.on, e.off)));
		grid.Init(At(5, 4));
		Assert.All(all, e => Assert.Equal(Near(e, 5, 4), e.active));

		foreach (var e in all) e.on = e.off = 0;
		// (49,-59) is still row 5 column 4, so this move changes nothing; only the move to column
		// 5 fires on for cells entering the window and off for cells leaving it.
		grid.UpdatePlayerPosition(At(5, 4) + new Vector3(4f, -4f));
		grid.UpdatePlayerPosition(At(5, 5));
		Assert.All(all, e => Assert.Equal((Near(e, 5, 5), Near(e, 5, 5) && !Near(e, 5, 4) ? 1 : 0, Near(e, 5, 4) && !Near(e, 5, 5) ? 1 : 0), (e.active, e.on, e.off)));
		// Positions off the grid are treated as the nearest corner cell, (0,0) here and (9,7)
		// below.
		grid.UpdatePlayerPosition(new Vector3(-50f, 50f));
		Assert.All(all, e => Assert.Equal(Near(e, 0, 0), e.active));
		grid.UpdatePlayerPosition(new Vector3(500f, -500f));
		Assert.All(all, e => Assert.Equal(Near(e, 9, 7), e.active));

		// Far outside the grid, the stray lands in corner cell (9,7), which is active because the
		// player was last put there.
		var stray = new Element { pos = new Vector3(900f, -900f) };
		grid.AddElement(stray);
		Assert.True(stray.active && stray.cell == grid.GetCellAt(9, 7));
		stray.pos = At(0, 0);
		grid.UpdateElementPosition(stray);
		Assert.True(!stray.active && stray.cell == grid.GetCellAt(0, 0));
		// Reset gives every element one reset callback, clears its cell and leaves cells inactive.
		grid.Reset();
		Assert.All(all, e => Assert.True(e.reset == 1 && e.cell == null));
		Assert.False(grid.GetCellAt(9, 7).isActive);
	}

	[Fact]
	public void WalkingPlayerActivatesNearbyEnemies()
	{
		Game game = TestGame.Boot();
		// The player is at (50,-60): here shares the cell, below is 20 units down, right is 14
		// units across, and outside is far away, so after two frames only here is active.
		game.player.TeleportTo(new Vector3(50f, -60f));
		Enemy here = NewEnemy(new Vector3(51f, -61f));
		Enemy below = NewEnemy(new Vector3(50f, -80f));
		Enemy right = NewEnemy(new Vector3(64f, -60f));
		Enemy outside = NewEnemy(new Vector3(500f, -60f));
		Host.Frames(2);
		var events = TestGame.Record<EnemyEvent>();
		Assert.True(here.gameObject.activeSelf);
		Assert.False(below.gameObject.activeSelf || right.gameObject.activeSelf || outside.gameObject.activeSelf);

		// Walking to x 64 for six seconds activates right and deactivates here, which publishes
		// one DEACTIVATED event.
		game.player.MoveTowards(new Vector3(64f, -60f));
		Host.Seconds(6f);
		Assert.True(right.gameObject.activeSelf && !here.gameObject.activeSelf);
		Assert.Same(here, events.Single(e => e.type == EnemyEvent.EventType.DEACTIVATED).enemy);

		right.transform.position = new Vector3(64f, -100f);
		right.data.combat.currentHealth.Value = 1;
		Host.Frame();
		Assert.False(right.gameObject.activeSelf);

		// Reset restores the spawn position and full health at once, and reactivation follows on
		// the next frame.
		game.enemyManager.Reset();
		Assert.Equal((new Vector3(64f, -60f), 10), (right.transform.position, right.data.combat.currentHealth.Value));
		Host.Frame();
		Assert.True(right.gameObject.activeSelf);
		game.player.TeleportTo(new Vector3(200f, -60f));
		Host.Frame();
		Assert.True(outside.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(40, 0.1f, 1, 40)]
	[InlineData(100, 0.05f, 11, 167)]
	[InlineData(-10, 0.1f, 2, -11)]
	[InlineData(10, 0.02f, 52, 61)]
	public void StatGrowth(int baseValue, float multiplier, int level, int expected)
	{
		Assert.Equal(expected, Formula.GetStatValue(baseValue, multiplier, level));
	}

	[Fact]
	public void ExpDropsRegenResistAndDecibels()
	{
		Assert.Equal((400, 200, 80), (Formula.ExpToNextLevel(4), Formula.MewExpToNextLevel(4), Formula.GetEquipmentExpToNextLevel(4)));
		Assert.Equal(80, Formula.GetExpDropAmount(4, 10, 1.5f));
		Assert.Equal(new[] { 5, 10 }, new[] { 10, 11 }.Select(l => Formula.GetGoldDropAmount(l, 5)));
		Assert.Equal(new[] { 1, 10, 9 }, new[] { 5, 99, 100 }.Select(Formula.GetDefenceRegenRate));
		Assert.Equal((0.75f, 1.5f), (Formula.GetDamageResist(25), Formula.GetDamageBuff(50)));
		// Zero maps to -144 instead of negative infinity, and 0.1 gives 20·log10(0.1) = -20.
		Assert.Equal((-144f, -20f), (Formula.LinearToDecibel(0f), Formula.LinearToDecibel(0.1f)));
		// With 10 as the factor, 10·log10(0.5) ≈ -3.0103.
		Assert.Equal(-3.0103f, Formula.LinearToDecibel(0.5f, 10f), 3);
	}

	[Fact]
	public void StreamDeliversExactTypeToEarlySubscribers()
	{
		var stream = new GameStream();
		var players = new List<PlayerEvent>();
		var any = new List<IGameStreamEvent>();
		// Delivery matches the exact event type: the interface subscriber gets nothing, and the
		// EnemyEvent does not reach the PlayerEvent list.
		stream.EventsOfType<PlayerEvent>().Subscribe(players.Add);
		stream.EventsOfType<IGameStreamEvent>().Subscribe(any.Add);
		stream.Publish(new PlayerEvent { type = PlayerEvent.EventType.DIED });
		stream.Publish(new EnemyEvent { type = EnemyEvent.EventType.DIED });
		stream.Publish(new PlayerEvent { type = PlayerEvent.EventType.WOKE });
		Assert.Equal(new[] { PlayerEvent.EventType.DIED, PlayerEvent.EventType.WOKE }, players.Select(e => e.type));
		Assert.Empty(any);
	}

	[Fact]
	public void CombatTextTestSceneShowsAndResetClears()
	{
		Game game = TestGame.Boot();
		var system = new GameObject("CombatTextSystem").AddComponent<CombatTextSystem>();
		var scene = new GameObject("Test");
		// The scene stays inactive until the button field is set, so CombatTextTest finds it when
		// it starts.
		scene.SetActive(false);
		var button = BootScene.Child<Button>(scene, "Button");
		BootScene.Set(scene.AddComponent<CombatTextTest>(), "button", button);
		scene.SetActive(true);
		var combat = TestGame.Record<CombatEvent>();
		Host.Frame();
		Host.Pointer(button.gameObject, PointerKind.Click);
		Assert.Equal(CombatEvent.EventType.ATTACK_RESOLVED, combat.Single().type);
		Assert.Equal("0", system.GetComponentInChildren<TextMeshPro>().text);
		// LateReset plus one frame removes every combat text the system created.
		game.LateReset();
		Host.Frame();
		Assert.Equal(0, system.transform.childCount);
	}

	[Fact]
	public void VFXTestSceneButtonPlaysFiveEffectsNearHero()
	{
		Game game = TestGame.Boot();
		Vector3 hero = game.gameData.player.worldmap.position.Value;
		var canvas = new GameObject("Canvas").AddComponent<Canvas>();
		var button = BootScene.Child<Button>(canvas.gameObject, "Button");
		// The label text names the effect; all five clones carry the name 3 and lie within 0.5 of
		// the hero.
		BootScene.Child<Text>(button.gameObject, "Label").text = "3";
		new GameObject("Test").AddComponent<VFXSystemTest>().canvas = canvas;
		Host.Frame();
		Host.Pointer(button.gameObject, PointerKind.Click);
		var effects = VFXSystem.current.transform.Cast<Transform>().ToList();
		Assert.Equal(5, effects.Count);
		Assert.All(effects, t => Assert.True(t.name == "3" && (t.position - hero).magnitude <= 0.5f));
	}

	[Fact]
	public void PanelTestSceneShowsMessageAndInspects()
	{
		Game game = TestGame.Boot();
		new GameObject("Test").AddComponent<PanelSystemTest>();
		var chests = TestGame.Record<ChestAction>();
		Host.Frame();
		// Space opens a message panel showing "a" after a second, and Alpha1 sends one INSPECT
		// chest action.
		Press(KeyCode.Space);
		Host.Seconds(1f);
		var panel = game.guiSystem.panelSystem.GetComponentInChildren<MessagePanel>();
		Assert.Equal("a", panel.message.text);
		Assert.Equal(1, game.guiSystem.panelSystem.StackCount);
		Press(KeyCode.Alpha1);
		Assert.Equal(ChestAction.ActionType.INSPECT, chests.Single().type);
	}

	static T Make<T>(string name, params (string, object)[] fields) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		var c = go.AddComponent<T>();
		// A string value names a new child SpriteRenderer whose GameObject is assigned; any other
		// value is assigned as given.
		foreach (var (f, v) in fields) BootScene.Set(c, f, v is string n ? BootScene.Child<SpriteRenderer>(go, n).gameObject : v);
		go.SetActive(true);
		return c;
	}

	[Fact]
	public void SmallWidgetsDoWhatTheySay()
	{
		Game game = TestGame.Boot();
		var tell = Make<EnemyTell>("Tell", ("rangeCircle", "R"), ("durationCircle", "D"));
		var (range, dur) = (tell.transform.GetChild(0), tell.transform.GetChild(1));
		range.localScale = Vector3.one * 2f;
		Host.Frame();
		// With range scaled by 2, progress 0.5 gives a duration scale of 1, and progress 3 caps at
		// the full range scale.
		tell.progress.Value = 0.5f;
		Assert.Equal(Vector3.one, dur.localScale);
		tell.progress.Value = 3f;
		Assert.Equal(range.localScale, dur.localScale);
		Send(new PlayerAction { type = OPEN_MINIMAP });
		Assert.DoesNotContain(tell.GetComponentsInChildren<SpriteRenderer>(), r => r.enabled);
		Send(new PlayerAction { type = CLOSE_MINIMAP });
		var renderers = tell.GetComponentsInChildren<SpriteRenderer>();
		Assert.All(renderers, r => Assert.True(r.enabled));
		Object.Destroy(tell.gameObject);
		Host.Frame();
		// After the tell is destroyed, opening the minimap leaves its cached renderers enabled, so
		// it no longer listens.
		Send(new PlayerAction { type = OPEN_MINIMAP });
		Assert.All(renderers, r => Assert.True(r.enabled));

		Sprite q = Resources.Load<Sprite>("Sprites/q"), chest = Resources.Load<Sprite>("Sprites/c");
		var mark = new GameObject("S").AddComponent<SpriteRenderer>();
		var marker = Make<CaveMetaMarker>("Marker", ("sprite", mark), ("questionMark", q), ("chestMark", chest));
		// Chests alone show the question mark, a cleared cave with chests left shows the chest
		// mark, and both hide the marker.
		marker.SetChestsCollected(true);
		Assert.Same(q, mark.sprite);
		marker.SetChestsCollected(false);
		marker.SetCaveCleared(true);
		Assert.Same(chest, mark.sprite);
		marker.SetChestsCollected(true);
		Assert.False(marker.gameObject.activeSelf);

		var btn = new GameObject("IconButton");
		btn.AddComponent<Button>();
		var icon = btn.AddComponent<IconButton>();
		icon.icon = BootScene.Child<Image>(btn, "Icon");
		int presses = 0;
		icon.OnButtonPress += () => presses++;
		// A down and two ups count as one press; disabling the button dims the icon to alpha 0.32.
		foreach (var kind in new[] { PointerKind.Down, PointerKind.Up, PointerKind.Up }) Host.Pointer(btn, kind);
		Assert.Equal(1, presses);
		btn.SetActive(false);
		Assert.Equal(0.32f, icon.icon.color.a, 3);

		var anim = new GameObject("Once").AddComponent<Animator>();
		var once = anim.gameObject.AddComponent<PlayOnceAnimation>();
		bool ended = false;
		// The callback stores anim.enabled, so ended being true shows the callback runs before the
		// animator is switched off.
		once.PlayAnimation(() => ended = anim.enabled);
		Assert.True(anim.enabled && anim.IsTriggerSet("Play"));
		// OnAnimationEnd is non-public, so it is invoked through reflection.
		typeof(PlayOnceAnimation).GetMethod("OnAnimationEnd", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(once, null);
		Assert.True(ended && !anim.enabled && !anim.IsTriggerSet("Play"));
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Empty"));

		var bounds = new GameObject("Bounds").AddComponent<SetCanvasBounds>();
		bounds.panel = BootScene.Child<RectTransform>(bounds.gameObject, "Panel");
		bounds.panel.anchorMin = new Vector2(0.2f, 0.2f);
		var cam = new GameObject("RT").AddComponent<Camera>();
		cam.targetTexture = new RenderTexture(200, 100, 0, RenderTextureFormat.Default);
		cam.gameObject.AddComponent<RTCameraFix>();
		var fx = cam.gameObject.AddComponent<ImageEffectBase>();
		Host.Frame();
		Assert.Equal((Vector2.zero, Vector2.one), (bounds.panel.anchorMin, bounds.panel.anchorMax));
		// The aspect comes from the 200x100 render texture: 200/100 = 2.
		Assert.Equal(2f, cam.aspect, 3);
		Assert.False(fx.enabled);

		var exp = Make<ExpText>("Exp");
		TextMeshPro main = BootScene.Child<TextMeshPro>(exp.gameObject, "T"), xp = BootScene.Child<TextMeshPro>(exp.gameObject, "X");
		BootScene.Set(BootScene.Set(exp, "text", main), "xp", xp);
		exp.SetText("+120");
		xp.text = "xp";
		// The xp suffix scales to 0.65 of the main size: 10 gives 6.5.
		exp.SetFontSize(10f);
		Assert.Equal(6.5f, xp.fontSize, 3);
		exp.Center();
		float w1 = main.GetPreferredValues().x, w2 = xp.GetPreferredValues().x;
		// Centring moves the main text left by half the suffix width plus a 0.06 gap, and the
		// suffix right by half the main width plus the same gap.
		Assert.Equal(-(w2 + 0.06f) / 2, main.rectTransform.anchoredPosition.x, 3);
		Assert.Equal((w1 + 0.06f) / 2, xp.rectTransform.anchoredPosition.x, 3);

		var npcs = Make<NPCManager>("NPCs", ("ids", new[] { "cat" }), ("prefabs", new[] { Host.NewPrefab("Cat") }));
		// The first request creates an active NPC parented under the panel system; later requests
		// return the same object, and unknown ids return null.
		GameObject npc = npcs.GetNPC("cat");
		Assert.True(npc.activeSelf);
		Assert.Same(game.guiSystem.panelSystem.transform, npc.transform.parent);
		Assert.Same(npc, npcs.GetNPC("cat"));
		Assert.Null(npcs.GetNPC("dog"));
	}
}
