/*
 * Splash screen that activates the Google Play Games platform when it initializes and loads the
 * GameMap scene when LoadMap is called.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class UISplashView : UISceneView
{

	protected override void Initialize(){
        base.Initialize();

        PlayGamesPlatform.Activate();
    }

    public void LoadMap()
    {
        Loader.LoadLevel("GameMap");
    }
}
