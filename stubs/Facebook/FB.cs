// Stand-in for the social SDK (Facebook.Unity): FB, sign-in and Graph calls answered from a small user file.
// The user comes from the embedded user.json, or from the file named by FB_STANDIN_USER. Callbacks run at once.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		static Dictionary<string, object> user;
		static List<string> declined = new List<string>();
		static Dictionary<string, long> scores = new Dictionary<string, long>();
		static int lastId = 1000;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		/// <summary>
		/// Unlike the SDK, whose Init finishes later and calls onHideUnity while its dialogs cover
		/// the game, this only sets IsInitialized and calls onInitComplete at once; onHideUnity and
		/// authResponse are ignored.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>
		/// Only writes a log line, whereas the SDK's ActivateApp records an app activation event
		/// with Facebook.
		/// </summary>
		public static void ActivateApp()
		{
			Debug.Log("FB: app activated");
		}

		/// <summary>
		/// No login dialog opens as in the SDK: read and publish logins take the same path, and
		/// permissions are granted from the user file.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LogIn(permissions, callback);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			declined.Clear();
		}

		// Grants what is asked only when the user file grants it; earlier grants of the session are kept.
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Dictionary<string, object> loaded;
			List<object> allowed;
			string id;
			try
			{
				loaded = LoadUser();
				allowed = (List<object>)loaded["permissions"];
				id = (string)loaded["id"];
			}
			catch (Exception e)
			{
				// A sign-in that can't be had answers with an error, as the SDK does; the user stays logged out.
				if (callback != null) callback(Failure("Login failed: " + e.Message, 1));
				return;
			}
			user = loaded;
			List<string> granted = new List<string>();
			if (AccessToken.CurrentAccessToken != null) granted.AddRange(AccessToken.CurrentAccessToken.Permissions);
			foreach (string p in permissions ?? new string[0])
			{
				if (!allowed.Contains(p)) { if (!declined.Contains(p)) declined.Add(p); }
				else if (!granted.Contains(p)) { granted.Add(p); declined.Remove(p); }
			}
			AccessToken token = new AccessToken(id, granted);
			AccessToken.CurrentAccessToken = token;
			Dictionary<string, object> raw = new Dictionary<string, object>();
			raw["user_id"] = id;
			raw["access_token"] = "standin-" + id;
			raw["granted_permissions"] = string.Join(",", granted);
			raw["declined_permissions"] = string.Join(",", declined);
			Result r = Success(raw);
			r.AccessToken = token;
			if (callback != null) callback(r);
		}

		static Dictionary<string, object> LoadUser()
		{
			string path = Environment.GetEnvironmentVariable("FB_STANDIN_USER");
			string json;
			if (!string.IsNullOrEmpty(path)) json = File.ReadAllText(path);
			else
			{
				using (Stream s = typeof(FB).Assembly.GetManifestResourceStream("Facebook.user.json"))
				using (StreamReader reader = new StreamReader(s)) json = reader.ReadToEnd();
			}
			return (Dictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(json);
		}

		/// <summary>
		/// Unlike the SDK, no request reaches the Graph API: the answer comes from the user file
		/// before API returns, and paths outside Graph's list fail with code 100.
		/// </summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Result r = IsLoggedIn ? Graph(query, method, formData) : Failure("An active access token must be used to query information about the current user.", 2500);
			if (callback != null) callback(r);
		}

		/// <summary>
		/// No request dialog opens as in the SDK; every id in to is returned as a recipient, and
		/// maxRecipients, data and title are ignored.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Result r;
			if (!IsLoggedIn) r = Failure("Not logged in.", 2500);
			else
			{
				List<string> ids = new List<string>(to ?? new string[0]);
				Dictionary<string, object> raw = new Dictionary<string, object>();
				raw["request"] = NextId();
				raw["to"] = ids;
				r = Success(raw);
				r.RequestId = (string)raw["request"];
				r.To = ids;
			}
			if (callback != null) callback(r);
		}

		/// <summary>
		/// No share dialog opens as in the SDK; toId and all link and picture arguments are
		/// ignored, and the post id is the user id joined to a counter.
		/// </summary>
		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback)
		{
			Result r;
			if (!IsLoggedIn) r = Failure("Not logged in.", 2500);
			else
			{
				Dictionary<string, object> raw = new Dictionary<string, object>();
				raw["id"] = AccessToken.CurrentAccessToken.UserId + "_" + NextId();
				r = Success(raw);
				r.PostId = (string)raw["id"];
			}
			if (callback != null) callback(r);
		}

		static string NextId()
		{
			lastId++;
			return lastId.ToString();
		}

		static Result Success(Dictionary<string, object> raw)
		{
			Result r = new Result();
			r.RawResult = JsonConvert.SerializeObject(raw);
			r.ResultDictionary = (IDictionary<string, object>)Facebook.MiniJSON.Json.Deserialize(r.RawResult);
			return r;
		}

		static Result Failure(string message, int code)
		{
			Dictionary<string, object> error = new Dictionary<string, object>();
			error["message"] = message;
			error["type"] = "OAuthException";
			error["code"] = code;
			Dictionary<string, object> raw = new Dictionary<string, object>();
			raw["error"] = error;
			Result r = Success(raw);
			r.Error = message;
			return r;
		}

		// The Graph paths the game calls: /{id}, /{id}/picture, /me/friends, /me/permissions, /me/apprequests,
		// /me/scores, /app/scores and /fql. Query parameters and form fields are merged.
		static Result Graph(string query, HttpMethod method, IDictionary<string, string> formData)
		{
			Dictionary<string, string> args = new Dictionary<string, string>();
			int q = query.IndexOf('?');
			if (q >= 0)
			{
				foreach (string pair in query.Substring(q + 1).Split('&'))
				{
					if (pair.Length == 0) continue;
					int eq = pair.IndexOf('=');
					string key = eq < 0 ? pair : pair.Substring(0, eq);
					args[Unescape(key)] = eq < 0 ? "" : Unescape(pair.Substring(eq + 1));
				}
				query = query.Substring(0, q);
			}
			if (formData != null) foreach (KeyValuePair<string, string> kv in formData) args[kv.Key] = kv.Value;
			string[] path = query.Trim('/').Split('/');
			string fields;
			args.TryGetValue("fields", out fields);

			if (path.Length == 1 && path[0] == "fql" && method == HttpMethod.GET) return Success(Fql());
			if (path.Length == 2 && path[0] == "app" && path[1] == "scores" && method == HttpMethod.GET) return Success(AppScores());

			string me = (string)user["id"];
			Dictionary<string, object> node = path[0] == "me" || path[0] == me ? user : Friend(path[0]);
			if (node == null || path.Length > 2) return Failure("Unsupported request: " + query, 100);
			if (path.Length == 1 && method == HttpMethod.GET) return Success(Node(node, fields, node == user));
			string edge = path.Length == 2 ? path[1] : "";
			if (edge == "picture" && method == HttpMethod.GET) return Picture((string)node["id"], args);
			if (node != user) return Failure("Unsupported request: " + query, 100);
			// This edge lists every friend in the file, while the Graph API lists only the friends
			// who also use the app.
			if (edge == "friends" && method == HttpMethod.GET) return Success(Friends(fields, -1));
			if (edge == "permissions" && method == HttpMethod.GET) return Success(Permissions());
			if (edge == "apprequests" && method == HttpMethod.POST)
			{
				Dictionary<string, object> raw = new Dictionary<string, object>();
				raw["request"] = NextId();
				return Success(raw);
			}
			if (edge == "scores") return Scores(method, args);
			return Failure("Unsupported request: " + query, 100);
		}

		static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		static Dictionary<string, object> Friend(string id)
		{
			foreach (Dictionary<string, object> f in (List<object>)user["friends"])
			{
				if ((string)f["id"] == id) return f;
			}
			return null;
		}

		// A user node with the fields asked for ("name" when none): plain values, and the friends edge for the user.
		static Dictionary<string, object> Node(Dictionary<string, object> src, string fields, bool withFriends)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["id"] = src["id"];
			foreach (string field in SplitFields(string.IsNullOrEmpty(fields) ? "name" : fields))
			{
				int cut = field.IndexOfAny(new char[] { '.', '{', '(' });
				string name = cut < 0 ? field : field.Substring(0, cut);
				if (name == "friends" && withFriends) result[name] = Friends(SubFields(field), Limit(field));
				else if (name != "friends" && name != "permissions" && name != "score" && src.ContainsKey(name)) result[name] = src[name];
			}
			return result;
		}

		static Dictionary<string, object> Friends(string fields, int limit)
		{
			List<object> all = (List<object>)user["friends"];
			List<object> data = new List<object>();
			foreach (Dictionary<string, object> f in all)
			{
				if (limit >= 0 && data.Count >= limit) break;
				data.Add(Node(f, fields, false));
			}
			Dictionary<string, object> summary = new Dictionary<string, object>();
			summary["total_count"] = all.Count;
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["data"] = data;
			result["summary"] = summary;
			return result;
		}

		// Splits "a,b.limit(2){c,d},e" at the commas outside brackets.
		static List<string> SplitFields(string fields)
		{
			List<string> list = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i <= fields.Length; i++)
			{
				char c = i < fields.Length ? fields[i] : ',';
				if (c == '(' || c == '{') depth++;
				else if (c == ')' || c == '}') depth--;
				else if (c == ',' && depth == 0)
				{
					string f = fields.Substring(start, i - start).Trim();
					if (f.Length > 0) list.Add(f);
					start = i + 1;
				}
			}
			return list;
		}

		// The sub-fields of "friends{a,b}" or "friends.fields(a,b)".
		static string SubFields(string field)
		{
			int b = field.IndexOf('{');
			if (b >= 0) return field.Substring(b + 1, field.LastIndexOf('}') - b - 1);
			int f = field.IndexOf(".fields(");
			if (f >= 0) return field.Substring(f + 8, field.IndexOf(')', f) - f - 8);
			return null;
		}

		static int Limit(string field)
		{
			int l = field.IndexOf(".limit(");
			if (l < 0) return -1;
			return int.Parse(field.Substring(l + 7, field.IndexOf(')', l) - l - 7));
		}

		/// <summary>
		/// The SDK fetches the real picture; here the texture is an 8 by 8 one made on the spot,
		/// and the url, under the reserved .invalid domain, leads nowhere.
		/// </summary>
		static Result Picture(string id, Dictionary<string, string> args)
		{
			string w, h;
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["height"] = args.TryGetValue("height", out h) ? int.Parse(h) : 50;
			data["is_silhouette"] = true;
			data["url"] = "http://picture.invalid/" + id;
			data["width"] = args.TryGetValue("width", out w) ? int.Parse(w) : 50;
			Dictionary<string, object> raw = new Dictionary<string, object>();
			raw["data"] = data;
			Result r = Success(raw);
			r.Texture = new Texture2D(8, 8);
			return r;
		}

		static Dictionary<string, object> Permissions()
		{
			List<object> data = new List<object>();
			foreach (string p in AccessToken.CurrentAccessToken.Permissions) data.Add(PermissionEntry(p, "granted"));
			foreach (string p in declined) data.Add(PermissionEntry(p, "declined"));
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["data"] = data;
			return result;
		}

		static Dictionary<string, object> PermissionEntry(string permission, string status)
		{
			Dictionary<string, object> e = new Dictionary<string, object>();
			e["permission"] = permission;
			e["status"] = status;
			return e;
		}

		static Result Scores(HttpMethod method, Dictionary<string, string> args)
		{
			string me = (string)user["id"];
			if (method == HttpMethod.POST)
			{
				string value;
				long score;
				if (!args.TryGetValue("score", out value) || !long.TryParse(value, out score)) return Failure("(#100) score must be an integer", 100);
				scores[me] = score;
				Dictionary<string, object> ok = new Dictionary<string, object>();
				ok["success"] = true;
				return Success(ok);
			}
			if (method != HttpMethod.GET) return Failure("Unsupported request: /me/scores", 100);
			List<object> data = new List<object>();
			if (scores.ContainsKey(me)) data.Add(ScoreEntry(user, scores[me]));
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["data"] = data;
			return Success(result);
		}

		// The user's posted score and the friends' scores from the file, highest first.
		static Dictionary<string, object> AppScores()
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			string me = (string)user["id"];
			if (scores.ContainsKey(me)) list.Add(ScoreEntry(user, scores[me]));
			foreach (Dictionary<string, object> f in (List<object>)user["friends"])
			{
				if (f.ContainsKey("score")) list.Add(ScoreEntry(f, Convert.ToInt64(f["score"])));
			}
			list.Sort(delegate (Dictionary<string, object> a, Dictionary<string, object> b) { return ((long)b["score"]).CompareTo((long)a["score"]); });
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["data"] = new List<object>(list);
			return result;
		}

		static Dictionary<string, object> ScoreEntry(Dictionary<string, object> who, long score)
		{
			Dictionary<string, object> u = new Dictionary<string, object>();
			u["id"] = who["id"];
			u["name"] = who["name"];
			Dictionary<string, object> e = new Dictionary<string, object>();
			e["score"] = score;
			e["user"] = u;
			return e;
		}

		// FQL: the friends (all play the game here) with uid, name and is_app_user.
		static Dictionary<string, object> Fql()
		{
			List<object> data = new List<object>();
			foreach (Dictionary<string, object> f in (List<object>)user["friends"])
			{
				Dictionary<string, object> row = new Dictionary<string, object>();
				row["uid"] = f["id"];
				row["name"] = f["name"];
				row["is_app_user"] = true;
				data.Add(row);
			}
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["data"] = data;
			return result;
		}
	}
}
