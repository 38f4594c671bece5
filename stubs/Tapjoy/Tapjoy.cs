// Stand-in for the Tapjoy SDK (vendor library, absent): connects to nothing; each call is recorded in Tapjoy.Calls.
using System.Collections.Generic;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static readonly List<string> Calls = new();
        public static void Connect(string sdkKey) => Calls.Add("Connect " + sdkKey);
    }
}

// The game only imports com.tapjoy (SocketServer.cs) and uses nothing in it.
namespace com.tapjoy { static class TapjoyNamespace { } }
