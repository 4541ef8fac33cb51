using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace CatQuest.Data.Static
{
	/// <summary>
	/// The fixed data of one equipment piece, read from the equipment CSV. Stats are the values at
	/// level 1; Equipment scales them with its level.
	/// </summary>
	public class EquipData {
		/// <summary>
		/// The value is the slot index in EquipmentData.equipped.
		/// </summary>
		public enum PartType : byte {
			Head = 0,
			Body = 1,
			Weapon = 2
		}

		public class StatValues {
			public int health;
			public int attack;
			public int defense;
			public int magic;
		}

		// Sprite names in one CSV cell are separated by this character.
		const char SPRITE_SEPARATOR = ';';

		static Dictionary<int, EquipData> s_Data = new Dictionary<int, EquipData>();

		public int id;
		public string name;
		public PartType partType;
		public string[] spriteNames;
		public StatValues stats = new StatValues();

		/// <summary>
		/// Reads the CSV TextAsset at the Resources path (header: id,name,partType,sprites,health,
		/// attack,defense,magic) and replaces what was loaded before.
		/// </summary>
		public static void Load(string path) {
			TextAsset asset = Resources.Load<TextAsset>(path);
			if(asset == null) {
				Debug.LogErrorFormat("EquipData::Load - no equipment data at {0}", path);
				return;
			}

			s_Data.Clear();

			foreach(Dictionary<string, object> row in CSVReader.Read(asset)) {
				EquipData data = new EquipData();
				data.id = int.Parse((string)row["id"], CultureInfo.InvariantCulture);
				data.name = (string)row["name"];
				data.partType = (PartType)Enum.Parse(typeof(PartType), (string)row["partType"]);
				data.spriteNames = ((string)row["sprites"]).Split(SPRITE_SEPARATOR);
				data.stats.health = int.Parse((string)row["health"], CultureInfo.InvariantCulture);
				data.stats.attack = int.Parse((string)row["attack"], CultureInfo.InvariantCulture);
				data.stats.defense = int.Parse((string)row["defense"], CultureInfo.InvariantCulture);
				data.stats.magic = int.Parse((string)row["magic"], CultureInfo.InvariantCulture);

				s_Data[data.id] = data;
			}
		}

		/// <summary>
		/// Null for an id that is not loaded.
		/// </summary>
		public static EquipData Get(int id) {
			EquipData data;
			s_Data.TryGetValue(id, out data);
			return data;
		}

		public string GetFirstSpriteName() {
			return spriteNames[0];
		}
	}
}
