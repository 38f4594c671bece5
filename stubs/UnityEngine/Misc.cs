// Stand-in for the Unity engine (absent): the platform's social sign-in (nobody signs in), the socket policy
// prefetch (always granted), StackTraceUtility, UnityException, and the namespaces the game names in `using`
// lines without using anything in them (UnityEngine.UI, UnityEngine.Events, UnityEngine.Networking).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public string userName { get { return ""; } }
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
        }
        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();
    }

    public static class Security
    {
        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout = 3000) { return true; }
    }

    public static class StackTraceUtility
    {
        /// <summary>
        /// Gives .NET's trace format with this method on top, not Unity's Class:Method lines.
        /// </summary>
        public static string ExtractStackTrace() { return Environment.StackTrace; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}

namespace UnityEngine.UI { class Unused { } }
namespace UnityEngine.Events { class Unused { } }
namespace UnityEngine.Networking { class Unused { } }
