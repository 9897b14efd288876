// Rules the map, its menus and the shop rest on, in process on the game's classes: XP levels, mission progress and
// stars, the map's evaluation of a run, the back stack, notification options, the shop badge and tabs, and the gate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class MapRuleTests
{
	[Fact]
	public void XPLevelIsTheHighestThresholdPassed()
	{
		UserDataManager data = Fresh().AddComponent<UserDataManager>();
		Assert.Equal(0, data.GetXP(600));
		Assert.Equal(1, data.GetXP(700));
		Assert.Equal(2, data.GetXP(1081));
		Assert.Equal(20, data.GetXP(1e9f));
		Assert.Equal(1080, data.GetPlayTimeforXPLevel(2));
		Assert.Equal(36029 * 60, data.GetPlayTimeforXPLevel(25));
		Assert.Equal(18, data.XPlevelValue(2));
	}

	// Each mission counts from the run's start, its progress runs from the previous mission's target to its own,
	// and StopTracking keeps the better of the saved and the new stars, score and progress.
	[Fact]
	public void MissionsCountFromTheRunStartAndKeepTheBestResult()
	{
		UserDataManager data = Fresh().AddComponent<UserDataManager>();
		MapLevel level = new GameObject("Level").AddComponent<MapLevel>();
		level.Missions = new LevelTask[] { Task(10), Task(25), Task(50) };
		data.CurrentLevel = new MapLevelInfo(level);
		data.CurrentLevelData = new MapLevelData(1);
		data.gameProgress.coins = 5;
		MissionManager missions = MonoSingleton<MissionManager>.Instance;
		missions.StartTracking();
		Assert.Equal(-1, missions.MissionsStatus());
		data.gameProgress.coins = 22;
		Assert.Equal(1f, missions.GetProgress(0));
		Assert.Equal(7f / 15f, missions.GetProgress(1), 4);
		Assert.Equal(0f, missions.GetProgress(2));
		data.gameProgress.distance = 300;
		missions.StopTracking();
		Assert.Equal(1, data.CurrentLevelData.Stars);
		Assert.Equal(300, data.CurrentLevelData.Score);

		data.gameProgress.coins = 5;
		missions.StartTracking();
		data.gameProgress.coins = 10;
		data.gameProgress.distance = 100;
		missions.StopTracking();
		Assert.Equal(1, data.CurrentLevelData.Stars);
		Assert.Equal(300, data.CurrentLevelData.Score);
		Assert.Equal(7f / 15f, data.CurrentLevelData.MissionProgress[1], 4);

		data.gameProgress.coins = 60;
		missions.StopTracking();
		Assert.Equal(3, data.CurrentLevelData.Stars);
	}

	// The map takes a run's stars and score when they beat the saved ones (the run starts from a copy of them, so
	// they never fall); only the first completion opens the next level and counts.
	[Fact]
	public void TheMapKeepsABetterRunAndUnlocksTheNextLevelOnce()
	{
		// The player data lives across scenes, as the persistent managers do.
		GameObject managers = Fresh();
		UnityEngine.Object.DontDestroyOnLoad(managers);
		GameProgress progress = managers.AddComponent<UserDataManager>().gameProgress;
		MapScenes.Register();
		AudioAssets.Register();
		// Another test's map may still be in the static level data, with no file behind it.
		typeof(MapManager).GetField("levelsData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new List<MapLevelData>());
		LoadMap();
		// The map's level data is static: start from a deleted map.
		MonoSingleton<MapManager>.Instance.DeleteProgress();
		Assert.True(Level(1).isLevelActive());
		LoadMap();
		Assert.False(Level(2).isLevelActive());

		Finish(1, 2, 120);
		Assert.True(Level(2).isLevelActive());
		Assert.Equal(1, progress.levelsCompleted);
		Assert.Equal(2, Open(1).Stars);

		Finish(1, 2, 200);
		Assert.Equal(200, Open(1).Score);
		Assert.Equal(1, progress.levelsCompleted);

		Finish(1, 3, 200);
		Assert.Equal(3, Open(1).Stars);
		Assert.Equal(1, progress.levelsPerfectCleared);
		Assert.False(Level(3).isLevelActive());
	}

	// A tab that is on, moved to another group, leaves its old group and turns the new group's tab off.
	[Fact]
	public void ATabMovedToAnotherGroupTurnsThatGroupsTabOff()
	{
		Fresh();
		UITabGroup first = new GameObject("First").AddComponent<UITabGroup>();
		UITabGroup second = new GameObject("Second").AddComponent<UITabGroup>();
		UITabControl moved = new GameObject("Moved").AddComponent<UITabControl>();
		moved.isOn = true;
		moved.group = first;
		UITabControl other = new GameObject("Other").AddComponent<UITabControl>();
		other.isOn = true;
		other.group = second;
		moved.group = second;
		Assert.False(other.isOn);
		Assert.False(first.AnyTabsOn());
	}

	// GoBack skips an entry that names the scene already showing.
	[Fact]
	public void GoingBackSkipsTheCurrentScene()
	{
		GameObject go = Fresh();
		foreach (string name in new string[] { "A", "B", "C" })
		{
			UnityPlayer.RegisterScene(name, delegate { });
		}
		UnityEngine.Object.DontDestroyOnLoad(go);
		Loader loader = go.AddComponent<Loader>();
		loader.Group = go.AddComponent<CanvasGroup>();
		loader.Particles = go.AddComponent<SeasonParticles>();
		loader.Particles.ChristmasParticles = new GameObject("Christmas");
		loader.Particles.CupidoParticles = new GameObject("Cupido");
		UnityEngine.Object.DontDestroyOnLoad(loader.Particles.ChristmasParticles);
		UnityEngine.Object.DontDestroyOnLoad(loader.Particles.CupidoParticles);
		Application.LoadLevel("A");
		UnityPlayer.Frame();
		Loader.LoadLevel("B");
		UnityPlayer.Run(1);
		Loader.LoadLevel("C");
		UnityPlayer.Run(1);
		Loader.LoadLevel("B", false);
		UnityPlayer.Run(1);
		Assert.Equal("B", Application.loadedLevelName);
		Loader.GoBack();
		UnityPlayer.Run(1);
		Assert.Equal("A", Application.loadedLevelName);
	}

	// A notification tells the view that opened it which option was taken (Escape is -1), then closes.
	[Fact]
	public void NotificationOptionsGoToTheirSender()
	{
		Fresh();
		OptionRecorder sender = Build.View<OptionRecorder>("Sender", null, true);
		UINotificationView prompt = Build.View<UINotificationView>("Prompt", null, false);
		prompt.ShowNotification(sender);
		UnityPlayer.Frame();
		prompt.OnOptionClick(1);
		UnityPlayer.Run(0.2f);
		Assert.False(prompt.gameObject.activeSelf);
		prompt.ShowNotification(null);
		prompt.OnOptionClick(0);
		prompt.ShowNotification(sender);
		UnityPlayer.Frame();
		Input.PressKey(KeyCode.Escape);
		UnityPlayer.Run(0.2f);
		Assert.Equal(new List<int> { 1, -1 }, sender.Options);
		Assert.False(prompt.gameObject.activeSelf);
	}

	// Every locked item whose price in the table the coins cover counts, each against the whole balance.
	[Fact]
	public void TheBadgeCountsLockedItemsTheCoinsCover()
	{
		Fresh();
		GameProgress progress = MonoSingleton<UserDataManager>.Instance.gameProgress;
		int[] coins = { 1499, 1500, 2300, 4999, 5000, 13000, 35000 };
		int[] counts = { 0, 1, 2, 2, 6, 10, 15 };
		for (int i = 0; i < coins.Length; i++)
		{
			progress.coins = coins[i];
			Assert.Equal(counts[i], UserDataManager.AvailablePurchases);
		}
		progress.MagnetUnlock = true;
		progress.AlratorSamuraiUnlock = true;
		Assert.Equal(13, UserDataManager.AvailablePurchases);
	}

	[Fact]
	public void TheGateSpellsItsThreeDigits()
	{
		InAppManager gate = Fresh().AddComponent<InAppManager>();
		string[] words = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine" };
		HashSet<int> seen = new HashSet<int>();
		for (int i = 0; i < 50; i++)
		{
			string spoken = gate.getRandomSequence();
			Assert.Equal(3, gate.code.Length);
			Assert.Equal(string.Join(", ", gate.code.Select(d => words[d])), spoken);
			seen.UnionWith(gate.code);
		}
		Assert.Equal(10, seen.Count);
	}

	public class OptionRecorder : UIView
	{
		public List<int> Options = new List<int>();

		public override void OnNotificationResult(UINotificationView sender, int option)
		{
			Options.Add(option);
		}
	}

	// The menus' buttons click with the game's button sound through a canvas's AudioSource; with the sound turned
	// off in the settings they stay silent.
	[Fact]
	public void MenuButtonsClickWithTheButtonSoundUnlessSoundIsOff()
	{
		Fresh();
		HostRun.Boot(new ScoreServer());
		Application.LoadLevel("GameMap");
		UnityPlayer.Run(1);
		Func<bool> clicking = delegate
		{
			return Array.Exists(UnityEngine.Object.FindObjectsOfType<Canvas>(), delegate (Canvas c) { return c.GetComponent<AudioSource>().isPlaying; });
		};
		Assert.False(clicking());
		HostCommands.Click("ConfigButton");
		Assert.True(clicking());
		HostCommands.Click("SoundToggle");
		UnityPlayer.Run(2);
		HostCommands.Click("ConfigCloseButton");
		Assert.False(clicking());
	}

	static GameObject Fresh()
	{
		UnityPlayer.Reset();
		Environment.SetEnvironmentVariable("ALRATOR_DATA_PATH", Path.Combine(Path.GetTempPath(), "alrator-rules-" + Guid.NewGuid().ToString("N")));
		return new GameObject("Test");
	}

	static LevelTask Task(int coins)
	{
		LevelTask task = new LevelTask();
		task.targetValue = coins;
		return task;
	}

	static void LoadMap()
	{
		Application.LoadLevel("GameMap");
		UnityPlayer.Run(2);
	}

	static MapLevel Level(int number)
	{
		return UnityEngine.Object.FindObjectsOfType<MapLevel>().First(l => l.Level == number);
	}

	// Opens the level as the selector does: UserDataManager gets a copy of its saved data.
	static MapLevelData Open(int number)
	{
		MonoSingleton<MapManager>.Instance.OpenLevelSelectorView(Level(number));
		return MonoSingleton<UserDataManager>.Instance.CurrentLevelData;
	}

	// A run of that level, left as StopTracking leaves it, then back to the map.
	static void Finish(int number, int stars, int score)
	{
		MapLevelData run = Open(number);
		run.Stars = stars;
		run.Score = score;
		LoadMap();
	}
}
