// Stand-in for the Facebook SDK for Unity: a sign-in service answered at once from environment
// variables (FB_USER_ID, FB_FIRST_NAME, FB_LAST_NAME, FB_APP_LINK) instead of Facebook's servers.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }

        internal AccessToken(string userId)
        {
            UserId = userId;
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
        }

        // The dialog signs in the user named by FB_USER_ID, or is cancelled when it is unset or empty.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string userId = System.Environment.GetEnvironmentVariable("FB_USER_ID");
            Result result;
            if (string.IsNullOrEmpty(userId))
            {
                result = new Result(new Dictionary<string, object> { { "cancelled", true } });
                result.Cancelled = true;
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken(userId);
                result = new Result(new Dictionary<string, object> { { "user_id", userId } });
                result.AccessToken = AccessToken.CurrentAccessToken;
            }
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        // Only the name query is answered.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Result result;
            if (!IsLoggedIn)
            {
                result = new Result(new Dictionary<string, object>());
                result.Error = "Not logged in.";
            }
            else if (query == null || query.Replace(" ", "") != "/me?fields=first_name,last_name")
            {
                result = new Result(new Dictionary<string, object>());
                result.Error = "Unsupported query: " + query;
            }
            else
            {
                result = new Result(new Dictionary<string, object>
                {
                    { "first_name", Variable("FB_FIRST_NAME") },
                    { "last_name", Variable("FB_LAST_NAME") }
                });
            }
            callback?.Invoke(result);
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            callback?.Invoke(AppLink());
        }

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                callback?.Invoke(AppLink());
            }
        }

        private static Result AppLink()
        {
            string url = Variable("FB_APP_LINK");
            var result = new Result(new Dictionary<string, object> { { "url", url } });
            result.Url = url;
            return result;
        }

        private static string Variable(string name)
        {
            return System.Environment.GetEnvironmentVariable(name) ?? "";
        }
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary != null && dictionary.TryGetValue(key, out object found) && found is T typed)
            {
                value = typed;
                return true;
            }
            value = default(T);
            return false;
        }
    }

    public static class Constants
    {
        public static bool IsMobile
        {
            get { return false; }
        }
    }
}
