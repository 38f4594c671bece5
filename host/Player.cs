// The engine's part, as the Unity player does it: starts at the first scene, runs frames, builds each
// scene the code loads (Scenes.cs), and turns a person's typed commands into input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player
{
    public const float Frame = 1f / 30;
    public bool Quit { get; private set; }
    public readonly Services Services = new Services();
    int sentShown, postsShown;

    public void Start()
    {
        Services.Start();
        Engine.Reset();
        PlayerPrefs.Reload();
        Engine.SceneBuilder = Scenes.Build;
        SceneManager.LoadScene("Setplatform");
        Engine.Step(0);
    }

    public void Stop() { Engine.Reset(); Services.Stop(); }

    /// <summary>Runs frames for the given seconds of game time.</summary>
    public void Wait(float seconds)
    {
        for (int i = 0, n = Mathf.CeilToInt(seconds / Frame); i < n; i++)
        {
            Engine.Step(Frame);
            Input.EndFrame();
            Thread.Sleep(1);
        }
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name) ?? Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>())
            .Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public string Command(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string arg = words.Length > 1 ? words[1] : "", rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "wait": Wait(arg == "" ? 1 : float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return "";
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                Input.Press(key, true); Wait(Frame); Input.Press(key, false); Wait(Frame);
                return "";
            case "click":
                var item = Find(line.Trim().Substring(6))?.GetComponent<tk2dUIItem>();
                return item != null && item.Click() ? Settle() : "nothing to click there";
            case "type":
                var input = Find(arg)?.GetComponent<tk2dUITextInput>();
                return input != null && input.SimulateTyping(rest) ? Settle() : "no text field " + arg;
            case "show": return Show();
            case "sent": return Sent();
            case "push": Services.Game.Push(arg, rest); return Settle();
            case "server":
                if (arg == "off") { Services.Game.Stop(); Services.Game = null; }
                else if (arg == "on" && Services.Game == null) { Services.StartGame(); sentShown = 0; }
                else if (arg == "error") Services.Game.LoginError = short.Parse(rest);
                return "";
            case "quit": Quit = true; return "";
            default: return "unknown command: " + words[0] + " (wait, click, type, key, show, sent, push, server, quit)";
        }
    }

    /// <summary>A few frames, for what a command set off to show.</summary>
    string Settle() { Wait(0.2f); return ""; }

    /// <summary>What the client sent to the game server and posted to the web server since the last call.</summary>
    public string Sent()
    {
        var sb = new StringBuilder();
        var sent = Services.Game?.Sent ?? new GameServerStandIn.Request[0];
        for (; sentShown < sent.Length; sentShown++) sb.Append("sent ").Append(sent[sentShown]).Append('\n');
        lock (Services.Posts) for (; postsShown < Services.Posts.Count; postsShown++) sb.Append("posted ").Append(Services.Posts[postsShown]).Append('\n');
        return sb.ToString().TrimEnd();
    }

    /// <summary>What is on screen: the active objects with their texts, sprites and buttons.</summary>
    public string Show()
    {
        var sb = new StringBuilder("scene " + Engine.SceneName + "\n");
        foreach (var root in Engine.Roots) Show(root.transform, 0, sb);
        return sb.ToString().TrimEnd();
    }

    static void Show(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        var parts = new List<string>();
        foreach (var c in t.GetComponents<Component>())
        {
            var type = c.GetType();
            if (type.Assembly.GetName().Name == "Assembly-CSharp") parts.Add(type.Name);
            var text = type.GetProperty("text")?.GetValue(c) as string;
            if (text != null) parts.Add("\"" + text + "\"");
        }
        if (t.GetComponent<Renderer>() is Renderer r && !r.enabled) parts.Add("(off)");
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        if (parts.Count > 0) sb.Append("  ").Append(string.Join(" ", parts));
        sb.Append('\n');
        foreach (Transform child in t) Show(child, depth + 1, sb);
    }
}
