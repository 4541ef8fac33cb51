// Stand-in for UnityEngine.Social (engine): hands on to the active social platform, the engine's local one until a
// plug-in sets Active (GooglePlayGames' PlayGamesPlatform.Activate does). Host.Reset goes back to a new local platform.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static Social()
		{
			Host.Resetting += () => Active = new LocalPlatform();
		}

		internal static ISocialPlatform Active { get; set; } = new LocalPlatform();

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}
