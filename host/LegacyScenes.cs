// The older NGUI flow's scenes: "SplashScreens" (its first scene: two splash panels while "Game" loads),
// "MainMenu" (menu, settings, Facebook button, garage with its transition, viewport camera, tutorial hand) and
// "LoadingScreen" (loads the scene PlayerPrefs "loadScreen" names).
using UnityEngine;

/// <summary>
/// Builds the NGUI scenes with pixel-scaled UI roots, and wires buttons that call MainMenu by
/// message name rather than through uGUI events.
/// </summary>
public static class LegacyScenes
{
	/// <summary>
	/// This is separate from GameHost.FirstScene ("Splash"), which is the uGUI flow's first scene.
	/// </summary>
	public const string FirstScene = "SplashScreens";

	public static void Register()
	{
		// This must run before any of these scenes loads. ResolutionSwitch reads
		// LegacyAssets.ReferenceAtlas and ReferenceFont, which this call sets.
		LegacyAssets.Register();
		UnityPlayer.RegisterScene(FirstScene, delegate
		{
			Camera uiCamera;
			Transform root = UIRoot(out uiCamera);
			ResolutionSwitch(root);
			// SplashScreens sits at the scene root, not under the UI root, so the root's pixel
			// scale does not touch it.
			SplashScreens splash = Build.Add<SplashScreens>("SplashScreens", null);
			splash.uiCam = uiCamera;
			splash.valmedorLogoPanel = Panel("LogoPanel", root, "Logo", "Studio");
			splash.gameTitleScreen = Panel("TitlePanel", root, "Title", "Alrator");
			// Only the logo panel shows at first. The title panel starts hidden.
			splash.gameTitleScreen.gameObject.SetActive(false);
		});
		UnityPlayer.RegisterScene("MainMenu", MainMenuScene);
		UnityPlayer.RegisterScene("LoadingScreen", delegate
		{
			Camera uiCamera;
			Panel("LoadingPanel", UIRoot(out uiCamera), "Loading", "Loading");
			Build.Add<LoadingScreenManager>("LoadingScreenManager", null);
		});
	}

	static void MainMenuScene()
	{
		Camera uiCamera;
		Transform root = UIRoot(out uiCamera);
		ResolutionSwitch(root);
		MainMenu menu = Build.Add<MainMenu>("MainMenu", null);
		// Every ButtonMessage below targets this object. Each message string must name a method on
		// MainMenu.
		GameObject go = menu.gameObject;

		// The menu is hidden in the scene; Start shows it unless the last visit ended in the garage.
		menu.mainScene02 = Build.Object("MainScene", root);
		Label("MenuTitle", menu.mainScene02.transform, "Alrator");
		menu.menuButtons = Build.Object("MenuButtons", menu.mainScene02.transform);
		Button("PlayButton", menu.menuButtons.transform, "Play", go, "PressedPlay");
		Button("GarageButton", menu.menuButtons.transform, "Garage", go, "MoveMenuOnTransition");
		Button("SettingsButton", menu.menuButtons.transform, "Settings", go, "OpenSettings");
		UILabel facebook = Clickable("FacebookButton", menu.menuButtons.transform, "Log In");
		// The Facebook label has a collider but no ButtonMessage. FBConnect gets the label as its
		// Status.
		facebook.gameObject.AddComponent<FBConnect>().Status = facebook;
		menu.settingsObject = Build.Object("Settings", menu.mainScene02.transform);
		Label("SettingsTitle", menu.settingsObject.transform, "Settings");
		Button("CloseSettingsButton", menu.settingsObject.transform, "Close", go, "CloseSettings");
		menu.mainScene02.SetActive(false);

		// The garage room and its UI; the transition pieces wait off screen until MoveMenuOnTransition.
		Garage garage = Build.Add<Garage>("GarageRoom", null);
		garage.slidingDoor = Build.Object("SlidingDoor", garage.transform);
		garage.slidingDoor.AddComponent<Animation>();
		garage.platform = Build.Object("Platform", garage.transform);
		garage.leftDoor = Build.Object("LeftDoor", garage.transform);
		garage.rightDoor = Build.Object("RightDoor", garage.transform);
		garage.sunShafts = Build.Object("SunShafts", garage.transform);
		garage.upgradeGunTransform = Build.Object("UpgradeGun", garage.transform).transform;
		garage.upgradeGunForeArmTransform = Build.Object("UpgradeGunForeArm", garage.upgradeGunTransform).transform;
		garage.garageSmokePuff = Inactive("SmokePuff", garage.transform);
		garage.garageUpgradeGunRay = Inactive("UpgradeGunRay", garage.upgradeGunTransform);
		garage.garageUnlockParticles = Inactive("UnlockParticles", garage.transform);
		GameObject garageUI = Build.Object("GarageUI", root);
		Label("GarageTitle", garageUI.transform, "Garage");
		Button("RaceButton", garageUI.transform, "Race", go, "PressedPlay");
		// Positions are in root pixels. Half the screen height is 360 px, so y = -500 sits below
		// the screen. x = ±800 passes the 640 px half-width of a 16:9 screen.
		menu.transitionDownGarage01 = Piece("TransitionDownGarage01", garageUI.transform, -400, 200);
		menu.transitionDownGarage02 = Piece("TransitionDownGarage02", garageUI.transform, 400, 100);
		menu.transitionDownGarage03 = Piece("TransitionDownGarage03", garageUI.transform, -200, -500);
		menu.transitionDownGarage04 = Piece("TransitionDownGarage04", garageUI.transform, 200, -500);
		menu.transitionLeftGarage01 = Piece("TransitionLeftGarage01", garageUI.transform, -800, 0);
		menu.transitionRightGarage01 = Piece("TransitionRightGarage01", garageUI.transform, 800, 0);
		// The 3D room and its UI form one group, so MainMenu can show or hide the garage as a
		// pair.
		menu.garageScene = new GameObject[] { garage.gameObject, garageUI };

		// The garage camera draws into the screen rect between two corners of the garage UI (off while hidden);
		// in the garage, input that hits no widget falls through to it.
		UIViewport viewport = Build.Add<Camera>("GarageCamera", null).gameObject.AddComponent<UIViewport>();
		viewport.sourceCamera = uiCamera;
		// The corners at ±180 px mark a 360 × 360 px square centred on the screen.
		viewport.topLeft = Piece("ViewTopLeft", garageUI.transform, -180, 180).transform;
		viewport.bottomRight = Piece("ViewBottomRight", garageUI.transform, 180, -180).transform;
		menu.cam = viewport.gameObject;

		// The tutorial's hint hand, arrow and double-tap circles, hidden until a step shows them.
		TutorialManager tutorial = Build.Add<TutorialManager>("Tutorial", root);
		tutorial.textObject = Label("TutorialText", tutorial.transform, "Swipe to move");
		tutorial.tutorialBackground = Build.Object("TutorialBackground", tutorial.transform);
		tutorial.instructionsHand = Build.Add<UISprite>("Hand", tutorial.transform).gameObject;
		tutorial.instructionsArrow = Build.Add<UISprite>("Arrow", tutorial.transform).gameObject;
		tutorial.instructionsHandDoubleTap = Build.Object("DoubleTapHand", tutorial.transform);
		tutorial.innerCircle = Build.Add<UISprite>("InnerCircle", tutorial.instructionsHandDoubleTap.transform);
		tutorial.middleCircle = Build.Add<UISprite>("MiddleCircle", tutorial.instructionsHandDoubleTap.transform);
		tutorial.outerCircle = Build.Add<UISprite>("OuterCircle", tutorial.instructionsHandDoubleTap.transform);
		// Iterating a Transform visits direct children only. The three circles stay active but are
		// hidden through DoubleTapHand, and the Tutorial object itself stays active.
		foreach (Transform element in tutorial.transform)
		{
			element.gameObject.SetActive(false);
		}
	}

	// An NGUI root: pixel coordinates (scale 2/720) seen by an orthographic camera of size 1 with UICamera.
	static Transform UIRoot(out Camera camera)
	{
		Transform root = Build.Object("UI Root", null).transform;
		// One pixel is 2/720 world units. With orthographicSize 1, the camera sees 2 units of
		// height, so 720 pixels fill the screen height.
		root.localScale = Vector3.one * (2f / 720f);
		camera = Build.Add<Camera>("UICamera", root);
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		// The camera is a child of the scaled root. Its local z of -700 is about -1.94 world
		// units, in front of widgets at z 0.
		camera.transform.localPosition = new Vector3(0f, 0f, -700f);
		camera.gameObject.AddComponent<UICamera>();
		return root;
	}

	static void ResolutionSwitch(Transform root)
	{
		ResolutionSwitchController resolution = root.gameObject.AddComponent<ResolutionSwitchController>();
		resolution.ReferenceAtlas = LegacyAssets.ReferenceAtlas;
		resolution.ReferenceFont = LegacyAssets.ReferenceFont;
		// These names match what LegacyAssets registers; for example, "MenuAtlasSD" lives at
		// "GUI/SD/MenuAtlasSD".
		resolution.SDAtlasName = LegacyAssets.AtlasName + "SD";
		resolution.HDAtlasName = LegacyAssets.AtlasName + "HD";
		resolution.SHDAtlasName = LegacyAssets.AtlasName + "SHD";
		resolution.SDFontName = LegacyAssets.FontName + "SD";
		resolution.HDFontName = LegacyAssets.FontName + "HD";
		resolution.SHDFontName = LegacyAssets.FontName + "SHD";
	}

	static UIPanel Panel(string name, Transform parent, string labelName, string text)
	{
		UIPanel panel = Build.Add<UIPanel>(name, parent);
		Label(labelName, panel.transform, text);
		return panel;
	}

	static UILabel Label(string name, Transform parent, string text)
	{
		UILabel label = Build.Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	// A widget with a collider: what NGUI's UICamera can touch.
	static UILabel Clickable(string name, Transform parent, string text)
	{
		UILabel label = Label(name, parent, text);
		// A widget with a collider shows as clickable in HostCommands.Screen. Because it has no
		// IPointerClickHandler, HostCommands.Click sends it OnClick through UICamera.Notify.
		label.gameObject.AddComponent<BoxCollider>();
		return label;
	}

	static void Button(string name, Transform parent, string text, GameObject target, string message)
	{
		// On OnClick, ButtonMessage calls target.SendMessage(message). A misspelt name does
		// nothing at build time and only shows when the button is tapped.
		ButtonMessage button = Clickable(name, parent, text).gameObject.AddComponent<ButtonMessage>();
		button.target = target;
		button.functionName = message;
	}

	static GameObject Piece(string name, Transform parent, float x, float y)
	{
		GameObject go = Build.Object(name, parent);
		// The local position is in UI-root pixels, because every parent used here sits under the
		// root's 2/720 scale.
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static GameObject Inactive(string name, Transform parent)
	{
		GameObject go = Build.Object(name, parent);
		// The object is built and then deactivated, so Garage receives a reference it can switch
		// on later.
		go.SetActive(false);
		return go;
	}
}
