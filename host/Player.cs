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
    /// <summary>
    /// 30 frames a second; each frame advances about 0.0333 s.
    /// </summary>
    public const float Frame = 1f / 30;
    bool quit;
    public bool Quit { get { return quit || Application.QuitRequested; } } // typed, or the game's Application.Quit
    public readonly Services Services = new Services();
    /// <summary>
    /// How many sent requests and posts Sent has already reported, so each call reports only new
    /// ones.
    /// </summary>
    int sentShown, postsShown;

    /// <summary>
    /// The reset and fresh statics come first so a restart in the same process begins like a new
    /// one. The scene builder and execution order must be set before the first scene loads.
    /// </summary>
    public void Start()
    {
        Engine.Reset();
        FreshStatics();
        Services.Start();
        PlayerPrefs.Reload();
        Engine.SceneBuilder = Scenes.Build;
        Engine.ExecutionOrder[typeof(WeaponsSetupForGame)] = -1; // the project's Script Execution Order: the weapon is set up before the gun loads it
        SceneManager.LoadScene("Setplatform");
        // A zero step runs the first frame without advancing game time.
        Engine.Step(0);
    }

    public void Stop() { Engine.Quit(); PlayerPrefs.Save(); Engine.Reset(); Services.Stop(); } // Unity tells every object, then writes the preferences, as the player quits

    /// <summary>The game's static state as a new process has it (a start after a stop in one process).</summary>
    static void FreshStatics()
    {
        // Kept because the statics below are reset, and restored so saved data stays in the same
        // folder.
        var dataPath = Application.persistentDataPath;
        foreach (var type in typeof(SniperArena).Assembly.GetTypes())
        {
            // An open generic type has no static fields that can be set.
            if (type.ContainsGenericParameters) continue;
            var fields = type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral).ToList();
            if (fields.Count == 0) continue;
            try
            {
                // Value types get their default value (0 for an int) and references get null.
                // Readonly fields are left for the static constructor rerun to assign.
                foreach (var f in fields.Where(f => !f.IsInitOnly)) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                if (type.TypeInitializer != null) Rerun(type.TypeInitializer);
            }
            catch (Exception e) when (e.GetBaseException() is EntryPointNotFoundException) { } // hands its callbacks to a native entry the bridge's stand-in lacks: the game never reaches that type
        }
        Application.persistentDataPath = dataPath;
        // the game's subscriptions to the stand-ins' static events end with the process too
        var output = Debug.Output;
        foreach (var f in typeof(Engine).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
            .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !f.DeclaringType.Name.StartsWith("<")))
            f.SetValue(null, null);
        Debug.Output = output;
    }

    // Runs a static constructor's code again (reflection's Invoke would not).
    static void Rerun(System.Reflection.ConstructorInfo cctor)
    {
        // Skips visibility checks and lives in the type's module, so the call can reach a private
        // static constructor.
        var method = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, cctor.DeclaringType.Module, true);
        var il = method.GetILGenerator();
        // The pointer is loaded as a 64-bit constant and narrowed to native int, the operand calli
        // takes.
        il.Emit(System.Reflection.Emit.OpCodes.Ldc_I8, (long)cctor.MethodHandle.GetFunctionPointer());
        il.Emit(System.Reflection.Emit.OpCodes.Conv_I);
        il.EmitCalli(System.Reflection.Emit.OpCodes.Calli, System.Reflection.CallingConventions.Standard, typeof(void), Type.EmptyTypes, null);
        il.Emit(System.Reflection.Emit.OpCodes.Ret);
        ((Action)method.CreateDelegate(typeof(Action)))();
    }

    /// <summary>Runs frames for the given seconds of game time.</summary>
    public void Wait(float seconds)
    {
        // Rounds up, so any positive time runs at least one frame; 1 s runs 30 frames, and zero or
        // less runs none.
        for (int i = 0, n = Mathf.CeilToInt(seconds / Frame); i < n; i++)
        {
            Engine.Step(Frame);
            // A key pressed before a frame stays down for exactly that frame.
            Input.EndFrame();
            Thread.Sleep(1);
        }
    }

    public static GameObject Find(string name) { return Find(name, 1) ?? GameObject.Find(name); } // as `show` lists them; a path as GameObject.Find reads it

    /// <summary>The n-th active object of that name, counted as `show` lists them.</summary>
    static GameObject Find(string name, int n)
    {
        // The n-th match in depth-first order, or null when there are fewer than n.
        return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Transform>())
            .Select(t => t.gameObject).Where(g => g.name == name && g.activeInHierarchy).ElementAtOrDefault(n - 1);
    }

    /// <summary>The row showing this text (its n-th showing): the label or the nearest object around it that holds a
    /// button (a list's cells share a name, not their labels); the label itself if none does.</summary>
    static GameObject Labelled(string text, int n = 1)
    {
        var label = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<tk2dTextMesh>()).Where(t => t.text == text).ElementAtOrDefault(n - 1)?.transform;
        // Walks up to the nearest ancestor holding a button anywhere below it.
        for (var t = label; t != null; t = t.parent)
            if (t.GetComponentInChildren<tk2dUIItem>() != null || t.GetComponentInChildren<Button>() != null) return t.gameObject;
        return label?.gameObject;
    }

    public string Command(string line)
    {
        // Splits into at most three words, so the last one keeps its spaces: "push a b c" gives
        // arg "a" and rest "b c".
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string arg = words.Length > 1 ? words[1] : "", rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            // With no argument it waits one second.
            case "wait": Wait(arg == "" ? 1 : float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return "";
            case "key":
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), arg, true);
                // The key is held for one frame, then released for one.
                Input.Press(key, true); Wait(Frame); Input.Press(key, false); Wait(Frame);
                return "";
            case "click":
                // Skips "click ". For "Play 2", first is "Play" and the count is 2. The whole text
                // is tried first, so names with spaces still match.
                string what = line.Trim().Substring(6), first = what.Substring(0, Math.Max(what.LastIndexOf(' '), 0)); // "<object> <n>": the n-th
                var target = Find(what) ?? Labelled(what) ?? (int.TryParse(what.Substring(first.Length), out var n) && first != "" ? Find(first, n) ?? Labelled(first, n) : null);
                var item = target?.GetComponentInChildren<tk2dUIItem>(); // on it, or the button of the row it is
                var button = target?.GetComponentInChildren<Button>(); // the game's own raycast button: a tap raises its OnPressed
                if (item == null && button != null) { button.GetComponentInParent<tk2dUIScrollableArea>()?.backgroundUIItem.Click(); button.OnPressed?.Invoke(); return Settle(); } // a list's row: the finger lands on the list's box too
                return item != null && item.Click() ? Settle() : "nothing to click there";
            case "type":
                var input = Find(arg)?.GetComponent<tk2dUITextInput>();
                return input != null && input.SimulateTyping(rest) ? Settle() : "no text field " + arg;
            case "drag":
                // A first word that is not a number names a slider.
                if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _)) // a slider's thumb, along its bar
                    return Find(arg)?.GetComponent<tk2dUIScrollbar>() is tk2dUIScrollbar bar && bar.SimulateDrag(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)) ? Settle() : "no slider " + arg;
                Drag(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture), float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                return Settle();
            case "pinch": Pinch(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return Settle();
            case "wheel": tk2dUIManager.Instance.SimulateScrollWheel(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return Settle(); // the mouse wheel turned by that much
            case "open": MenuNavigateRequest.ShowMenu(arg); return Settle(); // a menu screen by its name, as the menu's buttons open it
            case "show": return Show();
            case "sent": return Sent();
            case "push": Services.Game.Push(arg, rest); return Settle(); // returns once the client has taken the message in
            case "join": Services.Game.JoinRoom(arg); return Settle(); // the server puts the client in this game room
            case "server":
                // With the server off, Sent reports nothing. A new server starts its list empty,
                // so the count is reset.
                if (arg == "off") { Services.Game.Stop(); Services.Game = null; }
                else if (arg == "on" && Services.Game == null) { Services.StartGame(); sentShown = 0; }
                else if (arg == "error") Services.Game?.LoginError = short.Parse(rest); // with the server off: nothing to refuse
                return "";
            case "pause": Engine.Pause(arg != "off"); return Settle(); // the app to the background ("pause"), or back ("pause off")
            case "quit": quit = true; return "";
            default: return "unknown command: " + words[0] + " (wait, click, type, key, drag, pinch, wheel, open, show, sent, push, join, server, pause, quit)";
        }
    }

    /// <summary>A finger drawn across the screen from its middle by (dx, dy) pixels over ten frames, as a player looks around.</summary>
    void Drag(float dx, float dy)
    {
        // Twelve frames: Began, ten Moved, then Ended at the final position. For dx 100 each Moved
        // frame moves 10 px.
        const int steps = 10;
        var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var step = new Vector2(dx / steps, dy / steps);
        for (int i = 0; i <= steps + 1; i++)
        {
            var phase = i == 0 ? TouchPhase.Began : i <= steps ? TouchPhase.Moved : TouchPhase.Ended;
            var moved = phase == TouchPhase.Moved ? step : Vector2.zero;
            Input.touches = new[] { new Touch { fingerId = 0, position = start + step * Math.Min(i, steps), deltaPosition = moved, phase = phase, deltaTime = Frame } };
            Wait(Frame);
        }
        // Cleared so no finger stays down after the drag.
        Input.touches = new Touch[0];
    }

    /// <summary>Two fingers drawn apart (or together, if negative) by that many pixels over ten frames, as a player pinches to zoom.</summary>
    void Pinch(float spread)
    {
        const int steps = 10;
        var middle = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // Each finger moves half the spread. For a spread of 200, each starts 50 px from the
        // middle and ends 150 px out. For -200, each starts 150 px out and ends 50 px out.
        var step = new Vector2(spread / steps / 2, 0);
        for (int i = 0; i <= steps + 1; i++)
        {
            var phase = i == 0 ? TouchPhase.Began : i <= steps ? TouchPhase.Moved : TouchPhase.Ended;
            var moved = phase == TouchPhase.Moved ? step : Vector2.zero;
            var apart = new Vector2(Math.Max(50, 50 - spread / 2), 0) + step * Math.Min(i, steps); // the fingers end at least 100 pixels apart
            Input.touches = new[]
            {
                new Touch { fingerId = 0, position = middle - apart, deltaPosition = -moved, phase = phase, deltaTime = Frame },
                new Touch { fingerId = 1, position = middle + apart, deltaPosition = moved, phase = phase, deltaTime = Frame },
            };
            Wait(Frame);
        }
        // Cleared so no finger stays down after the pinch.
        Input.touches = new Touch[0];
    }

    /// <summary>A few frames, for what a command set off to show.</summary>
    string Settle() { Wait(0.2f); return ""; }

    /// <summary>What the client sent to the game server and posted to the web server since the last call.</summary>
    public string Sent()
    {
        var sb = new StringBuilder();
        // With no server there is nothing sent to report.
        var sent = Services.Game?.Sent ?? new GameServerStandIn.Request[0];
        for (; sentShown < sent.Length; sentShown++) sb.Append("sent ").Append(sent[sentShown]).Append('\n');
        // Posts is read under its lock, as it is shared with the code that appends to it.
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
        // An inactive object hides its whole subtree from the listing.
        if (!t.gameObject.activeSelf) return;
        var parts = new List<string>();
        foreach (var c in t.GetComponents<Component>())
        {
            var type = c.GetType();
            // Only the game's own component types are named; any component with a string text
            // property shows its text.
            if (type.Assembly.GetName().Name == "Assembly-CSharp") parts.Add(type.Name);
            var text = type.GetProperty("text")?.GetValue(c) as string;
            if (text != null) parts.Add("\"" + text + "\"");
        }
        if (t.GetComponent<Renderer>() is Renderer r && !r.enabled) parts.Add("(off)");
        if (t.GetComponent<tk2dBaseSprite>() is tk2dBaseSprite sprite)
        {
            if (sprite.color.a == 0) parts.Add("(clear)");
            if ((sprite.color.r, sprite.color.g, sprite.color.b) != (1, 1, 1)) parts.Add("(tint " + sprite.color + ")"); // a tinted sprite (grey: a button that can't be pressed)
            if (sprite.CurrentSprite.name != "") parts.Add("[" + sprite.CurrentSprite.name + "]"); // the sprite it shows (a flag, an icon)
        }
        sb.Append(new string(' ', depth * 2)).Append(t.name);
        if (parts.Count > 0) sb.Append("  ").Append(string.Join(" ", parts));
        sb.Append('\n');
        foreach (Transform child in t) Show(child, depth + 1, sb);
    }
}
