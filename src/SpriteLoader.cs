using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprite sheets by Resources path. A sheet is a text file listing its sprite names, one a line;
/// each sprite is the art asset "path/name". Sheets are loaded once and kept.
/// </summary>
public static class SpriteLoader {
	private static readonly Dictionary<string, Dictionary<string, Sprite>> s_Sheets = new Dictionary<string, Dictionary<string, Sprite>>();

	public static void LoadSpriteSheet(string path) {
		if (s_Sheets.ContainsKey(path)) {
			return;
		}

		var sprites = new Dictionary<string, Sprite>();
		var sheet = Resources.Load<TextAsset>(path);
		if (sheet == null) {
			Debug.LogWarning(string.Format("SpriteLoader::LoadSpriteSheet - sprite sheet {0} not found", path));
		}
		else {
			foreach (var line in sheet.text.Split('\n')) {
				var name = line.Trim();
				if (name.Length > 0) {
					sprites[name] = Resources.Load<Sprite>(path + "/" + name);
				}
			}
		}

		s_Sheets.Add(path, sprites);
	}

	/// <summary>
	/// Null, with a warning, when the sheet is not loaded or has no sprite of that name.
	/// </summary>
	public static Sprite Get(string path, string name) {
		Dictionary<string, Sprite> sprites;
		if (!s_Sheets.TryGetValue(path, out sprites)) {
			Debug.LogWarning(string.Format("SpriteLoader::Get - sprite sheet {0} not loaded", path));
			return null;
		}

		Sprite sprite;
		if (!sprites.TryGetValue(name, out sprite)) {
			Debug.LogWarning(string.Format("SpriteLoader::Get - sprite {0} not found in {1}", name, path));
		}

		return sprite;
	}
}
