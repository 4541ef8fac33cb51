using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads, writes and checks the save files in persistentDataPath. A save is refused when its hash
/// does not match its content and salt, so an edited file does not load.
/// </summary>
public static class SaveUtil {
	#region Nested Types

	public class LoadError {
		public enum ErrorType {
			NoFileFoundError,
			InvalidFileError,
			ValidationError
		}

		public ErrorType type;
		public string file;
		public string message;

		public LoadError(ErrorType type, string file, string message) {
			this.type = type;
			this.file = file;
			this.message = message;
		}

		public override string ToString() {
			return string.Format("{0} ({1}): {2}", type, file, message);
		}
	}

	#endregion

	/// <summary>
	/// Timestamps are stored in UTC, round-trip format ("o"), e.g. 2024-05-01T13:45:00.0000000Z.
	/// </summary>
	internal const string TIMESTAMP_FORMAT = "o";

	const string BACKUP_EXTENSION = ".bak";

	#region Public Methods

	public static string GetPersistentDataPath() {
		return Application.persistentDataPath;
	}

	/// <summary>
	/// Calls exactly one of the two callbacks before returning.
	/// </summary>
	public static void Load(string file, Action<SaveObject> onLoaded, Action<LoadError> onError) {
		string path = Path.Combine(GetPersistentDataPath(), file);

		if(!File.Exists(path)) {
			Fail(onError, new LoadError(LoadError.ErrorType.NoFileFoundError, file, "no file at " + path));
			return;
		}

		SaveObject saveObject = null;
		try {
			saveObject = JsonUtility.FromJson<SaveObject>(File.ReadAllText(path));
		}
		catch(Exception e) {
			Fail(onError, new LoadError(LoadError.ErrorType.InvalidFileError, file, e.Message));
			return;
		}

		if(saveObject == null) {
			Fail(onError, new LoadError(LoadError.ErrorType.InvalidFileError, file, "the file holds no save"));
			return;
		}

		if(!IsValid(saveObject)) {
			Fail(onError, new LoadError(LoadError.ErrorType.ValidationError, file, "the hash does not match the content"));
			return;
		}

		if(onLoaded != null) {
			onLoaded(saveObject);
		}
	}

	public static void Write(string path, string json) {
		string directory = Path.GetDirectoryName(path);
		if(!string.IsNullOrEmpty(directory)) {
			Directory.CreateDirectory(directory);
		}

		File.WriteAllText(path, json);
	}

	/// <summary>
	/// Copies the file to file.bak beside it, replacing an older backup. Nothing happens when there
	/// is no file.
	/// </summary>
	public static void Backup(string file) {
		string path = Path.Combine(GetPersistentDataPath(), file);
		if(File.Exists(path)) {
			File.Copy(path, path + BACKUP_EXTENSION, true);
		}
	}

	/// <summary>
	/// The local time of a save timestamp; DateTime.MinValue when it cannot be read.
	/// </summary>
	public static DateTime GetDateTime(string timestamp) {
		DateTime dateTime;
		if(DateTime.TryParseExact(timestamp, TIMESTAMP_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dateTime)) {
			return dateTime.ToLocalTime();
		}

		return DateTime.MinValue;
	}

	internal static string GetTimestamp(DateTime dateTime) {
		return dateTime.ToUniversalTime().ToString(TIMESTAMP_FORMAT, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Stamps the save with the current time, a new salt and the hash over its content and salt.
	/// </summary>
	internal static void Seal(BaseSaveObject saveObject) {
		saveObject.timestamp = GetTimestamp(DateTime.Now);
		saveObject.salt = Guid.NewGuid().ToString("N");
		saveObject.hash = ComputeHash(saveObject);
	}

	/// <summary>
	/// SHA-256 of the JSON with the hash left empty, followed by the salt.
	/// </summary>
	internal static string ComputeHash(BaseSaveObject saveObject) {
		string hash = saveObject.hash;
		saveObject.hash = string.Empty;
		string json = JsonUtility.ToJson(saveObject);
		saveObject.hash = hash;

		return Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(json + saveObject.salt)));
	}

	internal static bool IsValid(BaseSaveObject saveObject) {
		return !string.IsNullOrEmpty(saveObject.hash) && string.Equals(saveObject.hash, ComputeHash(saveObject), StringComparison.Ordinal);
	}

	#endregion

	#region Helper Methods

	static void Fail(Action<LoadError> onError, LoadError error) {
		if(onError != null) {
			onError(error);
		}
	}

	#endregion
}
