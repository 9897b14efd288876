/*
 * Posts the player's level progress to a score server and fetches friends' scores from it. Each
 * player is keyed by a SHA-256 hash of their Facebook user id. Both requests are coroutines over
 * WWW, with flags marking work in progress. Friend fetches run one user at a time, fill a cache,
 * and raise FriendsScoreLoaded once every user has been tried.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System.Collections;
using System;
using System.Text;
using System.Security.Cryptography;

using Facebook.Unity;

public class ServerRequestManager : MonoSingleton<ServerRequestManager>
{
	public string getUrl = "";
	public string postUrl = "";
	public bool processingGet=false;
	public bool processingPost=false;
	public bool finishedFillingScoreList;
	public List<string> returnScoreList=new List<string>();
	protected List<FbScore> _friendsScoreCache = new List<FbScore>();
	private bool creatingScoreStrings = false;

	public event Action<List<FbScore>> FriendsScoreLoaded;
	/// <summary>
	/// While a fetch runs, callers get a new empty list instead of the partly filled cache.
	/// </summary>
	public List<FbScore> FriendsScoreCache { get{ if(processingGet) return new List<FbScore>();else return _friendsScoreCache;}}
	
	public void Clear()
	{
		_friendsScoreCache = new List <FbScore>();
	}
	
	public void PostScore(string user_id,string scoresString)
	{
		processingPost=true;
		WWWForm form = new WWWForm();
		
		string hashID=StringToSHA256(user_id);
		form.AddField("user_id",hashID);
		form.AddField("progress",scoresString);
		
		WWW post = new WWW(postUrl,form); 
		StartCoroutine(PostRequest(post));
	}
	
	IEnumerator PostRequest(WWW www)
	{
		yield return www;
		
		// Network errors and server error codes are only logged; processingPost is cleared either
		// way.
		if(www.error==null)
		{
			Dictionary<string, object> responseDictionary = MiniJSON.Json.Deserialize(System.Text.Encoding.UTF8.GetString (www.bytes)) as Dictionary<string, object>;
			
			if(responseDictionary != null && responseDictionary.TryGetValue("code", out object errorCode))
			{
				if(errorCode.Equals("200"))
				{
					Debug.LogWarning("Successfully posted Score");
				}
				else
				{
					Debug.Log("Internal Error"); 
				}
			}
		}
		else
		{
			Debug.LogError("Could not post Score"); 
		}
		
		processingPost=false; 
	}

	string StringToSHA256(string clearString)
	{
		
		SHA256Managed crypt = new System.Security.Cryptography.SHA256Managed();
		string hash = String.Empty;
		// Each byte becomes two lowercase hex digits, so the 32-byte digest yields a 64-character
		// string.
		foreach (byte theByte in crypt.ComputeHash(Encoding.UTF8.GetBytes(clearString), 0, Encoding.UTF8.GetByteCount(clearString)))
		{
			hash += theByte.ToString("x2");
		}
		return hash;
		
	}

	public void PostScore(List<MapLevelData> levelsData)
	{
		// Nothing is posted unless a Facebook user is logged in, because the current access token
		// supplies the user id.
		if (!FB.IsLoggedIn)
		{
			return;
		}

		FbScore myFbScore = new FbScore(levelsData);

		PostScore(AccessToken.CurrentAccessToken.UserId,myFbScore.ToString());
	}
	
	public void GetFirendsScores(IList<FBUser> users)
	{
		if (!FB.IsLoggedIn)
		{
			return;
		}

		// A call made while a fetch is running is dropped, not queued.
		if(!processingGet){
			StartCoroutine(GetFriendsScoreRequest(users));
		}
	}

	IEnumerator GetFriendsScoreRequest(IList<FBUser> users)
	{
		processingGet=true;
		finishedFillingScoreList=false;
		// The cache is replaced at the start, so scores from an earlier fetch are gone.
		_friendsScoreCache = new List<FbScore>();
		
		foreach (FBUser user in users)
		{
			WWWForm form = new WWWForm();

			string hashID=StringToSHA256(user.Id);
			form.AddField("user_id",hashID);
			Debug.Log("Getting User: " + user.Id);

			WWW get=new WWW(getUrl,form);
			
			// Requests go out one after another. A failed user is skipped, and the remaining users
			// still load.
			yield return get;
			
			if(get.error==null)
			{
				Dictionary<string, object> responseDictionary = MiniJSON.Json.Deserialize(System.Text.Encoding.UTF8.GetString (get.bytes)) as Dictionary<string, object>;

				//first check if the response has code string ,
				//this is generally returned if domain is up but there is some failure on the server
				if(responseDictionary != null && responseDictionary.TryGetValue("code", out object errorCode))
				{
					//code = "200" means "request was successfull"
					if(errorCode.Equals("200"))
					{
						Debug.Log("Successfully got Score");
						if(responseDictionary.TryGetValue("value", out object score))
						{
							_friendsScoreCache.Add(new FbScore( user.Id, score.ToString()));
						}
					}
					else if(responseDictionary.TryGetValue("error", out object internalError))
					{
						Debug.Log("Internal Error: "+internalError); 
					}
					else
					{
						Debug.Log("Internal Error"); 
					}
				}
			}
			else
			{
				Debug.LogError("Could not get Score"); 
			}
		}
		
		processingGet=false;	
		finishedFillingScoreList=true;
		
		// The handler receives the filled cache because processingGet is already false at this
		// point.
		if(FriendsScoreLoaded!=null)
			FriendsScoreLoaded(FriendsScoreCache);
	}
}
