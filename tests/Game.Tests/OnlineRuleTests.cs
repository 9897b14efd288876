// Rules the online jobs rest on: the friends' score string, the hashed id and the score server's replies, and
// the Graph permission parser. In process: they share the engine and the social stand-in's statics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class OnlineRuleTests
{
	[Fact]
	public void FbScoreStringRoundTrip()
	{
		List<MapLevelData> levels = new List<MapLevelData> { new MapLevelData(2), new MapLevelData(1), new MapLevelData(3) };
		levels[1].Completed = true;
		levels[1].Score = 900;
		levels[0].Completed = true;
		levels[0].Score = 700;
		string text = new FbScore(levels).ToString();
		Assert.Equal("CurrentLevel=3,Level1=900,Level2=700,Level3=0", text);
		FbScore back = new FbScore("10002", text);
		Assert.Equal(3, back.CurrentLevel);
		Assert.Equal(new List<int> { 900, 700, 0 }, back.Scores);
		Assert.Equal(text, back.ToString());

		levels[2].Completed = true;
		Assert.StartsWith("CurrentLevel=0,", new FbScore(levels).ToString());
		FbScore bad = new FbScore("x", "CurrentLevel=?,Level1=5,Level2=oops,Level3=7");
		Assert.Equal(0, bad.CurrentLevel);
		Assert.Equal(new List<int> { 5, 7 }, bad.Scores);
	}

	// Only a JSON reply with the string code "200" and a value is kept; every friend is asked under the SHA-256
	// hex of the id; the event fires once the last reply is in. The post carries the hashed id too.
	[Fact]
	public void ScoreRequestsUseTheHashedIdAndKeepOnlyCode200Replies()
	{
		Dictionary<string, string> replies = new Dictionary<string, string>
		{
			{ Hash("ok"), "{\"code\":\"200\",\"value\":\"CurrentLevel=2,Level1=500,Level2=0\"}" },
			{ Hash("number"), "{\"code\":200,\"value\":\"CurrentLevel=2,Level1=1\"}" },
			{ Hash("missing"), "{\"code\":\"404\",\"error\":\"no progress\"}" },
			{ Hash("novalue"), "{\"code\":\"200\"}" },
			{ Hash("text"), "<html>" },
			{ Hash("10001"), "{\"code\":\"200\"}" }
		};
		List<Dictionary<string, string>> forms = new List<Dictionary<string, string>>();
		string url;
		HttpListener listener = Listen(replies, forms, out url);
		try
		{
			ServerRequestManager server = Fresh().AddComponent<ServerRequestManager>();
			server.getUrl = url + "get";
			server.postUrl = url + "post";
			FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, null);
			List<FbScore> loaded = null;
			int fired = 0;
			server.FriendsScoreLoaded += delegate (List<FbScore> s) { loaded = s; fired++; };
			List<FBUser> users = new List<FBUser>();
			foreach (string id in new string[] { "number", "ok", "missing", "novalue", "text", "down" }) users.Add(new FBUser(id, id, null));
			server.GetFirendsScores(users);
			RunUntil(delegate { return fired > 0; });
			Assert.Equal(1, fired);
			Assert.Single(loaded);
			Assert.Equal("ok", loaded[0].FbID);
			Assert.Equal(new List<int> { 500, 0 }, loaded[0].Scores);
			Assert.Same(loaded, server.FriendsScoreCache);
			Assert.Equal(6, forms.Count);

			server.PostScore("10001", "CurrentLevel=1,Level1=0");
			RunUntil(delegate { return !server.processingPost; });
			Assert.Equal(Hash("10001"), forms[6]["user_id"]);
			Assert.Equal("CurrentLevel=1,Level1=0", forms[6]["progress"]);
		}
		finally
		{
			listener.Close();
			FB.LogOut();
		}
	}

	[Fact]
	public void PermissionParserReadsGrantedAndDeclined()
	{
		FBCallbackResult<IList<FBPermission>> result = null;
		FB.LogOut();
		FBWrapper.UserPermissions(delegate (FBCallbackResult<IList<FBPermission>> r) { result = r; });
		Assert.Equal(FBWrapper.ERROR, result.code);
		Assert.Null(result.data);

		FB.LogInWithPublishPermissions(new List<string> { "public_profile", "publish_to_groups" }, null);
		FBWrapper.UserPermissions(delegate (FBCallbackResult<IList<FBPermission>> r) { result = r; });
		FB.LogOut();
		Assert.Equal(FBWrapper.OK, result.code);
		Assert.Equal(2, result.data.Count);
		Assert.Equal("public_profile", result.data[0].Permission);
		Assert.Equal(FBPermissionStatus.Granted, result.data[0].Status);
		Assert.Equal("publish_to_groups", result.data[1].Permission);
		Assert.Equal(FBPermissionStatus.Declined, result.data[1].Status);
	}

	// A fresh engine with its own data folder; returns a new live GameObject.
	internal static GameObject Fresh()
	{
		UnityPlayer.Reset();
		Environment.SetEnvironmentVariable("ALRATOR_DATA_PATH", Path.Combine(Path.GetTempPath(), "alrator-online-" + Guid.NewGuid().ToString("N")));
		return new GameObject("Test");
	}

	// Frames until done (a yielded request is answered by the next frame).
	internal static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 100 && !done(); i++) UnityPlayer.Frame();
	}

	internal static string Hash(string id)
	{
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
	}

	// A score server answering each user_id with its canned reply (HTTP 500 when there is none); records the forms.
	static HttpListener Listen(Dictionary<string, string> replies, List<Dictionary<string, string>> forms, out string url)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener listener = new HttpListener();
		url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(url);
		listener.Start();
		new Thread(delegate ()
		{
			try
			{
				while (true)
				{
					HttpListenerContext c = listener.GetContext();
					Dictionary<string, string> form = new Dictionary<string, string>();
					foreach (string pair in new StreamReader(c.Request.InputStream).ReadToEnd().Split('&'))
					{
						string[] kv = pair.Split('=');
						form[WebUtility.UrlDecode(kv[0])] = WebUtility.UrlDecode(kv[1]);
					}
					lock (forms) forms.Add(form);
					string reply;
					c.Response.StatusCode = replies.TryGetValue(form["user_id"], out reply) ? 200 : 500;
					byte[] body = Encoding.UTF8.GetBytes(reply ?? "");
					c.Response.OutputStream.Write(body, 0, body.Length);
					c.Response.Close();
				}
			}
			catch (Exception)
			{
				// closed
			}
		}) { IsBackground = true }.Start();
		return listener;
	}
}
