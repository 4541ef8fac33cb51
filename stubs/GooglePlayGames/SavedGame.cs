// Stand-in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): each saved game is
// a file in a `cloud/` folder under Application.persistentDataPath; callbacks run at once.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	// One file per name, so there is never a conflict to resolve.
	public enum ConflictResolutionStrategy { UseOriginal, UseLongestPlaytime }

	public enum SavedGameRequestStatus { Success, AuthenticationError, BadInputError }

	public interface ISavedGameMetadata {}

	public struct SavedGameMetadataUpdate
	{
		public struct Builder
		{
			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate();
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void Delete(ISavedGameMetadata metadata);
	}

	internal sealed class CloudFile : ISavedGameMetadata
	{
		internal readonly string path;
		internal readonly bool isOpen;

		internal CloudFile(string path, bool isOpen)
		{
			this.path = path;
			this.isOpen = isOpen;
		}
	}

	internal sealed class CloudSavedGameClient : ISavedGameClient
	{
		readonly ILocalUser user;

		internal CloudSavedGameClient(ILocalUser user)
		{
			this.user = user;
		}

		// Opening a name with no file yet gives an open, empty saved game, as the service creates one.
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!user.authenticated)
				callback(SavedGameRequestStatus.AuthenticationError, null);
			else if (string.IsNullOrEmpty(filename) || filename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				callback(SavedGameRequestStatus.BadInputError, null);
			else
				callback(SavedGameRequestStatus.Success, new CloudFile(Path.Combine(Application.persistentDataPath, "cloud", filename), true));
		}

		// Writes the data and closes the saved game.
		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			var file = metadata as CloudFile;
			if (file == null || !file.isOpen || updatedBinaryData == null)
			{
				callback(SavedGameRequestStatus.BadInputError, metadata);
				return;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(file.path));
			File.WriteAllBytes(file.path, updatedBinaryData);
			Debug.Log("PlayGamesPlatform: saved game written to " + file.path);
			callback(SavedGameRequestStatus.Success, new CloudFile(file.path, false));
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			var file = metadata as CloudFile;
			if (file == null || !file.isOpen)
				completedCallback(SavedGameRequestStatus.BadInputError, null);
			else
				completedCallback(SavedGameRequestStatus.Success, File.Exists(file.path) ? File.ReadAllBytes(file.path) : new byte[0]);
		}

		public void Delete(ISavedGameMetadata metadata)
		{
			var file = metadata as CloudFile;
			if (file != null && File.Exists(file.path))
			{
				File.Delete(file.path);
				Debug.Log("PlayGamesPlatform: saved game deleted " + file.path);
			}
		}
	}
}
