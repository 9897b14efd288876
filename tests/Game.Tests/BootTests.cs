using Xunit;

public class BootTests
{
	// The managers boot with the first scene and the splash leads to the map, whose scripts get their messages in
	// Unity's order: every Awake (MapManager's Init reads the map file) before any Start (the map view signs in),
	// and Update (the map view's back key) after both.
	[Fact]
	public void TheFirstSceneBootsTheManagersAndTheSplashLeadsToTheMap()
	{
		string output = new HostRun().Run("screen;click MapButton;click MapButton;wait 1;key Escape");
		// The Loader turns input off while it loads: the second tap is not taken.
		Assert.Contains("Tap on MapButton not taken", output);
		Assert.Contains("FB: app activated", output);
		Assert.Contains("scene: Splash", output);
		Assert.Contains("clickable: MapButton", output);
		int awake = output.IndexOf("Failed to load stats"), start = output.IndexOf("Social Authenticated: True"), update = output.IndexOf("Back");
		Assert.True(0 < awake && awake < start && start < update, output);
	}
}
