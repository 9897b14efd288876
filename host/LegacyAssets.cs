// The older NGUI flow's atlas and font sets: Resources "GUI/SD/", "GUI/HD/", "GUI/SHD/" (ResolutionSwitchController
// loads one set by screen width) and the reference atlas and font the scenes point at.
using UnityEngine;

public static class LegacyAssets
{
	public const string AtlasName = "MenuAtlas";
	public const string FontName = "MenuFont";

	public static UIAtlas ReferenceAtlas;
	public static UIFont ReferenceFont;

	public static void Register()
	{
		ReferenceAtlas = Asset<UIAtlas>(AtlasName).GetComponent<UIAtlas>();
		ReferenceFont = Asset<UIFont>(FontName).GetComponent<UIFont>();
		foreach (string set in new string[] { "SD", "HD", "SHD" })
		{
			UnityPlayer.RegisterAsset("GUI/" + set + "/" + AtlasName + set, Asset<UIAtlas>(AtlasName + set));
			UnityPlayer.RegisterAsset("GUI/" + set + "/" + FontName + set, Asset<UIFont>(FontName + set));
		}
	}

	static GameObject Asset<T>(string name) where T : Component
	{
		return UnityPlayer.BuildAsset(delegate
		{
			GameObject go = new GameObject(name);
			go.AddComponent<T>();
			return go;
		});
	}
}
