using Xunit;

public class BootTests
{
	[Fact]
	public void TheFirstSceneBootsTheManagersAndShowsTheSplash()
	{
		string output = new HostRun().Run("screen");
		Assert.Contains("FB: app activated", output);
		Assert.Contains("scene: Splash", output);
		Assert.Contains("clickable: MapButton", output);
	}
}
