/*
 * Runs the map scene by showing the coin balance and the shop badge, trying social sign-in once
 * per run, and refreshing Facebook friend scores while logged in until the score list is filled.
 * It also opens the config view, the shop or the exit prompt. Escape opens the exit prompt only
 * when no other popup is showing, and option 0 in that prompt quits the app.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections.Generic;

[RequireComponent(typeof(UIView))]
public class UIMapView : UISceneView {
	public UIConfigView ConfigView;
	public UILevelSelectorView LevelSelectorView;
	public UINotificationView ConfirmResetView;
	public UINotificationView ExitGameView;

	public GameObject ShopNotification;
	public Text ShopNotificationLabel;
	public Text CoinsText;

	/// <summary>
	/// The flag is static, so it persists across scene loads and sign-in is tried at most once per
	/// run, even if that attempt fails.
	/// </summary>
	protected static bool AutoLoginSocial;

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape) 
		   && !ConfigView.isActiveAndEnabled 
		   && !LevelSelectorView.isActiveAndEnabled
		   && !ExitGameView.isActiveAndEnabled
		   && !ConfirmResetView.isActiveAndEnabled)
		{
			Debug.Log("Back");
			ExitGameView.ShowNotification(this);
		}
	}

	protected override void Initialize()
	{
		base.Initialize ();
		CoinsText.text = UserDataManager.Instance.gameProgress.coins.ToString("# ##0");

		EvaluateShopNotification();


		#region Google Social Logging
		// login en google
		if (!Social.localUser.authenticated && !AutoLoginSocial) {
			AutoLoginSocial = true;
			Social.localUser.Authenticate (OnSocialAuthenticated);
		}
		#endregion

		#region Facebook Logging
		// Refresca lista de amigos si esta logeado a facebook
		if (FB.IsLoggedIn && !ServerRequestManager.Instance.finishedFillingScoreList) {
			// recuperando amigos del usuario
			FBWrapper.FriendList(OnFriendListFetch);
		}
		#endregion
	}

	protected override void DeInitialize()
	{
		base.DeInitialize ();
	}
		
	#region UINotifiactionView Delegate
	/// <summary>
	/// Option 0 quits the application, and any other option takes no action here.
	/// </summary>
	public override void OnNotificationResult (UINotificationView sender, int option)
	{
		if(option == 0)
		{
			Application.Quit();
		}
	}
	#endregion

	#region Private Functions
	protected void EvaluateShopNotification()
	{
		if(UserDataManager.AvailablePurchases > 0)
		{
			ShopNotification.SetActive(true);
			ShopNotificationLabel.text = UserDataManager.AvailablePurchases.ToString();
		}
		else
			ShopNotification.SetActive(false);
	}
	#endregion

	#region Login Callbacks
	protected void OnSocialAuthenticated(bool result)
	{
		Debug.Log("Social Authenticated: " + result);
	}

	#region Facebook
	/// <summary>
	/// After login only the friend list is fetched, and a successful fetch then requests the
	/// friends' scores.
	/// </summary>
	private void OnFacebookLogin(ILoginResult result)
	{
		if (FB.IsLoggedIn) {
			FBWrapper.FriendList(OnFriendListFetch);
		}
	}

	private void OnFriendListFetch(FBCallbackResult< IList<FBUser>> result)
	{
		if(result.code == FBWrapper.OK)
		{
			ServerRequestManager.Instance.GetFirendsScores(result.data);
		}
	}

	#endregion
	#endregion

	#region Callbacks

	/// <summary>
	/// The config view is opened with no parent view.
	/// </summary>
	public void OnConfigClick()
	{
		ConfigView.ShowView (null);
	}

	public void OnShopClick()
	{
		Loader.LoadLevel("Shop", true);
	}


	/// <summary>
	/// When logged in this logs out; otherwise it asks for profile and friend-list read permissions
	/// and continues in OnFacebookLogin.
	/// </summary>
	public void OnFacebookClick()
	{
		if (FB.IsLoggedIn) {
			FB.LogOut();
		}else {
			FB.LogInWithReadPermissions(new List<string> {"public_profile", "user_friends"}, OnFacebookLogin);
		}
	}


	#endregion
}
