// The scene "GameMap": the map with its four levels (MapManager, MapLevel, UIMapLevelView), the hub view with its
// popups (settings, level selector, reset and exit prompts).
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the "GameMap" scene when its registered callback runs. It creates a MapManager with one
/// MapLevel per row of the level table, then a canvas with the hidden popups and the visible hub
/// view, which holds references to those popups. Each table row is unpacked by position into a
/// level with its missions, friend markers, season decorations and a tappable marker with three
/// stars. The hub view and the MapManager share one level selector, and the settings view shares
/// the reset prompt with the hub.
/// </summary>
public static class MapScene
{
	// Per level: environment, track difficulty, min and max spawner difficulty, target score, mission type and the
	// three targets (rising, as MissionManager measures each mission's progress from the previous target).
	static readonly object[][] Levels =
	{
		new object[] { MapEnvironments.Default, MapDifficulty.Tutorial, 0, 2, 300, TaskType.runMeters, new int[] { 50, 150, 300 } },
		new object[] { MapEnvironments.Default, MapDifficulty.Easy, 1, 3, 400, TaskType.coinHits, new int[] { 10, 25, 50 } },
		new object[] { MapEnvironments.Default, MapDifficulty.Medium, 2, 4, 500, TaskType.jumpedTacos, new int[] { 1, 3, 5 } },
		new object[] { MapEnvironments.Beach, MapDifficulty.Hard, 2, 4, 600, TaskType.jumpMayanCalendar, new int[] { 1, 2, 3 } }
	};

	public static void Register()
	{
		// Only the Scene delegate is handed over, so the levels and views are built each time that
		// callback runs, not at registration.
		UnityPlayer.RegisterScene("GameMap", Scene);
	}

	static void Scene()
	{
		// Unity UI buttons and toggles receive clicks only through an EventSystem, so it is
		// created before any view.
		Build.EventSystem();
		MapManager map = Build.Add<MapManager>("Map", null);
		for (int i = 0; i < Levels.Length; i++)
		{
			// Levels are numbered from 1, so row 0 becomes "MapLevel1" with marker "Level1".
			Level(map.transform, i + 1, Levels[i]);
		}

		// The popups come before the hub view: a popup the hub opens on Escape then gets its first Update in the
		// next frame, so the same key press does not also close it.
		Canvas canvas = Build.Canvas("Canvas", null);
		UINotificationView exit = Prompt("ExitGameView", canvas.transform, "Quit the game?", "ExitYes", "ExitNo");
		UINotificationView reset = Prompt("ConfirmResetView", canvas.transform, "Erase all progress?", "ResetYes", "ResetNo");
		// The reset prompt must already exist here, because the settings view keeps it to open on
		// its reset button.
		UIConfigView config = Config(canvas.transform, reset);
		UILevelSelectorView selector = Selector(canvas.transform);

		UIMapView view = Build.View<UIMapView>("MapView", canvas.transform, true);
		view.CoinsText = Build.Text("CoinsText", view.transform, "");
		MapScenes.Button("ConfigButton", view.transform, view.OnConfigClick);
		MapScenes.Button("ShopButton", view.transform, view.OnShopClick);
		MapScenes.Button("FacebookButton", view.transform, view.OnFacebookClick);
		view.ShopNotification = Build.UI("ShopNotification", view.transform);
		view.ShopNotificationLabel = Build.Text("ShopNotificationLabel", view.ShopNotification.transform, "");
		view.ExitGameView = exit;
		view.ConfirmResetView = reset;
		view.ConfigView = config;
		// The chained assignment gives the hub view and the MapManager the same selector instance.
		view.LevelSelectorView = map.LevelSelectorView = selector;
		// Added last, the decorations are the canvas's last children and so draw over the views.
		Decorations(canvas.transform);
	}

	// The season decorations, hidden until the costume of their season is chosen.
	static void Decorations(Transform parent)
	{
		foreach (SeasonUIType type in new SeasonUIType[] { SeasonUIType.Hallowen, SeasonUIType.Valentine })
		{
			// The object name comes from the enum value, for example "HallowenDecoration".
			SeasonUI decoration = Build.UI(type + "Decoration", parent).AddComponent<SeasonUI>();
			decoration.Type = type;
			Build.Text("Season", decoration.transform, type.ToString());
			decoration.gameObject.SetActive(false);
		}
	}

	static void Level(Transform map, int number, object[] data)
	{
		MapLevel level = Build.Add<MapLevel>("MapLevel" + number, map);
		// Each cast expects the column order of the table; a row with a wrong type at a position
		// throws InvalidCastException here. Row 2, for example, gives Easy, spawner difficulty 1
		// to 3 and target score 400.
		level.Environment = (MapEnvironments)data[0];
		level.TrackDifficulty = (MapDifficulty)data[1];
		level.MinLevelDificulty = (int)data[2];
		level.MaxLevelDificulty = (int)data[3];
		level.TargetScore = (int)data[4];
		// Speed is not in the table, so every level gets the same 15.
		level.MaxLevelSpeed = 15;
		int[] targets = (int[])data[6];
		// One mission per target, all with the row's type: row 1 gives three runMeters missions
		// with targets 50, 150 and 300.
		level.Missions = new LevelTask[targets.Length];
		for (int i = 0; i < targets.Length; i++)
		{
			level.Missions[i] = new LevelTask();
			level.Missions[i].Type = (TaskType)data[5];
			level.Missions[i].targetValue = targets[i];
		}
		level.CurrentLevelParticles = Build.Object("CurrentLevelParticles", level.transform);
		// The cast requires that Build.UI gives its object a RectTransform; otherwise it throws.
		level.FbFriendsParent = (RectTransform)Build.UI("FbFriends", level.transform).transform;
		level.MapFbFriendPrefab = MapAssets.FbFriendMarker;
		// Each level gets its own pair of season decorations, besides the pair on the canvas.
		Decorations(level.transform);

		// The marker the player taps: a view on a child of the level (it hands the click to its parent's MapLevel).
		UIMapLevelView marker = Build.View<UIMapLevelView>("Level" + number, level.transform, true);
		level.MapLevelView = marker;
		marker.LevelLabel = Build.Text("LevelNumber", marker.transform, "");
		marker.Background = Build.Image("Background", marker.transform);
		// Three stars match the three mission targets of every row.
		marker.Stars = new MeshRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			MeshRenderer star = Build.Add<MeshRenderer>("Star" + (i + 1), marker.transform);
			// Each star gets its own new material, so changing one star's material leaves the
			// others untouched.
			star.sharedMaterial = new Material(new Shader());
			Build.Add<ParticleSystem>("Sparks", star.transform);
			marker.Stars[i] = star;
		}
	}

	// A yes/no prompt: option 0 and option 1.
	static UINotificationView Prompt(string name, Transform parent, string question, string yes, string no)
	{
		UINotificationView prompt = Build.View<UINotificationView>(name, parent, false);
		Build.Text("Question", prompt.transform, question);
		// The delegates capture the local prompt, so each button reports to its own view: yes
		// sends 0 and no sends 1.
		MapScenes.Button(yes, prompt.transform, delegate { prompt.OnOptionClick(0); });
		MapScenes.Button(no, prompt.transform, delegate { prompt.OnOptionClick(1); });
		return prompt;
	}

	static UIConfigView Config(Transform parent, UINotificationView reset)
	{
		UIConfigView config = Build.View<UIConfigView>("ConfigView", parent, false);
		Build.Text("Title", config.transform, "Settings");
		config.MusicToggle = Build.Toggle("MusicToggle", config.transform, true);
		// The listener is added after the toggle is created already on, so that starting value
		// does not call OnMusicToggle.
		config.MusicToggle.onValueChanged.AddListener(config.OnMusicToggle);
		config.SFXToggle = Build.Toggle("SoundToggle", config.transform, true);
		config.SFXToggle.onValueChanged.AddListener(config.OnSoundToggle);
		Button facebook = MapScenes.Button("ConfigFacebookButton", config.transform, config.OnFacebookClick);
		// The status text is a child of the Facebook button, so it shows and hides with it.
		config.FbStatusText = Build.Text("FbStatusText", facebook.transform, "");
		MapScenes.Button("CreditsButton", config.transform, config.OnCreditsBtn);
		MapScenes.Button("PrivacyButton", config.transform, config.OnPrivacyBtn);
		MapScenes.Button("ResetButton", config.transform, config.OnConfirmResetClick);
		// Closing sends -1, which keeps it apart from the prompt options 0 and 1.
		MapScenes.Button("ConfigCloseButton", config.transform, delegate { config.OnOptionClick(-1); });
		config.ConfirmResetView = reset;
		return config;
	}

	static UILevelSelectorView Selector(Transform parent)
	{
		UILevelSelectorView selector = Build.View<UILevelSelectorView>("LevelSelectorView", parent, false);
		selector.LevelName = Build.Text("LevelName", selector.transform, "");
		selector.CurrentObjective = Build.Text("CurrentObjective", selector.transform, "");

		Slider bar = Build.UI("ObjectiveProgress", selector.transform).AddComponent<Slider>();
		UIMissionProgress progress = bar.gameObject.AddComponent<UIMissionProgress>();
		progress.MissionTarget = Build.Image("MissionIcon", bar.transform);
		// The progress stars start off.
		progress.Star1 = Build.Toggle("ProgressStar1", bar.transform, false);
		progress.Star2 = Build.Toggle("ProgressStar2", bar.transform, false);
		progress.Star3 = Build.Toggle("ProgressStar3", bar.transform, false);
		progress.MissionTargets = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			progress.MissionTargets[i] = Build.Text("Target" + (i + 1), bar.transform, "");
		}
		selector.ObjectiveProgress = progress;

		selector.StarsToggle = new Toggle[3];
		for (int i = 0; i < 3; i++)
		{
			selector.StarsToggle[i] = Build.Toggle("SelectorStar" + (i + 1), selector.transform, false);
			// Set to not interactable, these stars can only show a level's earned stars; taps do
			// not change them.
			selector.StarsToggle[i].interactable = false;
		}

		selector.FbConnect = Build.UI("FbConnect", selector.transform);
		MapScenes.Button("SelectorFacebookButton", selector.FbConnect.transform, selector.OnFacebookClick);
		selector.FbFriends = Build.UI("FbFriends", selector.transform);
		selector.FbFriendsRankin = FriendRows(selector.FbFriends.transform);

		MapScenes.Button("StartButton", selector.transform, selector.OnStartLevel);
		MapScenes.Button("SelectorCloseButton", selector.transform, delegate { selector.OnOptionClick(-1); });
		return selector;
	}

	// The friends' ranking rows of the selector and the win popup.
	public static UIFbFriendScore[] FriendRows(Transform parent)
	{
		// The count is fixed at three rows, whatever the number of friends.
		UIFbFriendScore[] rows = new UIFbFriendScore[3];
		for (int i = 0; i < 3; i++)
		{
			rows[i] = Build.UI("Friend" + (i + 1), parent).AddComponent<UIFbFriendScore>();
			rows[i].ProfilePic = Build.UI("ProfilePic", rows[i].transform).AddComponent<RawImage>();
			rows[i].ScoreLabel = Build.Text("Score", rows[i].transform, "");
		}
		return rows;
	}
}
