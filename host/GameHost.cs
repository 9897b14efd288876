// Registers what the Unity player would load from the build: every scene the code loads and every Resources
// asset it asks for, each in its plainest working form.
using UnityEngine;

public static class GameHost
{
	public const string FirstScene = "Splash";

	public static ScoreServer Server;

	public static void Register(ScoreServer server)
	{
		Server = server;
		SystemManagerPrefab.Register();
		AudioAssets.Register();
		BootScene.Register();
		MapScenes.Register();
		GameScene.Register();
		LegacyScenes.Register();
		UtilityAssets.Register();
	}
}
