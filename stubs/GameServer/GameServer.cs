// Stand-in for the game's server (SmartFox 2X server with the game's extension, absent): a loopback TCP listener speaking the
// Sfs2X stand-in's line protocol (see stubs/Sfs2X/SmartFox.cs). It answers login with the run's account (or the run's login error
// code) and room joins with ROOM_JOIN, records every request it receives, and sends the responses/pushes the run gives it,
// returning once each client has taken them in. No game rules, no answers of its own.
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

    public class GameServer
    {
        // A client's connection: what was written to it, and how much of that it has acknowledged (see stubs/Sfs2X/SmartFox.cs).
        class Conn { public StreamWriter W; public int Written, Acked; public bool Closed; }

        TcpListener listener;
        readonly List<Conn> conns = new List<Conn>();
        readonly List<Request> all = new List<Request>();
        int rooms;

        public ISFSObject Account { get; set; } = new SFSObject(); // the "data" of the LOGIN event
        public short LoginError { get; set; }                      // non-zero: answer login with LOGIN_ERROR and this code

        readonly int port;
        readonly IPAddress address;
        public GameServer(int port = 9933, string address = "127.0.0.1") { this.port = port; this.address = IPAddress.Parse(address); }
        public void LoadAccount(string jsonPath) => Account = SFSObject.NewFromJsonData(File.ReadAllText(jsonPath));

        public GameServer Start()
        {
            listener = new TcpListener(address, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true); // restarts on the same port
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "GameServer" }.Start();
            return this;
        }

        // Stops listening and closes every client connection (the client sees CONNECTION_LOST).
        public void Stop() { listener?.Stop(); lock (conns) { foreach (var c in conns) c.W.BaseStream.Close(); conns.Clear(); } }

        public Request[] Requests { get { lock (all) return all.ToArray(); } }
        public Request[] Sent { get { lock (all) return all.Where(r => r.Kind == "ext").ToArray(); } }

        // An extension response or push to every connected client.
        public void Push(string cmd, ISFSObject parameters) => Send(new JsonObject
        { ["e"] = SFSEvent.EXTENSION_RESPONSE, ["cmd"] = cmd, ["params"] = ((SFSObject)parameters ?? new SFSObject()).ToNode() });
        // The same with the params in typed JSON (see stubs/Sfs2X/Data.cs), e.g. {"success":["bool",true]}.
        public void Push(string cmd, string typedJson) => Push(cmd, SFSObject.NewFromJsonData(string.IsNullOrWhiteSpace(typedJson) ? "{}" : typedJson));
        // Puts the clients in a room, as the server does on its own joins (a found or created game).
        public void JoinRoom(string name, bool isGame = true) => Send(Msg(SFSEvent.ROOM_JOIN, "room", RoomNode(name, isGame)));

        JsonObject RoomNode(string name, bool isGame) => new JsonObject { ["id"] = Interlocked.Increment(ref rooms), ["name"] = name, ["isGame"] = isGame };
        static JsonObject Msg(string e, string k, JsonNode v) => new JsonObject { ["e"] = e, [k] = v };

        // Writes the message to every client, then waits (up to 5 s each) until they have acknowledged all written to them.
        void Send(JsonNode m)
        {
            string line = m.ToJsonString();
            Conn[] cs;
            lock (conns) cs = conns.ToArray();
            foreach (var c in cs) Write(c, line);
            foreach (var c in cs) lock (c) while (c.Acked < c.Written && !c.Closed && Monitor.Wait(c, 5000)) { }
        }

        static void Write(Conn c, string line, int count = 1) { lock (c) try { c.W.WriteLine(line); c.Written += count; } catch (Exception) { } }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var c = listener.AcceptTcpClient();
                    var k = new Conn { W = new StreamWriter(c.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
                    lock (conns) conns.Add(k);
                    new Thread(() => Serve(c, k)) { IsBackground = true, Name = "GameServer client" }.Start();
                }
            }
            catch (Exception) { } // stopped
        }

        void Serve(TcpClient c, Conn k)
        {
            try
            {
                var rd = new StreamReader(c.GetStream(), Encoding.UTF8);
                for (string s; (s = rd.ReadLine()) != null;)
                {
                    var m = JsonNode.Parse(s).AsObject();
                    string kind = (string)m["r"];
                    if (kind == "ack") { lock (k) { k.Acked++; Monitor.PulseAll(k); } continue; }
                    var r = new Request(kind, (string)m["cmd"] ?? (string)m["user"],
                        m["params"] is JsonObject p ? SFSObject.FromNode(p) : null, (string)m["room"]);
                    lock (all) all.Add(r);
                    Write(k, "{\"ack\":true}", 0); // not acknowledged back
                    // Every login is answered as user id 1 with the name that was sent, unlike
                    // SmartFox 2X, which gives each logged-in user its own id.
                    JsonNode answer = kind switch
                    {
                        "login" when LoginError != 0 => new JsonObject
                        { ["e"] = SFSEvent.LOGIN_ERROR, ["errorCode"] = LoginError, ["errorMessage"] = "Login refused" },
                        "login" => new JsonObject
                        { ["e"] = SFSEvent.LOGIN, ["user"] = new JsonObject { ["id"] = 1, ["name"] = r.Cmd }, ["data"] = ((SFSObject)Account).ToNode() },
                        "logout" => new JsonObject { ["e"] = SFSEvent.LOGOUT },
                        "join" => Msg(SFSEvent.ROOM_JOIN, "room", RoomNode(r.Room, false)),
                        _ => null
                    };
                    if (answer != null) Write(k, answer.ToJsonString());
                }
            }
            catch (Exception) { }
            lock (conns) conns.Remove(k);
            lock (k) { k.Closed = true; Monitor.PulseAll(k); }
            c.Close();
        }
    }
}
