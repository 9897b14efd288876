// The "Game" scene: the race. Chase camera (it loads the runner), environments (and the rival battle's overlay),
// pools, the track creator with its spawner and tunnel pieces, the tutorial, the fog wiper (an NGUI camera, hidden
// until its fog starts), and the "UI" canvas with the HUD and its popups (pause, exit prompt, power-up timer,
// objective notice, win and fail).
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
	public static void Register()
	{
		RacePrefabs.Register();
		RaceAssets.Register();
		UnityPlayer.RegisterScene("Game", Scene);
	}

	static void Scene()
	{
		GameObject cameraObject = Build.Object("Main Camera", null);
		cameraObject.tag = "MainCamera";
		cameraObject.AddComponent<Camera>();
		Skybox skybox = cameraObject.AddComponent<Skybox>();
		cameraObject.AddComponent<AlratorCamera>();

		EnvironmentManager environments = Build.Add<EnvironmentManager>("Environment", null);
		environments.mainLight = Build.Add<Light>("Directional Light", environments.transform);
		environments.environments = new EnvironmentManager.Environment[RaceAssets.Environments.Length];
		Material[] skyboxes = new Material[RaceAssets.Environments.Length];
		for (int i = 0; i < skyboxes.Length; i++)
		{
			skyboxes[i] = new Material(new Shader());
			EnvironmentManager.Environment environment = new EnvironmentManager.Environment();
			environment.name = RaceAssets.Environments[i];
			environment.skyboxMaterial = skyboxes[i];
			environment.objects = new GameObject[] { Build.Object(environment.name + " Props", environments.transform) };
			// No music of its own (empty, as an inspector string): Car.Start picks the run's music by costume.
			environment.musicName = "";
			environments.environments[i] = environment;
		}
		// The battle's overlay: red light and the racer's music until the rival escapes.
		environments.REVEnvironment = new EnvironmentManager.Environment();
		environments.REVEnvironment.name = "REV";
		environments.REVEnvironment.ambientLightColor = environments.REVEnvironment.fogColor = new Color(0.8f, 0.2f, 0.2f);
		environments.REVEnvironment.musicName = "DrAlrator_Musica_Corredor";
		environments.REVEnvironment.objects = new GameObject[0];

		Build.Add<PoolManager>("PoolManager", null);
		TrackCreator track = Build.Add<TrackCreator>("TrackCreator", null);
		track.environments = RaceAssets.Environments;
		track.tunnelSegments = RaceAssets.TunnelSegments;
		track.segmentSpawner = track.gameObject.AddComponent<TrackSegmentSpawner>();
		track.segmentSpawner.tutorialSegments = RaceAssets.TutorialSpawners;
		Set(track, "skyboxReference", skybox);
		Set(track, "skyboxMats", skyboxes);
		// Its inspector value: no step done yet (the enum's first value, Introduction, would start none).
		Build.Add<TutorialLogic>("TutorialLogic", null).lastTutorialStep = TutorialLogic.TutorialStep.None;

		Fog();
		Build.EventSystem();
		Canvas canvas = Build.Canvas("UI", null);
		Hud(canvas.transform);
		Tutorial(canvas.transform);
	}

	// The fog wiper: a camera whose UICamera gives it the touch, the fog its particles hold (a grid 10 m apart over
	// what its particle camera sees: 50 m ahead, 50 x 100 m) and the hand that shows where to wipe.
	static void Fog()
	{
		GameObject go = Build.Object("FogWiper", null);
		go.SetActive(false);
		go.AddComponent<Camera>().orthographic = true;
		go.AddComponent<UICamera>();
		FogWiper wiper = go.AddComponent<FogWiper>();
		ParticleSystem fog = Build.Add<ParticleSystem>("Fog", go.transform);
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[45];
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].position = new Vector3(i % 5 * 10 - 20, i / 5 * 10 - 40, 50);
			particles[i].color = Color.white;
		}
		fog.SetParticles(particles, particles.Length);
		// The hand is in the UI beside the wiper, not under it, and hidden until the fog starts.
		UIPanel hand = Build.Add<UIPanel>("HandPanel", null);
		hand.alpha = 0;
		wiper.eraseHandUIWidget = Build.Add<UISprite>("EraseHand", hand.transform);
	}

	// TrackCreator keeps these two as [SerializeField] privates, set as the inspector would.
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
	}

	static void Hud(Transform canvas)
	{
		UIHUDView hud = Build.View<UIHUDView>("HUD", canvas, true);
		hud.ScoreText = Build.Text("ScoreText", hud.transform, "0");
		hud.CoinsText = Build.Text("CoinsText", hud.transform, "0");
		hud.CoinsTransform = (RectTransform)hud.CoinsText.transform;
		hud.CoinsTransform.position = new Vector3(60, Screen.height - 60, 0);
		hud.MissionProgress = MissionBar("MissionBar", hud.transform, "");
		hud.MissionProgress.ObjectiveCompletedNotification = Build.View<UIObjectiveNotification>("ObjectiveView", hud.transform, false);
		Build.Text("ObjectiveText", hud.MissionProgress.ObjectiveCompletedNotification.transform, "Objective completed!");
		Build.Button("PauseButton", hud.transform, hud.OnPauseBtn);
		Build.Button("ResetButton", hud.transform, hud.OnGameReset);
		Build.Button("ShopButton", hud.transform, hud.OnShopClick);

		UITimerNotificationView timer = Build.View<UITimerNotificationView>("TimerView", hud.transform, false);
		timer.TimerText = Build.Text("TimerText", timer.transform, "");
		timer.TimerFill = Build.Image("TimerFill", timer.transform);
		timer.Icon = Build.Image("TimerIcon", timer.transform);
		timer.Icons = new Sprite[System.Enum.GetValues(typeof(TimerType)).Length];
		for (int i = 0; i < timer.Icons.Length; i++)
		{
			timer.Icons[i] = new Sprite();
			timer.Icons[i].name = ((TimerType)i).ToString();
		}
		hud.TimerNotificationView = timer;

		UIPauseView pause = Build.View<UIPauseView>("PauseView", hud.transform, false);
		Build.Text("PauseTitle", pause.transform, "Pause");
		pause.CoinsLabel = Build.Text("PauseCoins", pause.transform, "");
		pause.ScoreLabel = Build.Text("PauseScore", pause.transform, "");
		pause.MusicToggle = Build.Toggle("MusicToggle", pause.transform, true);
		pause.MusicToggle.onValueChanged.AddListener(pause.OnMusicToggle);
		pause.SFXToggle = Build.Toggle("SoundToggle", pause.transform, true);
		pause.SFXToggle.onValueChanged.AddListener(pause.OnSoundToggle);
		Build.Button("ResumeButton", pause.transform, pause.OnPlayBtn);
		Build.Button("MenuButton", pause.transform, pause.OnBackToMenu);
		hud.PauseView = pause;

		UINotificationView exit = Build.View<UINotificationView>("ExitView", hud.transform, false);
		Build.Text("Question", exit.transform, "Leave the level?");
		Build.Button("ExitYes", exit.transform, delegate { exit.OnOptionClick(0); });
		Build.Button("ExitNo", exit.transform, delegate { exit.OnOptionClick(1); });
		hud.ExitGameView = exit;

		// The two popups sit two levels below the canvas (their Initialize sets its render mode) and keep the
		// names UINotificationView exempts from the back key.
		UIGameOverWinView win = Build.View<UIGameOverWinView>("GameOverView", hud.transform, false);
		Build.Text("WinTitle", win.transform, "Level passed!");
		win.CurrentObjective = Build.Text("CurrentObjective", win.transform, "");
		win.ObjectiveProgress = MissionBar("ObjectiveBar", win.transform, "Win");
		win.CoinsLabel = Build.Text("CoinsLabel", win.transform, "");
		win.ScoreLabel = Build.Text("ScoreLabel", win.transform, "");
		win.HighScoreLabel = Build.Text("HighScoreLabel", win.transform, "");
		win.Stars = Stars(win.transform, "WinStar");
		win.FbFriends = Build.Object("FbFriends", win.transform);
		win.FbFriendsRankin = MapScene.FriendRows(win.FbFriends.transform);
		win.FbConnect = Build.Button("FacebookButton", win.transform, win.OnFacebookClick).gameObject;
		win.FbShare = Build.Button("ShareButton", win.transform, win.PostOnFB).gameObject;
		win.ShopNotification = Build.Object("ShopBadge", win.transform);
		win.ShopNotificationLabel = Build.Text("ShopBadgeCount", win.ShopNotification.transform, "");
		Build.Button("BackButton", win.transform, win.OnBackToMenu);
		hud.GameOverWinView = win;

		UIGameOverFailView fail = Build.View<UIGameOverFailView>("GameOverFailView", hud.transform, false);
		Build.Text("FailTitle", fail.transform, "Try again!");
		fail.CurrentObjective = Build.Text("CurrentObjective", fail.transform, "");
		fail.ObjectiveProgress = MissionBar("ObjectiveBar", fail.transform, "Fail");
		fail.CoinsLabel = Build.Text("CoinsLabel", fail.transform, "");
		fail.ScoreLabel = Build.Text("ScoreLabel", fail.transform, "");
		fail.HighScoreLabel = Build.Text("HighScoreLabel", fail.transform, "");
		fail.Stars = Stars(fail.transform, "FailStar");
		fail.ShopNotification = Build.Object("ShopBadge", fail.transform);
		fail.ShopNotificationLabel = Build.Text("ShopBadgeCount", fail.ShopNotification.transform, "");
		Build.Button("BackButton", fail.transform, fail.OnBackToMenu);
		hud.GameOverFailView = fail;
	}

	// A three-star bar: the slider it drives, the first mission's icon and the three targets.
	static UIMissionProgress MissionBar(string name, Transform parent, string prefix)
	{
		GameObject go = Build.UI(name, parent);
		go.AddComponent<Slider>();
		UIMissionProgress bar = go.AddComponent<UIMissionProgress>();
		bar.MissionTarget = Build.Image(prefix + "MissionIcon", go.transform);
		Toggle[] stars = Stars(go.transform, prefix + "BarStar");
		bar.Star1 = stars[0];
		bar.Star2 = stars[1];
		bar.Star3 = stars[2];
		bar.MissionTargets = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			bar.MissionTargets[i] = Build.Text(prefix + "Target" + (i + 1), go.transform, "");
		}
		return bar;
	}

	static Toggle[] Stars(Transform parent, string name)
	{
		Toggle[] stars = new Toggle[3];
		for (int i = 0; i < 3; i++)
		{
			stars[i] = Build.Toggle(name + (i + 1), parent, false);
		}
		return stars;
	}

	// The swipe hint: a hand and an arrow over a dimming image, shown while a tutorial step waits.
	static void Tutorial(Transform canvas)
	{
		GameObject go = Build.UI("TutorialView", canvas);
		Image dim = go.AddComponent<Image>();
		dim.enabled = false;
		UITutorialView view = go.AddComponent<UITutorialView>();
		view.imageScript = dim;
		view.mano = Build.Image("Hand", go.transform).gameObject;
		view.flecha = Build.Image("Arrow", go.transform).gameObject;
		Build.Text("TutorialHint", view.flecha.transform, "Swipe");
	}
}
