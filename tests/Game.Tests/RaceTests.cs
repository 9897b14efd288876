// The race through the host, as a player meets it: map → level 1 → start, then swipes, keys and waits.
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class RaceTests
{
	const string ToLevel1 = "click MapButton;wait 1;click Level1;wait 1;click StartButton;wait 3;";
	// Each step of the first-run tutorial waits at its trigger until its swipe; the last one ends it.
	const string LastSteps = "swipe left;wait 5;swipe up;wait 5;swipe down;";
	const string Tutorial = "swipe right;wait 6;" + LastSteps;

	[Fact]
	public void AFirstRunTeachesTheSwipesThenAParkedCarInTheLaneEndsItAndTheRunIsSaved()
	{
		HostRun host = new HostRun();
		string output = host.Run(ToLevel1 + "screen;swipe up;wait 1;screen;swipe right;wait 4.5;screen;wait 1.5;" + LastSteps + "wait 8;screen;click BackButton;wait 2;screen");
		string[] screens = MapTests.Screens(output);
		Assert.StartsWith("Game", screens[1]);
		Assert.Contains("TutorialHint: Swipe", screens[1]);
		// A wrong swipe leaves the runner waiting where it stopped.
		Assert.Contains("TutorialHint: Swipe", screens[2]);
		Assert.Equal(Number(screens[1], "ScoreText"), Number(screens[2], "ScoreText"));
		// Just past 50 m the first mission is met and its notice shows.
		Assert.Contains("ObjectiveText: Objective completed!", screens[3]);
		Assert.Contains("Analytics: Level_MissionsCompleted {level=1, stars=1}", output);
		Assert.Contains("Analytics: PlayerCollision {collision_object=vocho}", output);
		int coins = Number(screens[4], "CoinsText"), score = Number(screens[4], "ScoreText");
		Assert.True(score > 120, "score " + score);
		Assert.Contains("WinTitle: Level passed!", screens[4]);
		Assert.Equal(coins, Number(screens[4], "CoinsLabel"));
		Assert.Equal(score, Number(screens[4], "ScoreLabel"));
		Assert.StartsWith("GameMap", screens[5]);
		Assert.DoesNotContain("Exception", output);

		JObject progress = MapTests.Progress(host.DataPath);
		JToken counters = progress["environmentTriggerDataDictionary"]["Global"];
		Assert.True((bool)progress["tutorialDone"]);
		Assert.Equal(1, (int)progress["gamesPlayed"]);
		Assert.True((float)progress["totalPlayTime"] > 10);
		Assert.Equal(10, coins);
		Assert.Equal(coins, (int)progress["coins"]);
		Assert.Equal(coins, (int)counters["coinHits"]);
		// The jump over the taco stand and the slide under the high fence the tutorial asked for.
		Assert.Equal(1, (int)counters["jumpedTacos"]);
		Assert.Equal(1, (int)counters["vallaAltaSlide"]);

		// Never again: the next run of level 1 does not stop.
		string next = host.Run(ToLevel1 + "screen");
		Assert.DoesNotContain("hit tutorial trigger", next);
		Assert.True(Number(MapTests.Screens(next)[1], "ScoreText") > 20);
	}

	// Floating picked at the tutorial's item spot lifts the runner; it still meets the up and down steps.
	[Fact]
	public void AFloatingRunnerMeetsEveryTutorialStep()
	{
		HostRun host = new HostRun();
		MapTests.SaveProgress(host.DataPath, "{\"FloatingAlratorUnlock\":true}");
		string output = host.Run(ToLevel1 + Tutorial);
		Assert.Contains("Analytics: PowerUp_Used {powerUp=FloatingAlrator}", output);
		Assert.Equal(4, Regex.Matches(output, "hit tutorial trigger").Count);
		Assert.True((bool)MapTests.Progress(host.DataPath)["tutorialDone"]);
	}

	[Fact]
	public void ASwipeAvoidsTheParkedCarPauseFreezesTheRunAndEscapeLeavesIt()
	{
		string output = new HostRun().Run(ToLevel1 + Tutorial + "wait 1.3;swipe left;wait 1;click PauseButton;wait 2;screen;wait 1;screen;"
			+ "click ResumeButton;wait 1;screen;key Escape;wait 1;click ExitNo;wait 0.5;key Escape;wait 0.5;screen;click ExitYes;wait 2;screen");
		string[] screens = MapTests.Screens(output);
		Assert.DoesNotContain("PlayerCollision", output);
		int paused = Number(screens[1], "ScoreText");
		Assert.Contains("PauseTitle: Pause", screens[1]);
		Assert.Equal(paused, Number(screens[1], "PauseScore"));
		Assert.Equal(paused, Number(screens[2], "ScoreText"));
		Assert.DoesNotContain("PauseTitle", screens[3]);
		Assert.True(Number(screens[3], "ScoreText") > paused + 5);
		Assert.Contains("Question: Leave the level?", screens[4]);
		Assert.StartsWith("GameMap", screens[5]);
	}

	[Fact]
	public void CoinsPayDoubleTwiceAndAPickedUpMagnetRunsItsTimerAndPullsCoins()
	{
		HostRun host = new HostRun();
		MapTests.SaveProgress(host.DataPath, "{\"MagnetUnlock\":true,\"coinDoubler\":true}");
		// Q (a key the game reads) starts super vitaminas; the doubler was bought before.
		string output = host.Run(ToLevel1 + "key Q;swipe right;wait 3;screen;wait 3;swipe left;wait 4;screen");
		string[] screens = MapTests.Screens(output);
		Assert.Contains("Analytics: PowerUp_Used {powerUp=Super Vitaminas}", output);
		Assert.Contains("TimerText", screens[1]);
		Assert.Equal(20, Number(screens[1], "CoinsText"));
		// The power-up spot after the second step gives the one power-up unlocked.
		Assert.Contains("Analytics: PowerUp_Used {powerUp=Magnet}", output);
		Assert.Contains("TimerText", screens[2]);
		Assert.True((int)MapTests.Progress(host.DataPath)["environmentTriggerDataDictionary"]["Global"]["coinHitsWithMagnetPower"] > 0);
	}

	[Fact]
	public void AGameOverWithNoMissionDoneShowsTheFailPopupAndTheHudRestartsOrOpensTheShop()
	{
		HostRun host = new HostRun();
		// L starts the floating power-up and Backspace ends the run: keys the game reads.
		string output = host.Run(ToLevel1 + "key L;key Backspace;wait 3;screen;click ResetButton;wait 3;screen;click ShopButton;wait 2;screen");
		string[] screens = MapTests.Screens(output);
		Assert.Contains("Analytics: PowerUp_Used {powerUp=FloatingAlrator}", output);
		Assert.Contains("FailTitle: Try again!", screens[1]);
		Assert.DoesNotContain("WinTitle", screens[1]);
		Assert.Equal(Number(screens[1], "ScoreText"), Number(screens[1], "ScoreLabel"));
		Assert.Equal(1, (int)MapTests.Progress(host.DataPath)["gamesPlayed"]);
		// The reset starts the level again from its beginning.
		Assert.StartsWith("Game", screens[2]);
		Assert.DoesNotContain("FailTitle", screens[2]);
		Assert.Contains("TutorialHint: Swipe", screens[2]);
		Assert.True(Number(screens[2], "ScoreText") < 10);
		Assert.StartsWith("Shop", screens[3]);
	}

	// The first number shown after "label:", read through the "# ##0" format.
	static int Number(string screen, string label)
	{
		Match match = Regex.Match(screen, label + ": *([0-9][0-9 ]*)");
		Assert.True(match.Success, label + " not shown");
		return int.Parse(match.Groups[1].Value.Replace(" ", ""));
	}
}
