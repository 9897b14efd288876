/*
 * Shows the level-won screen. On Initialize it fills in the objective, the stored high score, the
 * shop badge and the Facebook widgets, and it ranks friends' scores for the current level.
 * ShowNotificationAnim then reports analytics and counts coins, score and mission progress up over
 * about one second each, lighting stars as the progress bar passes them. Friend rankings come from
 * ServerRequestManager's cache when the view opens, or later through the FriendsScoreLoaded event,
 * which is subscribed in Initialize and removed in DeInitialize. The Facebook handlers chain
 * login, friend-list fetch, score request and feed share, and a share without error adds 50 coins.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(UIView))]
public class UIGameOverWinView : UINotificationView
{
	public Text CurrentObjective;
	public UIMissionProgress ObjectiveProgress;
	public Text CoinsLabel;
	public Text ScoreLabel;
	public Text HighScoreLabel;
	public GameObject FbFriends;
	public GameObject FbConnect;
	public GameObject FbShare;
	public GameObject ShopNotification;
	public Text ShopNotificationLabel;
	/// <summary>
	/// The progress animation indexes these by the running star count.
	/// </summary>
	public Toggle[] Stars;
	/// <summary>
	/// Ranking slots are filled from the highest friend score down, and any slot without a friend
	/// who scored above zero is cleared with an empty id and 0.
	/// </summary>
	public UIFbFriendScore[] FbFriendsRankin;

	protected override void Initialize()
	{
		base.Initialize ();

		EvaluateShopNotification();

		// obtiene el puntaje de amigos
		ServerRequestManager.Instance.FriendsScoreLoaded += OnFriendsScoreLoaded;
		// The bar starts empty so the win animation can fill it from zero.
		ObjectiveProgress.Value = 0f;
		// This needs the view to sit two levels below an object that has a Canvas, since the
		// grandparent's component is used directly.
		CacheTransform.parent.parent.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;


		// if there are missions in the current level
		if(UserDataManager.Instance.CurrentLevel != null)
		{
			// The first mission's description is only the starting text; the star loop in
			// ShowNotificationAnim replaces it as each star is reached.
			if(UserDataManager.Instance.CurrentLevel.Missions.Length > 0)
				CurrentObjective.text = UserDataManager.Instance.CurrentLevel.Missions[0].GetDescription();
			else
				CurrentObjective.text = "Unknown";

		// high score value
			HighScoreLabel.text = UserDataManager.Instance.CurrentLevelData.Score.ToString("# ##0");
		}

		// Verifica status de login de facebook
		if (FB.IsLoggedIn) {
			// Logged-in players see the friends panel and the share button, while logged-out
			// players only see the connect button.
			FbConnect.SetActive(false);
			FbFriends.SetActive(true);
			FbShare.SetActive(true);
		}else {
			FbConnect.SetActive(true);
			FbFriends.SetActive(false);
			FbShare.SetActive(false);
		}

		if( ServerRequestManager.Instance.FriendsScoreCache != null)
		{
			// Levels are 1-based but each friend's Scores array is 0-based, so level 3 reads
			// Scores[2].
			int selectedLevel = UserDataManager.Instance.CurrentLevelData.Level-1;
			// Scores are sorted highest first, and because OrderByDescending is stable, friends
			// with equal scores keep their cache order.
			List<FbScore> rankedFriends = ServerRequestManager.Instance.FriendsScoreCache.OrderByDescending(t => t.Scores[selectedLevel]).ToList();
			for(int i = 0; i < FbFriendsRankin.Length; i++)
			{
				// With 5 slots and two friends scoring 800 and 0, slot 0 shows 800 and slots 1 to
				// 4 are cleared, because a zero score counts as no entry.
				if(i < rankedFriends.Count && rankedFriends[i].Scores[selectedLevel] > 0)
					FbFriendsRankin[i].SetData(rankedFriends[i].FbID, rankedFriends[i].Scores[selectedLevel]);
				else
					FbFriendsRankin[i].SetData("", 0);
			}
		}
	}
		
	protected override void DeInitialize()
	{
		base.DeInitialize ();

		// Removing the handler stops the manager's event from calling into this view after it has
		// closed.
		ServerRequestManager.Instance.FriendsScoreLoaded -= OnFriendsScoreLoaded;
	}

	protected override IEnumerator ShowNotificationAnim (UIView target)
	{
		// Conteo de monedas, score total del juego
		if(UserDataManager.Instance.CurrentLevel != null && UserDataManager.Instance.CurrentLevel.Missions.Length > 0)
		{
			// The run's distance is what this screen reports and displays as the score.
			float coins = UserDataManager.Instance.gameProgress.currentGameCoins;
			float score = UserDataManager.Instance.gameProgress.distance;
			// Total progress drives the bar and the star loop, and a value of 3 or more later
			// selects the all-objectives voice line.
			float progress = MissionManager.Instance.GetTotalProgress();
			var analyticsParams = new Dictionary<string, object>
			{
				{ "score", score },
			};
			AnalyticsManager.Instance.ReportEvent_Gameplay(EAnalyticEvent.Level_Score, analyticsParams);
			analyticsParams = new Dictionary<string, object>
			{
				{ "vitamins", coins },
			};
			AnalyticsManager.Instance.ReportEvent_Gameplay(EAnalyticEvent.Level_Vitamins, analyticsParams);

			// Each frame adds the frame time divided by the duration of 1 second, so at 60 fps the
			// count-up takes about 60 frames regardless of frame rate.
			float value = 0f;
			while( value < 1f )
			{
				value += Time.deltaTime/ 1f;
				// Lerp clamps its factor, so even when the last step pushes value past 1 the
				// labels end exactly on coins and score.
				CoinsLabel.text = Mathf.Lerp(0, coins, value).ToString("# ##0");
				ScoreLabel.text = Mathf.Lerp(0, score, value).ToString("# ##0");
				yield return 0;
			}
			// update highscore
			if (score > UserDataManager.Instance.CurrentLevelData.Score) {
				analyticsParams = new Dictionary<string, object>
					{
						{ "highscore", score },
					};
				AnalyticsManager.Instance.ReportEvent_Gameplay(EAnalyticEvent.Level_HighScore, analyticsParams);
				HighScoreLabel.text = score.ToString("# ##0");
			}

			// Conteo de progreso de mision y estrellas
			value = 0;
			// star counts the stars already lit, and each frame it is compared with
			// ObjectiveProgress.Stars.
			int star = 0;
			while( value < 1f )
			{
				value += Time.deltaTime/ 1f;
				ObjectiveProgress.Value = Mathf.Lerp(0, progress, value);
				// Every star the bar has passed is lit, even when a long frame passes more than
				// one; stars index both Stars and Missions, so each needs at least as many
				// entries as stars reached.
				while(ObjectiveProgress.Stars > star)
				{
					AudioManager.PlayUISFX("alrator_sfx_estrellas", 1f, 1f, false);
					CurrentObjective.text = UserDataManager.Instance.CurrentLevel.Missions[star].GetDescription();
					Stars[star++].isOn = true;
				}
				yield return 0;
			}
		
			// Random.Range with int arguments excludes the upper bound, so it returns only 0 or 1
			// and picks one of two voice lines.
			if(progress >= 3f)
			{			
				switch(Random.Range(0,2))
				{
				case 0:
					AudioManager.PlayUISFX("alrator_voces_objetivoCompletado_02", 1f, 1f, false);
					break;
				case 1:
					AudioManager.PlayUISFX("voice_3starFinish", 1f, 1f, false);
					break;
				}

			}
			else
			{
				AudioManager.PlayUISFX("alrator_voces_objetivoCompletado_01", 1f, 1f, false);
			}

		}
		// Levels with no missions skip straight here, so no analytics, counting or sounds happen
		// for them.
		yield return 0;
	}

	/// <summary>
	/// The badge shows the AvailablePurchases count when it is above zero and is hidden otherwise.
	/// </summary>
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

	/// <summary>
	/// This applies the same ordering and slot rules as Initialize, for scores that arrive after
	/// the view has opened.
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


	#region Facebook Callbacks
	/// <summary>
	/// A share without an error adds 50 coins to game progress and hides the share button, so it
	/// cannot be pressed again on this screen.
	/// </summary>
	private void FacebookComposerCompleted(IShareResult result)
	{
		// if no error, post was sent
		if(result.Error == null)
		{
			UserDataManager.Instance.gameProgress.coins += 50;
			FbShare.SetActive(false);
		}
	}
	#endregion

	#region Facebook
	/// <summary>
	/// After a successful login it reveals the friends and share widgets, starts the friend-list
	/// fetch that leads to a score request, and passes the same result on to OnFbAuthorize to
	/// share.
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
			FbShare.SetActive(true);
			// recuperando amigos del usuario
			FBWrapper.FriendList(OnFriendListFetch);

			// autoriza permisos fb
			OnFbAuthorize(result);
		}
	}

	/// <summary>
	/// A failed fetch is ignored, which leaves the current ranking in place.
	/// </summary>
	private void OnFriendListFetch(FBCallbackResult< IList<FBUser>> result)
	{
		if(result.code == FBWrapper.OK)
		{
			ServerRequestManager.Instance.GetFirendsScores(result.data);
		}
	}
		
	/// <summary>
	/// It marks the player as logged into Facebook so that PostOnFB shares directly next time, then
	/// opens a feed share. The share links to the iOS store page on iPhone or the Android store
	/// page otherwise, and its caption includes this run's coins.
	/// </summary>
	private void OnFbAuthorize(ILoginResult result)
	{
		if (result.Error == null) {

			UserDataManager.Instance.gameProgress.hasLoggedInFacebook = true;

			FB.FeedShare("", // toID
				// link to share
				Application.platform == RuntimePlatform.IPhonePlayer ? new System.Uri("https://itunes.apple.com/us/app/alrator-aventuras-fs/id1043577866?ls=1&mt=8") : new System.Uri("https://play.google.com/store/apps/details?id=com.calnolia.simiaventuras"),
				// share caption
				string.Format("¡Acabo de pasar de nivel en AlratorAventuras! Recolecte {0} alrator vitaminas.", UserDataManager.Instance.gameProgress.currentGameCoins),
				"",
				"",
				// link to image preview
				null,  "https://media.example/AlratorAventurasIcono.png",
				FacebookComposerCompleted);
		}
	}

	/// <summary>
	/// When logged out, it asks for profile and friend-list read permissions, and the flow
	/// continues in OnFacebookLogin.
	/// </summary>
	public void OnFacebookClick()
	{
		// check if user is logged in
		if (FB.IsLoggedIn) {
			FB.LogOut();
			FbConnect.SetActive(false);
			FbFriends.SetActive(true);
			FbShare.SetActive(true);
		}else {
			// if not, request login with read permissions
			FB.LogInWithReadPermissions(new List<string> {"public_profile", "user_friends"}, OnFacebookLogin);
		}
	}

	/// <summary>
	/// Once hasLoggedInFacebook is set it shares at once; otherwise it first asks for publish
	/// permission, and OnFbAuthorize shares if that succeeds. Nothing happens while logged out.
	/// </summary>
	public void PostOnFB()
	{
		if (FB.IsLoggedIn) {
			if( UserDataManager.Instance.gameProgress.hasLoggedInFacebook)
			{
				// if already has permission to publish to groups
				FB.FeedShare("", // toID
					// link to share
					Application.platform == RuntimePlatform.IPhonePlayer ? new System.Uri("https://itunes.apple.com/us/app/alrator-aventuras-fs/id1043577866?ls=1&mt=8") : new System.Uri("https://play.google.com/store/apps/details?id=com.calnolia.simiaventuras"),
					// share caption
					string.Format("¡Acabo de pasar de nivel en AlratorAventuras! Recolecte {0} alrator vitaminas.", UserDataManager.Instance.gameProgress.currentGameCoins),
					"",
					"",
					// link to image preview
					null, "https://media.example/AlratorAventurasIcono.png",
					FacebookComposerCompleted);
			}else
			{
				//request publish permissions
				FB.LogInWithPublishPermissions(new List<string> {"publish_to_groups"}, OnFbAuthorize);
			}
		}
	}

	#endregion

	#region callbacks
	public void OnBackToMenu()
	{
		Loader.GoBack();
	}
	#endregion
}
