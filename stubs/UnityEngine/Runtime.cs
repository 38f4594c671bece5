// Stand-in for the Unity engine (absent): Time, Debug with Application's log callbacks, Application
// (an Android player), PlayerPrefs kept in a file, Screen, Input fed by the host, SystemInfo, Random,
// and the attributes scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute { public MonoPInvokeCallbackAttribute(Type type) { } }
}

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public readonly Type[] types; public RequireComponent(Type type) { types = new[] { type }; } public RequireComponent(Type a, Type b) { types = new[] { a, b }; } public RequireComponent(Type a, Type b, Type c) { types = new[] { a, b, c }; } }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Advances only when the host calls Advance, once a frame, unlike Unity, which reads a
        /// real clock on each access.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - levelStart; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }
        static float levelStart;
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
        internal static void LevelLoaded() { levelStart = time; }
        internal static void Reset() { time = deltaTime = unscaledDeltaTime = unscaledTime = levelStart = 0; frameCount = 0; timeScale = 1; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where the log goes; the host prints it.</summary>
        public static Action<string> Output = Console.WriteLine;
        static void Write(string message, string stack, LogType type)
        {
            Output(type == LogType.Log ? message : "[" + type + "] " + message + (type == LogType.Exception ? "\n" + stack : ""));
            Application.Logged(message, stack, type);
        }
        public static void Log(object message) { Write(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Log); }
        /// <summary>
        /// The context object is ignored here; Unity uses it to highlight that object in the
        /// Editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Warning); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(message?.ToString() ?? "Null", Environment.StackTrace, LogType.Error); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception ex) { Write(ex.GetType().Name + ": " + ex.Message, ex.StackTrace, LogType.Exception); }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which pauses the Editor.
        /// </summary>
        public static void Break() { }
        /// <summary>
        /// DrawLine and DrawRay draw nothing here; Unity shows them in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b, Color color = default(Color), float duration = 0) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color color = default(Color), float duration = 0) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, WebGLPlayer = 17 }
    public enum SystemLanguage { English = 10, Russian = 30, Spanish = 34, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        static LogCallback registered;
        public static void RegisterLogCallback(LogCallback handler) { registered = handler; }
        internal static void Logged(string message, string stack, LogType type)
        {
            try { logMessageReceived?.Invoke(message, stack, type); registered?.Invoke(message, stack, type); }
            catch (Exception ex) { Console.WriteLine("[log callback] " + ex.Message); }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get; set; } = "0.8.4.109";
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "sniperarena");
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static int targetFrameRate { get; set; } = 30;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        /// <summary>
        /// Always true here, whatever the name; Unity answers false for a scene that is not in the
        /// build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string name) { return true; }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Only records the url and logs it; Unity opens it in the browser or app that handles it.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("[engine] OpenURL " + url); }
        public static bool QuitRequested { get; internal set; }
        /// <summary>
        /// Only sets QuitRequested and logs; Unity ends the player.
        /// </summary>
        public static void Quit() { QuitRequested = true; Debug.Log("[engine] Application.Quit"); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                    values = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, JsonElement>();
                return values;
            }
        }
        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        /// <summary>Forgets the values read, so the file is read again (a new player start).</summary>
        public static void Reload() { values = null; }
        public static int GetInt(string key, int def = 0) { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : def; }
        public static float GetFloat(string key, float def = 0) { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : def; }
        public static string GetString(string key, string def = "") { return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : def; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Values));
        }
    }

    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// A fixed value here, whatever Screen.width and height are; Unity reports the device's.
        /// </summary>
        public static float dpi { get { return 320; } }
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
        public float deltaTime { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Tab = 9, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308, Mouse0 = 323, Mouse1 = 324
    }

    /// <summary>Input as the host feeds it: keys and mouse buttons held, pressed or released this frame, axes, touches.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static bool multiTouchEnabled { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Touch GetTouch(int i) { return touches[i]; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int b) { return held.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return down.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return up.Contains(KeyCode.Mouse0 + b); }
        /// <summary>
        /// An axis the host has not fed this frame gives 0 here; Unity throws for an axis name not
        /// set up in the Input settings.
        /// </summary>
        public static float GetAxis(string name) { return Axes.TryGetValue(name, out var v) ? v : 0; }
        /// <summary>The host presses (true) or releases (false) a key or mouse button for the next frame.</summary>
        public static void Press(KeyCode key, bool pressed)
        {
            if (pressed) { held.Add(key); down.Add(key); } else { held.Remove(key); up.Add(key); }
        }
        /// <summary>Ends the frame's pressed and released state; the host calls it after each frame.</summary>
        public static void EndFrame() { down.Clear(); up.Clear(); Axes.Clear(); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string deviceName { get { return "standin"; } }
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
        public static int systemMemorySize { get { return 4096; } }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        /// <summary>
        /// NextDouble is below 1, so 1 comes only from rounding to float, while Unity's value
        /// includes 1.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// The draw comes from NextDouble, which is below 1, so max is reached only through float
        /// rounding, while Unity's float Range includes max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static Vector3 insideUnitSphere { get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1); return v; } }
        public static Vector2 insideUnitCircle { get { Vector2 v; do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1); return v; } }
    }
}
