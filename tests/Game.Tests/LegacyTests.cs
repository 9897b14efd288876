using System;
using System.IO;
using UnityEngine;
using Xunit;

// The older NGUI flow, through the host: the splash screens hold the game's load.
public class LegacyTests
{
	static string[] Screens(string output)
	{
		return output.Split("scene: ");
	}

	[Fact]
	public void SplashShowsLogoThenTitleAndHoldsTheGameLoadUntilTheyEnd()
	{
		string[] screens = Screens(new HostRun().Run("screen;wait 2.1;screen;wait 2.7;screen;wait 0.4;screen", "SplashScreens"));
		Assert.Contains("Logo: Studio", screens[1]);
		Assert.DoesNotContain("Title:", screens[1]);
		Assert.Contains("Title: Alrator", screens[2]);
		Assert.DoesNotContain("Logo:", screens[2]);
		// The load reached 0.9 in the first frames, but activation waits for the splashes plus one second.
		Assert.StartsWith("SplashScreens", screens[3]);
		Assert.StartsWith("Game", screens[4]);
	}
}

// The older NGUI flow in process (atlases, main menu and garage, loading screen), where positions, cameras and
// atlases can be read. They share the engine's statics.
[Collection("Engine")]
public class LegacyEngineTests
{
	// A start of the player from that scene, with a fresh data folder unless one is given (a restart).
	static void Load(string scene, string data = null)
	{
		UnityPlayer.Reset();
		Environment.SetEnvironmentVariable("ALRATOR_DATA_PATH", data ?? Path.Combine(Path.GetTempPath(), "alrator-test-" + Guid.NewGuid().ToString("N")));
		LegacyScenes.Register();
		Application.LoadLevel(scene);
		UnityPlayer.Frame();
	}

	class Close : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-4f; }
		public int GetHashCode(float f) { return 0; }
	}

	[Fact]
	public void ResolutionSwitchPicksTheAtlasSetByWidth()
	{
		try
		{
			foreach (string pick in new string[] { "959 SD", "960 HD", "2047 HD", "2048 SHD" })
			{
				string[] parts = pick.Split(' ');
				Screen.SetResolution(int.Parse(parts[0]), 600, true);
				Load("SplashScreens");
				GameObject atlas = (GameObject)Resources.Load("GUI/" + parts[1] + "/MenuAtlas" + parts[1]);
				GameObject font = (GameObject)Resources.Load("GUI/" + parts[1] + "/MenuFont" + parts[1]);
				Assert.Same(atlas.GetComponent<UIAtlas>(), LegacyAssets.ReferenceAtlas.replacement);
				Assert.Same(font.GetComponent<UIFont>(), LegacyAssets.ReferenceFont.replacement);
			}
		}
		finally
		{
			Screen.SetResolution(1280, 720, true);
		}
	}

	// The garage transition moves its pieces and the viewport camera follows the garage; the menu remembers it.
	[Fact]
	public void GarageTransitionIsRememberedAndPlayGoesThroughTheLoadingScreen()
	{
		Load("MainMenu");
		UnityPlayer.Frame();
		Assert.Contains("clickable: PlayButton, GarageButton, SettingsButton, FacebookButton", HostCommands.Screen());
		Camera garageCamera = GameObject.Find("GarageCamera").GetComponent<Camera>();
		Assert.False(garageCamera.enabled);

		HostCommands.Click("GarageButton");
		UnityPlayer.Run(2.2f);
		Assert.Equal(new Vector3(0f, 200f, 0f), GameObject.Find("TransitionDownGarage01").transform.localPosition);
		Assert.Equal(new Vector3(-200f, 75f, 0f), GameObject.Find("TransitionDownGarage03").transform.localPosition);
		Assert.Equal(new Vector3(100f, 0f, 0f), GameObject.Find("TransitionLeftGarage01").transform.localPosition);
		Assert.Equal(new Vector3(-100f, 0f, 0f), GameObject.Find("TransitionRightGarage01").transform.localPosition);
		Assert.Same(garageCamera.gameObject, UICamera.fallThrough);
		Assert.Equal("Garage", PlayerPrefs.GetString("loadScene"));

		// The corners (-0.5, 0.5) and (0.5, -0.5) seen by the UI camera (size 1) on a 1280x720 screen.
		Assert.True(garageCamera.enabled);
		Rect rect = garageCamera.rect;
		Assert.Equal(new float[] { 0.359375f, 0.25f, 0.28125f, 0.5f, 0.5f }, new float[] { rect.x, rect.y, rect.width, rect.height, garageCamera.orthographicSize }, new Close());
		Assert.Contains("GarageTitle: Garage", HostCommands.Screen());
		// The unlock effect, hidden until shown, plays its particles.
		Garage garage = UnityEngine.Object.FindObjectOfType<Garage>();
		ParticleSystem sparks = garage.garageUnlockParticles.AddComponent<ParticleSystem>();
		garage.ShowUnlockParticles();
		Assert.True(sparks.isPlaying);

		// Started again, the menu opens in the garage; its play button waits a second on the loading screen.
		Load("MainMenu", Environment.GetEnvironmentVariable("ALRATOR_DATA_PATH"));
		UnityPlayer.Frame();
		string menu = HostCommands.Screen();
		Assert.Contains("clickable: RaceButton", menu);
		Assert.DoesNotContain("PlayButton", menu);
		GameScene.Register();
		HostCommands.Click("RaceButton");
		UnityPlayer.Run(0.5f);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		UnityPlayer.Run(0.7f);
		Assert.Equal("Game", Application.loadedLevelName);
	}

	// The menu's settings open and close; its Facebook button logs in and out, and can publish only when the user
	// grants publishing.
	[Fact]
	public void SettingsAndFacebookButtonsOfTheMenu()
	{
		Load("MainMenu");
		UnityPlayer.Run(0.1f);
		HostCommands.Click("SettingsButton");
		Assert.Contains("clickable: CloseSettingsButton", HostCommands.Screen());
		HostCommands.Click("CloseSettingsButton");
		FBConnect.CanPublish = false;
		HostCommands.Click("FacebookButton");
		Assert.Contains("FacebookButton: Log Out", HostCommands.Screen());
		Assert.False(FBConnect.CanPublish);
		HostCommands.Click("FacebookButton");
		Assert.Contains("FacebookButton: Log In", HostCommands.Screen());

		string user = Path.Combine(Path.GetTempPath(), "alrator-fb-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(user, "{\"id\":\"20001\",\"name\":\"Eva\",\"permissions\":[\"public_profile\",\"publish_to_groups\"],\"friends\":[]}");
		Environment.SetEnvironmentVariable("FB_STANDIN_USER", user);
		try
		{
			HostCommands.Click("FacebookButton");
		}
		finally
		{
			Environment.SetEnvironmentVariable("FB_STANDIN_USER", null);
			Facebook.Unity.FB.LogOut();
		}
		Assert.True(FBConnect.CanPublish);
		FBConnect.CanPublish = false;
	}

	[Fact]
	public void TutorialHandSweepsWhileTheGameIsPausedAndElementsComeBackAsHidden()
	{
		Load("MainMenu");
		UnityPlayer.Frame();
		TutorialManager tutorial = UnityEngine.Object.FindObjectOfType<TutorialManager>();
		Transform hand = tutorial.instructionsHand.transform;
		tutorial.currentStep = "SwipeRight";
		tutorial.currentStage = TutorialManager.TutorialStage.Gameplay;
		hand.gameObject.SetActive(true);
		Time.timeScale = 0f;
		try
		{
			tutorial.SendMessage("OnCompleteCallback");
			Assert.Equal(-284f, hand.localPosition.x);
			UnityPlayer.Run(1f);
			Assert.True(hand.localPosition.x > 200f);
			// At 2 s the sweep ends and starts again from the left.
			UnityPlayer.Run(1.05f);
			Assert.True(hand.localPosition.x < 0f);
		}
		finally
		{
			Time.timeScale = 1f;
		}

		tutorial.HideTutorialElements();
		Assert.False(hand.gameObject.activeSelf);
		tutorial.ShowTutorialElements();
		Assert.True(hand.gameObject.activeSelf);
		Assert.False(tutorial.instructionsArrow.activeSelf);
	}
}
