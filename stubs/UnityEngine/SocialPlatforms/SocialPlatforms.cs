// Stand-in for UnityEngine.SocialPlatforms (engine): the social platform interfaces, and the engine's local platform
// (the default until a plug-in such as Google Play Games activates its own): the local user signs in at once.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowAchievementsUI();
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
	}

	internal sealed class LocalPlatform : ISocialPlatform
	{
		sealed class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback?.Invoke(true);
			}
		}

		readonly LocalUser m_User = new LocalUser();

		public ILocalUser localUser { get { return m_User; } }

		public void ShowAchievementsUI() { Debug.Log("Social: achievements UI shown"); }
	}
}
