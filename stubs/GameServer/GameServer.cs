// Stand-in for the game's server (SmartFox 2X server with the game's extension, absent): a loopback TCP listener speaking the
// Sfs2X stand-in's line protocol (see stubs/Sfs2X/SmartFox.cs). It answers login with the run's account (or the run's login error
// code) and room joins with ROOM_JOIN, records every request it receives, and sends the responses/pushes the run gives it.
// No game rules, no answers of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    // Kind: "login" (Cmd = user name, Params = login data), "logout", "join" (Room = room name), "ext" (Cmd, Params, Room).
    public record Request(string Kind, string Cmd, ISFSObject Params, string Room)
    {
        public override string ToString() => Kind == "ext" ? $"{Cmd} {Params}" + (Room != null ? " room=" + Room : "") : $"[{Kind}] {Cmd ?? Room} {Params}";
    }

    public class GameServer : IDisposable
    {
        TcpListener listener;
        readonly List<StreamWriter> conns = new List<StreamWriter>();
        readonly List<Request> all = new List<Request>();
        int rooms;

        public int Port { get; private set; }
        public ISFSObject Account { get; set; } = new SFSObject(); // the "data" of the LOGIN event
        public short LoginError { get; set; }                      // non-zero: answer login with LOGIN_ERROR and this code
        public string LoginErrorMessage { get; set; } = "Login refused";
        public event Action<Request> Received;                     // called on the server's thread

        readonly IPAddress address;
        public GameServer(int port = 9933, string address = "127.0.0.1") { Port = port; this.address = IPAddress.Parse(address); }
        public void LoadAccount(string jsonPath) => Account = SFSObject.NewFromJsonData(File.ReadAllText(jsonPath));

        public GameServer Start()
        {
            listener = new TcpListener(address, Port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true); // restarts on the same port
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "GameServer" }.Start();
            return this;
        }

        public void Stop() { listener?.Stop(); Drop(); }
        public void Dispose() => Stop();

        // Closes every client connection (the client sees CONNECTION_LOST).
        public void Drop() { lock (conns) { foreach (var w in conns) w.BaseStream.Close(); conns.Clear(); } }
        public int Connections { get { lock (conns) return conns.Count; } }

        public Request[] Requests { get { lock (all) return all.ToArray(); } }
        public Request[] Sent { get { lock (all) return all.Where(r => r.Kind == "ext").ToArray(); } }
        public void Clear() { lock (all) all.Clear(); }

        // The last request with this command (or kind) received, waiting up to ms for one; null if none came.
        public Request WaitFor(string cmd, int ms = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(ms);
            lock (all)
                while (true)
                {
                    var r = all.LastOrDefault(x => x.Cmd == cmd || x.Kind == cmd);
                    var left = end - DateTime.UtcNow;
                    if (r != null || left <= TimeSpan.Zero) return r;
                    Monitor.Wait(all, left);
                }
        }

        // An extension response or push to every connected client.
        public void Push(string cmd, ISFSObject parameters) => Send(new JsonObject
        { ["e"] = SFSEvent.EXTENSION_RESPONSE, ["cmd"] = cmd, ["params"] = ((SFSObject)parameters ?? new SFSObject()).ToNode() });
        // The same with the params in typed JSON (see stubs/Sfs2X/Data.cs), e.g. {"success":["bool",true]}.
        public void Push(string cmd, string typedJson) => Push(cmd, SFSObject.NewFromJsonData(string.IsNullOrWhiteSpace(typedJson) ? "{}" : typedJson));
        // Puts the clients in a room, as the server does on its own joins (a found or created game).
        public void JoinRoom(string name, bool isGame = true) => Send(Msg(SFSEvent.ROOM_JOIN, "room", RoomNode(name, isGame)));
        // Any event as one wire message, e.g. {"e":"userExitRoom","user":{"id":2,"name":"bot"},"room":{"name":"g1"}}.
        public void Raw(string json) => Send(JsonNode.Parse(json));

        JsonObject RoomNode(string name, bool isGame) => new JsonObject { ["id"] = Interlocked.Increment(ref rooms), ["name"] = name, ["isGame"] = isGame };
        static JsonObject Msg(string e, string k, JsonNode v) => new JsonObject { ["e"] = e, [k] = v };

        void Send(JsonNode m)
        {
            string line = m.ToJsonString();
            StreamWriter[] ws;
            lock (conns) ws = conns.ToArray();
            foreach (var w in ws) Write(w, line);
        }

        static void Write(StreamWriter w, string line) { lock (w) try { w.WriteLine(line); } catch (Exception) { } }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var c = listener.AcceptTcpClient();
                    var w = new StreamWriter(c.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                    lock (conns) conns.Add(w);
                    new Thread(() => Serve(c, w)) { IsBackground = true, Name = "GameServer client" }.Start();
                }
            }
            catch (Exception) { } // stopped
        }

        void Serve(TcpClient c, StreamWriter w)
        {
            try
            {
                var rd = new StreamReader(c.GetStream(), Encoding.UTF8);
                for (string s; (s = rd.ReadLine()) != null;)
                {
                    var m = JsonNode.Parse(s).AsObject();
                    string kind = (string)m["r"];
                    var r = new Request(kind, (string)m["cmd"] ?? (string)m["user"],
                        m["params"] is JsonObject p ? SFSObject.FromNode(p) : null, (string)m["room"]);
                    lock (all) { all.Add(r); Monitor.PulseAll(all); }
                    Received?.Invoke(r);
                    JsonNode answer = kind switch
                    {
                        "login" when LoginError != 0 => new JsonObject
                        { ["e"] = SFSEvent.LOGIN_ERROR, ["errorCode"] = LoginError, ["errorMessage"] = LoginErrorMessage },
                        "login" => new JsonObject
                        { ["e"] = SFSEvent.LOGIN, ["user"] = new JsonObject { ["id"] = 1, ["name"] = r.Cmd }, ["data"] = ((SFSObject)Account).ToNode() },
                        "logout" => new JsonObject { ["e"] = SFSEvent.LOGOUT },
                        "join" => Msg(SFSEvent.ROOM_JOIN, "room", RoomNode(r.Room, false)),
                        _ => null
                    };
                    if (answer != null) Write(w, answer.ToJsonString());
                }
            }
            catch (Exception) { }
            lock (conns) conns.Remove(w);
            c.Close();
        }
    }
}
