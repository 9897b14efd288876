// Stand-in for the social SDK (Facebook.Unity): delegates, result interfaces, the access token and the result holder.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public interface IAppRequestResult : IResult
	{
		string RequestId { get; }
		IEnumerable<string> To { get; }
	}

	/// <summary>
	/// Holds only UserId and Permissions, unlike the SDK's AccessToken, which also carries the
	/// token string and its expiry time.
	/// </summary>
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		internal AccessToken(string userId, IEnumerable<string> permissions)
		{
			UserId = userId;
			Permissions = permissions;
		}
	}

	// One holder for every result kind; ResultDictionary is RawResult parsed.
	class Result : IGraphResult, ILoginResult, IShareResult, IAppRequestResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public Texture2D Texture { get; set; }
		public AccessToken AccessToken { get; set; }
		public string PostId { get; set; }
		public string RequestId { get; set; }
		public IEnumerable<string> To { get; set; }
	}
}
