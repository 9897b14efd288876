/*
 * A single GameControl survives scene loads. It stores score and distance as JSON on disk and
 * handles everything after a Facebook login: profile, own picture, score and friend lists. Graph
 * responses are flattened into the public string lists, and friend pictures are masked with
 * RefImage and cached by user id in static dictionaries. The component stays disabled until
 * SetInit runs. Loading reaches DONE only after both the first name and the profile picture have
 * arrived, whichever comes first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using Facebook.Unity;
using UnityEngine.UI;
using System.Linq;

public class GameControl : MonoBehaviour {
	/// <summary>
	/// Set by the first instance to wake. Later instances destroy themselves, so this always points
	/// at the surviving object.
	/// </summary>
	public static GameControl control;				
	public Texture2D RefImage;
	public float score = 0;
	public float distance = 0;
	public float ChallengeDisplayTime;
	/// <summary>
	/// starkLista is filled with "id,score,name" strings and starkListaInvite with "id/first last"
	/// strings by the Graph callbacks below.
	/// </summary>
	public List<string> starkDatos = new List<string>();
	public List<string> starkLista = new List<string>();
	public List<string> starkListaInvite = new List<string>();

	public Image profileGUITexture;

	private Texture2D profilePic;
	public static Texture userNameTexture;
	private bool haveUserPicture;
	private string usernameFB;

	private string friendsName;
	private string friendsID;

	private delegate void LoadPictureCallback(Texture texture);

	private string popupMessage;
	private float popupTime;
	private float popupDuration;

	private enum LoadingState
	{
		WAITING_FOR_INIT, WAITING_FOR_INITIAL_PLAYER_DATA, DONE
	}
	private LoadingState loadingState;
	private int profileRetries;


	/// <summary>
	/// These caches are static, so they are shared and kept for the whole run. The picture
	/// dictionaries are never cleared here, so each friend picture is downloaded at most once per
	/// run.
	/// </summary>
	private static List<object> friends = null;
	private static Dictionary<string, string> profile = null;
	private static List<object> scores = null;
	private static List<object> names = null;
	public static Dictionary<string, Texture> friendImages = new Dictionary<string, Texture>();
	public static Dictionary<string, Texture> friendImagesInvite = new Dictionary<string, Texture>();
	private static Dictionary<string, string> finalFriendList = null;

	void Awake ()
	{			
		if (control == null)
		{
			DontDestroyOnLoad (gameObject);
			control = this;
		}
		else if (control != this)
		{
			Destroy (gameObject);
		}			

		// Stays disabled until SetInit turns it back on.
		enabled = false;

	}

	public void save()
	{
		// The extension is .plist, but the contents are plain JSON from JsonUtility, and each save
		// overwrites the file.
		string path = Application.persistentDataPath + "/playerInfo.plist";
		Debug.Log("STREAM :: "+Application.persistentDataPath);
		var data = new PlayerData();
		data.score = score;
		data.distance = distance;
		File.WriteAllText(path, JsonUtility.ToJson(data));
		
	}
	
	public void load()
	{
		
		if (File.Exists(Application.persistentDataPath + "/playerInfo.plist"))
		{
			Debug.Log("STREAM :: "+Application.persistentDataPath);
			PlayerData data = null;
			// If the file is missing or the JSON is malformed (JsonUtility throws
			// ArgumentException), data stays null and the current score and distance are kept.
			try
			{
				data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(Application.persistentDataPath + "/playerInfo.plist"));
			}
			catch (ArgumentException)
			{
			}

			if (data != null)
			{
				score = data.score;
				distance = data.distance;
			}
		}
	}

	private void SetInit()
	{
		Util.Log("SetInit");
		enabled = true; // "enabled" is a checkbox property in the Unity editor; this sets it
		loadingState = LoadingState.WAITING_FOR_INITIAL_PLAYER_DATA;
		if (FB.IsLoggedIn)
		{
			Util.Log("Already logged in");
			// When a session already exists, no LoginCallback arrives, so the profile and picture
			// loads start here.
			OnLoggedIn();
		}
	}

	void OnHideUnity(bool isGameShown)
	{
		Util.Log("OnHideUnity");
		if (!isGameShown)
		{
			// pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			Debug.Log("timeScale res ::");
			// start the game back up - we're getting focus again
			Time.timeScale = 1;
		}
	}

	#region Costomize Callback methods

	public void getScores()
	{
		FB.API("/me/scores", HttpMethod.GET, retrieveScore);
	}

	private void retrieveScore(IGraphResult result)
	{
		IDictionary<string, object> dict = result.ResultDictionary;
		List<object> objects = new List<object>();
		if (dict.TryGetValue ("data", out object output)) 
		{
			objects = (List<object>)output;
		}

		int apiScore = 0;

		// Compare here with the api score before update
		if (apiScore > MonoSingleton<UserDataManager>.Instance.gameProgress.highScore)
		{
			// Writing the new value and calling Save persist the high score through
			// UserDataManager.
			MonoSingleton<UserDataManager>.Instance.gameProgress.highScore = apiScore;
			MonoSingleton<UserDataManager>.Instance.Save();
		}


	}

	public void UpdateScores()
	{
		Dictionary<string, string> scoreUpdate = new Dictionary<string, string>();
		// The Graph API parameters are strings, so the numeric high score is sent as text.
		scoreUpdate.Add("score", MonoSingleton<UserDataManager>.Instance.gameProgress.highScore.ToString());
		FB.API("/me/scores", HttpMethod.POST, delegate (IGraphResult r)
               {
			Util.Log("Score Updated: " + r.RawResult);
		}, scoreUpdate);

	}

	public void ShowFriends()
	{
		FB.API("/app/scores?fields=score,user.limit(15)", HttpMethod.GET, APICallbackFriends);
	}

	public void ShowFriendsInvite()
	{
		Util.Log("Friends invite");
		FB.API("/me?fields=id,first_name,friends.limit(15){first_name,id,last_name}", HttpMethod.GET, APICallbackFriendsInvite);
	}

	private void OnLoggedIn()
	{
		// Resetting the counter gives each login its own three profile retries. The profile and
		// picture requests run side by side, and both callbacks end in checkIfUserDataReady.
		profileRetries = 0;
		FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, APICallback);

		LoadPicture(Util.GetPictureURL("me", 200, 200), MyPictureCallback);
	}

	public void LoginCallback(ILoginResult result)
	{
		Util.Log("LoginCallback");
		if (FB.IsLoggedIn)
		{
			// Each call only sends an asynchronous request, so the responses may come back in any
			// order.
			getScores();
			// Update Score here
			UpdateScores();
			OnLoggedIn();
			ShowFriends();
		}
	}


	#endregion

	#region Callback methods

	// Log Player In (what info I can get..)
	private void APICallback(IGraphResult result)
	{
		if (result.Error != null)
		{
			Util.LogError(result.Error);
			// Let's just try again, up to three times per login
			if (profileRetries++ < 3)
				FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, APICallback);
			return;
		}
		
		profile = Util.DeserializeJSONProfile(result.RawResult);
		usernameFB = profile["first_name"];

		friends = Util.DeserializeJSONFriends(result.RawResult);
		
		// The name alone is not enough; DONE also needs the picture from MyPictureCallback.
		checkIfUserDataReady();
	}

	// Here we get the players score
	private void APICallbackFriends(IGraphResult result)
	{
		// Cleared before the error check, so a failed request leaves the list empty rather than
		// stale.
		starkLista.Clear();
		Util.Log("APICallbackFriends");
		if (result.Error != null)
		{
			Util.LogError(result.Error);
			return;
		}
		
		// Parse the scores from the raw result
		scores = new List<object>();

		foreach (object obj in Util.DeserializeScores(result.RawResult))
		{
			Dictionary<string, object> thisUser = (Dictionary<string, object>) obj;
			Dictionary<string, object> user = (Dictionary<string, object>)thisUser["user"];

			string userId = (string) user["id"];
			// Check whether the friends list already has the user.
			// This will happen if the user already plays the game or gets downloaded
			// before they install the app
			scores.Add(thisUser);
			if (!friendImages.ContainsKey(userId))
			{
				LoadPicture(Util.GetPictureURL(userId, 200, 200), delegate(Texture pictureTexture)
				            {
					// Checked again inside the callback because downloads finish asynchronously. A
					// second response for the same id may have added it first, and Dictionary.Add
					// would throw on the duplicate key.
					if ((pictureTexture != null) && (!friendImages.ContainsKey(userId))) 
					{
						friendImages.Add(userId, TextureTools.CopyAlpha((Texture2D)pictureTexture, RefImage));
					}
				});
			}
			

		}

		// Transform into middle buffer
		for (int y = 0; y < scores.Count; y ++)
		{
			string entry = "";
			var playerData = scores[y] as Dictionary<string, object>;
			foreach (var playerField in playerData)
			{
				
				if(playerField.Value.GetType() == typeof(System.Int64))
				{
					entry = playerField.Value.ToString();
				}

				if(playerField.Value.GetType() == typeof(Dictionary<string, object>))
				{
					var userData = playerField.Value as Dictionary<string, object>;
					foreach (var userField in userData)
					{
						if(userField.Key=="id")
						{
							entry = userField.Value+","+entry;
						}
						if(userField.Key=="name")
						{
							entry = entry+","+userField.Value;
						}
					}
				}
			}
			starkLista.Add(entry);
		}
	}

	private void APICallbackFriendsInvite(IGraphResult result)
	{
		
		Util.Log("APICallbackFriendsInvite");
		Debug.LogWarning("APICallbackFriendsInvite");
		if (result.Error != null)
		{
			Util.LogError(result.Error);
			return;
		}
		
		starkListaInvite.Clear();
		// Parse the scores from the raw result
		names = new List<object>();
		
		foreach (object obj in Util.DeserializeJSONFriends(result.RawResult))
		{
			Dictionary<string, object> thisUser = (Dictionary<string, object>) obj;
			
	
			string userId = thisUser["id"].ToString();
			
			// Only strings are added, so the Cast on the AddRange below cannot fail.
			names.Add(userId + "/"+thisUser["first_name"]+" "+thisUser["last_name"]);
			
			// Check whether the friends list already has the user.
			// This will happen if the user already plays the game or gets downloaded
			// before they install the app
			if (!friendImagesInvite.ContainsKey(userId))
			{
				LoadPicture(Util.GetPictureURL(userId, 200, 200), delegate(Texture pictureTexture)
				            {
					if ((pictureTexture != null) && (!friendImagesInvite.ContainsKey(userId))) 
					{
						friendImagesInvite.Add(userId, TextureTools.CopyAlpha((Texture2D)pictureTexture, RefImage));
					}
				});
			}
		}
		starkListaInvite.AddRange(names.Cast<string>());

		// The coroutine waits one frame, drops null or empty entries, then requests the score
		// list.
		StartCoroutine(APICallbackInviteCheckIfUserExists());
		
	}


	private IEnumerator APICallbackInviteCheckIfUserExists()
	{
		yield return null;
		starkListaInvite.RemoveAll(string.IsNullOrEmpty);
		ShowFriends();
		
	}

	private void checkIfUserDataReady()
	{
		Util.Log("checkIfUserDataReady");
		// Only moves forward from WAITING_FOR_INITIAL_PLAYER_DATA, so calls before SetInit or
		// after DONE change nothing.
		if ((loadingState == LoadingState.WAITING_FOR_INITIAL_PLAYER_DATA) &&
		    (haveUserPicture) && 
		    (!string.IsNullOrEmpty(usernameFB)))
		{
			Util.Log("user data ready");
			loadingState = LoadingState.DONE;
		}
	}

	private void MyPictureCallback(Texture texture)
	{
		Util.Log("MyPictureCallback");
		if(texture==null)
		{
			// A null texture sends the same picture request again. haveUserPicture stays false
			// until a download succeeds.
			LoadPicture(Util.GetPictureURL("me", 200, 200), MyPictureCallback);
			return;
		}

		userNameTexture = TextureTools.CopyAlpha((Texture2D)texture, RefImage);
		haveUserPicture = true;
		checkIfUserDataReady();
	}



	private IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback)
	{
		WWW www = new WWW(url);
		// Yielding a WWW resumes the coroutine once the download has finished.
		yield return www;
		callback(www.texture);
	}

	private void LoadPicture(string url, LoadPictureCallback callback)
	{
		// This takes two steps: a Graph call returns JSON holding the image URL, then a coroutine
		// downloads the image. On a Graph error the callback is never invoked.
		FB.API(url, HttpMethod.GET, delegate(IGraphResult result)
		{
			if (result.Error != null)
			{
				Util.LogError(result.Error);
				return;
			}

			var imageUrl = Util.DeserializePictureURLString(result.RawResult);

			StartCoroutine(LoadPictureEnumerator(imageUrl, callback));
		});
	}


	#endregion

	#region Challenge Friend

	public void onChallengeClicked()
	{
		Debug.Log("Request");
	}

	public void inviteFriends()
	{
		Debug.Log("Request");
	}
	private void appRequestCallback(IGraphResult result)
	{
		
		Util.Log("appRequestCallback :: "+result.RawResult);
		if(result!=null)
		{
			
			// MiniJSON returns a string-keyed dictionary. Only the presence of the cancelled and
			// request keys is checked, never their values.
			var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			
			Util.Log("Result :: "+result.RawResult);
			// Log if user cancelled the application request
			if (dict.TryGetValue("cancelled", out _))
			{
				Util.Log("Request cancelled");
				return;
			}
			
			// Log the appRequest ID
			if (dict.TryGetValue("request", out _))
			{
				AddPopupMessage("Request Sent", ChallengeDisplayTime);

				// The query is URL-escaped so it can be appended as the q parameter.
				string query = WWW.EscapeURL("SELECT uid, name, is_app_user, pic_square FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me()) AND is_app_user = 1");

				FB.API("/fql?q="+query,HttpMethod.GET,GetListOfPlayer); 
				Util.Log("Request sent ¶¶");
				
			}
		}
	}

	private void appRequestInviteCallback(IGraphResult result)
	{
		if(result!=null)
		{

			var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			
			Util.Log("Result :: "+result.RawResult);
			// Log if user cancelled the application request
			if (dict.TryGetValue("cancelled", out _))
			{
				Util.Log("Request cancelled");
				return;
			}
			
			// Log the appRequest ID
			if (dict.TryGetValue("request", out _))
			{
				AddPopupMessage("Request Sent", ChallengeDisplayTime);
				
				string query = WWW.EscapeURL("SELECT uid, name, is_app_user, pic_square FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me()) AND is_app_user = 1");
				
				FB.API("/fql?q="+query,HttpMethod.GET,GetListOfPlayer); 
				Util.Log("Request sent ¶¶");
				
			}
		}
	}

	
	#endregion


	public void AddPopupMessage(string message, float duration)
	{
		popupMessage = message;
		// Real time is used, so the popup clock keeps running while timeScale is 0.
		popupTime = Time.realtimeSinceStartup;
		popupDuration = duration;
	}

	public void onBragClicked(string description)
	{
		Util.Log("onBragClicked");
	}
	
	
	private void GetListOfPlayer(IGraphResult result)
	{
		Debug.Log("¶¶ :: "+result.RawResult);
	}

	public void charBHotWheels()
	{

	}

	private void OnEnable()
	{

	}
}

/// <summary>
/// JsonUtility writes and reads these public fields in save and load.
/// </summary>
[Serializable]
class PlayerData
{
	public float score;
	public float distance;
}
