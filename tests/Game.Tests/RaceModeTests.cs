// The race's other modes, each called during a run of the host's Game scene (in this process, level started from
// the map): head start, crash mode, revive, time attack, the speed-strip bonus with its stunt, the tunnel bonus, the
// rival (REV) battle and the fog wiper; and the rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class RaceModeTests
{
	const string Done = "{\"tutorialDone\":true}";
	// The first run's tutorial: each step waits at its trigger for its swipe; after the last a parked car waits in
	// the runner's lane.
	const string Tutorial = "swipe right;wait 6;swipe left;wait 5;swipe up;wait 5;swipe down";

	static string data;

	[Fact]
	public void HeadStartBoostsTheRunnerThroughWhatItMeetsIsCountedAndEndsInDrive()
	{
		Car car = Race(1, Done);
		HostRun.Play("key H;wait 1");
		Assert.Equal("HeadStart", car.currentState.name);
		Assert.True(car.boost.value > 0.9f && car.blinking > 0);
		Assert.Equal(1, (int)MapTests.Progress(data)["headStartsUsed"]);
		Assert.True(Until(delegate { return car.currentState.name != "HeadStart"; }, 10));
		Assert.Equal("Drive", car.currentState.name);
		Assert.True(GameManager.IsPlaying());
		Assert.True(car.boost.value < 0.1f);
	}

	// The chase camera keeps close behind the runner as it goes; the level's environment sets the light, the plain
	// costume off the beach plays the Normal music. A locale with comma decimals reads the costume's colour the same;
	// the camera rises and comes back down with the floating power-up, and blends into a fixed shot at its pace.
	[Fact]
	public void TheChaseCameraFollowsTheRunnerInItsEnvironmentsLightAndMusic()
	{
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
		Car car;
		try
		{
			car = Race(1, Done);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal(Color.white, car.color);
		// Kept going through whatever the road puts in its lane, as by a power-up.
		car.immunity = 200;
		Transform camera = GameManager.gameCamera.transform;
		Vector3 start = car.cachedTransform.position;
		HostRun.Play("wait 4");
		Vector3 runner = car.cachedTransform.position;
		Assert.True(Vector3.Distance(start, runner) > 30);
		Assert.InRange(Vector3.Distance(camera.position, runner), 2f, 15f);
		Assert.True(camera.InverseTransformPoint(runner).z > 0);
		Color ambient = RenderSettings.ambientLight;
		Assert.Equal(3f, ambient.r + ambient.g + ambient.b, 2);
		Assert.Equal(0.5f, GameObject.Find("Directional Light").GetComponent<Light>().intensity, 3);
		Assert.Equal("DrAlrator_Musica_Normal_Draft1", AudioManager.PlayedMusicName());

		// A fixed shot with a 1 s transition is about a quarter blended in after half a second.
		CameraPlacementData shot = new CameraPlacementData();
		shot.camera = new GameObject("Shot").AddComponent<Camera>();
		shot.transitionDuration = 1;
		GameManager.gameCamera.SetFixed(shot);
		HostRun.Play("wait 0.5");
		Assert.InRange(AlratorCamera.fixedWeight.value, 0.2f, 0.35f);

		// Floating, then another power-up before the camera has risen: it goes back down and stays there.
		HostRun.Play("key L;wait 0.2;key Q;wait 0.5");
		Assert.InRange(AlratorCamera.yOffset, -0.1f, 0f);
	}

	// A costume's own music is kept after the track builds its environment.
	[Fact]
	public void AnEquippedCostumePlaysItsOwnMusic()
	{
		Race(1, "{\"tutorialDone\":true,\"lastSelectedCar\":1}");
		Assert.Equal("DrAlrator_Musica_Bombero", AudioManager.PlayedMusicName());
	}

	[Fact]
	public void CrashModeSmashesTheParkedCarInsteadOfCrashingThenRaisesTheCrashMeterStep()
	{
		Car car = Race(1, null);
		HostRun.Play(Tutorial + ";key C;wait 0.5");
		Assert.True(car.crashMode);
		Assert.Equal(Vector3.one * 2, car.stuntTransform.localScale);
		Assert.True(Until(delegate { return Array.Exists(UnityEngine.Object.FindObjectsOfType<NPCCarDriver>(), delegate (NPCCarDriver d) { return d.crashed; }); }, 6));
		Assert.True(GameManager.IsPlaying());
		Assert.Equal("Drive", car.currentState.name);
		Assert.True(Until(delegate { return !car.crashMode; }, 8));
		Assert.Equal(Vector3.one, car.stuntTransform.localScale);
		Assert.Equal(1, GameManager.crashIncrementValueIdex);
	}

	[Fact]
	public void ReviveAfterACrashPutsTheRunnerBackInDriveAndBlinking()
	{
		Car car = Race(1, null);
		HostRun.Play(Tutorial);
		Assert.True(Until(delegate { return car.currentState.name == "Crash"; }, 10));
		Assert.False(GameManager.IsPlaying());
		// The hit on the car spins the runner; the shared max speed is held at 0.
		HostRun.Play("wait 0.5");
		Assert.True(Vector3.Dot(Vector3.up, car.stuntTransform.localRotation * Vector3.up) < 0.8f);
		Assert.Equal(0f, CarStatus.carMaxSpeed);
		GameManager.Instance.Revive();
		UnityPlayer.Frame();
		Assert.Equal("Drive", car.currentState.name);
		Assert.True(GameManager.IsPlaying());
		Assert.True(car.blinking > 4.9f);
		Assert.True(car.GetComponentInChildren<Collider>().enabled);
		Assert.Equal(15f, CarStatus.carMaxSpeed);
	}

	// While the first run waits at the tutorial's first step, the run is a time attack of the 60 s a start gives.
	[Fact]
	public void TimeAttackCountsSixtySecondsDownThenEndsTheRun()
	{
		Race(1, null);
		GameManager.SetTimeAttackMode(true);
		GameManager.RemainingTime = 60;
		HostRun.Play("wait 30");
		Assert.Equal(30, GameManager.RemainingTime, 1);
		Assert.True(GameManager.IsPlaying());
		HostRun.Play("wait 30.1");
		Assert.False(GameManager.IsPlaying());
		HostRun.Play("wait 2");
		Assert.Contains("FailTitle", HostCommands.Screen());
	}

	[Fact]
	public void TimeAttackRunOutDuringAStuntEndsTheRunOnlyAfterTheStunt()
	{
		Car car = Race(1, Done);
		GameManager.trackCreator.StartSpeedStripsMinigameAssembly();
		Assert.True(Until(delegate { return car.currentState.name == "Stunt"; }, 10));
		GameManager.SetTimeAttackMode(true);
		GameManager.RemainingTime = 0.1f;
		Assert.True(Until(delegate { return !GameManager.IsPlaying(); }, 5));
		Assert.Equal("Drive", car.currentState.name);
		Assert.True(car.previousState.name == "Stunt" && car.previousState.time > 0.5f);
	}

	[Fact]
	public void SpeedStripsLayTheirStretchWithAStuntThenGiveBackTheTrackAndTheRunnersPlace()
	{
		Car car = Race(1, Done);
		TrackCreator track = GameManager.trackCreator;
		List<TrackSegment> saved = new List<TrackSegment>(track.trackSegments);
		TrackSegment at = car.currentTrackSegment;
		float distance = car.totalDistance, start = Time.time;
		track.StartSpeedStripsMinigameAssembly();
		Assert.Equal(new string[] { "Speed Strips 40", "Speed Strips 45", "Stunt Ramp" }, track.trackSegments.ConvertAll(delegate (TrackSegment s) { return s.name; }).ToArray());
		Assert.Same(track.trackSegments[0], car.currentTrackSegment);
		Assert.DoesNotContain(saved, delegate (TrackSegment s) { return s.gameObject.activeSelf; });
		Assert.True(Until(delegate { return car.currentState.name == "Stunt"; }, 10));
		Assert.True(Until(delegate { return car.currentState.name == "Drive"; }, 3));
		Assert.True(Until(delegate { return car.currentTrackSegment == at; }, 10));
		Assert.InRange(Time.time - start, 15, 15.5f);
		Assert.Equal(saved, track.trackSegments);
		Assert.All(saved, delegate (TrackSegment s) { Assert.True(s.gameObject.activeSelf); });
		Assert.InRange(car.totalDistance, distance, distance + 0.5f);
		Assert.True(car.blinking > 4.9f);
	}

	[Fact]
	public void TheTunnelsRivalDropsCoinsForFifteenSecondsThenTheTrackAndTheRunnersPlaceComeBack()
	{
		Car car = Race(1, Done);
		TrackCreator track = GameManager.trackCreator;
		List<TrackSegment> saved = new List<TrackSegment>(track.trackSegments);
		TrackSegment at = car.currentTrackSegment;
		float start = Time.time;
		track.StartTunnelMinigameAssembly();
		Assert.Equal(new string[] { "Tunnel Entrance", "Tunnel 40" }, track.trackSegments.GetRange(0, 2).ConvertAll(delegate (TrackSegment s) { return s.name; }).ToArray());
		Assert.True(Until(delegate { return REVCarTunnelDriver.current != null && REVCarTunnelDriver.current.currentState.name == "Drive"; }, 3));
		REVCarTunnelDriver rival = REVCarTunnelDriver.current;
		// Nothing else spawns on the tunnel: every coin that shows up now is the rival's.
		List<Coin> before = new List<Coin>(UnityEngine.Object.FindObjectsOfType<Coin>());
		HashSet<Coin> dropped = new HashSet<Coin>();
		Assert.True(Until(delegate
		{
			dropped.UnionWith(Array.FindAll(UnityEngine.Object.FindObjectsOfType<Coin>(), delegate (Coin c) { return !before.Contains(c); }));
			return dropped.Count >= 6;
		}, 1));
		Assert.True(Until(delegate { return rival.currentState.name == "Escape"; }, 15));
		Assert.True(Until(delegate { return car.currentTrackSegment == at; }, 3));
		// 15 s of the rival, 2 s of its escape, then the flash that hides the swap.
		Assert.InRange(Time.time - start, 17, 17.5f);
		Assert.Equal(saved, track.trackSegments);
		Assert.False(rival.gameObject.activeSelf);
	}

	// A bonus ended early: its pieces go back to their pools and the road goes on from the saved end, as before.
	[Fact]
	public void ARestoredTrackGoesOnFromTheSavedEnd()
	{
		Race(1, Done);
		TrackCreator track = GameManager.trackCreator;
		List<TrackSegment> saved = new List<TrackSegment>(track.trackSegments);
		Vector3 end = saved[saved.Count - 1].connectionWorldPosition;
		track.StartSpeedStripsMinigameAssembly();
		List<TrackSegment> bonus = new List<TrackSegment>(track.trackSegments);
		HostRun.Play("wait 1");
		track.RestorePreviousTrack();
		Assert.DoesNotContain(bonus, delegate (TrackSegment s) { return s.gameObject.activeSelf; });
		Assert.True(Until(delegate { return !saved.Contains(track.trackSegments[track.trackSegments.Count - 1]); }, 10));
		TrackSegment next = track.trackSegments[track.trackSegments.Count - 1];
		Assert.True(Vector3.Distance(end, next.transform.position) < 0.01f, next.name + " at " + next.transform.position);
		Assert.Same(next, saved[saved.Count - 1].nextTrackSegment);
		Assert.DoesNotContain("Speed Strips", next.name);
	}

	[Fact]
	public void TheRevRivalSpeedsUpDrivesDroppingObstaclesAndEscapesAfterItsTime()
	{
		Battle();
		REVCarBattleDriver rival = REVCarBattleDriver.current;
		List<TrackSegment> segments = GameManager.trackCreator.trackSegments;
		Assert.True(Until(delegate { return rival.currentState.name == "SpeedUp"; }, 20));
		float start = Time.time;
		HostRun.Play("wait 3");
		Assert.Equal(0.2f, RenderSettings.ambientLight.g, 2);
		Assert.Equal("DrAlrator_Musica_Corredor", AudioManager.PlayedMusicName());
		Assert.True(rival.revCar.speed >= 15);
		Assert.True(Until(delegate { return rival.currentState.name == "Drive"; }, 15));
		HostRun.Play("wait 3");
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<REVCarObstacle>());
		// The battle's 60 s count from when the rival has caught up, after the pan of its speed-up.
		Assert.True(Until(delegate { return rival.currentState.name == "Escape"; }, 60));
		Assert.InRange(Time.time - start, 60, 65);
		HostRun.Play("wait 2.5");
		Assert.Equal(1f, RenderSettings.ambientLight.g, 2);
		// The level's environment names no music to go back to: the racer's music plays on.
		Assert.Equal("DrAlrator_Musica_Corredor", AudioManager.PlayedMusicName());
		Assert.True(Until(delegate { return REVCarBattleDriver.current == null; }, 10));
		Assert.True(Until(delegate { return !segments[segments.Count - 1].name.StartsWith("REV"); }, 10));
		Assert.True(GameManager.IsPlaying());
	}

	[Fact]
	public void TheRevRivalShakesOffTwoHitsAndEscapesOnTheThird()
	{
		Battle();
		REVCarBattleDriver rival = REVCarBattleDriver.current;
		Assert.True(Until(delegate { return rival.currentState.name == "Drive"; }, 40));
		for (int hit = 1; hit <= 2; hit++)
		{
			rival.GetHit();
			UnityPlayer.Frame();
			Assert.Equal("Hit", rival.currentState.name);
			Assert.True(Until(delegate { return rival.currentState.name != "Hit"; }, 7));
			Assert.Equal("Drive", rival.currentState.name);
		}
		rival.GetHit();
		Assert.True(Until(delegate { return rival.currentState.name == "Escape"; }, 3));
	}

	// Hits that come during an earlier hit's slowdown: the third one's escape is entered once and not cut short.
	[Fact]
	public void HitsInQuickSuccessionEndInOneEscape()
	{
		Battle();
		REVCarBattleDriver rival = REVCarBattleDriver.current;
		Assert.True(Until(delegate { return rival.currentState.name == "Drive"; }, 40));
		rival.GetHit();
		HostRun.Play("wait 3");
		rival.GetHit();
		HostRun.Play("wait 1");
		rival.GetHit();
		Assert.True(Until(delegate { return rival.currentState.name == "Escape"; }, 3));
		HostRun.Play("wait 2");
		Assert.Equal("Escape", rival.currentState.name);
		Assert.Equal("Hit", rival.previousState.name);
	}

	[Fact]
	public void TheFogWiperClearsTheFogWherePressed()
	{
		Race(1, Done);
		FogWiper wiper = UnityPlayer.SceneObjects().Find(delegate (GameObject go) { return go.name == "FogWiper"; }).GetComponent<FogWiper>();
		wiper.StartFogFade();
		HostRun.Play("wait 1");
		Assert.True(wiper.gameObject.activeSelf);
		Assert.Equal(1f, wiper.eraseHandUIWidget.alpha, 2);
		// The middle of the screen is the middle of what the particle camera sees: pressed there, let go, then the
		// pointer moves on; only the particle at the middle is wiped.
		Input.SetMousePosition(new Vector2(Screen.width / 2, Screen.height / 2));
		UnityPlayer.Frame();
		UICamera.Notify(wiper.gameObject, "OnPress", true);
		UnityPlayer.Frame();
		UICamera.Notify(wiper.gameObject, "OnPress", false);
		Input.SetMousePosition(new Vector2(Screen.width * 0.9f, Screen.height * 0.1f));
		HostRun.Play("wait 0.5");
		ParticleSystem.Particle[] fog = new ParticleSystem.Particle[100];
		Assert.Equal(45, wiper.GetComponentInChildren<ParticleSystem>().GetParticles(fog));
		for (int i = 0; i < 45; i++)
		{
			Assert.Equal(i == 22 ? 0 : 255, fog[i].color.a);
		}

		// No fog left: the wiper goes and its hand fades out.
		wiper.GetComponentInChildren<ParticleSystem>().SetParticles(fog, 0);
		HostRun.Play("wait 1.2");
		Assert.False(wiper.gameObject.activeSelf);
		Assert.Equal(0f, wiper.eraseHandUIWidget.panel.alpha);
	}

	// The magnet pulls coins in and each is counted once, at its value; a coin paid at the HUD flies in the overlay and
	// comes back from its pool in the world's layer.
	[Fact]
	public void MagnetCoinsCountOnceAndAPaidCoinComesBackInTheWorldsLayer()
	{
		Race(1, Done).EnableMagnet();
		HostRun.Play("wait 3");
		Assert.True(UserDataManager.globalTriggerData.coinHitsWithMagnetPower > 0);
		Assert.Equal(UserDataManager.Coins, UserDataManager.globalTriggerData.coinHitsWithMagnetPower + UserDataManager.globalTriggerData.coinHitsWithoutMagnetPower);

		SpawnPool pool = PoolManager.CreatePool("Reused");
		pool.AllocateInstancesForPrefab(RacePrefabs.Coin, 1);
		PoolManaged coin = pool.Spawn(RacePrefabs.Coin);
		UnityPlayer.Frame();
		coin.GetComponent<Coin>().GetPickedUp();
		Assert.True(Until(delegate { return !coin.gameObject.activeSelf; }, 2));
		Assert.Same(coin, pool.Spawn(RacePrefabs.Coin));
		Assert.Equal(RacePrefabs.Coin.layer, coin.gameObject.layer);
	}

	// Level 1's mission (run meters) has no prefab a spawner places: with its chance on, the road still goes on, each
	// segment spawned on and starting where the last one ends.
	[Fact]
	public void AMissionWhosePrefabNoSpawnerPlacesLeavesTheRoadAsItWas()
	{
		Race(1, Done);
		MonoSingleton<MissionManager>.Instance.CurrentMissions[0].increaseChance = 100;
		HostRun.Play("wait 8");
		List<TrackSegment> segments = GameManager.trackCreator.trackSegments;
		for (int i = 1; i < segments.Count; i++)
		{
			Assert.Equal(segments[i - 1].trackStartDistance + segments[i - 1].GetLength(0), segments[i].trackStartDistance, 2);
		}
		Assert.NotEmpty(segments[segments.Count - 1].spawnedObjectsList);
	}

	// A car ahead honks as the runner comes up, and only once: not again as the runner draws level with it.
	[Fact]
	public void ATrafficCarHonksOnceAsTheRunnerComesUp()
	{
		Car car = Race(1, Done);
		// The parked car the road puts in the runner's lane is smashed on the way, as by a power-up.
		car.immunity = 200;
		NPCCar jetta = Jetta(car);
		Assert.True(Until(delegate { return jetta.totalDistance - car.totalDistance < 14; }, 5));
		AudioSource horn = jetta.GetComponent<AudioSource>();
		Assert.True(horn.isPlaying);
		Assert.True(Until(delegate { return jetta.totalDistance - car.totalDistance < 1; }, 5));
		Assert.False(horn.isPlaying);
	}

	// A car under way whose ray meets an obstacle brakes to a stop, and stays braked once the obstacle is gone.
	[Fact]
	public void ATrafficCarBrakesForAnObstacleAhead()
	{
		NPCCar jetta = Jetta(Race(1, Done));
		HostRun.Play("wait 1");
		Assert.True(jetta.speed > 7);
		Transform driver = jetta.GetComponentInChildren<NPCCarDriver>().transform;
		GameObject obstacle = new GameObject("Obstacle");
		obstacle.tag = "Hit";
		obstacle.AddComponent<BoxCollider>();
		obstacle.transform.position = driver.position + driver.forward * 0.8f;
		UnityPlayer.Frame();
		obstacle.SetActive(false);
		HostRun.Play("wait 1");
		Assert.True(jetta.speed < 1, "speed " + jetta.speed);
	}

	// A Jetta (it drives the runner's way, slower) placed as a spawner places it: 22 m ahead, in the left lane.
	static NPCCar Jetta(Car car)
	{
		NPCCar jetta = PoolManager.SpawnPrefabWithName("Jetta").GetComponent<NPCCar>();
		TrackSegment at = car.currentTrackSegment;
		jetta.GetComponent<TrackLocationTracker>().SetLocation(at, 0, (car.distance + 22) / at.GetLength(0), -1);
		return jetta;
	}

	// Level 2 (its coin mission keeps the runner at the rival's pace; level 1's third one would speed it past) with the
	// battle's mode set and the runner kept immune, as by a power-up, so the drops it meets are smashed; returns once
	// the rival is spawned.
	static void Battle()
	{
		Race(2, Done).immunity = 200;
		GameManager.trackCreator.SendMessage("SetREVBattleAssemblyMode");
		Assert.True(Until(delegate { return REVCarBattleDriver.current != null; }, 10));
		UnityPlayer.Frame();
	}

	// The level started from the map as a player does, with fresh managers made from their prefab and the progress
	// given (level 2 opened by a saved map); returns the runner.
	static Car Race(int level, string progress)
	{
		UnityPlayer.Reset();
		data = Path.Combine(Path.GetTempPath(), "alrator-modes-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("ALRATOR_DATA_PATH", data);
		if (progress != null)
		{
			MapTests.SaveProgress(data, progress);
		}
		if (level == 2)
		{
			MapTests.SaveMap(data, 1);
		}
		// The map's level data is kept in a static across scenes; a new process would read it from this folder.
		typeof(MapManager).GetField("levelsData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new List<MapLevelData>());
		HostRun.Boot(new ScoreServer());
		Application.LoadLevel("GameMap");
		HostRun.Play("wait 1;click Level" + level + ";wait 1;click StartButton;wait 3");
		return GameManager.car;
	}

	// Frames until done, for at most that many game seconds.
	static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 1f / 60)
		{
			UnityPlayer.Frame();
		}
		return done();
	}
}
