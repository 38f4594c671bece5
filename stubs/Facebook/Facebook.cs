// Stand-in for the Facebook Unity SDK (vendor library, absent): init succeeds but sign-in never does (login answers
// cancelled, IsLoggedIn stays false, Graph calls and shares answer an error); no account is made up. Calls go to FB.Calls.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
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
        public IDictionary<string, object> ResultDictionary => null;
    }

    public static class FB
    {
        public static readonly List<string> Calls = new();
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => false;
        static FBResult NotSignedIn => new() { Error = "not signed in (Facebook stand-in)" };

        public static void Init(Action onInitComplete = null, Action<bool> onHideUnity = null)
        {
            Calls.Add("Init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }
        public static void ActivateApp() => Calls.Add("ActivateApp");
        public static void LogOut() => Calls.Add("LogOut");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, Action<ILoginResult> callback = null)
        {
            Calls.Add("LogInWithReadPermissions");
            callback?.Invoke(new FBResult { RawResult = "{\"cancelled\":true}" });
        }
        public static void API(string query, HttpMethod method, Action<IGraphResult> callback = null)
        {
            Calls.Add("API " + query);
            callback?.Invoke(NotSignedIn);
        }
        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", Uri picture = null, string mediaSource = "", Action<IShareResult> callback = null)
        {
            Calls.Add("FeedShare " + link);
            callback?.Invoke(NotSignedIn);
        }
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
            => Calls.Add("LogAppEvent " + logEvent);
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
            => Calls.Add("LogPurchase " + logPurchase + " " + currency);
    }
}

// The game only imports Facebook.MiniJSON (OptionsMenu.cs) and calls nothing in it.
namespace Facebook.MiniJSON { static class Json { } }
