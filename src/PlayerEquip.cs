using CatQuest.Data.Static;
using UnityEngine;

/// <summary>
/// A dressed-up cat preview: one sprite renderer per equipment part shows the piece worn there.
/// </summary>
public class PlayerEquip : MonoBehaviour {
	/// <summary>
	/// Indexed by EquipData.PartType, so the order must follow that enum.
	/// </summary>
	[SerializeField]
	private SpriteRenderer[] m_PartRenderers;

	public void Equip(EquipData.PartType part, int id) {
		m_PartRenderers[(int)part].sprite = SpriteLoader.Get("Sprites/player", EquipData.Get(id).GetFirstSpriteName());
	}

	public void UnEquip(EquipData.PartType part) {
		m_PartRenderers[(int)part].sprite = null;
	}
}
