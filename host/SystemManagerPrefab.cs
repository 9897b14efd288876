// Resources "GameManager": the persistent managers that ManagersInitializator instantiates as "SystemManager",
// with the Loader's fade canvas and season particles.
using System.Collections.Generic;
using UnityEngine;

public static class SystemManagerPrefab
{
	/// <summary>
	/// Registers a builder under "GameManager"; the delegate assembles the manager object and
	/// returns it as the asset.
	/// </summary>
	public static void Register()
	{
		UnityPlayer.RegisterAsset("GameManager", UnityPlayer.BuildAsset(delegate
		{
			GameObject go = new GameObject("GameManager");
			go.AddComponent<UserDataManager>();
			go.AddComponent<GameManager>();
			// The AudioManager starts with a new default AudioSource3DSettings as its global 3D
			// audio settings.
			go.AddComponent<AudioManager>().global3DAudioSettings = new AudioManager.AudioSource3DSettings();
			go.AddComponent<MissionManager>();
			ServerRequestManager server = go.AddComponent<ServerRequestManager>();
			server.getUrl = GameHost.Server.GetUrl;
			server.postUrl = GameHost.Server.PostUrl;
			go.AddComponent<AnalyticsManager>();
			go.AddComponent<CarStatus>();
			go.AddComponent<InAppManager>();
			// AchievementManager marks an entry reached once its counter is no longer below
			// target; for example, "levels_3" is reached when LevelsCompleted reaches 3.
			go.AddComponent<AchievementManager>().achievements = new List<AchievementManager.Achievement>
			{
				Achievement("costume_1", AchievementManager.Counter.CostumesUnlocked, 1),
				Achievement("powerup_1", AchievementManager.Counter.PowerUpsUnlocked, 1),
				Achievement("levels_3", AchievementManager.Counter.LevelsCompleted, 3),
				Achievement("headstart_1", AchievementManager.Counter.HeadStartsUsed, 1),
				Achievement("magnet_100", AchievementManager.Counter.MagnetCoinHits, 100)
			};

			// The loader canvas is parented under the manager object, and its CanvasGroup starts
			// at alpha 0, fully transparent.
			Canvas canvas = Build.Canvas("LoaderCanvas", go.transform);
			Loader loader = canvas.gameObject.AddComponent<Loader>();
			loader.Group = canvas.gameObject.AddComponent<CanvasGroup>();
			loader.Group.alpha = 0;
			// SeasonParticles sits beside the canvas, and gets two empty child objects as its
			// Christmas and Cupido particle holders.
			loader.Particles = Build.Add<SeasonParticles>("SeasonParticles", go.transform);
			loader.Particles.ChristmasParticles = Build.Object("ChristmasParticles", loader.Particles.transform);
			loader.Particles.CupidoParticles = Build.Object("CupidoParticles", loader.Particles.transform);
			return go;
		}));
	}

	/// <summary>
	/// Fills the three fields that each entry of the list above needs.
	/// </summary>
	static AchievementManager.Achievement Achievement(string id, AchievementManager.Counter counter, int target)
	{
		AchievementManager.Achievement achievement = new AchievementManager.Achievement();
		achievement.id = id;
		achievement.counter = counter;
		achievement.target = target;
		return achievement;
	}
}
