/*
 * Builds and drives the game's UI panels in a booted test game: the message panel and its queue,
 * two-speaker dialogue, gallery, world interaction button, skill orb, resource bar, reward panels,
 * equipment detail and inventory window. Panels not taken from the boot scene are assembled by
 * hand. Off creates an inactive object, and W and S fill its serialized fields with new children
 * through BootScene; only then is the object activated. Input is simulated as PlayerAction events
 * on gameStream, pointer events and mouse buttons, with Host advancing frames and seconds. Several
 * tests destroy a panel and check that later data changes no longer reach it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CatQuest.Data.Global;
using CatQuest.EventSystem;
using CatQuest.Data.Json;
using CatQuest.UI;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using PS = PanelSystemEvent.EventType;
using SE = SystemEvent.EventType;

public class PanelTests
{
	/// <summary>
	/// Creates a child of p named n that carries a T, through BootScene.Child.
	/// </summary>
	static T C<T>(GameObject p, string n) where T : Component { return BootScene.Child<T>(p, n); }
	static T C<T>(Component p, string n) where T : Component { return C<T>(p.gameObject, n); }
	/// <summary>
	/// Sets field f of t to v and returns t; it is used for private serialized fields and even an
	/// auto-property's backing field.
	/// </summary>
	static T S<T>(T t, string f, object v) { return BootScene.Set(t, f, v); }
	// Serialized fields filled with new child objects of the same name.
	static void W<T>(Component c, params string[] fields) where T : Component { foreach (var f in fields) S(c, f, C<T>(c, f)); }
	static T G<T>(Component c, string n) { return c.transform.Find(n).GetComponent<T>(); }
	/// <summary>
	/// Adding T to an inactive object holds back its Awake and OnEnable until the caller activates
	/// it, after the fields are wired.
	/// </summary>
	static T Off<T>(string n) where T : Component
	{
		var go = new GameObject(n);
		go.AddComponent<RectTransform>();
		go.SetActive(false);
		return go.AddComponent<T>();
	}
	/// <summary>
	/// Builds an IconText child with its icon and text fields filled, the shape the reward panels
	/// and world button use.
	/// </summary>
	static IconText IT(Component p, string n)
	{
		var it = C<IconText>(p, n);
		W<Image>(it, "icon");
		W<TextMeshProUGUI>(it, "text");
		return it;
	}
	static string Txt(IconText it) { return G<TextMeshProUGUI>(it, "text").text; }
	/// <summary>
	/// Publishes UI_NEXT, the action that advances the message and dialogue panels.
	/// </summary>
	static void Next() { Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_NEXT }); }

	[Fact]
	public void MessageLinesTypeAdvanceOnNextThenHideAndQueuedQuestFollows()
	{
		Game game = TestGame.Boot();
		PanelSystem ps = game.guiSystem.panelSystem;
		MessagePanel mp = ps.GetComponentInChildren<MessagePanel>(true);
		var pe = TestGame.Record<PanelSystemEvent>();
		var se = TestGame.Record<SystemEvent>();
		string[] lines = { "Hello there, line one", "Line two", "Line three" };
		// The message and the quest message are published back to back, so the second must wait
		// while the first is on screen.
		Game.gameStream.Publish(new MessageEvent { type = MessageEvent.EventType.SHOW_MESSAGE, block = new MMessageBlock { lines = lines.Select(l => new LocalizedString(l)).ToArray() } });
		Game.gameStream.Publish(new QuestEvent { type = QuestEvent.EventType.SHOW_MESSAGE, messages = new[] { "Quest" } });
		// Two messages still give one panel on the stack and one modal opening.
		Assert.Equal(1, ps.StackCount);
		Assert.Single(se, e => e.type == SE.MODAL_WINDOW_OPENED);

		Host.Seconds(0.3f);
		// After 0.3 s the first line is only partly typed: at least one character but not all, and
		// a prefix of the full line.
		Assert.InRange(mp.message.text.Length, 1, lines[0].Length - 1);
		Assert.StartsWith(mp.message.text, lines[0]);
		// Next during typing completes the line at once instead of moving on.
		Next();
		Assert.Equal(lines[0], mp.message.text);
		for (int i = 1; i < 3; i++) {
			Next();
			Host.Frame();
			// One frame after Next the following line is still being typed, and 0.7 s more
			// finishes it.
			Assert.True(mp.message.text.Length < lines[i].Length);
			Assert.False(mp.HasEnded());
			Host.Seconds(0.7f);
			Assert.Equal(lines[i], mp.message.text);
		}
		Assert.True(mp.HasEnded());
		// Two Next presses after the last line close the panel once. There is no HIDDEN at 0.1 s,
		// exactly one by 0.3 s, and one modal closing.
		Next();
		Next();
		Host.Seconds(0.1f);
		Assert.DoesNotContain(pe, e => e.type == PS.HIDDEN);
		Host.Seconds(0.2f);
		Assert.Single(pe, e => e.type == PS.HIDDEN);
		Assert.Single(se, e => e.type == SE.MODAL_WINDOW_CLOSED);

		Host.Seconds(1f);
		// The queued quest message shows a second later as a new panel on the stack.
		Assert.Equal("Quest", mp.message.text);
		Assert.Equal(1, ps.StackCount);
		// Clicking the panel background also closes it, leaving the stack empty.
		Host.Pointer(mp.transform.Find("Panel").gameObject, PointerKind.Click);
		Host.Seconds(0.5f);
		Assert.Equal(2, pe.Count(e => e.type == PS.HIDDEN));
		Assert.Equal(0, ps.StackCount);
	}

	[Fact]
	public void MessageArrivingWhileTheLastHidesWaitsForTheHide()
	{
		Game game = TestGame.Boot();
		PanelSystem ps = game.guiSystem.panelSystem;
		var pe = TestGame.Record<PanelSystemEvent>();
		var se = TestGame.Record<SystemEvent>();
		var all = new List<IGameStreamEvent>();
		Game.gameStream.AllEvents().Subscribe(all.Add);
		Game.gameStream.Publish(new QuestEvent { type = QuestEvent.EventType.SHOW_MESSAGE, messages = new[] { "One" } });
		Host.Seconds(1f);
		Next();
		Host.Seconds(0.1f);
		// Published 0.1 s after Next, while the first message hides; it shows after that hide
		// instead of cutting it short.
		Game.gameStream.Publish(new QuestEvent { type = QuestEvent.EventType.SHOW_MESSAGE, messages = new[] { "Two" } });
		Host.Seconds(1f);
		Assert.Single(pe, e => e.type == PS.HIDDEN);
		Next();
		Host.Seconds(0.5f);
		Assert.Equal(2, pe.Count(e => e.type == PS.HIDDEN));
		Assert.Equal(2, se.Count(e => e.type == SE.MODAL_WINDOW_CLOSED));
		Assert.Equal(0, ps.StackCount);
		// TestGame.Record sees the same SystemEvents in the same order as a raw subscription to
		// the stream.
		Assert.Equal(se, all.OfType<SystemEvent>());
	}

	[Fact]
	public void TwoSpeakerDialogueTypesWithBeepsSwitchesSidesAndEnds()
	{
		Game game = TestGame.Boot();
		Transform root = game.guiSystem.panelSystem.transform;
		var npc = Off<NPCManager>("NPCs");
		GameObject cat = Host.NewPrefab("Cat"), dog = Host.NewPrefab("Dog");
		S(npc, "ids", new[] { "Cat", "Dog" });
		S(npc, "prefabs", new[] { cat, dog });
		npc.gameObject.SetActive(true);
		// Replaces the game's npcManager auto-property through its backing field so the dialog
		// finds these two NPC prefabs.
		S(game, "<npcManager>k__BackingField", npc);
		var d = Off<DialogPanel2>("Dialog");
		d.transform.SetParent(root, false);
		W<Image>(d, "panel", "arrow");
		W<RectTransform>(d, "dialogBoxTransform", "leftNpcContainer", "rightNpcContainer");
		W<TextMeshProUGUI>(d, "message");
		W<LayoutElement>(d, "bubbleLayoutElement", "layoutElement");
		W<VerticalLayoutGroup>(d, "verticalLayoutGroup");
		d.gameObject.SetActive(true);
		var msg = G<TextMeshProUGUI>(d, "message");
		var box = G<RectTransform>(d, "dialogBoxTransform");
		var effects = game.audioManager.effects;
		var L = DialogBlock.Speaker.Side.Left;
		// The Cat speaks two lines on the left, then the Dog one line on the right.
		d.SetData(new DialogBlock { speakers = new[] {
			new DialogBlock.Speaker { name = "Cat", side = L, lines = new[] { "Hello there my friend", "Again and again" } },
			new DialogBlock.Speaker { name = "Dog", side = DialogBlock.Speaker.Side.Right, lines = new[] { "Woof" } } } });
		Transform catP = G<Transform>(d, "leftNpcContainer").GetChild(0);
		// Nothing is visible before Show.
		Assert.Equal(0, msg.maxVisibleCharacters);

		d.Show();
		Host.Seconds(0.1f);
		d.Next();
		Host.Seconds(0.25f);
		// After Show and one Next, 0.25 s types only part of the 21-character first line.
		Assert.InRange(msg.maxVisibleCharacters, 1, 20);
		d.Next();
		// A Next mid-line reveals all 21 characters of "Hello there my friend".
		Assert.Equal(21, msg.maxVisibleCharacters);
		int beeps = effects.Count;
		d.Next();
		Assert.Equal("Again and again", msg.text);
		// 15 characters at 4 a beep: 4 beeps, typed in 0.32 s.
		Host.Seconds(0.3f);
		Assert.InRange(msg.maxVisibleCharacters, 1, 14);
		Host.Seconds(0.2f);
		Assert.Equal(15, msg.maxVisibleCharacters);
		// Skip(beeps) counts only the Speech effects added while the second line typed.
		Assert.Equal(4, effects.Skip(beeps).Count(e => e == SoundEffect.Speech));
		Assert.False(d.HasEnded());
		d.Next();
		Assert.Equal("Woof", msg.text);
		// On the speaker change the Cat portrait is hidden and moved back under the panel system
		// root. The Dog goes into the right container, and the box gets a bottom-right pivot with
		// scale 0.
		Assert.False(catP.gameObject.activeSelf);
		Assert.Same(root, catP.parent);
		Assert.Equal("Dog", G<Transform>(d, "rightNpcContainer").GetChild(0).name.Substring(0, 3));
		Assert.Equal(new Vector2(1, 0), box.pivot);
		Assert.Equal(Vector3.zero, box.localScale);
		Host.Seconds(0.6f);
		// 0.6 s types all 4 characters of "Woof" and ends the dialogue.
		Assert.Equal(4, msg.maxVisibleCharacters);
		Assert.True(d.HasEnded());
		d.Next();
		// Next after the end keeps the last line.
		Assert.Equal("Woof", msg.text);

		var acts = TestGame.Record<PlayerAction>();
		Host.SetMouseButton(0, true);
		Host.Frame();
		// A mouse press is turned into exactly one UI_NEXT action.
		Assert.Single(acts, a => a.type == PlayerAction.ActionType.UI_NEXT);
	}

	[Fact]
	public void GalleryShowsPictureAndCaptionAndTapsAdvanceOnlyOnceShown()
	{
		TestGame.Boot();
		var g = Off<GalleryPanel>("Gallery");
		W<Image>(g, "panel", "arrow", "image");
		W<TextMeshProUGUI>(g, "caption");
		W<RectTransform>(g, "messageBoxTransform");
		g.gameObject.SetActive(true);
		var acts = TestGame.Record<PlayerAction>();
		// The verbatim string holds a backslash followed by n, which the caption must show as a
		// real line break.
		g.SetData("UI_iconGem", @"A gem\nshines");
		g.Show();
		Host.SetMouseButton(0, true);
		Host.Frame();
		// A press before the panel has finished showing publishes nothing.
		Assert.Empty(acts);
		Host.SetMouseButton(0, false);
		Host.Seconds(0.5f);
		// After 0.5 s the picture is set and the caption is fully opaque.
		Assert.Equal("UI_iconGem", g.image.sprite.name);
		Assert.Equal("A gem\nshines", g.caption.text);
		Assert.Equal(1f, g.caption.alpha);
		Host.SetMouseButton(0, true);
		Host.Frame();
		// Once shown, one press yields one action.
		Assert.Single(acts);
		g.SetData("UI_iconGem", "");
		// An empty caption hides the caption object.
		Assert.False(g.caption.gameObject.activeSelf);
	}

	/// <summary>
	/// Assembles a WorldButton under the GUI root with its button image, gamepad hint, icon text,
	/// layout element and canvas group, and returns the image and icon text for checks.
	/// </summary>
	static WorldButton NewWorldButton(out Image img, out IconText it)
	{
		var wb = Off<WorldButton>("WorldButton");
		wb.transform.SetParent(Game.instance.guiSystem.transform, false);
		wb.button = C<Button>(wb, "Button");
		img = wb.button.image = wb.button.gameObject.AddComponent<Image>();
		wb.hint = C<GamepadButton>(wb, "Hint");
		it = IT(wb, "IconText");
		S(wb, "iconText", it);
		W<LayoutElement>(wb, "layoutElement");
		W<CanvasGroup>(wb, "cg");
		wb.gameObject.SetActive(true);
		return wb;
	}

	[Fact]
	public void WorldButtonPicksSpriteCostAndLevelPerTrigger()
	{
		Game game = TestGame.Boot();
		var wb = NewWorldButton(out Image img, out IconText it);
		var fx = game.audioManager.effects;
		// Creates a trigger of type T, lets set configure it, shows the button and plays its
		// sound. It packs sprite, cost text, icon visibility, interactability and the sounds
		// played into one "|"-separated string.
		string Show<T>(System.Action<T> set, bool can = true) where T : GameTrigger
		{
			var t = new GameObject("T").AddComponent<T>();
			set?.Invoke(t);
			wb.ShowButton(t, can);
			int n = fx.Count;
			wb.PlayButtonSound();
			return img.sprite.name + "|" + Txt(it) + "|" + G<Image>(it, "icon").gameObject.activeSelf + "|" + wb.button.interactable + "|" + string.Concat(fx.Skip(n));
		}
		// A gold chest with no key gives a disabled no-key button and no sound, while a wood chest
		// can be inspected.
		Assert.Equal("UI_no_key_button||False|False|", Show<ChestTrigger>(c => c.type = ChestType.Gold));
		Assert.Equal("UI_inspect_button||False|True|sfx_interact_chest", Show<ChestTrigger>(c => c.type = ChestType.Wood));
		game.skillManager.GetSkill("Skill_02").level = 2;
		// An altar shows the next upgrade's price with an icon: Skill_02 at level 2 costs 225, and
		// at level 10 it shows Max with the button disabled.
		Assert.Equal("UI_buy_button|225|True|True|sfx_interact_general", Show<ArcaneAltarTrigger>(a => a.skillId = "Skill_02"));
		game.skillManager.GetSkill("Skill_02").level = 10;
		Assert.Equal("UI_enter_not_button|Max|False|False|", Show<ArcaneAltarTrigger>(a => a.skillId = "Skill_02"));
		// A cave shows its required level as text.
		Assert.Equal("UI_enter_button|Lv. 8|False|True|", Show<CaveTrigger>(c => c.caveId = "Cave_02"));
		Assert.Equal("UI_inspect_button||False|True|sfx_interact_general", Show<MessageTrigger>(m => m.metaType = MetaType.Monument));
		Assert.Equal("UI_talk_button||False|True|sfx_interact_general", Show<MessageTrigger>(null));
		Assert.Equal("UI_catnap_button||False|True|sfx_interact_general", Show<CatnapTrigger>(null));
		// A town plays no sound, and passing false for can swaps in the disabled enter sprite.
		Assert.Equal("UI_inspect_button||False|True|", Show<TownTrigger>(null));
		Assert.Equal("UI_enter_not_button||False|False|", Show<TownTrigger>(null, false));

		game.sceneManager.ChangeScene("KitCat");
		Host.Seconds(2);
		// In the KitCat scene a gold chest becomes a purchase at 1500 with the gold icon.
		Assert.Equal("UI_buy_button|1500|True|True|sfx_interact_chest", Show<ChestTrigger>(c => c.type = ChestType.Gold));
		Assert.Equal("UI_iconGold", G<Image>(it, "icon").sprite.name);
	}

	[Fact]
	public void WorldButtonPressThenReleaseEntersPauseFadesCombatLocks()
	{
		Game game = TestGame.Boot();
		var wb = NewWorldButton(out Image img, out IconText it);
		wb.HideButton();
		wb.ShowButtonAnimated(new GameObject("Town").AddComponent<TownTrigger>(), true);
		Host.Seconds(0.3f);
		// After the animated show the button has reached at least full scale.
		Assert.True(wb.button.transform.localScale.x >= 1f);
		var acts = TestGame.Record<PlayerAction>();
		GameObject b = wb.button.gameObject;
		// An Up without a preceding Down is ignored, and an extra Up after a press and release
		// adds nothing, leaving exactly one ENTER.
		Host.Pointer(b, PointerKind.Up);
		Assert.Empty(acts);
		Host.Pointer(b, PointerKind.Down);
		Host.Pointer(b, PointerKind.Up);
		Host.Pointer(b, PointerKind.Up);
		Assert.Single(acts, a => a.type == PlayerAction.ActionType.ENTER);

		game.gameData.system.IsPaused.Value = true;
		var cg = G<CanvasGroup>(wb, "cg");
		// Pausing makes the canvas group non-interactive at once and fades it to 0 within 0.4 s;
		// unpausing fades it back to 1.
		Assert.False(cg.interactable);
		Host.Seconds(0.4f);
		Assert.Equal(0f, cg.alpha);
		game.gameData.system.IsPaused.Value = false;
		Host.Seconds(0.4f);
		Assert.Equal(1f, cg.alpha);

		game.gameData.player.combat.isInCombat.Value = true;
		// Entering combat swaps in the disabled enter sprite, and leaving combat restores the
		// trigger's own.
		Assert.Equal("UI_enter_not_button", img.sprite.name);
		game.gameData.player.combat.isInCombat.Value = false;
		Assert.Equal("UI_inspect_button", img.sprite.name);

		var altar = new GameObject("Altar").AddComponent<ArcaneAltarTrigger>();
		altar.skillId = "Skill_01";
		wb.ShowButton(altar, true);
		Assert.Equal("100", Txt(it));
		game.skillManager.GetSkill("Skill_01").level = 2;
		Game.gameStream.Publish(new SkillEvent { type = SkillEvent.EventType.UPGRADED });
		// The UPGRADED event refreshes the shown altar price: 100 at the start, 150 at level 2.
		Assert.Equal("150", Txt(it));

		var cost = G<TextMeshProUGUI>(it, "text");
		Object.Destroy(wb.gameObject);
		Host.Frame();
		game.skillManager.GetSkill("Skill_01").level = 3;
		Game.gameStream.Publish(new SkillEvent { type = SkillEvent.EventType.UPGRADED });
		game.gameData.player.combat.isInCombat.Value = true;
		game.gameData.system.IsPaused.Value = true;
		// After the button is destroyed and a frame passes, skill upgrades, combat and pause no
		// longer reach its old text, sprite or canvas group.
		Assert.Equal(("150", "UI_buy_button", true), (cost.text, img.sprite.name, cg.interactable));
	}

	[Fact]
	public void SkillOrbTintsByManaAgainstCost()
	{
		Game game = TestGame.Boot();
		var orb = Off<SkillOrb3>("Orb");
		W<SpriteRenderer>(orb, "skillSprite", "ringSprite");
		W<TextMeshPro>(orb, "costText");
		orb.gameObject.SetActive(true);
		Host.Frame();
		var mana = game.gameData.player.combat.currentMana;
		mana.Value = 2;
		orb.SetSkill(game.skillManager.GetSkill("Skill_02"));
		var sprite = G<SpriteRenderer>(orb, "skillSprite");
		// With 2 mana against a cost of 3 the sprite is greyed to 0.4. Raising mana to 3 turns it
		// white without another SetSkill.
		Assert.Equal(new Color(0.4f, 0.4f, 0.4f, 1f), sprite.color);
		Assert.Equal("3", G<TextMeshPro>(orb, "costText").text);
		Assert.Equal("UI_skill_02", sprite.sprite.name);
		mana.Value = 3;
		Assert.Equal(Color.white, sprite.color);
		orb.SetSkill(null);
		// A null skill hides the orb.
		Assert.False(orb.gameObject.activeSelf);
		orb.SetSkill(game.skillManager.GetSkill("Skill_02"));
		Object.Destroy(orb.gameObject);
		Host.Frame();
		mana.Value = 2;
		// Once the orb is destroyed, a mana drop no longer tints its sprite.
		Assert.Equal(Color.white, sprite.color);
	}

	[Fact]
	public void ResourceBarWidthIsClampedShareOfBackground()
	{
		TestGame.Boot();
		var q = Off<QuestNotification>("Toast");
		var bar = C<ResourceBar>(q, "Bar");
		W<Image>(bar, "backgroundBar", "foregroundBar");
		W<TextMeshProUGUI>(bar, "foregroundText");
		W<TextMeshProUGUI>(q, "titleText", "descriptionText", "progressText");
		S(q, "progressBar", bar);
		q.gameObject.SetActive(true);
		G<RectTransform>(bar, "backgroundBar").sizeDelta = new Vector2(200, 20);
		var fg = G<RectTransform>(bar, "foregroundBar");
		// Progress 7 of 5 is written unclamped, while after 0.3 s the bar fills only the full 200
		// width.
		q.UpdateToast("T", "D", 7, 5);
		Assert.Equal("7/5", G<TextMeshProUGUI>(q, "progressText").text);
		Host.Seconds(0.3f);
		Assert.Equal(new Vector2(200, 20), fg.sizeDelta);
		bar.UpdateBar(30, 120, false);
		// 30 of 120 gives 200 * 30 / 120 = 50 wide, with the height kept at 20.
		Assert.Equal(new Vector2(50, 20), fg.sizeDelta);
		Assert.Equal("30", G<TextMeshProUGUI>(bar, "foregroundText").text);
		bar.UpdateBar(-3, 120, false);
		// A negative value clamps to 0 width.
		Assert.Equal(0f, fg.sizeDelta.x);
	}

	[Fact]
	public void ItemRewardBadgesShowStatsAndCountUpWhenLevelRose()
	{
		Game game = TestGame.Boot();
		var p = Off<ItemRewardPanel>("ItemReward");
		W<TextMeshProUGUI>(p, "itemName", "itemLevel", "hint");
		W<Image>(p, "itemImage", "panel", "arrow");
		var badges = new List<IconText> { IT(p, "Def"), IT(p, "Hp"), IT(p, "Atk"), IT(p, "Mag") };
		S(p, "iconTexts", badges);
		p.gameObject.SetActive(true);
		var vest = new Equipment(4, 1);
		p.SetData(vest);
		Assert.Equal("Cloth Vest", G<TextMeshProUGUI>(p, "itemName").text);
		Assert.Equal("equip_04_body", G<Image>(p, "itemImage").sprite.name);
		Assert.Equal(new[] { "3", "5" }, new[] { Txt(badges[0]), Txt(badges[1]) });
		// Cloth Vest at level 1 has 3 defense and 5 health, and the attack and magic badges are
		// hidden.
		Assert.Equal(new[] { true, true, false, false }, badges.Select(b => b.gameObject.activeSelf));
		Assert.Equal("UI_statDef", G<Image>(badges[0], "icon").sprite.name);

		vest.level.Value = 5;
		p.SetData(vest);
		Host.Seconds(0.25f);
		// After a level rise the health badge counts up: at 0.25 s it lies between 6 and one below
		// the new total, and the level label still shows 1.
		Assert.InRange(int.Parse(Txt(badges[1])), 6, vest.health - 1);
		Assert.Equal("1", G<TextMeshProUGUI>(p, "itemLevel").text);
		Host.Seconds(1.1f);
		Assert.Equal(new[] { vest.defense + "", vest.health + "" }, new[] { Txt(badges[0]), Txt(badges[1]) });
		Assert.Equal("5", G<TextMeshProUGUI>(p, "itemLevel").text);
		// Once counting ends, values and level match the piece, and the risen health uses the
		// medium green text color.
		Assert.Equal(game.staticGameData.values.typography.mediumGreenTextColor, G<TextMeshProUGUI>(badges[1], "text").color);
	}

	[Fact]
	public void RewardQuestCompleteAndSkillPanelsRunTheirFlows()
	{
		Game game = TestGame.Boot();
		var r = Off<RewardPanel>("Reward");
		S(r, "iconTexts", new List<IconText> { IT(r, "Gold"), IT(r, "Exp"), IT(r, "Gem") });
		W<Button>(r, "button");
		W<Image>(r, "bannerIcon");
		W<TextMeshProUGUI>(r, "title");
		var q = Off<QuestCompletePanel>("QuestComplete");
		var anim = q.gameObject.AddComponent<Animator>();
		S(q, "exp", IT(q, "Exp"));
		S(q, "gold", IT(q, "Gold"));
		var u = Off<SkillUpgradedPanel>("SkillUpgraded");
		W<Image>(u, "panel", "icon", "arrow");
		W<TextMeshProUGUI>(u, "skillName", "level", "hint");
		foreach (var go in new Component[] { r, q, u }) go.gameObject.SetActive(true);
		Host.Frame();

		var acts = TestGame.Record<PlayerAction>();
		r.SetData(25, 0, 3);
		// A zero amount hides its badge: gold and gem are shown, exp is hidden.
		Assert.Equal(new[] { true, false, true }, r.GetComponentsInChildren<IconText>(true).Select(i => i.gameObject.activeSelf));
		Assert.Equal("25", Txt(G<IconText>(r, "Gold")));
		Assert.Equal("UI_iconGem", G<Image>(G<IconText>(r, "Gem"), "icon").sprite.name);
		Host.Pointer(G<Button>(r, "button").gameObject, PointerKind.Click);
		// Clicking the button publishes UI_YES.
		Assert.Single(acts, a => a.type == PlayerAction.ActionType.UI_YES);

		q.SetData(0, 40);
		// Zero exp hides the exp badge here too.
		Assert.False(G<IconText>(q, "Exp").gameObject.activeSelf);
		Assert.Equal("40", Txt(G<IconText>(q, "Gold")));
		bool ended = false;
		q.PlayAnimation(() => ended = true);
		Assert.True(anim.IsTriggerSet("Play"));
		// Calling the private OnAnimationEnd by reflection must run the callback given to
		// PlayAnimation.
		typeof(QuestCompletePanel).GetMethod("OnAnimationEnd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(q, null);
		Assert.True(ended);

		Skill skill = game.skillManager.GetSkill("Skill_01");
		skill.level = 3;
		u.SetData(skill);
		var level = G<TextMeshProUGUI>(u, "level");
		// The panel first shows the level before the upgrade, 2 for a level 3 skill, and reaches 3
		// after 1.1 s.
		Assert.Equal("2", level.text);
		Assert.Equal("Fire Burst", G<TextMeshProUGUI>(u, "skillName").text);
		Host.Seconds(1.1f);
		Assert.Equal("3", level.text);

		var a = Off<SkillAnimPanel>("SkillAnim");
		var animator = C<Animator>(a, "animator");
		S(a, "animator", animator);
		W<Image>(a, "panel", "icon");
		a.gameObject.SetActive(true);
		a.SetData(skill);
		bool done = false;
		// OnAppeared is followed by the Open trigger, and OnOpened runs the callback; Reset hides
		// the icon again.
		a.ShowUpgradeAnimation(() => done = true);
		Assert.True(animator.IsTriggerSet("Appear"));
		Assert.True(G<Image>(a, "icon").gameObject.activeSelf);
		a.OnAppeared();
		Assert.True(animator.IsTriggerSet("Open"));
		a.OnOpened();
		Assert.True(done);
		a.Reset();
		Assert.False(G<Image>(a, "icon").gameObject.activeSelf);
	}

	[Fact]
	public void EquipmentDetailShowsDifferenceToEquippedPiece()
	{
		Game game = TestGame.Boot();
		var v = Off<EquipmentDetailView>("Detail");
		W<TextMeshProUGUI>(v, "hp", "atk", "def", "mag", "lifeCounter");
		W<CanvasGroup>(v, "nineLivesGroup");
		v.gameObject.SetActive(true);
		var owned = game.gameData.player.equipment.obtained;
		owned[3] = new Equipment(3, 1);
		// Piece 3 is worn on the head, so the pieces shown next are compared with it.
		game.equipmentManager.Equip(3, CatQuest.Data.Static.EquipData.PartType.Head);
		v.SetData(new Equipment(1, 1));
		var hp = G<TextMeshProUGUI>(v, "hp");
		// Piece 1 has one less health, shown as "-1" in red, and attack is hidden.
		Assert.Equal("-1", hp.text);
		Assert.Equal(game.staticGameData.values.typography.redTextColor, hp.color);
		Assert.False(G<TextMeshProUGUI>(v, "atk").gameObject.activeSelf);
		v.SetData(new Equipment(2, 1));
		// Piece 2 shows "+2" attack, and health is hidden this time.
		Assert.Equal("+2", G<TextMeshProUGUI>(v, "atk").text);
		Assert.False(hp.gameObject.activeSelf);
		// null hides the stat differences.
		v.SetData(null);
		Assert.False(G<TextMeshProUGUI>(v, "atk").gameObject.activeSelf);
		var lives = G<TextMeshProUGUI>(v, "lifeCounter");
		Host.Frame();
		game.gameData.mew.livesLeft.Value = 5;
		Assert.Equal("5", lives.text);
		Object.Destroy(v.gameObject);
		Host.Frame();
		game.gameData.mew.livesLeft.Value = 4;
		// After the view is destroyed, the counter keeps "5" when lives change.
		Assert.Equal("5", lives.text);
	}

	[Fact]
	public void InventoryWindowTestListsItemsAndWindowFollowsTheCollection()
	{
		Game game = TestGame.Boot();
		var inv = Off<InventoryWindow>("Inventory");
		var cats = new[] { C<RectTransform>(inv, "Equipment"), C<RectTransform>(inv, "Collectibles"), C<RectTransform>(inv, "Skills") };
		S(inv, "m_CategoryContents", cats);
		var item = BootScene.Prefab<IconText>("Item");
		W<Image>(item, "icon");
		W<TextMeshProUGUI>(item, "text");
		S(inv, "m_ItemPrefab", item);
		inv.gameObject.SetActive(true);
		var t = Off<InventoryWindowTest>("Test");
		S(t, "m_Window", inv);
		S(t, "m_Data", game.gameData);
		t.gameObject.SetActive(true);
		Host.Frame();
		// The window lists 30 equipment pieces, 2 collectibles and 4 skills from the game data,
		// with equipment named Equipment_3 to Equipment_32.
		Assert.Equal(new[] { 30, 2, 4 }, cats.Select(c => c.childCount));
		Assert.Equal(Enumerable.Range(3, 30).Select(i => "Equipment_" + i), cats[0].Cast<Transform>().Select(c => c.name));
		IconText coll2 = G<IconText>(cats[1], "Collectible_2");
		Assert.Equal("3", Txt(coll2));
		Assert.Equal("UI_collectible_02", G<Image>(coll2, "icon").sprite.name);
		Assert.Equal("equip_04_body", G<Image>(G<IconText>(cats[0], "Equipment_4"), "icon").sprite.name);

		var items = game.gameData.player.inventory.items;
		items.First(i => i.category == InventoryItemData.Category.Collectible && i.typeId == 2).amount.Value = 7;
		// Changing an item's amount updates its entry at once.
		Assert.Equal("7", Txt(coll2));
		items.Remove(items.First(i => i.category == InventoryItemData.Category.Skill));
		Host.Frame();
		// Removing a skill item removes its entry after a frame.
		Assert.Equal(3, cats[2].childCount);

	}
}
