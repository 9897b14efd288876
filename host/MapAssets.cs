// Resources "Map/…" (level marker backgrounds) and "MissionIcons/…" (an icon for every mission type LevelTask
// names), blank sprites; and the friend marker prefab the map's levels instantiate.
using UnityEngine;
using UnityEngine.UI;

public static class MapAssets
{
	static readonly string[] Icons =
	{
		"JumpCar", "JumpVocho", "JumpVallaBaja", "JumpTacos", "CoinsCollect", "BigCoinsCollect", "AvoidCar",
		"AvoidPecero", "AvoidTacos", "AvoidVocho", "AvoidVallaBaja", "AvoidVallaAlta", "SlideValla", "RunMeters",
		"AngelReached", "BellasArtesReached", "Beach/CalendarJump", "Beach/CalendarAvoid", "Beach/MaskAvoid",
		"Beach/BeachSignSlide", "Beach/BeachSignAvoid", "Beach/JetskiJump", "Beach/JetskiAvoid", "Beach/JeepAvoid",
		"Beach/ChichenItza", "Beach/NohochMul"
	};

	// The marker a level shows for a friend who is on it (MapLevel.MapFbFriendPrefab).
	public static UIMapFbFriend FbFriendMarker;

	public static void Register()
	{
		UnityPlayer.RegisterAsset("Map/LevelActive", Sprite("LevelActive"));
		UnityPlayer.RegisterAsset("Map/LevelInactive", Sprite("LevelInactive"));
		foreach (string icon in Icons)
		{
			UnityPlayer.RegisterAsset("MissionIcons/" + icon, Sprite(icon.Substring(icon.LastIndexOf('/') + 1)));
		}
		FbFriendMarker = UnityPlayer.BuildAsset(delegate
		{
			UIMapFbFriend marker = Build.UI("FbFriendMarker", null).AddComponent<UIMapFbFriend>();
			marker.ProfilePic = Build.UI("ProfilePic", marker.transform).AddComponent<RawImage>();
			Build.Text("FbFriend", marker.transform, "friend");
			return marker;
		});
	}

	static Sprite Sprite(string name)
	{
		Sprite sprite = new Sprite();
		sprite.name = name;
		return sprite;
	}
}
