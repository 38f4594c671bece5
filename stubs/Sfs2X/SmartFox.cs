// Stand-in for the SmartFox 2X client API (vendor library, absent): the client over a plain TCP line protocol, events, requests, entities.
// Wire: one JSON object a line. Client -> server {"r":"login|logout|join|ext", "user","pass","zone","cmd","room", "params": typed SFSObject};
// server -> client {"e": an SFSEvent name, then the event's Params: "data"/"params" typed SFSObject, "room" {id,name,isGame},
// "user"/"sender" {id,name}, "errorCode" short, other values as they are}. Each side acknowledges what it took in: the server
// answers each request with {"ack":true} once it has recorded it, the client each server message with {"r":"ack"} once it has
// queued it; a send returns on that acknowledgement (or after 5 s, or when the connection ends).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;

namespace Sfs2X
{
    /// <summary>
    /// Differs from the SmartFox client in timing: Send blocks the calling thread until the server
    /// acknowledges the line (up to 5 s), where the real client only queues the message, and every
    /// event, CONNECTION included, reaches listeners only from ProcessEvents on the caller's
    /// thread.
    /// </summary>
    public class SmartFox
    {
        readonly ConcurrentQueue<BaseEvent> q = new ConcurrentQueue<BaseEvent>();
        readonly Dictionary<string, EventListenerDelegate> ls = new Dictionary<string, EventListenerDelegate>();
        readonly object wl = new object();
        TcpClient tcp;
        StreamWriter w;
        volatile bool conn, manual;
        int sent, acked; // requests written on this connection, and those the server has acknowledged

        public SmartFox() { }
        /// <summary>
        /// Debug is stored but nothing here reads it, while the real client logs its traffic when
        /// debug is on.
        /// </summary>
        public SmartFox(bool debug) { Debug = debug; }
        public bool Debug { get; set; }
        /// <summary>
        /// UseBlueBox is stored but never read; only a direct TCP connection is tried, with no HTTP
        /// tunnelling fallback.
        /// </summary>
        public bool UseBlueBox { get; set; }
        public bool IsConnected => conn;
        public Room LastJoinedRoom { get; private set; }

        public void AddEventListener(string type, EventListenerDelegate d) { ls.TryGetValue(type, out var o); ls[type] = o + d; }
        public void RemoveAllEventListeners() => ls.Clear();
        public void AddLogListener(LogLevel level, EventListenerDelegate d) { } // no log events are raised

        void Raise(string type, params object[] kv)
        {
            var p = new Hashtable();
            for (int i = 0; i < kv.Length; i += 2) p[kv[i]] = kv[i + 1];
            q.Enqueue(new SFSEvent(type, p));
        }

        public void Connect(string host, int port)
        {
            manual = false;
            new Thread(() =>
            {
                TcpClient c = new TcpClient();
                try
                {
                    c.Connect(host, port);
                    lock (wl) { tcp = c; w = new StreamWriter(c.GetStream(), new UTF8Encoding(false)) { AutoFlush = true }; sent = acked = 0; }
                    conn = true;
                    Raise(SFSEvent.CONNECTION, "success", true);
                }
                catch (Exception e) { c.Close(); Raise(SFSEvent.CONNECTION, "success", false, "errorMessage", e.Message); return; }
                try
                {
                    var r = new StreamReader(c.GetStream(), Encoding.UTF8);
                    for (string l; (l = r.ReadLine()) != null;)
                        try { OnLine(l); } catch (Exception e) { Console.Error.WriteLine("Sfs2X: bad server message: " + e.Message); }
                }
                catch (Exception) { }
                conn = false;
                lock (wl) Monitor.PulseAll(wl);
                c.Close();
                Raise(SFSEvent.CONNECTION_LOST, "reason", manual ? "manual" : "unknown");
            }) { IsBackground = true, Name = "Sfs2X" }.Start();
        }

        public void Disconnect()
        {
            manual = true;
            conn = false;
            lock (wl) tcp?.Close();
        }

        public void Send(IRequest request)
        {
            if (!conn) return;
            string line = request.ToMessage().ToJsonString(SFSObject.Opt);
            lock (wl)
            {
                try { w.WriteLine(line); } catch (Exception) { return; }
                for (int n = ++sent; acked < n && conn && Monitor.Wait(wl, 5000);) { }
            }
        }

        void OnLine(string line)
        {
            var m = JsonNode.Parse(line).AsObject();
            if (m.ContainsKey("ack")) { lock (wl) { acked++; Monitor.PulseAll(wl); } return; }
            var p = new Hashtable();
            foreach (var kv in m)
                if (kv.Key != "e")
                    p[kv.Key] = kv.Key switch
                    {
                        "data" or "params" => (object)SFSObject.FromNode(kv.Value),
                        "room" => Room.FromNode(kv.Value),
                        "user" or "sender" => User.FromNode(kv.Value),
                        "errorCode" => (short)kv.Value,
                        _ => SFSObject.Dec(kv.Value)
                    };
            q.Enqueue(new SFSEvent((string)m["e"], p));
            lock (wl) try { w.WriteLine("{\"r\":\"ack\"}"); } catch (Exception) { }
        }

        public void ProcessEvents()
        {
            while (q.TryDequeue(out var e))
            {
                if (e.Type == SFSEvent.ROOM_JOIN) LastJoinedRoom = (Room)e.Params["room"];
                else if (e.Type == SFSEvent.LOGOUT) LastJoinedRoom = null;
                if (ls.TryGetValue(e.Type, out var d)) d?.Invoke(e);
            }
        }
    }
}

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type { get; }
        public IDictionary Params { get; }
        public BaseEvent(string type, IDictionary args = null) { Type = type; Params = args ?? new Hashtable(); }
        public override string ToString() => Type;
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection", CONNECTION_LOST = "connectionLost", LOGIN = "login", LOGIN_ERROR = "loginError",
            LOGOUT = "logout", ROOM_JOIN = "roomJoin", ROOM_JOIN_ERROR = "roomJoinError", EXTENSION_RESPONSE = "extensionResponse",
            PUBLIC_MESSAGE = "publicMessage", USER_ENTER_ROOM = "userEnterRoom", USER_EXIT_ROOM = "userExitRoom";
        public SFSEvent(string type, IDictionary args = null) : base(type, args) { }
    }
}

namespace Sfs2X.Entities
{
    public class Room
    {
        public int Id { get; }
        public string Name { get; }
        public bool IsGame { get; }
        public Room(int id, string name, bool isGame = false) { Id = id; Name = name; IsGame = isGame; }
        public static Room FromNode(JsonNode n) => n is JsonObject o
            ? new Room((int?)o["id"] ?? 0, (string)o["name"], (bool?)o["isGame"] ?? false) : new Room(0, (string)n);
        public override string ToString() => Name;
    }

    public class User
    {
        public int Id { get; }
        public string Name { get; }
        public User(int id, string name) { Id = id; Name = name; }
        public static User FromNode(JsonNode n) => n is JsonObject o ? new User((int?)o["id"] ?? 0, (string)o["name"]) : new User(0, (string)n);
        public override string ToString() => Name;
    }
}

namespace Sfs2X.Requests
{
    public interface IRequest { JsonObject ToMessage(); }

    public class ExtensionRequest : IRequest
    {
        public string Cmd { get; }
        public ISFSObject Params { get; }
        public Room Room { get; }
        /// <summary>
        /// useUDP is ignored; every request goes over the one TCP connection.
        /// </summary>
        public ExtensionRequest(string cmd, ISFSObject parameters, Room room = null, bool useUDP = false) { Cmd = cmd; Params = parameters; Room = room; }
        public JsonObject ToMessage() => new JsonObject
        { ["r"] = "ext", ["cmd"] = Cmd, ["params"] = ((SFSObject)Params ?? new SFSObject()).ToNode(), ["room"] = Room?.Name };
    }

    public class LoginRequest : IRequest
    {
        public string UserName { get; }
        public string Password { get; }
        public string ZoneName { get; }
        public ISFSObject Params { get; }
        public LoginRequest(string userName, string password = "", string zoneName = null, ISFSObject parameters = null)
        { UserName = userName; Password = password; ZoneName = zoneName; Params = parameters; }
        public JsonObject ToMessage() => new JsonObject
        { ["r"] = "login", ["user"] = UserName, ["pass"] = Password, ["zone"] = ZoneName, ["params"] = ((SFSObject)Params ?? new SFSObject()).ToNode() };
    }

    public class LogoutRequest : IRequest
    {
        public JsonObject ToMessage() => new JsonObject { ["r"] = "logout" };
    }

    public class JoinRoomRequest : IRequest
    {
        public object Id { get; }
        /// <summary>
        /// The password is dropped here, while the real request sends it to the server with the
        /// join.
        /// </summary>
        public JoinRoomRequest(object id, string pass = null) { Id = id; }
        public JsonObject ToMessage() => new JsonObject { ["r"] = "join", ["room"] = Id?.ToString() };
    }
}

namespace Sfs2X.Logging { public enum LogLevel { DEBUG, INFO, WARN, ERROR } }

// Namespaces the game's files only import. A namespace is visible to another assembly only through a type in it.
namespace Sfs2X.Exceptions { internal class Imported { } }
namespace Sfs2X.Http { internal class Imported { } }
namespace Sfs2X.Entities.Variables { internal class Imported { } }
namespace Sfs2X.Entities.Invitation { internal class Imported { } }
namespace Sfs2X.Requests.MMO { internal class Imported { } }
namespace Sfs2X.Requests.Game { internal class Imported { } }
