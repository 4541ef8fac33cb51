/*
 * Fills an inventory window with test data. It loads equipment data and two sprite sheets, then
 * adds equipment, collectible and skill entries to the serialized game data's player inventory and
 * initializes the window with that inventory.
 */
using UnityEngine;

using CatQuest.UI;

using CatQuest.Data.Static;

public class InventoryWindowTest : MonoBehaviour
{
    [SerializeField] private InventoryWindow m_Window;
	[SerializeField] private GameData m_Data;
	[SerializeField] private PlayerEquip m_PlayerEquip;

	void Start()
	{
		EquipData.Load("Data/CSV/equipments");
		
		// Load sprites
		SpriteLoader.LoadSpriteSheet("Sprites/player");
		SpriteLoader.LoadSpriteSheet("Sprites/ui");

		InventoryData data = m_Data.player.inventory;

		// Adds thirty equipment entries, as i runs from 3 through 32.
		for (int i = 3; i < 33; i++)
		{
			data.items.Add(new InventoryItemData(InventoryItemData.Category.Equipment, i, 1));
		}
		data.items.Add(new InventoryItemData(InventoryItemData.Category.Collectible, 1, 2));
		data.items.Add(new InventoryItemData(InventoryItemData.Category.Collectible, 2, 3));

		data.items.Add(new InventoryItemData(InventoryItemData.Category.Skill, 1, 1));
		data.items.Add(new InventoryItemData(InventoryItemData.Category.Skill, 2, 1));
		data.items.Add(new InventoryItemData(InventoryItemData.Category.Skill, 3, 1));
		data.items.Add(new InventoryItemData(InventoryItemData.Category.Skill, 4, 1));

		m_Window.Initialize(data);
	}
}
