// Stand-in for the Tapjoy SDK (vendor library, absent): connects to nothing; each call is recorded in Tapjoy.Calls and printed.
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static readonly List<string> Calls = new();
        static void Record(string call) { Calls.Add(call); UnityEngine.Debug.Log("[tapjoy] " + call); }
        public static void Connect(string sdkKey) => Record("Connect " + sdkKey);
    }
}

// The game only imports com.tapjoy (SocketServer.cs) and uses nothing in it.
namespace com.tapjoy { static class TapjoyNamespace { } }
