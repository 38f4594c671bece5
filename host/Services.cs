// The game's servers on this machine: the web and file servers (data/www served over HTTP on a loopback
// port, "{web}" in a served file standing for this server's address; posts are recorded), and the game
// server's stand-in (stubs/GameServer). data/settings.json points the game's addresses at them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using GameServerStandIn;
using UnityEngine;

public class Services
{
    public static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");
    public readonly Settings settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(Path.Combine(Data, "settings.json")));
    public GameServer Game;
    public string Web;
    public readonly List<string> Posts = new List<string>();
    public readonly Dictionary<string, string> Answers = new Dictionary<string, string>(); // test hook: a post's answer by path (else "{}")
    HttpListener http;

    public class Settings
    {
        public string address { get; set; }
        public int gamePort { get; set; }
        public string account { get; set; }
        public string googleAccount { get; set; }
    }

    public void Start()
    {
        // Tries ports from 18080 upward until one starts. A port in use throws
        // HttpListenerException, which clears http so the loop moves to the next port. There is no
        // upper bound.
        for (int port = 18080; http == null; port++)
            try
            {
                http = new HttpListener();
                http.Prefixes.Add("http://" + settings.address + ":" + port + "/");
                http.Start();
                Web = "http://" + settings.address + ":" + port;
            }
            catch (HttpListenerException) { http = null; }
        // This is the first accept. Each Serve call asks for the next request before handling its
        // own, so requests keep being taken in.
        http.BeginGetContext(Serve, null);
        SniperArena.WEBSERVERADRESS = Web;
        SniperArena.FILESERVERADRESS = Web + "/bundles/";
        SniperArena.SOCKETSERVERADRESS = SniperArena.GAMESERVERADRESS = settings.address;
        AndroidDevice.GoogleAccounts = new[] { settings.googleAccount };
        StartGame();
    }

    public void StartGame()
    {
        Game = new GameServer(settings.gamePort, settings.address);
        Game.LoadAccount(Path.Combine(Data, settings.account));
        Game.Start();
    }

    public void Stop()
    {
        Game?.Stop();
        Game = null;
        http?.Close();
        http = null;
    }

    void Serve(IAsyncResult result)
    {
        HttpListenerContext context;
        // EndGetContext throws once Stop has closed the listener, and returning here ends the
        // chain of accepts.
        try { context = http.EndGetContext(result); http.BeginGetContext(Serve, null); }
        catch (Exception) { return; }
        try
        {
            // The leading '/' must be trimmed, because Path.Combine drops the earlier parts when a
            // later one is rooted. For example, "/a/b.json" maps to data/www/a/b.json.
            var path = Path.Combine(Data, "www", context.Request.Url.AbsolutePath.TrimStart('/'));
            byte[] body;
            if (context.Request.HttpMethod == "POST")
            {
                // Requests are handled on thread-pool threads and can overlap, so Posts and
                // Answers are locked.
                using (var reader = new StreamReader(context.Request.InputStream)) lock (Posts) Posts.Add(context.Request.Url.AbsolutePath + " " + reader.ReadToEnd());
                lock (Answers) body = Encoding.UTF8.GetBytes(Answers.TryGetValue(context.Request.Url.AbsolutePath, out var answer) ? answer : "{}");
            }
            else if (File.Exists(path) && context.Request.Url.AbsolutePath.StartsWith("/bundles/")) body = File.ReadAllBytes(path);
            else if (File.Exists(path)) body = Encoding.UTF8.GetBytes(File.ReadAllText(path).Replace("{web}", Web).Replace("{address}", settings.address));
            else { context.Response.StatusCode = 404; body = new byte[0]; }
            context.Response.KeepAlive = false; // a start after a stop reaches the new server, not a kept connection to the last one
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
        catch (Exception) { context.Response.Abort(); }
    }
}
