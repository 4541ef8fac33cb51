// Stand-in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): each saved game is
// a file in a `cloud/` folder under Application.persistentDataPath; callbacks run at once. Opening needs
// the platform's user signed in, as the service does.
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

	public enum SavedGameRequestStatus { Success, AuthenticationError }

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

		internal CloudFile(string path) { this.path = path; }
	}

	internal sealed class CloudSavedGameClient : ISavedGameClient
	{
		readonly ILocalUser m_User;

		internal CloudSavedGameClient(ILocalUser user) { m_User = user; }

		// Opening a name with no file yet gives an empty saved game, as the service creates one.
		public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			if (!m_User.authenticated)
				callback(SavedGameRequestStatus.AuthenticationError, null);
			else
				callback(SavedGameRequestStatus.Success, new CloudFile(Path.Combine(Application.persistentDataPath, "cloud", filename)));
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			var file = (CloudFile)metadata;
			Directory.CreateDirectory(Path.GetDirectoryName(file.path));
			File.WriteAllBytes(file.path, updatedBinaryData);
			Debug.Log("PlayGamesPlatform: saved game written to " + file.path);
			callback(SavedGameRequestStatus.Success, metadata);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
		{
			var file = (CloudFile)metadata;
			completedCallback(SavedGameRequestStatus.Success, File.Exists(file.path) ? File.ReadAllBytes(file.path) : new byte[0]);
		}

		public void Delete(ISavedGameMetadata metadata)
		{
			var file = (CloudFile)metadata;
			if (File.Exists(file.path))
			{
				File.Delete(file.path);
				Debug.Log("PlayGamesPlatform: saved game deleted " + file.path);
			}
		}
	}
}
