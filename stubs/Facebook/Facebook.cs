// Stand-in for the Facebook Unity SDK (vendor library, absent): init succeeds but sign-in never does (login answers
// cancelled, IsLoggedIn stays false, Graph calls and shares answer an error); no account is made up. Calls go to FB.Calls and the output.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Logs each call to FB.Calls; unlike the SDK, whose Init completes asynchronously,
    /// onInitComplete runs here before Init returns.
    /// </summary>
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }

    sealed class FBResult : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get; init; }
        public string RawResult { get; init; } = "";
        /// <summary>
        /// Always null here, while the SDK parses RawResult into this dictionary, so code that
        /// reads it gets null even for the cancelled login answer.
        /// </summary>
        public IDictionary<string, object> ResultDictionary => null;
    }

    public static class FB
    {
        public static readonly List<string> Calls = new();
        static void Record(string call) { Calls.Add(call); UnityEngine.Debug.Log("[facebook] " + call); }
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => false;
        static FBResult NotSignedIn => new() { Error = "not signed in (Facebook stand-in)" };

        public static void Init(Action onInitComplete = null, Action<bool> onHideUnity = null)
        {
            Record("Init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }
        public static void ActivateApp() => Record("ActivateApp");
        public static void LogOut() => Record("LogOut");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, Action<ILoginResult> callback = null)
        {
            Record("LogInWithReadPermissions");
            callback?.Invoke(new FBResult { RawResult = "{\"cancelled\":true}" });
        }
        public static void API(string query, HttpMethod method, Action<IGraphResult> callback = null)
        {
            Record("API " + query);
            callback?.Invoke(NotSignedIn);
        }
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "", Action<IShareResult> callback = null)
        {
            Record("FeedShare " + link);
            callback?.Invoke(NotSignedIn);
        }
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
            => Record("LogAppEvent " + logEvent);
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
            => Record("LogPurchase " + logPurchase + " " + currency);
    }
}

// The game only imports Facebook.MiniJSON (OptionsMenu.cs) and calls nothing in it.
namespace Facebook.MiniJSON { static class Json { } }
