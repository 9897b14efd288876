// The shop through the host: power-ups and costumes paid in coins, the badge on the map, kept over a restart.
using Xunit;

public class ShopTests
{
	[Fact]
	public void PowerUpsAreBoughtOnlyWithEnoughCoinsAndTheBadgeCountsWhatIsLeft()
	{
		HostRun host = new HostRun();
		MapTests.SaveProgress(host.DataPath, "{\"coins\":6000}");
		string[] screens = MapTests.Screens(host.Run("click MapButton;wait 1;screen;click ShopButton;wait 1;screen;"
			+ "click PowerUpNext;click PowerUpBuy;screen;click PowerUpNext;click PowerUpNext;click PowerUpNext;click PowerUpBuy;screen;"
			+ "key Escape;wait 1;screen"));
		Assert.Contains("CoinsText: 6 000", screens[1]);
		Assert.Contains("ShopNotificationLabel: 6", screens[1]);
		Assert.StartsWith("Shop", screens[2]);
		Assert.Contains("CoinsLabel: 6 000", screens[2]);
		Assert.Contains("PowerUpName: Magnet", screens[2]);
		// Each block holds a screen and what was logged after it.
		Assert.Contains("Achievement powerup_1 reported: True", screens[2]);
		Assert.Contains("PowerUpName: Shield", screens[3]);
		Assert.Contains("CoinsLabel: 4 500", screens[3]);
		Assert.DoesNotContain("PowerUpBuy", screens[3]);
		// 7 500 for the next one is more than is left: the click changes nothing.
		Assert.Contains("PowerUpCost: 7,500", screens[4]);
		Assert.Contains("CoinsLabel: 4 500", screens[4]);
		Assert.Contains("PowerUpBuy", screens[4]);
		Assert.Contains("CoinsText: 4 500", screens[5]);
		Assert.Contains("ShopNotificationLabel: 1", screens[5]);

		screens = MapTests.Screens(host.Run("click MapButton;wait 1;screen;click ShopButton;wait 1;click PowerUpNext;screen"));
		Assert.Contains("CoinsText: 4 500", screens[1]);
		Assert.Contains("PowerUpName: Shield", screens[2]);
		Assert.DoesNotContain("PowerUpBuy", screens[2]);
	}

	[Fact]
	public void ABoughtCostumeCanBeEquippedAndTheNextRunWearsIt()
	{
		HostRun host = new HostRun();
		MapTests.SaveProgress(host.DataPath, "{\"coins\":6000}");
		string output = host.Run("click MapButton;wait 1;click ShopButton;wait 1;click CostumesTab;wait 0.5;screen;"
			+ "click CostumeNext;click CostumeEquip;click CostumeBuy;click CostumeEquip;screen");
		string[] screens = MapTests.Screens(output);
		Assert.Contains("CostumeName: Alrator", screens[1]);
		Assert.Contains("EquipLabel: EQUIPADO", screens[1]);
		Assert.DoesNotContain("PowerUpName", screens[1]);
		// A costume not bought has no equip button.
		Assert.Contains("Nothing active named CostumeEquip", screens[1]);
		Assert.Contains("Achievement costume_1 reported: True", screens[1]);
		Assert.Contains("CostumeName: Bombero", screens[2]);
		Assert.Contains("EquipLabel: EQUIPADO", screens[2]);
		Assert.Contains("CoinsLabel: 1 000", screens[2]);

		// After a restart the shop opens on it, and the next run's runner wears it.
		screens = MapTests.Screens(host.Run("click MapButton;wait 1;click ShopButton;wait 1;click CostumesTab;wait 0.5;screen;"
			+ "click BackButton;wait 1;click Level1;wait 1;click StartButton;wait 2"));
		Assert.Contains("CostumeName: Bombero", screens[1]);
		Assert.Contains("EquipLabel: EQUIPADO", screens[1]);
		Assert.Equal(1, (int)MapTests.Progress(host.DataPath)["lastPlayableCar"]);
	}
}
