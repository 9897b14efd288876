// The scene "Shop": the coin total, two tabs (the game's UITabControl/UITabGroup) for power-ups and costumes, each
// a carousel of items with their costs, and the back button.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Shop scene in code: an event system, one costume model per costume row, a canvas with
/// the shop view, the two tab views filled from the tables below, and the tab group that switches
/// between them.
/// </summary>
public static class ShopScene
{
	// ID, name and cost of each item (the prices of UserDataManager.AvailablePurchases), in the code's order.
	static readonly object[][] PowerUps =
	{
		new object[] { "MAGNET", "Magnet", 2300 },
		new object[] { "SHIELD", "Shield", 1500 },
		new object[] { "MEGA", "Mega Alrator", 5000 },
		new object[] { "SUPERVITAMINA", "Super Vitaminas", 13000 },
		new object[] { "FLOATINGSIMI", "Floating Alrator", 7500 },
		new object[] { "SAMURAISWORD", "Samurai Sword", 10000 }
	};

	// In Car.alratorNames order: equipping item N selects costume N.
	static readonly object[][] Costumes =
	{
		new object[] { "AlratorNormal", "Alrator", 0 },
		new object[] { "AlratorBombero", "Bombero", 5000 },
		new object[] { "AlratorCharro", "Charro", 10000 },
		new object[] { "AlratorCorredor", "Corredor", 15000 },
		new object[] { "AlratorSanta", "Santa", 5000 },
		new object[] { "AlratorCupido", "Cupido", 5000 },
		new object[] { "AlratorAstronauta", "Astronauta", 35000 },
		new object[] { "AlratorAzteca", "Azteca", 25000 },
		new object[] { "AlratorHuichol", "Huichol", 30000 },
		new object[] { "AlratorSamurai", "Samurai", 20000 }
	};

	public static void Register()
	{
		// Scene is passed as a delegate, not called here, so none of its objects exist until
		// UnityPlayer runs it for "Shop".
		UnityPlayer.RegisterScene("Shop", Scene);
	}

	static void Scene()
	{
		Build.EventSystem();
		// The costume models the costumes tab turns around; one Animator per costume.
		GameObject models = Build.Object("Alrator3D", null);
		// Built from the same Costumes table as costumes.Items, so simis[i] and item i match; for
		// example, index 3 is the Animator named "AlratorCorredor" and the item costing 15000.
		Animator[] simis = new Animator[Costumes.Length];
		for (int i = 0; i < Costumes.Length; i++)
		{
			// Each Animator gets its own child object under models, named by the costume ID in
			// column 0.
			simis[i] = Build.Add<Animator>((string)Costumes[i][0], models.transform);
		}

		Canvas canvas = Build.Canvas("Canvas", null);
		UIShopView shop = Build.View<UIShopView>("ShopView", canvas.transform, true);
		// The one label the shop and both tabs write to, so the last tab to update it sets the
		// total shown.
		shop.CoinsLabel = Build.Text("CoinsLabel", shop.transform, "");
		MapScenes.Button("BackButton", shop.transform, shop.OnGoBack);

		UIPowerUpTabView powerUps = Build.View<UIPowerUpTabView>("PowerUpsView", shop.transform, true);
		// Items makes a new list and new ShopItem objects on each call, so the two tabs share no
		// item objects.
		powerUps.Items = Items(PowerUps);
		powerUps.ItemLabel = Build.Text("PowerUpName", powerUps.transform, "");
		powerUps.SpecialLabel = Build.Text("PowerUpTitle", powerUps.transform, "");
		powerUps.ItemIcon = Build.Image("PowerUpIcon", powerUps.transform);
		powerUps.DescriptionLabel = Build.Text("PowerUpDescription", powerUps.transform, "");
		powerUps.CostLabel = Build.Text("PowerUpCost", powerUps.transform, "");
		powerUps.CoinsLabel = shop.CoinsLabel;
		// Both tabs hold the same models object rather than a copy each.
		powerUps.Alrator3D = models;
		MapScenes.Button("PowerUpPrev", powerUps.transform, powerUps.OnPrevClick);
		MapScenes.Button("PowerUpNext", powerUps.transform, powerUps.OnNextClick);
		// Only the buy button is kept on the view; prev and next are wired to their click handlers
		// and kept nowhere else.
		powerUps.BuyBtn = MapScenes.Button("PowerUpBuy", powerUps.transform, powerUps.OnBuyClick);

		UICostumesTabView costumes = Build.View<UICostumesTabView>("CostumesView", shop.transform, false);
		costumes.Items = Items(Costumes);
		costumes.ItemLabel = Build.Text("CostumeName", costumes.transform, "");
		costumes.SpecialLabel = Build.Text("CostumeTitle", costumes.transform, "");
		costumes.DescriptionLabel = Build.Text("CostumeDescription", costumes.transform, "");
		costumes.CostLabel = Build.Text("CostumeCost", costumes.transform, "");
		costumes.CoinsLabel = shop.CoinsLabel;
		costumes.Alrator3D = models;
		costumes.Simis = simis;
		MapScenes.Button("CostumePrev", costumes.transform, costumes.OnPrevClick);
		MapScenes.Button("CostumeNext", costumes.transform, costumes.OnNextClick);
		costumes.BuyButton = MapScenes.Button("CostumeBuy", costumes.transform, costumes.OnBuyClick);
		costumes.EquipButton = MapScenes.Button("CostumeEquip", costumes.transform, costumes.OnEquipClick);
		// Made a child of the equip button, so it sits on that button rather than directly on the
		// tab view.
		costumes.EquipLabel = Build.Text("EquipLabel", costumes.EquipButton.transform, "");

		// The power-ups tab starts on. Its state, group and view are set in that order so that no view is shown
		// before the scene wakes.
		UITabGroup group = Build.UI("Tabs", shop.transform).AddComponent<UITabGroup>();
		UITabControl powerUpsTab = Build.UI("PowerUpsTab", group.transform).AddComponent<UITabControl>();
		powerUpsTab.gameObject.AddComponent<UISelectableSound>();
		powerUpsTab.isOn = true;
		powerUpsTab.group = group;
		powerUpsTab.TabView = powerUps;
		UITabControl costumesTab = Build.UI("CostumesTab", group.transform).AddComponent<UITabControl>();
		costumesTab.gameObject.AddComponent<UISelectableSound>();
		// isOn is not set for this tab, unlike powerUpsTab above.
		costumesTab.group = group;
		costumesTab.TabView = costumes;
	}

	/// <summary>
	/// Reads each row by position: [0] as the ID, [1] as the name and [2] as the cost, keeping the
	/// table's order. For example, { "SHIELD", "Shield", 1500 } becomes ID "SHIELD", Name "Shield",
	/// Cost 1500.
	/// </summary>
	static List<ShopItem> Items(object[][] table)
	{
		List<ShopItem> items = new List<ShopItem>();
		foreach (object[] row in table)
		{
			ShopItem item = new ShopItem();
			item.ID = (string)row[0];
			item.Name = (string)row[1];
			// This is an unbox, so the cost must be written as an int literal; a long or double in
			// that column throws InvalidCastException when the scene is built.
			item.Cost = (int)row[2];
			items.Add(item);
		}
		return items;
	}
}
