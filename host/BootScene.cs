// The first scene: the managers' initializer and the title screen with its button to the map.
using UnityEngine;

public static class BootScene
{
	public static void Register()
	{
		UnityPlayer.RegisterScene(GameHost.FirstScene, delegate
		{
			Build.Add<ManagersInitializator>("ManagersInitializator", null);
			Build.EventSystem();
			Canvas canvas = Build.Canvas("Canvas", null);
			UISplashView splash = Build.View<UISplashView>("SplashView", canvas.transform, true);
			Build.Text("Title", splash.transform, "Alrator");
			Build.Button("MapButton", splash.transform, splash.LoadMap);
		});
	}
}
