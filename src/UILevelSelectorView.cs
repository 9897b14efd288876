/*
 * Shows the selected level in a popup over the map with its name, the next objective, the total
 * progress, the earned stars and a Facebook friends ranking. Map input is blocked while it is open
 * and is released in DeInitialize or OnStartLevel. Friend scores come from the cached list when it
 * opens, or through FriendsScoreLoaded while it stays open.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Facebook.Unity;

[RequireComponent(typeof(UIView))]
public class UILevelSelectorView : UINotificationView {
	public Text LevelName;
	public Text CurrentObjective;
	public UIMissionProgress ObjectiveProgress;
	public GameObject FbFriends;
	public GameObject FbConnect;
	public Toggle[] StarsToggle;
	public UIFbFriendScore[] FbFriendsRankin;

	protected override void Initialize ()
	{
		base.Initialize ();
		MapManager.BlockInput = true;

		// obtiene el puntaje de amigos
		ServerRequestManager.Instance.FriendsScoreLoaded += OnFriendsScoreLoaded;
		LevelName.text = "NIVEL " + UserDataManager.Instance.CurrentLevel.Level;


		// Missions are read in order, so the earned star count is also the index of the next
		// objective: with 1 star, Missions[1] is shown, while -1 is treated like 0 and 3 shows
		// "Completado".
		int stars = UserDataManager.Instance.CurrentLevelData.Stars;
		if(UserDataManager.Instance.CurrentLevel.Missions.Length > 0)
		{
			if(stars < 3)
			{
				if(stars == -1)
					CurrentObjective.text = UserDataManager.Instance.CurrentLevel.Missions[0].GetDescription();
				else
					CurrentObjective.text = UserDataManager.Instance.CurrentLevel.Missions[stars].GetDescription();
			}
			else
				CurrentObjective.text = "Completado";
		}
		else
			CurrentObjective.text = "Unknown";
		
		// The bar is refreshed first and then set straight to the saved total, without the
		// count-up used on the win screen.
		ObjectiveProgress.Refresh();
		ObjectiveProgress.Value = UserDataManager.Instance.CurrentLevelData.GetTotalProgress();
		
		// Toggle i is on when more than i stars were earned, so 2 stars light toggles 0 and 1, and
		// -1 lights none.
		for(int i = 0; i < StarsToggle.Length; i++)
		{
			StarsToggle[i].isOn = stars > i;
		}
		

		// Verifica status de login de facebook
		if (FB.IsLoggedIn) {
			FbConnect.SetActive(false);
			FbFriends.SetActive(true);
		}else {
			FbConnect.SetActive(true);
			FbFriends.SetActive(false);
		}

		if(ServerRequestManager.Instance.FriendsScoreCache != null)
		{
			// The ranking works as on the win screen: level n reads Scores[n-1], and empty or
			// zero-score slots are cleared.
			int selectedLevel = UserDataManager.Instance.CurrentLevelData.Level-1;
			List<FbScore> rankedFriends = ServerRequestManager.Instance.FriendsScoreCache.OrderByDescending(t => t.Scores[selectedLevel]).ToList();
			for(int i = 0; i < FbFriendsRankin.Length; i++)
			{
				if(i < rankedFriends.Count && rankedFriends[i].Scores[selectedLevel] > 0)
					FbFriendsRankin[i].SetData(rankedFriends[i].FbID, rankedFriends[i].Scores[selectedLevel]);
				else
					FbFriendsRankin[i].SetData("", 0);
			}
		}
		else
			Debug.Log("Friends score cache :: null");
	}

	protected override void DeInitialize()
	{
		base.DeInitialize ();
		MapManager.BlockInput = false;

		ServerRequestManager.Instance.FriendsScoreLoaded -= OnFriendsScoreLoaded;
	}

	#region Facebook
	/// <summary>
	/// It reveals the friends panel and requests the friend list, and no feed share is attempted
	/// from this view.
	/// </summary>
	private void OnFacebookLogin(ILoginResult result)
	{
		if (FB.IsLoggedIn) {
			var analyticsParams = new Dictionary<string, object>
				{
					{ "FBConnected", true },
				};
			AnalyticsManager.Instance.ReportEvent_Gameplay(EAnalyticEvent.FB_Connected, analyticsParams);
			FbConnect.SetActive(false);
			FbFriends.SetActive(true);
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

	/// <summary>
	/// This fills the ranking when scores arrive after the selector has opened, using the same
	/// ordering and slot rules as Initialize.
	/// </summary>
	private void OnFriendsScoreLoaded(List<FbScore> scores)
	{
		int selectedLevel = UserDataManager.Instance.CurrentLevelData.Level - 1;
		List<FbScore> rankedFriends = scores.OrderByDescending(t => t.Scores[selectedLevel]).ToList();
		for(int i = 0; i < FbFriendsRankin.Length; i++)
		{
			if(i < rankedFriends.Count && rankedFriends[i].Scores[selectedLevel] > 0)
				FbFriendsRankin[i].SetData(rankedFriends[i].FbID, rankedFriends[i].Scores[selectedLevel]);
			else
				FbFriendsRankin[i].SetData("", 0);
		}
	}

	#endregion

	#region Buttons Callbacks
	/// <summary>
	/// When logged out, it asks for profile and friend-list read permissions, and the flow
	/// continues in OnFacebookLogin.
	/// </summary>
	public void OnFacebookClick()
	{
		if (FB.IsLoggedIn) {
			FB.LogOut();
			FbConnect.SetActive(false);
			FbFriends.SetActive(true);
		}else {
			Debug.Log("not logged in");
			FB.LogInWithReadPermissions(new List<string> {"public_profile", "user_friends"}, OnFacebookLogin);
		}
	}

	/// <summary>
	/// It releases map input and removes the score handler here, before the Game scene is loaded.
	/// </summary>
	public void OnStartLevel()
	{
		MapManager.BlockInput = false;
		ServerRequestManager.Instance.FriendsScoreLoaded -= OnFriendsScoreLoaded;
		Loader.LoadLevel("Game", true);
	}

	#endregion
}
