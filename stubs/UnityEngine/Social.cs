// Stand-in for UnityEngine.Social (engine): hands on to the active social platform, which a plug-in sets
// (GooglePlayGames' PlayGamesPlatform.Activate does). Host.Reset clears it.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static Social()
		{
			Host.Resetting += () => Active = null;
		}

		internal static ISocialPlatform Active { get; set; }

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}
