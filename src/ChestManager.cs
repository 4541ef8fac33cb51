using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The gold cost of each chest type, from the chest data in Resources.
/// </summary>
public class ChestManager : MonoBehaviour {
	public const string DATA_PATH = "Data/chests";

	[Serializable]
	class ChestCost {
		public string type;
		public int cost;
	}

	[Serializable]
	class ChestCostList {
		public ChestCost[] chests;
	}

	ChestCost[] m_Data = new ChestCost[0];
	Dictionary<ChestType, int> m_Costs = new Dictionary<ChestType, int>();

	#region Public Methods

	public void LoadData() {
		TextAsset asset = Resources.Load<TextAsset>(DATA_PATH);
		if(asset == null) {
			Debug.LogErrorFormat("ChestManager::LoadData - no chest data at {0}", DATA_PATH);
			return;
		}

		m_Data = JsonUtility.FromJson<ChestCostList>(asset.text).chests;
	}

	/// <summary>
	/// Builds the cost table from the loaded data.
	/// </summary>
	public void Initialize() {
		m_Costs.Clear();
		foreach(ChestCost chest in m_Data) {
			m_Costs[(ChestType)Enum.Parse(typeof(ChestType), chest.type)] = chest.cost;
		}
	}

	/// <summary>
	/// 0 for a type with no cost in the data.
	/// </summary>
	public int GetChestCost(ChestType type) {
		int cost;
		m_Costs.TryGetValue(type, out cost);
		return cost;
	}

	#endregion
}
