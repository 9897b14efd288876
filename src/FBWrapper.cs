/*
 * Wraps Facebook SDK Graph API and app request calls in static methods. Each one builds an
 * endpoint and query parameters, sends the request through FB.API or FB.AppRequest, and passes the
 * SDK result to a matching parser. Every parser first runs DefaultParser, which yields an ERROR or
 * OK result, and fills data from ResultDictionary only on OK. It then invokes the caller's
 * callback if one was given. Profile pictures are cached by Facebook id in UserDataManager's
 * CacheProfilePics, which ProfilePick reads and FBPictureParser writes.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic; 
using System.Linq;
using System;

public delegate void FBCallback<T>(FBCallbackResult<T> result);

public class FBWrapper
{
    /// <summary>
    /// Status codes stored in FBCallbackResult.code; parsers test against OK.
    /// </summary>
    public const int ERROR = -1;
    public const int OK = 1;

    public static void FriendList(FBCallback<IList<FBUser>> cb = null, string fields = "")
    {
        string endPoint = $"/me/friends";
        // Name is always requested because the parsers read p["name"]; for example, fields
        // "email,picture" becomes "name,email,picture".
        Dictionary<string, string> dic = new Dictionary<string, string>{
            {"fields", fields == "" ? $"name" : $"name,{fields}"}
        };
        
        if (Debug.isDebugBuild) Debug.Log($"Calling FB {endPoint}");
        FB.API(endPoint, HttpMethod.GET, (IGraphResult result) => { FBFriendParser(result, cb); }, dic);
    }

    public static void UserInfo(string fbId, FBCallback<FBUser> cb, string fields = "")
    {
        string endPoint = $"/{fbId}";
        Dictionary<string, string> dic = new Dictionary<string, string>{
            {"fields", fields == "" ? $"name" : $"name,{fields}"}
        };
        
        if (Debug.isDebugBuild) Debug.Log($"Calling FB {endPoint}");
        FB.API(endPoint, HttpMethod.GET, (IGraphResult result) => { FBUserParser(result, cb); }, dic);
    }

    /// <summary>
    /// On a cache hit the cached texture is returned at once and cb is not called. On a miss a
    /// request starts, null is returned, and the texture arrives later through cb and the cache.
    /// </summary>
    public static Texture ProfilePick(string fbId, FBCallback<Texture> cb, params FBPictureModifiers[] modifiers)
    {
        if (!MonoSingleton<UserDataManager>.Instance.CacheProfilePics.ContainsKey(fbId))
        {
            // With modifiers A and B the endpoint becomes "/{id}/picture?A&B&", trailing ampersand
            // included. With no modifiers it is just "/{id}/picture".
            string modifier = modifiers.Length > 0 ? "?" : "";
            string endPoint;
            foreach (FBPictureModifiers m in modifiers)
            {
                modifier += $"{m.Modifier}&";
            }
            endPoint = $"/{fbId}/picture{modifier}";
            if (Debug.isDebugBuild) Debug.Log($"Calling FB {endPoint}");
            FB.API(endPoint, HttpMethod.GET, (IGraphResult result) => { FBPictureParser(fbId, result, cb); },
                null);
        }
        else
        {
            return MonoSingleton<UserDataManager>.Instance.CacheProfilePics[fbId];
        }

        return null;
    }

    public static void UserPermissions(FBCallback<IList<FBPermission>> cb = null)
    {
        string endPoint = $"/me/permissions";
        if (Debug.isDebugBuild) Debug.Log($"Calling FB {endPoint}");
        FB.API(endPoint, HttpMethod.GET, (IGraphResult result) => { FBPermissionsParser(result, cb); }, null);
    }

    public static void AppRequest(string message, string data = "", FBCallback<FBAppRequest> cb = null)
    {
        string endPoint = $"/me/apprequests";
        Dictionary<string, string> dic = new Dictionary<string, string>()
        {
            {"message", message},
            {"data", data},
        };
        if (Debug.isDebugBuild) Debug.Log($"Calling FB {endPoint}");
        FB.API(endPoint, HttpMethod.POST, (IGraphResult result) => { FBAppRequestParser(result, cb); }, dic);
    }

    /// <summary>
    /// Sends through the SDK's app request dialog instead of a Graph POST. Its IAppRequestResult
    /// still goes through the same FBAppRequestParser as the Graph overload, since both results are
    /// IResult.
    /// </summary>
    public static void AppRequest(string[] fbIds, string title, string message, string data = "", FBCallback<FBAppRequest> cb = null)
    {
        FB.AppRequest(
            message: message,
            to:fbIds,
            maxRecipients: 0,
            data: data,
            title: title,
            callback: (IAppRequestResult result) => { FBAppRequestParser(result, cb); });
    }

    #region Parsers

    internal static void FBFriendParser(IGraphResult result, FBCallback<IList<FBUser>> cb)
    {
        FBCallbackResult<IList<FBUser>> cbBase = null;
        List<FBUser> data = new List<FBUser>();
        
        // Logs the raw response in every build, unlike the debug-only logs in the request methods.
        Debug.Log(result.RawResult);
        if (DefaultParser<IList<FBUser>>(result, out cbBase))
        {
            var dict = result.ResultDictionary as Dictionary<string, object>;
            if (dict.TryGetValue("data", out object d))
            {
                // Each friend entry is copied whole into a Hashtable, so FBUser gets every
                // requested field besides id and name. An entry missing "id" or "name" throws
                // KeyNotFoundException.
                foreach (Dictionary<string, object> p in d as List<object>)
                {
                    //Convert the dictionary into a Hashtable
                    Hashtable ht = new Hashtable();
                    foreach (KeyValuePair<string, object> kv in p)
                    {
                        ht.Add(kv.Key, kv.Value);
                    }
                    var user = new FBUser(p["id"].ToString(), p["name"].ToString(), ht);
                    data.Add(user);
                }
            }
            // If the response has no "data" key, the callback gets an empty list, not null.
            cbBase.data = data;
        }
        if (cb != null) cb(cbBase);
    }
    internal static void FBUserParser(IGraphResult result, FBCallback<FBUser> cb)
    {
        FBCallbackResult<FBUser> cbBase = null;
        FBUser data = null;
        if (DefaultParser<FBUser>(result, out cbBase))
        {
            var dict = result.ResultDictionary as Dictionary<string, object>;
            var rd = new Hashtable();
            // Copies the whole top-level response, so every requested field reaches FBUser; "id"
            // and "name" must be present.
            foreach (var p in dict)
            {
                rd.Add(p.Key, p.Value);
            }
            data = new FBUser(dict["id"].ToString(), dict["name"].ToString(), rd);
            cbBase.data = data;
        }
        if (cb != null) cb(cbBase);
    }

    internal static void FBPictureParser(string id, IGraphResult result, FBCallback<Texture> cb)
    {
        FBCallbackResult<Texture> cbBase = null;

        if (DefaultParser<Texture>(result, out cbBase))
        {
            cbBase.data = result.Texture;
        }
        // DefaultParser always assigns cbBase, so this dereference is never on null. The
        // ContainsKey check matters because ProfilePick only checks the cache at call time. Two
        // calls for one id can both send requests, and the second Add would otherwise throw
        // ArgumentException.
        if (cbBase.code == OK && !MonoSingleton<UserDataManager>.Instance.CacheProfilePics.ContainsKey(id))
        {
            MonoSingleton<UserDataManager>.Instance.CacheProfilePics.Add(id, cbBase.data);
        }
        if (cb != null) cb(cbBase);
    }

    internal static void FBPermissionsParser(IGraphResult result, FBCallback<IList<FBPermission>> cb)
    {
        FBCallbackResult<IList<FBPermission>> cbBase = null;
        List<FBPermission> data = new List<FBPermission>();

        if(DefaultParser<IList<FBPermission>>(result, out cbBase))
        {
            var dict = result.ResultDictionary as Dictionary<string, object>;
            if (dict.TryGetValue("data", out object d))
            {
                foreach (Dictionary<string, object> p in d as List<object>)
                {
                    // Any status other than exactly "granted" maps to Declined.
                    var perm = new FBPermission(p["permission"].ToString(), p["status"].ToString() == "granted" ? FBPermissionStatus.Granted : FBPermissionStatus.Declined);
                    data.Add(perm);
                }
            }
            cbBase.data = data;
        }

        if (cb != null) cb(cbBase);
    }

    internal static void FBAppRequestParser(IResult result, FBCallback<FBAppRequest> cb)
    {
        FBCallbackResult<FBAppRequest> cbBase = null;
        FBAppRequest data = null;

        if (DefaultParser<FBAppRequest>(result, out cbBase))
        {
            var dict = result.ResultDictionary as Dictionary<string, object>;
            string[] toIds = null;
            // The "to" key is optional, so toIds stays null without it; each recipient is turned
            // into a string with ToString. The "request" key is required.
            if(dict.TryGetValue("to", out object d))
            {
                toIds = ((IEnumerable)d).Cast<object>().Select(x => x.ToString()).ToArray();
            }
            data = new FBAppRequest(dict["request"].ToString(), toIds);
            cbBase.data = data;
        }
        if (cb != null) cb(cbBase);
    }
    //Default FB Result Parser
    internal static bool DefaultParser<T>(IResult result, out FBCallbackResult<T> cbBase)
    {
        // The login state is checked when the response is parsed, not when it was sent. A
        // logged-out result with no SDK error gets ERROR with a null message. On failure data
        // stays default, and the caller skips filling it.
        if (result.Error != null || !FB.IsLoggedIn)
        {
            cbBase = new FBCallbackResult<T>(default, ERROR, result.Error);
            return false;
        }

        // On success the raw response text is carried as the result's message, and data is left
        // for the calling parser to set.
        cbBase = new FBCallbackResult<T>(default, OK, result.RawResult);
        return true;
    }

    #endregion
}
