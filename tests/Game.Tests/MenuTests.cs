// The menus around the map through the host: each screen and back, the exit prompt, settings kept, the reset.
using Xunit;

/// <summary>
/// Each test drives the host through a command script and reads back the screens it printed through
/// MapTests.Screens. Tests that need two starts reuse one HostRun, so both runs share its data
/// folder and its saved progress.
/// </summary>
public class MenuTests
{
	[Fact]
	public void EachScreenOpensAndGoesBackToTheMap()
	{
		// The script prints five screens, so the split gives six pieces: piece 0 is the start's
		// log, then the settings, the credits, the map after Escape, the privacy page, and the map
		// after the quit prompt.
		string output = new HostRun().Run("click MapButton;wait 1;click ConfigButton;wait 0.5;screen;click CreditsButton;wait 1;screen;"
			+ "click StudioButton;key Escape;wait 1;screen;click ConfigButton;wait 0.5;click PrivacyButton;wait 1;screen;"
			+ "click BackButton;wait 1;key Escape;wait 0.5;screen;click ExitNo;wait 0.5;key Escape;wait 0.5;click ExitYes;wait 1;screen");
		string[] screens = MapTests.Screens(output);
		// Exactly five screen commands must have printed; an extra or missing scene print shifts
		// every index below.
		Assert.Equal(6, screens.Length);
		Assert.Contains("Title: Settings", screens[1]);
		Assert.Contains("FbStatusText: CONECTAR", screens[1]);
		Assert.StartsWith("Credits", screens[2]);
		// The studio button is clicked before Escape, so its OpenURL line is logged into the
		// credits piece.
		Assert.Contains("OpenURL: http://www.studio.example", screens[2]);
		Assert.StartsWith("GameMap", screens[3]);
		Assert.StartsWith("Privacy", screens[4]);
		Assert.StartsWith("GameMap", screens[5]);
		// Escape on the map opens the quit prompt. The first prompt is answered No and the second
		// Yes, so the quit is logged only once.
		Assert.Contains("Question: Quit the game?", screens[5]);
		Assert.Contains("Application.Quit", screens[5]);
	}

	[Fact]
	public void MusicOffSurvivesARestart()
	{
		HostRun host = new HostRun();
		// One click turns the music off, and closing the panel leaves musicVolume at 0 in the
		// saved progress.
		host.Run("click MapButton;wait 1;click ConfigButton;wait 0.5;click MusicToggle;click ConfigCloseButton;wait 0.5");
		Assert.Equal(0f, (float)MapTests.Progress(host.DataPath)["musicVolume"]);
		// The second start shows the toggle off: one click turns the music back on.
		host.Run("click MapButton;wait 1;click ConfigButton;wait 0.5;click MusicToggle");
		Assert.Equal(0.5f, (float)MapTests.Progress(host.DataPath)["musicVolume"]);
	}

	[Fact]
	public void ResetBringsAFirstRunState()
	{
		HostRun host = new HostRun();
		// The saved progress has 6000 coins and the shield unlocked, and the saved map has level 1
		// done with 3 stars, which opens level 2.
		MapTests.SaveProgress(host.DataPath, "{\"coins\":6000,\"ShieldUnlock\":true}");
		MapTests.SaveMap(host.DataPath, 3);
		// Screens 1 to 4 are the level 2 selector, the reset prompt, the settings after No, and
		// the map after Yes, where clicking Level2 no longer opens a selector.
		string[] screens = MapTests.Screens(host.Run("click MapButton;wait 1;click Level2;wait 0.5;screen;click SelectorCloseButton;wait 0.5;"
			+ "click ConfigButton;wait 0.5;click ResetButton;wait 0.5;screen;click ResetNo;wait 0.5;screen;"
			+ "click ResetButton;wait 0.5;click ResetYes;wait 1.5;click Level2;wait 0.5;screen"));
		Assert.Contains("LevelName: NIVEL 2", screens[1]);
		// Coins are shown with a space between thousands, so 6000 reads "6 000".
		Assert.Contains("CoinsText: 6 000", screens[1]);
		Assert.Contains("Question: Erase all progress?", screens[2]);
		Assert.Contains("Title: Settings", screens[3]);
		// After the reset the label reads " 0", with two spaces after the colon, and the missing
		// LevelName shows level 2 is locked again.
		Assert.Contains("CoinsText:  0", screens[4]);
		Assert.DoesNotContain("LevelName", screens[4]);

		// A second start on the same folder checks that the reset was saved and not only shown.
		screens = MapTests.Screens(host.Run("click MapButton;wait 1;click Level2;wait 0.5;screen"));
		Assert.Contains("CoinsText:  0", screens[1]);
		Assert.DoesNotContain("LevelName", screens[1]);
		// The unlock key is still in the saved JSON, but its value is false.
		Assert.False((bool)MapTests.Progress(host.DataPath)["ShieldUnlock"]);
	}

	// The season decorations of the map and its levels follow the chosen costume (car 4: Halloween, 5: Valentine).
	[Fact]
	public void TheChosenCostumesSeasonDecoratesTheMap()
	{
		// Each entry is a car number and a season label joined by one space. The number goes into
		// lastSelectedCar and the label is searched for as the map prints it.
		foreach (string season in new string[] { "4 Hallowen", "5 Valentine" })
		{
			HostRun host = new HostRun();
			MapTests.SaveProgress(host.DataPath, "{\"lastSelectedCar\":" + season.Split(' ')[0] + "}");
			string map = MapTests.Screens(host.Run("click MapButton;wait 1;screen"))[1];
			// Splitting on the label and subtracting one counts its occurrences: five things on
			// the map carry the season.
			Assert.Equal(5, map.Split("Season: " + season.Split(' ')[1]).Length - 1);
			// season[0] picks the other season's label, which must not appear anywhere on the map.
			Assert.DoesNotContain("Season: " + (season[0] == '4' ? "Valentine" : "Hallowen"), map);
		}
	}
}
