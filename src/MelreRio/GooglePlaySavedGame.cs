using UnityEngine;

using UnityEngine.SocialPlatforms;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System.Text;

#pragma warning disable CS0618, CS0612
namespace MelreRio
{
    public class GooglePlaySavedGame
    {
        private static GooglePlaySavedGame _instance = null; //PLEASE DO NOT REINITIALIZE THIS

        public delegate void FetchSavedGameCallback(bool success, string saveData);
        public delegate void SaveGameCallback(bool success);

        #region UNITY_EVENT_CALLBACKS
        public static event Action<bool, string, string> OnSavedGameFetched;
        public static event Action<bool> OnGameSaved;
        #endregion UNITY_EVENT_CALLBACKS

        public static GooglePlaySavedGame instance
        {
            get { if (_instance == null) _instance = new GooglePlaySavedGame(); return _instance; }
        }

        public void Init()
        {

        }

        public void SaveGame(string filename, string jsonData)
        {
            if (!Social.localUser.authenticated)
            {
                return;
            }
#if !UNITY_EDITOR_WIN && !UNITY_EDITOR_OSX
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseOriginal,
                    (status, game) =>
                    {
                        if (status == SavedGameRequestStatus.Success)
                        {
                            //SAVING DOESN'T SEEM TO WORK IN EDITOR!! TEST ON A HARDWARE AND IF NOT THEN THIS IS A BUG
                            byte[] savedData = System.Text.Encoding.UTF8.GetBytes(jsonData); ;
                            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                            SavedGameMetadataUpdate updatedMetadata = builder.Build();
                            savedGameClient.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameWritten);
                        }
                        else
                        {
                            OnSavedGameWritten(status, game);
                        }
                    }
                );
            }
            else
#endif
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                OnSavedGameWritten(SavedGameRequestStatus.Success, null);
            }
        }

        public void DeleteGame(string filename)
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime,
                    (status, game) =>
                    {
                        if (status == SavedGameRequestStatus.Success)
                        {
                            savedGameClient.Delete(game);
                        }
                    }
                );
            }
        }

        public void FetchSavedGame(string filename)
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.OpenWithAutomaticConflictResolution(
                    filename,
                    DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseOriginal, _ReadSavedGame(savedGameClient, filename)
                );
            }
        }

        private Action<SavedGameRequestStatus, ISavedGameMetadata> _ReadSavedGame(ISavedGameClient savedGameClient, string filename)
        {
            return (status, game) =>
            {
                if (status == SavedGameRequestStatus.Success)
                {
                    savedGameClient.ReadBinaryData(game, OnSavedGameDataRead(filename));
                }
                else
                {
                    OnSavedGameDataRead(filename)(status, null);
                }
            };
        }

        private void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            if (OnGameSaved != null)
            {
                OnGameSaved.Invoke(status == SavedGameRequestStatus.Success);
            }
        }

        private Action<SavedGameRequestStatus, byte[]> OnSavedGameDataRead(string filename)
        {
            return (status, data) =>
            {
                if (OnSavedGameFetched != null)
                {
                    if (status == SavedGameRequestStatus.Success)
                    {
                        OnSavedGameFetched.Invoke(true, filename, System.Text.Encoding.UTF8.GetString(data));
                    }
                    else
                    {
                        OnSavedGameFetched.Invoke(false, filename, null);
                    }
                }
            };
        }
    }
}
#pragma warning restore CS0618, CS0612 //Unity docs mislabelled the Social API as deprecated
