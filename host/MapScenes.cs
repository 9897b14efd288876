// Registers the map and the screens reached from it: "GameMap", "Shop", "Credits", "Privacy", and their assets.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class MapScenes
{
	public static void Register()
	{
		MapAssets.Register();
		MapScene.Register();
		ShopScene.Register();
		InfoScenes.Register();
	}

	// A button with the game's click sound, as the menus' buttons have it.
	public static Button Button(string name, Transform parent, UnityAction onClick)
	{
		Button button = Build.Button(name, parent, onClick);
		button.gameObject.AddComponent<UISelectableSound>();
		return button;
	}
}
