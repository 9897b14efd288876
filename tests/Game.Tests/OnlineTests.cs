// The online jobs: Facebook sign-in with friends and their scores on the map, a level's progress posted, sharing a
// win (the host, as a child process or its registration in process), and the parts nothing in the running game
// reaches or that need the player's hooks (in process).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Facebook.Unity;
using GooglePlayGames;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The Engine collection keeps these tests from running alongside the other in-process tests,
/// because they share UnityPlayer's and FB's static state.
/// </summary>
[Collection("Engine")]
public class OnlineTests
{
	[Fact]
	public void FacebookStartsWithTheManagersAndReactivatesOnResume()
	{
		// Capture redirects Console.Out only while the delegate runs, so boot holds just what
		// starting the managers printed.
		string boot = Capture(delegate
		{
			OnlineRuleTests.Fresh();
			Managers(new ScoreServer());
		});
		Assert.True(FB.IsInitialized);
		Assert.Contains("FB: app activated", boot);
		// Pausing and resuming are captured separately; only the resume logs activation.
		Assert.DoesNotContain("FB: app activated", Capture(delegate { UnityPlayer.Pause(true); }));
		Assert.Contains("FB: app activated", Capture(delegate { UnityPlayer.Pause(false); }));
	}

	// Luis's game has posted his progress; Ana logs in on the map: Luis shows on his level, with his score in the
	// level's ranking; logging out in the settings takes the markers away.
	[Fact]
	public async System.Threading.Tasks.Task MapLoginShowsFriendsOnTheirLevelsUntilLogout()
	{
		// The progress is posted straight to the score server over HTTP before the game starts,
		// under the hashed id 10002, as a friend's game would post it.
		OnlineRuleTests.Fresh();
		ScoreServer server = new ScoreServer();
		server.Start();
		try
		{
			FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string>
			{
				{ "user_id", OnlineRuleTests.Hash("10002") }, { "progress", "CurrentLevel=2,Level1=320,Level2=0,Level3=0,Level4=0" }
			});
			(await new HttpClient().PostAsync(server.PostUrl, form)).EnsureSuccessStatusCode();
			// The managers boot and the map loads in this process, so the login click fetches the
			// friends and their scores from this server.
			Managers(server);
			Application.LoadLevel("GameMap");
			HostRun.Play("wait 1;click FacebookButton;wait 1");
			UIMapFbFriend[] markers = UnityEngine.Object.FindObjectsOfType<UIMapFbFriend>();
			Assert.Single(markers);
			// The only marker sits under the MapLevel of the posted CurrentLevel, which is 2.
			Assert.Equal(2, markers[0].GetComponentInParent<MapLevel>().Level);
			HostRun.Play("click Level1;wait 1");
			// Level 1's ranking shows the posted Level1 score of 320.
			Assert.Contains("Score: 320", HostCommands.Screen());
			HostRun.Play("click SelectorCloseButton;wait 1;click ConfigButton;wait 1;click ConfigFacebookButton;wait 1");
			// Logging out from the settings removes every friend marker.
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<UIMapFbFriend>());
		}
		finally
		{
			server.Stop();
			FB.LogOut();
		}
	}

	// A sign-in that can't be had (no user file) answers the game's callbacks with an error: it stays logged out.
	[Fact]
	public void AFailedSignInLeavesTheGameLoggedOut()
	{
		// The third argument points FB_STANDIN_USER at a temp path the test never writes, so the
		// sign-in finds no user.
		string output = new HostRun().Run("click MapButton;wait 1;click FacebookButton;wait 1;click ConfigButton;wait 0.5;click ConfigFacebookButton;screen",
			null, new Dictionary<string, string> { { "FB_STANDIN_USER", Path.Combine(Path.GetTempPath(), "alrator-no-user.json") } });
		Assert.DoesNotContain("Exception", output);
		// CONECTAR in the settings status means the game is still logged out.
		Assert.Contains("FbStatusText: CONECTAR", output);
	}

	// Ana, new to the game, logs in from the level's popup, wins level 1, shares the result and goes back to the map.
	const string WinAndShare = "click MapButton;wait 1;click Level1;wait 1;click SelectorFacebookButton;wait 1;click StartButton;wait 3;"
		+ "swipe right;wait 5;swipe left;wait 5;swipe up;wait 5;swipe down;wait 8;screen;click ShareButton;wait 1;screen;click BackButton;wait 2;screen";
	/// <summary>
	/// ScoreData is a fresh temp folder for this class, where the host's score server keeps
	/// progress.json across the runs below.
	/// </summary>
	static readonly string ScoreData = Path.Combine(Path.GetTempPath(), "alrator-scores-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// The win-and-share script runs once, on first use, and every test reading Ana.Value shares
	/// its pieces: 1 is the result screen, 2 the screen after sharing, 3 the map after Back.
	/// </summary>
	static readonly Lazy<string[]> Ana = new Lazy<string[]>(delegate
	{
		return new HostRun().Run(WinAndShare, null, new Dictionary<string, string> { { "SCORE_SERVER_DATA", ScoreData } }).Split("scene: ");
	});

	[Fact]
	public void FinishingALevelPostsTheProgressForFriendsToSee()
	{
		int score = Number(Ana.Value[1], "ScoreLabel");
		Dictionary<string, string> held = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(ScoreData, "progress.json")));
		// The server stores the progress under the SHA-256 hex of the player's id 10001, with
		// level 1 at the score shown and current level 2.
		Assert.Equal("CurrentLevel=2,Level1=" + score + ",Level2=0,Level3=0,Level4=0", held[OnlineRuleTests.Hash("10001")]);

		// Luis, Ana's friend, logs in on his own device: her score heads his ranking of level 1.
		string luis = Path.Combine(ScoreData, "luis.json");
		File.WriteAllText(luis, "{\"id\":\"10002\",\"name\":\"Luis Perez\",\"permissions\":[\"public_profile\",\"user_friends\"],"
			+ "\"friends\":[{\"id\":\"10001\",\"name\":\"Ana Lopez\"}]}");
		string output = new HostRun().Run("click MapButton;wait 1;click FacebookButton;wait 1;click Level1;wait 1;screen", null,
			new Dictionary<string, string> { { "SCORE_SERVER_DATA", ScoreData }, { "FB_STANDIN_USER", luis } });
		// The leading newline matches only a line that begins with Score, so the friend's score is
		// read from the ranking.
		Assert.Equal(score, Number(output.Split("scene: ")[1], "\nScore"));
	}

	[Fact]
	public void SharingTheWinPays50CoinsOnce()
	{
		int coins = Number(Ana.Value[1], "CoinsLabel");
		Assert.Contains("ShareButton", Ana.Value[1]);
		// The share button is gone after one share, so it can't pay twice.
		Assert.DoesNotContain("ShareButton", Ana.Value[2]);
		Assert.StartsWith("GameMap", Ana.Value[3]);
		// The map's coins are the result screen's coins plus 50.
		Assert.Equal(coins + 50, Number(Ana.Value[3], "CoinsText"));
	}

	[Fact]
	public void GameplayEventsReachAnalyticsWithTheirValues()
	{
		string output = string.Join("", Ana.Value);
		Assert.Contains("Analytics: FB_Connected {FBConnected=True}", output);
		// The logged values must equal the numbers on the result screen; vitamins are the coins
		// collected.
		Assert.Contains("Analytics: Level_Score {score=" + Number(Ana.Value[1], "ScoreLabel") + "}", output);
		Assert.Contains("Analytics: Level_Vitamins {vitamins=" + Number(Ana.Value[1], "CoinsLabel") + "}", output);
		Assert.Contains("Analytics: Level_Stars {level=1, stars=2}", output);
		Assert.Contains("Analytics: LevelsCompleted {levels_completed=1}", output);
	}

	[Fact]
	public void GraphWrapperReadsFriendsUsersPicturesAndRequests()
	{
		OnlineRuleTests.Fresh();
		FBCallbackResult<IList<FBUser>> friends = null;
		FBWrapper.FriendList(delegate (FBCallbackResult<IList<FBUser>> r) { friends = r; }, "first_name");
		// Before login the friend list answers with ERROR.
		Assert.Equal(FBWrapper.ERROR, friends.code);

		FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, null);
		try
		{
			FBWrapper.FriendList(delegate (FBCallbackResult<IList<FBUser>> r) { friends = r; }, "first_name");
			Assert.Equal(FBWrapper.OK, friends.code);
			Assert.Equal(new string[] { "10002", "10003", "10004" }, new List<FBUser>(friends.data).ConvertAll(u => u.Id));
			Assert.Equal("Luis", friends.data[0].GetFieldOrDefault("first_name", ""));

			FBUser user = null;
			FBWrapper.UserInfo("10003", delegate (FBCallbackResult<FBUser> r) { user = r.data; });
			Assert.Equal("Marta Ruiz", user.Name);

			int calls = 0;
			Texture fetched = null;
			FBCallback<Texture> onPicture = delegate (FBCallbackResult<Texture> r) { calls++; fetched = r.data; };
			// The first fetch returns null and delivers the texture through the callback.
			Assert.Null(FBWrapper.ProfilePick("10002", onPicture, FBPictureModifiers.Type(FBPictureType.normal)));
			Assert.Equal(1, calls);
			Assert.NotNull(fetched);
			// A second fetch, with different modifiers, returns the same texture at once and makes
			// no further callback.
			Assert.Same(fetched, FBWrapper.ProfilePick("10002", onPicture, FBPictureModifiers.Width(50)));
			Assert.Equal(1, calls);

			FBAppRequest request = null;
			FBWrapper.AppRequest("Juega conmigo", "level=2", delegate (FBCallbackResult<FBAppRequest> r) { request = r.data; });
			Assert.NotEmpty(request.Request);
			// A request with no recipients has To null; the next call shows that the given ids are
			// kept.
			Assert.Null(request.To);
			FBWrapper.AppRequest(new string[] { "10002" }, "Reto", "Supera mi puntaje", "", delegate (FBCallbackResult<FBAppRequest> r) { request = r.data; });
			Assert.Equal(new string[] { "10002" }, request.To);
		}
		finally
		{
			FB.LogOut();
		}
	}

	[Fact]
	public void OldHubSavesItsFileAndReadsScoresAndFriendsFromTheGraph()
	{
		GameControl control = OnlineRuleTests.Fresh().AddComponent<GameControl>();
		Assert.False(control.enabled);
		control.RefImage = new Texture2D(8, 8);
		control.score = 12.5f;
		control.distance = 300;
		// The values are saved, zeroed, then loaded back, which round-trips them through
		// playerInfo.plist.
		control.save();
		control.score = control.distance = 0;
		control.load();
		Assert.Equal(12.5f, control.score);
		Assert.Equal(300, control.distance);
		Assert.True(File.Exists(Application.persistentDataPath + "/playerInfo.plist"));

		// The texture is cleared so the wait below only succeeds on one that the login loads.
		GameControl.userNameTexture = null;
		FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, control.LoginCallback);
		try
		{
			// Each entry reads id,score,name: the two friends at 4200 and 3100, then the player's
			// own id at 0.
			Assert.Equal(new List<string> { "10002,4200,Luis Perez", "10003,3100,Marta Ruiz", "10001,0,Ana Lopez" }, control.starkLista);
			control.ShowFriendsInvite();
			// The invite list reads id/name for each of the three friends.
			Assert.Equal(new List<string> { "10002/Luis Perez", "10003/Marta Ruiz", "10004/Jorge Diaz" }, control.starkListaInvite);
			OnlineRuleTests.RunUntil(delegate { return GameControl.userNameTexture != null; });
			Assert.NotNull(GameControl.userNameTexture);
			Assert.True(GameControl.friendImages.ContainsKey("10002"));
		}
		finally
		{
			FB.LogOut();
		}
	}

	[Fact]
	public void PlayGamesSignsInOncePerRun()
	{
		OnlineRuleTests.Fresh();
		PlayGamesPlatform.Activate();
		Assert.True(SocialGame.GetInstance().isLoggedIn);
		// The map signs in once per run, though Ana sees it twice.
		Assert.Single(Regex.Matches(string.Join("", Ana.Value), "Social Authenticated: True"));
	}

	// Native code answers through SendMessage to the object named "iCloudManager".
	[Fact]
	public void CloudBridgeTakesNativeMessages()
	{
		OnlineRuleTests.Fresh();
		ICloudManager cloud = ICloudManager.GetInstance();
		// GetInstance makes the bridge object, which is found here by its name.
		GameObject bridge = GameObject.Find("iCloudManager");
		bridge.SendMessage("iCloudAvailable", "true");
		Assert.True(cloud.isICloudAvailable);
		// Only the exact lowercase "true" sets availability; "True" clears it.
		bridge.SendMessage("iCloudAvailable", "True");
		Assert.False(cloud.isICloudAvailable);

		GameProgress cloudCopy = new GameProgress();
		cloudCopy.coins = 777;
		string json = JsonConvert.SerializeObject(cloudCopy);
		UserDataManager.Instance.gameProgress.coins = 5;
		// The confirm message stores the JSON in PlayerPrefs and replaces the coins in memory: 5
		// becomes 777.
		bridge.SendMessage("ICloudGameProgressReturnConfirm", json);
		Assert.Equal(json, PlayerPrefs.GetString("GameProgress"));
		Assert.Equal(777, UserDataManager.Instance.gameProgress.coins);
	}

	// The host's registration, and the persistent managers as the first scene's initializer makes them.
	static void Managers(ScoreServer server)
	{
		HostRun.Boot(server);
		// One frame runs after Boot so the managers it registers are set up before the test goes
		// on.
		UnityPlayer.Frame();
	}

	static int Number(string screen, string label)
	{
		// The pattern matches the label, a colon, any spaces, then digits with spaces, so "6 000"
		// parses as 6000.
		Match match = Regex.Match(screen, label + ": *([0-9][0-9 ]*)");
		// A missing label fails with its name instead of a parse error.
		Assert.True(match.Success, label + " not shown");
		return int.Parse(match.Groups[1].Value.Replace(" ", ""));
	}

	static string Capture(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter writer = new StringWriter();
		Console.SetOut(writer);
		try
		{
			action();
		}
		finally
		{
			// Console.Out is restored in finally, so an action that throws doesn't leave the
			// console redirected.
			Console.SetOut(console);
		}
		return writer.ToString();
	}
}
