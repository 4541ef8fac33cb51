// Stand-in for UnityEngine.PlayerPrefs (engine): string/int/float preferences kept in playerprefs.json under
// Application.persistentDataPath; Save (and Host.Quit) writes the file, it is read again when the path changes or after Host.Reset.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
		}

		static Store s_Store;
		static string s_LoadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		static Store Data
		{
			get
			{
				string file = FilePath;
				if (s_Store == null || s_LoadedFrom != file)
				{
					s_LoadedFrom = file;
					s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
				}
				return s_Store;
			}
		}

		static void Remove(string key)
		{
			Store d = Data;
			d.strings.Remove(key);
			d.ints.Remove(key);
			d.floats.Remove(key);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; }

		public static bool HasKey(string key) { Store d = Data; return d.strings.ContainsKey(key) || d.ints.ContainsKey(key) || d.floats.ContainsKey(key); }

		public static void Save()
		{
			Store d = Data;
			// File.WriteAllText throws if the folder under Application.persistentDataPath does not
			// exist, since this stub never creates it; Unity's PlayerPrefs.Save sets up its own
			// storage.
			File.WriteAllText(s_LoadedFrom, JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true }));
		}

		internal static void Reset() { s_Store = null; s_LoadedFrom = null; }
	}
}
