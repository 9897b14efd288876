/*
 * Settings panel. When it opens it reflects the music and effects volumes and the Facebook login
 * state, and it blocks map input while it is shown. Its buttons switch the audio, log in to or out
 * of Facebook, open a reset confirmation or load the Credits and Privacy scenes. The confirmation
 * view reports back through OnNotificationResult, where option 0 wipes all progress and reloads
 * the scene, and any other option reopens this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;


public class UIConfigView : UINotificationView
{
	public Toggle MusicToggle;
	public Toggle SFXToggle;

	public UINotificationView ConfirmResetView;

	public Text FbStatusText;

	protected override void Initialize ()
	{
		base.Initialize ();

		MapManager.BlockInput = true;

		MusicToggle.isOn = MonoSingleton<UserDataManager>.Instance.gameProgress.musicVolume > 0;
		SFXToggle.isOn = MonoSingleton<UserDataManager>.Instance.gameProgress.sfxVolume > 0;
        FbStatusText.text = (FB.IsLoggedIn) ? "DESCONECTAR" : "CONECTAR";
	}

	protected override void DeInitialize ()
	{
		base.DeInitialize ();

		// Leaves map input blocked while the reset confirmation view is active, because that view
		// is still in front of the map.
		if(!ConfirmResetView.isActiveAndEnabled)
		{
			MapManager.BlockInput = false;
		}
	}

	public override void OnNotificationResult (UINotificationView sender, int option)
	{
		// Option 0 clears the user data, the server request state and the map progress, then
		// reloads the current scene. Input is unblocked first because the reload does not return
		// to this panel.
		if(option == 0)
		{ 
			MapManager.BlockInput = false;
			MonoSingleton<UserDataManager>.Instance.Clear();
			MonoSingleton<ServerRequestManager>.Instance.Clear();
			MonoSingleton<MapManager>.Instance.DeleteProgress();
			Loader.Reload();
		} 
		else
		{
			ShowNotification(this);
		}
	}

	private void OnFacebookLogin(ILoginResult result)
	{
		// The label is refreshed even when login fails or is cancelled, so it always matches
		// FB.IsLoggedIn.
		FbStatusText.text = (FB.IsLoggedIn) ? "DESCONECTAR" : "CONECTAR";

		if(FB.IsLoggedIn)
		{
			Dictionary<string, object> eventParams = new Dictionary<string, object>()
            { 
                {"FBConnected", true }
            };
			MonoSingleton<AnalyticsManager>.Instance.ReportEvent_Gameplay(EAnalyticEvent.FB_Connected, eventParams);

			// After a successful login the friend list is fetched, and friends' scores are
			// requested only when that fetch reports OK.
			FBWrapper.FriendList( OnFriendListFetch );
		}
	}
	
	void OnFriendListFetch( FBCallbackResult<IList<FBUser>> result )
	{
		if(result.code == FBWrapper.OK)
		{
			MonoSingleton<ServerRequestManager>.Instance.GetFirendsScores(result.data);
		}
    }

	public void OnConfirmResetClick()
	{
		CloseNotification();
		ConfirmResetView.ShowNotification(this);
	}

	public void OnFacebookClick()
	{
		// If we're already logged in, logout of Facebook.
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
            FbStatusText.text = "CONECTAR";
            MonoSingleton<MapManager>.Instance.OnFbLogout();
        }
        // If we're not logged in, log in.
        else
        {
			// Only read permissions are requested: the public profile and the friend list.
			var perms = new List<string>() { "public_profile", "user_friends"};
			FB.LogInWithReadPermissions(perms, OnFacebookLogin);
		}
	}

	public void OnMusicToggle( bool value )
	{
        // Switching music on sets the volume to 0.5, and switching effects on sets it to 1. In
        // both cases off sets it to 0.
        AudioManager.SetMusicVolume(value ? .5f: 0);
	}

	public void OnSoundToggle( bool value )
	{
        AudioManager.SetSFXVolume( value ? 1 : 0);
	}

	public void OnCreditsBtn()
	{
		// Input is unblocked before the scene changes, because LoadLevel pushes the current scene
		// and GoBack can return to the map.
		MapManager.BlockInput = false;
		Loader.LoadLevel("Credits");
	}

	public void OnPrivacyBtn()
	{
		MapManager.BlockInput = false;
		Loader.LoadLevel("Privacy");
	}
}
