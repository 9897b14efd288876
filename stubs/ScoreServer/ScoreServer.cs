// Stand-in for the game's own score server: keeps each player's progress string per user_id over HTTP on 127.0.0.1.
// POST <base>post (user_id, progress) stores; POST <base>get (user_id) answers the progress. Port from SCORE_SERVER_PORT
// (else a free one); progress is also kept in SCORE_SERVER_DATA/progress.json when that folder is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

public class ScoreServer
{
	readonly Dictionary<string, string> progress = new Dictionary<string, string>();
	HttpListener listener;
	string dataFile;

	public string BaseUrl { get; private set; }

	public string GetUrl
	{
		get { return BaseUrl + "get"; }
	}

	public string PostUrl
	{
		get { return BaseUrl + "post"; }
	}

	// Starts listening and returns the base url, e.g. "http://127.0.0.1:5000/".
	public string Start()
	{
		if (listener != null) return BaseUrl;
		string dir = Environment.GetEnvironmentVariable("SCORE_SERVER_DATA");
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
			dataFile = Path.Combine(dir, "progress.json");
			if (File.Exists(dataFile))
			{
				Dictionary<string, string> saved = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(dataFile));
				if (saved != null) foreach (KeyValuePair<string, string> kv in saved) progress[kv.Key] = kv.Value;
			}
		}
		string port = Environment.GetEnvironmentVariable("SCORE_SERVER_PORT");
		BaseUrl = "http://127.0.0.1:" + (string.IsNullOrEmpty(port) ? FreePort().ToString() : port) + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(BaseUrl);
		listener.Start();
		HttpListener l = listener;
		Thread thread = new Thread(delegate () { Loop(l); });
		thread.IsBackground = true;
		thread.Start();
		return BaseUrl;
	}

	public void Stop()
	{
		if (listener == null) return;
		listener.Close();
		listener = null;
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	void Loop(HttpListener l)
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = l.GetContext();
			}
			catch (Exception)
			{
				return; // closed by Stop
			}
			ThreadPool.QueueUserWorkItem(delegate { Handle(context); });
		}
	}

	void Handle(HttpListenerContext context)
	{
		int status = 200;
		Dictionary<string, string> reply;
		try
		{
			string path = context.Request.Url.AbsolutePath;
			if (path != "/get" && path != "/post")
			{
				status = 404;
				reply = Reply("404", "not found");
			}
			else if (context.Request.HttpMethod != "POST") reply = Reply("400", "POST expected");
			else reply = Answer(path, ReadForm(context.Request));
		}
		catch (Exception e)
		{
			reply = Reply("400", e.Message);
		}
		byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
		try
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
		catch (Exception)
		{
			// the client went away
		}
	}

	Dictionary<string, string> Answer(string path, Dictionary<string, string> form)
	{
		string user, value;
		if (!form.TryGetValue("user_id", out user) || user.Length == 0) return Reply("400", "user_id missing");
		lock (progress)
		{
			if (path == "/post")
			{
				if (!form.TryGetValue("progress", out value)) return Reply("400", "progress missing");
				progress[user] = value;
				if (dataFile != null) File.WriteAllText(dataFile, JsonConvert.SerializeObject(progress));
				return Reply("200", null);
			}
			if (!progress.TryGetValue(user, out value)) return Reply("404", "no progress");
			Dictionary<string, string> found = Reply("200", null);
			found["value"] = value;
			return found;
		}
	}

	static Dictionary<string, string> Reply(string code, string error)
	{
		Dictionary<string, string> reply = new Dictionary<string, string>();
		reply["code"] = code;
		if (error != null) reply["error"] = error;
		return reply;
	}

	// Form fields, url-encoded (as the WWW stand-in posts them).
	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		string body;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&'))
		{
			if (pair.Length == 0) continue;
			int eq = pair.IndexOf('=');
			form[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}
}
