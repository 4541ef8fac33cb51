// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): the platform becomes
// Social's active one; its local user signs in at once; achievement steps and unlocks are kept in
// memory (readable through achievementSteps / unlockedAchievements) and logged; Host.Reset clears them.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		internal bool savedGamesEnabled;

		public class Builder
		{
			bool savedGames;

			public Builder EnableSavedGames()
			{
				savedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { savedGamesEnabled = savedGames };
			}
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("PlayGamesPlatform: local user signed in");
				callback?.Invoke(true);
			}
		}

		static PlayGamesPlatform s_Instance;
		static readonly Dictionary<string, int> s_Steps = new Dictionary<string, int>();
		static readonly HashSet<string> s_Unlocked = new HashSet<string>();

		static PlayGamesPlatform()
		{
			Host.Resetting += () =>
			{
				s_Instance = null;
				s_Steps.Clear();
				s_Unlocked.Clear();
			};
		}

		// Achievement id -> steps reported (the highest so far), and the ids unlocked.
		public static IReadOnlyDictionary<string, int> achievementSteps { get { return s_Steps; } }
		public static IReadOnlySet<string> unlockedAchievements { get { return s_Unlocked; } }

		readonly LocalUser m_User = new LocalUser();
		readonly ISavedGameClient m_SavedGame;

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			m_SavedGame = configuration.savedGamesEnabled ? new CloudSavedGameClient(m_User) : null;
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_Instance = new PlayGamesPlatform(configuration);
		}

		// The initialized platform, or one with the default configuration (no saved games).
		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_Instance == null)
					s_Instance = new PlayGamesPlatform(new PlayGamesClientConfiguration());
				return s_Instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return m_User; } }

		// Null unless the configuration enabled saved games.
		public ISavedGameClient SavedGame { get { return m_SavedGame; } }

		public void SetStepsAtLeast(string achId, int steps, Action<bool> callback)
		{
			bool ok = m_User.authenticated;
			if (ok)
			{
				int old;
				s_Steps[achId] = s_Steps.TryGetValue(achId, out old) ? Math.Max(old, steps) : steps;
				Debug.Log("PlayGamesPlatform: achievement " + achId + " at " + s_Steps[achId] + " steps");
			}
			callback?.Invoke(ok);
		}

		public void UnlockAchievement(string achievementID, Action<bool> callback)
		{
			bool ok = m_User.authenticated;
			if (ok && s_Unlocked.Add(achievementID))
				Debug.Log("PlayGamesPlatform: achievement " + achievementID + " unlocked");
			callback?.Invoke(ok);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("PlayGamesPlatform: achievements UI shown (" + s_Unlocked.Count + " unlocked, " + s_Steps.Count + " with steps)");
		}
	}
}
