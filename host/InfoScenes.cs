// The scenes "Credits" and "Privacy" reached from the settings popup: a text and a back button each.
using UnityEngine;

public static class InfoScenes
{
	public static void Register()
	{
		UnityPlayer.RegisterScene("Credits", delegate
		{
			UICreditsView view = Scene<UICreditsView>("CreditsView", "Credits");
			MapScenes.Button("StudioButton", view.transform, view.OpenValmedor);
			MapScenes.Button("BackButton", view.transform, view.OnGoBack);
		});
		UnityPlayer.RegisterScene("Privacy", delegate
		{
			UIPrivacyView view = Scene<UIPrivacyView>("PrivacyView", "Privacy policy");
			MapScenes.Button("BackButton", view.transform, view.OnGoBack);
		});
	}

	static T Scene<T>(string name, string title) where T : UISceneView
	{
		Build.EventSystem();
		Canvas canvas = Build.Canvas("Canvas", null);
		T view = Build.View<T>(name, canvas.transform, true);
		Build.Text("Title", view.transform, title);
		return view;
	}
}
