// Stand-in for the GooglePlayGames plug-in: Activate makes the engine's local Social platform the active one.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform instance;
		readonly ISocialPlatform local;

		PlayGamesPlatform(ISocialPlatform local)
		{
			this.local = local;
		}

		// The platform active at the first call is the engine's default, the local one; later calls restore it.
		public static PlayGamesPlatform Activate()
		{
			if (instance == null) instance = new PlayGamesPlatform(Social.Active);
			Social.Active = instance.local;
			return instance;
		}
	}
}
