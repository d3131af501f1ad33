// Stand-in for the Facebook SDK for Unity (a sign-in service): init (done a frame later; a login
// before then fails), login with a RawResult holding access_token and user_id, "/me" with the
// user's name, a blank picture texture, logout, app requests, app events, app links and
// FB.Mobile. Results come back on the main thread. The login is kept in PlayerPrefs (the app's
// data folder), as the SDK keeps its token on a device.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppRequestResult : IResult { }

    public interface IAccessTokenRefreshResult : IResult { }

    public interface IAppLinkResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppRequestResult, IAccessTokenRefreshResult, IAppLinkResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }

        public Result(Dictionary<string, object> values)
        {
            ResultDictionary = values;
            RawResult = JsonSerializer.Serialize(values);
        }
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            object found;
            if (dictionary != null && dictionary.TryGetValue(key, out found) && found is T typed)
            {
                value = typed;
                return true;
            }
            value = default(T);
            return false;
        }
    }

    public static class FB
    {
        const string TokenKey = "FB_STANDIN_ACCESS_TOKEN";
        const string UserKey = "FB_STANDIN_USER_ID";

        /// <summary>
        /// The app id is fixed here, unlike the SDK, which reads it from the project's Facebook
        /// settings.
        /// </summary>
        public static string AppId = "100000000000000";
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return !string.IsNullOrEmpty(PlayerPrefs.GetString(TokenKey)); } }
        public static readonly List<string> loggedEvents = new List<string>();

        static void Reply<T>(FacebookDelegate<T> callback, Result result) where T : IResult
        {
            if (callback != null) Engine.Post(() => callback((T)(IResult)result));
        }

        static string UserId
        {
            get
            {
                if (!PlayerPrefs.HasKey(UserKey)) PlayerPrefs.SetString(UserKey, "10" + UnityEngine.Random.Range(10000000, 99999999));
                return PlayerPrefs.GetString(UserKey);
            }
        }

        static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>Finishes on a later frame, as the SDK's init does.</summary>
        public static void Init(InitDelegate onInitComplete)
        {
            Engine.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            loggedEvents.Add("fb_mobile_activate_app");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // A login before init has finished gives a result with Error set in this stub, unlike
            // the SDK, which throws because its Facebook object is not yet loaded.
            if (!IsInitialized)
            {
                Reply(callback, new Result(new Dictionary<string, object>()) { Error = "FB.Init has not finished" });
                return;
            }
            // No login dialog is shown, the result is never Cancelled, and every requested
            // permission is granted; a real user could cancel or decline.
            PlayerPrefs.SetString(TokenKey, NewToken());
            Reply(callback, new Result(new Dictionary<string, object>
            {
                { "access_token", PlayerPrefs.GetString(TokenKey) },
                { "user_id", UserId },
                { "granted_permissions", string.Join(",", permissions) }
            }));
        }

        public static void LogOut()
        {
            PlayerPrefs.SetString(TokenKey, string.Empty);
        }

        /// <summary>
        /// The HTTP method is ignored, only "/me" and picture queries are answered, and a picture
        /// is a blank 128x128 texture rather than the user's image; for a user id ending in 5678,
        /// "/me" names the user "Facebook User 5678".
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result;
            if (!IsLoggedIn)
            {
                result = new Result(new Dictionary<string, object>()) { Error = "No access token" };
            }
            else if (query.StartsWith("/me/picture") || query.Contains("/picture"))
            {
                result = new Result(new Dictionary<string, object>()) { Texture = new Texture2D(128, 128) };
            }
            else if (query == "/me")
            {
                result = new Result(new Dictionary<string, object> { { "id", UserId }, { "name", "Facebook User " + UserId.Substring(UserId.Length - 4) } });
            }
            else
            {
                result = new Result(new Dictionary<string, object>()) { Error = "Unsupported query " + query };
            }
            Reply(callback, result);
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            // No request dialog opens; the recipients, filters, exclusions, limit, data and title
            // are ignored, and a logged-in call always succeeds.
            Debug.Log("[Facebook] app request: " + message);
            Reply(callback, IsLoggedIn
                ? new Result(new Dictionary<string, object> { { "request", NewToken().Substring(0, 15) }, { "message", message } })
                : new Result(new Dictionary<string, object>()) { Error = "No access token" });
        }

        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
            // Only the event name is recorded here; valueToSum and parameters are dropped and
            // nothing is sent.
            loggedEvents.Add(logEvent);
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            // The app link is always empty here, whatever link opened the app.
            Reply(callback, new Result(new Dictionary<string, object> { { "url", "" }, { "ref", "" } }));
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                if (!IsLoggedIn)
                {
                    Reply(callback, new Result(new Dictionary<string, object>()) { Error = "No current access token" });
                    return;
                }
                PlayerPrefs.SetString(TokenKey, NewToken());
                Reply(callback, new Result(new Dictionary<string, object> { { "access_token", PlayerPrefs.GetString(TokenKey) }, { "user_id", UserId } }));
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                Reply(callback, new Result(new Dictionary<string, object> { { "url", "" } }));
            }
        }
    }
}

namespace Facebook.Unity.Example
{
    /// <summary>The SDK example's menu base: GetGui runs every GUI pass and results are logged.</summary>
    internal abstract class MenuBase : MonoBehaviour
    {
        public string Status { get; set; }
        public string LastResponse { get; protected set; }

        protected abstract void GetGui();

        void OnGUI()
        {
            GetGui();
        }

        protected bool Button(string label)
        {
            return GUILayout.Button(label);
        }

        protected void HandleResult(IResult result)
        {
            if (result == null)
            {
                LastResponse = "Null Response";
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                Status = "Error - Check log for details";
                LastResponse = "Error Response:\n" + result.Error;
            }
            else if (result.Cancelled)
            {
                Status = "Cancelled - Check log for details";
                LastResponse = "Cancelled Response:\n" + result.RawResult;
            }
            else
            {
                Status = "Success - Check log for details";
                LastResponse = "Success Response:\n" + result.RawResult;
            }
            LogView.AddLog(LastResponse);
        }
    }

    internal static class LogView
    {
        public static readonly List<string> events = new List<string>();

        public static void AddLog(string log)
        {
            events.Insert(0, log);
            Debug.Log(log);
        }
    }

    internal static class Constants
    {
        public static bool IsMobile
        {
            get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
        }
    }
}
