// Stand-in for the social SDK sample's Util helper: logging, picture paths and Graph JSON readers.
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

public static class Util
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void LogError(string message)
	{
		Debug.LogError(message);
	}

	// A Graph picture path that answers with JSON holding the picture's url.
	public static string GetPictureURL(string id, int? width, int? height, string type = null)
	{
		string url = "/" + id + "/picture?redirect=false";
		if (width.HasValue) url += "&width=" + width.Value;
		if (height.HasValue) url += "&height=" + height.Value;
		if (type != null) url += "&type=" + type;
		return url;
	}

	// "data.url" of a picture answer.
	public static string DeserializePictureURLString(string response)
	{
		Dictionary<string, object> root = Json.Deserialize(response) as Dictionary<string, object>;
		object data;
		if (root == null || !root.TryGetValue("data", out data)) return null;
		Dictionary<string, object> picture = data as Dictionary<string, object>;
		object url;
		return picture != null && picture.TryGetValue("url", out url) ? url as string : null;
	}

	// The profile's plain values (id, first_name, ...) as strings; nested objects are left out.
	public static Dictionary<string, string> DeserializeJSONProfile(string response)
	{
		Dictionary<string, string> profile = new Dictionary<string, string>();
		Dictionary<string, object> root = Json.Deserialize(response) as Dictionary<string, object>;
		if (root == null) return profile;
		foreach (KeyValuePair<string, object> kv in root)
		{
			if (kv.Value != null && !(kv.Value is Dictionary<string, object>) && !(kv.Value is List<object>)) profile[kv.Key] = kv.Value.ToString();
		}
		return profile;
	}

	// The "friends.data" list of a profile answer.
	public static List<object> DeserializeJSONFriends(string response)
	{
		Dictionary<string, object> root = Json.Deserialize(response) as Dictionary<string, object>;
		object friends;
		if (root == null || !root.TryGetValue("friends", out friends)) return new List<object>();
		return DataOf(friends as Dictionary<string, object>);
	}

	// The "data" list of a scores answer.
	public static List<object> DeserializeScores(string response)
	{
		return DataOf(Json.Deserialize(response) as Dictionary<string, object>);
	}

	static List<object> DataOf(Dictionary<string, object> dict)
	{
		object data;
		if (dict != null && dict.TryGetValue("data", out data) && data is List<object>) return (List<object>)data;
		return new List<object>();
	}
}
