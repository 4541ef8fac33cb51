using System.Collections.Generic;
using System.Linq;
using CatQuest.Data.Static;
using UniRx;
using UnityEngine;

namespace CatQuest.UI
{
	/// <summary>
	/// Lists what the player holds, one entry (icon and amount) per item under the content of its
	/// category, and follows the collection as items come and go and amounts change.
	/// </summary>
	public class InventoryWindow : Window {
		[SerializeField] private IconText m_ItemPrefab = null;
		/// <summary>
		/// Indexed by InventoryItemData.Category: equipment, collectibles, skills.
		/// </summary>
		[SerializeField] private Transform[] m_CategoryContents = null;

		private InventoryData m_Data;
		private readonly Dictionary<InventoryItemData, IconText> m_Entries = new Dictionary<InventoryItemData, IconText>();

		/// <summary>
		/// Equipment data and the player and ui sprite sheets must be loaded before this is called.
		/// </summary>
		public void Initialize(InventoryData data) {
			m_Data = data;
			Refresh();
			data.items.ObserveCountChanged().Subscribe(_ => Refresh()).AddTo(this);

			// Subscribed here rather than in Start, because the window stays inactive until opened.
			Game.gameStream.EventsOfType<InventoryAction>()
				.Where(a => a.type == InventoryAction.ActionType.TOGGLE)
				.Subscribe(a => {
					if (Game.instance.gameData.system.IsInventoryOpened) {
						Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.CLOSE_INVENTORY });
					}
					else if (Game.instance.gameData.system.CanOpenInventory) {
						Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.OPEN_INVENTORY });
					}
				}).AddTo(this);
		}

		public override void Show() {
			if (Game.instance.gameData.system.IsInventoryOpened) {
				return;
			}

			gameObject.SetActive(true);
			Game.instance.gameData.system.IsInventoryOpened = true;
			Game.gameStream.Publish(new PlayerEvent { type = PlayerEvent.EventType.OPENED_INVENTORY });
		}

		public override void Hide() {
			if (!Game.instance.gameData.system.IsInventoryOpened) {
				return;
			}

			gameObject.SetActive(false);
			Game.instance.gameData.system.IsInventoryOpened = false;
			// Closing lasts until the next frame, so the back press that closed it doesn't also pause.
			Game.instance.gameData.system.IsInventoryClosing = true;
			Observable.Timer(System.TimeSpan.Zero, Scheduler.MainThreadIgnoreTimeScale)
				.Subscribe(_ => Game.instance.gameData.system.IsInventoryClosing = false);
			Game.gameStream.Publish(new PlayerEvent { type = PlayerEvent.EventType.CLOSED_INVENTORY });
		}

		/// <summary>
		/// Entries of items no longer held are removed, items without an entry get one; entries
		/// already shown stay as they are.
		/// </summary>
		private void Refresh() {
			foreach (var item in m_Entries.Keys.Where(i => !m_Data.items.Contains(i)).ToList()) {
				Destroy(m_Entries[item].gameObject);
				m_Entries.Remove(item);
			}

			foreach (var item in m_Data.items) {
				if (!m_Entries.ContainsKey(item)) {
					AddEntry(item);
				}
			}
		}

		private void AddEntry(InventoryItemData item) {
			var entry = Instantiate(m_ItemPrefab, m_CategoryContents[(int)item.category], false);
			entry.name = item.category + "_" + item.typeId;
			var icon = GetIcon(item);
			// Tied to the entry, so the subscription ends when the entry is destroyed.
			item.amount.Subscribe(amount => entry.Set(icon, amount.ToString())).AddTo(entry);
			m_Entries.Add(item, entry);
		}

		private static Sprite GetIcon(InventoryItemData item) {
			switch (item.category) {
				case InventoryItemData.Category.Equipment:
					return SpriteLoader.Get("Sprites/player", EquipData.Get(item.typeId).GetFirstSpriteName());
				case InventoryItemData.Category.Collectible:
					return SpriteLoader.Get("Sprites/ui", "UI_collectible_" + item.typeId.ToString("00"));
				default:
					return SpriteLoader.Get(SkillManager.ICON_SHEET, "UI_skill_" + item.typeId.ToString("00"));
			}
		}
	}
}
