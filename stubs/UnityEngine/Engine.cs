// Stand-in for the Unity engine (absent): the player loop. Awake, OnEnable, Start, Update, LateUpdate,
// FixedUpdate, OnDisable, OnDestroy, coroutines with their yield instructions, Invoke/InvokeRepeating,
// end-of-frame destruction and scene loading. An exception in a callback is logged with its stack and
// the loop goes on, as in Unity. The host calls Engine.Step once a frame and builds each loaded scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static AsyncOperation pendingLoad;
        static float fixedTime;

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> SceneBuilder = name => { };

        /// <summary>The project's Script Execution Order setting: scripts listed run before (negative) or after the others; set by the host.</summary>
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        /// <summary>Ends every object and clears the loop (a new player start).</summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            Objects.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
            pendingScene = null; pendingLoad = null; fixedTime = 0;
            Time.Reset(); Application.QuitRequested = false;
        }

        public static IEnumerable<GameObject> Roots { get { return Objects.Where(g => g.transform.parent == null).ToList(); } }

        internal static void Register(GameObject go) { go.inScene = true; Objects.Add(go); }

        /// <summary>A prefab: an object kept out of the scene, whose components don't wake until a copy is made.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, false); }
        public static bool InScene(GameObject go) { return go.inScene; }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message method by name, as Unity does; a returned IEnumerator runs as a coroutine.</summary>
        internal static void Call(Component c, string name, object arg = null)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        internal static void Added(Component c)
        {
            if (c is Behaviour && c.gameObject.activeInHierarchy) { Wake(c); Enable(c); }
        }

        static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Call(c, "Awake");
        }

        static void Enable(Component c)
        {
            if (c is Behaviour b && b.enabled && !c.enabledCalled && !c.destroyed) { c.enabledCalled = true; Call(c, "OnEnable"); }
        }

        static void Disable(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            Call(c, "OnDisable");
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (go.activeInHierarchy == before) return;
            foreach (var g in go.Tree().ToList())
                foreach (var c in g.components.ToList())
                    if (before) { Disable(c); if (c is MonoBehaviour mb) StopCoroutines(mb, x => true); }
                    else if (g.activeInHierarchy) { Wake(c); Enable(c); }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) { Wake(b); Enable(b); } else Disable(b);
        }

        static bool Live(Component c) { return c is Behaviour b && !c.destroyed && b.enabled && c.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            return Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled)
                .OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out var order) ? order : 0).ToList();
        }

        static void Each(string message)
        {
            foreach (var b in Behaviours()) if (Live(b)) Call(b, message);
        }

        /// <summary>The application goes to the background (true) or comes back (false): OnApplicationPause to every behaviour, as Unity sends it.</summary>
        public static void Pause(bool pause)
        {
            foreach (var b in Behaviours()) if (Live(b)) Call(b, "OnApplicationPause", pause);
        }

        /// <summary>The player ends: OnApplicationQuit to every behaviour, as Unity sends it before it quits.</summary>
        public static void Quit()
        {
            foreach (var b in Behaviours()) if (Live(b)) Call(b, "OnApplicationQuit");
        }

        /// <summary>Runs one frame of dt seconds of game time.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            // Start runs after this loop, so a behaviour that has not started yet can get
            // FixedUpdate before its Start; Unity calls Start before a script's first FixedUpdate.
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Resume(c => c.Wait is WaitForFixedUpdate);
            }
            foreach (var b in Behaviours())
                if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
            Each("Update");
            foreach (var inv in invokes.ToList())
            {
                if (inv.time > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (inv.owner.destroyed) continue;
                if (inv.repeat >= 0) invokes.Add((inv.owner, inv.method, inv.time + Math.Max(inv.repeat, 0.0001f), inv.repeat));
                if (inv.owner.isActiveAndEnabled || inv.repeat < 0) Call(inv.owner, inv.method);
            }
            Resume(c => !(c.Wait is WaitForEndOfFrame || c.Wait is WaitForFixedUpdate));
            Each("LateUpdate");
            Resume(c => c.Wait is WaitForEndOfFrame);
            foreach (var d in doomed.ToList())
                if (d.time <= Time.time) { doomed.Remove(d); DestroyNow(d.obj); }
            if (pendingScene != null) LoadNow();
        }

        // coroutines

        // Unity's StopCoroutine(name) stops only those started by name.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method = null)
        {
            var c = new Coroutine { Owner = owner, Routine = routine, Method = method };
            if (routine == null) { c.Done = true; return c; }
            c.Stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.Owner == owner && which(c)).ToList()) { c.Done = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.Wait)
            {
                case WaitForSeconds w: return Time.time >= c.WaitUntilTime;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine child: return child.Done;
                case AsyncOperation op: return op.isDone;
                case WaitForEndOfFrame _: return true; // at the end of the frame it was yielded in, as Unity resumes it
                default: return Time.frameCount > c.WaitFrame;
            }
        }

        static void Resume(Func<Coroutine, bool> phase)
        {
            foreach (var c in coroutines.ToList())
                if (!c.Done && phase(c) && Ready(c)) Advance(c);
        }

        static void Advance(Coroutine c)
        {
            while (c.Stack.Count > 0)
            {
                var top = c.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; c.Stack.Clear(); }
                if (!more) { if (c.Stack.Count > 0) c.Stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { c.Stack.Push(nested); continue; }
                c.Wait = y;
                c.WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.WaitUntilTime = Time.time + w.seconds;
                return;
            }
            c.Done = true;
            coroutines.Remove(c);
        }

        // Invoke

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat) { invokes.Add((owner, method, Time.time + time, repeat)); }
        internal static void CancelInvoke(MonoBehaviour owner, string method) { invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return invokes.Any(i => i.owner == owner && (method == null || i.method == method)); }

        // destruction

        internal static void Destroy(Object obj, float t) { doomed.Add((obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                go.destroyed = true;
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its whole GameObject here, whereas Unity refuses
                // to destroy a Transform and logs an error instead.
                if (c is Transform) { if (!c.gameObject.destroyed) DestroyNow(c.gameObject); c.destroyed = true; return; }
                Disable(c);
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
            }
            else obj.destroyed = true;
        }

        // Instantiate

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) { var copy = original.Copy(); copy.name = original.name + "(Clone)"; return copy; }
            var map = new Dictionary<Object, Object>();
            var all = go.Tree().ToList();
            foreach (var g in all)
            {
                var ng = new GameObject(g.name, false) { layer = g.layer, tag = g.tag, active = g.active, isStatic = g.isStatic };
                var t = ng.transform;
                t.localPosition = g.transform.localPosition; t.localRotation = g.transform.localRotation; t.localScale = g.transform.localScale;
                map[g] = ng; map[g.transform] = t;
                foreach (var c in g.components.Where(c => !(c is Transform)))
                {
                    var nc = (Component)c.Copy();
                    nc.gameObject = ng; nc.awoken = nc.started = nc.enabledCalled = false;
                    Reinit(nc);
                    ng.components.Add(nc);
                    map[c] = nc;
                }
            }
            foreach (var g in all.Skip(1)) ((GameObject)map[g]).transform.SetParentRaw((Transform)map[g.transform.parent]);
            foreach (var nc in map.Values.OfType<Component>().Where(c => !(c is Transform))) Remap(nc, map);
            var root = (GameObject)map[go];
            root.name = go.name + "(Clone)";
            if (parent != null) root.transform.SetParentRaw(parent);
            if (parent == null) { root.transform.localPosition = go.transform.position; root.transform.localRotation = go.transform.rotation; }
            foreach (var g in all) Register((GameObject)map[g]);
            foreach (var g in all.Select(x => (GameObject)map[x]).Where(x => x.activeInHierarchy).ToList())
                foreach (var c in g.components.ToList()) if (c is Behaviour) { Wake(c); Enable(c); }
            return map[original];
        }

        // Unity copies serialized fields only: the others start as a new instance has them, handlers none.
        static void Reinit(Component copy)
        {
            var type = copy.GetType();
            var fresh = type.Assembly == typeof(Engine).Assembly ? null : Activator.CreateInstance(type, true);
            for (var t = type; t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, null);
                    else if (fresh != null && t.Assembly != typeof(Engine).Assembly && (f.IsNotSerialized || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))) f.SetValue(copy, f.GetValue(fresh));
        }

        static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (var t = target.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(target);
                    if (v is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(target, n); }
                    else if (v is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++) if (na.GetValue(i) is Object e && map.TryGetValue(e, out var n)) na.SetValue(n, i);
                        f.SetValue(target, na);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var e in l) nl.Add(e is Object eo && map.TryGetValue(eo, out var n) ? n : e);
                        f.SetValue(target, nl);
                    }
                }
        }

        // scenes

        public static string SceneName { get; private set; } = "";

        internal static AsyncOperation LoadScene(string name)
        {
            pendingScene = name;
            return pendingLoad = new AsyncOperation();
        }

        static void LoadNow()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in Roots) if (!go.keep) DestroyNow(go);
            coroutines.RemoveAll(c => c.Owner.destroyed);
            SceneName = name;
            Time.LevelLoaded();
            Debug.Log("[engine] scene loaded: " + name);
            SceneBuilder(name);
            if (pendingLoad != null) { pendingLoad.isDone = true; pendingLoad.progress = 1; pendingLoad = null; }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string Method;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal int WaitFrame;
        internal float WaitUntilTime;
        internal bool Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public float progress { get; internal set; }
        /// <summary>
        /// The loop above ignores this: the load completes at the end of the frame even when it is
        /// false, whereas Unity holds the load at progress 0.9 until it is set true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get { return Engine.SceneName; } }
        public bool isLoaded { get { return true; } }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The mode is ignored: an additive load still destroys every root object not kept, whereas
        /// Unity keeps the scenes already loaded when adding one.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.LoadScene(sceneName); }
        /// <summary>
        /// Progress stays 0 until the load finishes at the end of the frame and then jumps to 1,
        /// whereas Unity reports progress along the way.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene(); }
    }
}
