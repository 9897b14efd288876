// Stand-in for the Unity engine: WWW and WWWForm, real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	// A GET, or a POST of the form's fields; a coroutine that yields it waits until it is done.
	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly Task m_Task;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Texture2D m_Texture;

		public WWW(string url) { m_Task = Fetch(url, null); }

		public WWW(string url, WWWForm form) { m_Task = Fetch(url, new FormUrlEncodedContent(form.fields)); }

		async Task Fetch(string url, HttpContent post)
		{
			try
			{
				using (HttpResponseMessage r = post != null ? await s_Client.PostAsync(url, post) : await s_Client.GetAsync(url))
				{
					m_Bytes = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
		}

		public bool isDone { get { return m_Task.IsCompleted; } }
		// A yielded request holds the frame until its reply is in, so it is done on the next frame whatever the
		// wall clock says, and runs repeat exactly.
		public override bool keepWaiting { get { m_Task.Wait(); return false; } }

		// Until done: no error, no data.
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// Images are not decoded: a blank 8x8 texture, as Unity gives for data it cannot read.
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) m_Texture = new Texture2D(8, 8);
				return m_Texture;
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}
