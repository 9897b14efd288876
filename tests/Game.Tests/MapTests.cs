// The level map through the host: which levels open, the selector, a damaged map file, the map after a run.
#pragma warning disable SYSLIB0011
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using Xunit;

public class MapTests
{
	// Level 1 (tutorial done before) run past its first target: back on the map its star shows in the selector
	// (the next objective) and level 2 opens; a new start shows the same map and coins.
	[Fact]
	public void ARunsStarsShowOnTheMapOpenTheNextLevelAndSurviveARestart()
	{
		HostRun host = new HostRun();
		SaveProgress(host.DataPath, "{\"tutorialDone\":true}");
		const string Look = "click Level1;wait 0.5;screen;click SelectorCloseButton;wait 0.5;click Level2;wait 0.5;screen";
		string output = host.Run("click MapButton;wait 1;click Level1;wait 1;click StartButton;wait 8;key Backspace;wait 3;"
			+ "click BackButton;wait 3;" + Look);
		string[] screens = Screens(output);
		Assert.Contains("Save Map Progress", screens[0]);
		Assert.Contains("CurrentObjective: CORRE 150 METROS", screens[1]);
		Assert.Contains("LevelName: NIVEL 2", screens[2]);
		string coins = Regex.Match(screens[2], "CoinsText: .*").Value;
		Assert.NotEqual("CoinsText:  0", coins);

		screens = Screens(host.Run("click MapButton;wait 1;" + Look));
		Assert.Contains("CurrentObjective: CORRE 150 METROS", screens[1]);
		Assert.Contains("LevelName: NIVEL 2", screens[2]);
		Assert.Contains(coins, screens[2]);
		// The saved lists are read back as they were, not added to the defaults.
		Assert.Single(Progress(host.DataPath)["boughtPowerUps"]);
	}

	[Fact]
	public void ACorruptMapFileGivesAFreshMapWhereOnlyLevel1Opens()
	{
		HostRun host = new HostRun();
		Directory.CreateDirectory(host.DataPath);
		File.WriteAllText(Path.Combine(host.DataPath, "leveldata.dat"), "not level data");
		string[] screens = Screens(host.Run("click MapButton;wait 1;click Level2;wait 0.5;screen;click Level1;wait 0.5;screen"));
		Assert.Contains("Failed to load stats", screens[0]);
		Assert.DoesNotContain("LevelName", screens[1]);
		Assert.Contains("LevelName: NIVEL 1", screens[2]);
		Assert.Contains("CurrentObjective: CORRE 50 METROS", screens[2]);
		Assert.Contains("clickable: Level1, Level2, Level3, Level4", screens[2]);
		Assert.DoesNotContain("Exception", string.Join("", screens));
	}

	// Everything the host printed, cut at each `screen`: element 0 is what came before the first, element i the
	// i-th screen and what was logged after it.
	internal static string[] Screens(string output)
	{
		return output.Split("scene: ");
	}

	// A saved map as MapManager writes it: level 1 done with its stars and score, level 2 open.
	internal static void SaveMap(string dataPath, int stars)
	{
		List<MapLevelData> levels = new List<MapLevelData>();
		for (int i = 1; i <= 4; i++)
		{
			levels.Add(new MapLevelData(i));
		}
		levels[0].Stars = stars;
		levels[0].Score = 320;
		levels[0].Completed = true;
		levels[1].Stars = 0;
		Directory.CreateDirectory(dataPath);
		using (FileStream file = File.Create(Path.Combine(dataPath, "leveldata.dat")))
		{
			new BinaryFormatter().Serialize(file, levels);
		}
	}

	// Test setup only: the saved progress, as UserDataManager keeps it in PlayerPrefs.
	internal static void SaveProgress(string dataPath, string json)
	{
		Directory.CreateDirectory(dataPath);
		File.WriteAllText(Path.Combine(dataPath, "PlayerPrefs.json"),
			Newtonsoft.Json.JsonConvert.SerializeObject(new { strings = new Dictionary<string, string> { { "GameProgress", json } } }));
	}

	internal static Newtonsoft.Json.Linq.JObject Progress(string dataPath)
	{
		Newtonsoft.Json.Linq.JObject prefs = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(dataPath, "PlayerPrefs.json")));
		return Newtonsoft.Json.Linq.JObject.Parse((string)prefs["strings"]["GameProgress"]);
	}
}
