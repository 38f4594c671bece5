// Stand-in for the Unity engine (absent): asset bundles in a plain format of their own, Hash128, TextAsset, Resources.
// Bundle file format: UTF-8 JSON object, asset name -> {"type": "TextAsset", "text": "..."} | {"type": "GameObject"} | {"type": "AudioClip"} | {"type": "Texture2D"} | {"type": "AssetBundleManifest", "bundles": {"<bundle name>": "<32 hex digit hash>", ...}}.
// A GameObject may describe its model: "tag", "components" (type names), "position" [x,y,z], "box" [cx,cy,cz,sx,sy,sz] (a BoxCollider),
// "active" false (off until switched on), "children" {"<name>": {the same}}.
// Text assets give their text; the others are blank placeholders (a GameObject kept out of the scene).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Hash128
    {
        readonly string hex;
        public Hash128(string hex) { this.hex = hex?.Trim().ToLowerInvariant(); }
        public bool isValid { get { return !string.IsNullOrEmpty(hex) && hex.Any(c => c != '0'); } }
        public override string ToString() { return string.IsNullOrEmpty(hex) ? new string('0', 32) : hex; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class AssetBundleManifest : Object
    {
        internal Dictionary<string, string> bundles = new Dictionary<string, string>();
        public string[] GetAllAssetBundles() { return bundles.Keys.ToArray(); }
        public Hash128 GetAssetBundleHash(string assetBundleName) { return bundles.TryGetValue(assetBundleName ?? "", out var h) ? new Hash128(h) : new Hash128(); }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads a bundle file (format at the top of this file); null, with an error logged, if it is not one.</summary>
        internal static AssetBundle Read(byte[] data, string url)
        {
            try
            {
                var bundle = new AssetBundle { name = Path.GetFileName(url) };
                foreach (var p in JsonDocument.Parse(data).RootElement.EnumerateObject())
                {
                    var type = p.Value.TryGetProperty("type", out var t) ? t.GetString() : "GameObject";
                    Object asset;
                    if (type == "TextAsset") asset = new TextAsset(p.Value.TryGetProperty("text", out var x) ? x.GetString() : "");
                    else if (type == "AssetBundleManifest")
                        asset = new AssetBundleManifest { bundles = p.Value.GetProperty("bundles").EnumerateObject().ToDictionary(b => b.Name, b => b.Value.GetString()) };
                    else asset = Resources.Blank(Type.GetType("UnityEngine." + type) ?? typeof(GameObject), p.Name);
                    asset.name = p.Name;
                    if (asset is GameObject go) Model(go, p.Value);
                    bundle.assets[p.Name] = asset;
                }
                return bundle;
            }
            catch (Exception ex) { Debug.LogError("Not an asset bundle: " + url + ": " + ex.Message); return null; }
        }

        static void Model(GameObject go, JsonElement e)
        {
            if (e.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("position", out var p)) go.transform.localPosition = new Vector3(p[0].GetSingle(), p[1].GetSingle(), p[2].GetSingle());
            if (e.TryGetProperty("components", out var cs))
                foreach (var c in cs.EnumerateArray())
                {
                    var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(c.GetString()) ?? a.GetType("UnityEngine." + c.GetString())).FirstOrDefault(t => t != null);
                    if (go.GetComponent(type) == null) go.AddComponent(type);
                }
            if (e.TryGetProperty("active", out var active)) go.SetActive(active.GetBoolean());
            if (e.TryGetProperty("box", out var b))
            {
                var box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
                box.center = new Vector3(b[0].GetSingle(), b[1].GetSingle(), b[2].GetSingle());
                box.size = new Vector3(b[3].GetSingle(), b[4].GetSingle(), b[5].GetSingle());
            }
            if (e.TryGetProperty("children", out var ch))
                foreach (var c in ch.EnumerateObject())
                {
                    var child = new GameObject(c.Name, false);
                    child.transform.SetParent(go.transform, false);
                    Model(child, c.Value);
                }
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public Object LoadAsset(string name, Type type) { return assets.TryGetValue(name, out var a) && type.IsInstanceOfType(a) ? a : null; }
        public Object[] LoadAllAssets() { return assets.Values.ToArray(); }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var a in assets.Values) Engine.DestroyNow(a);
            Engine.DestroyNow(this);
        }
    }

    public static class Resources
    {
        /// <summary>The folder of the game's Resources: a TextAsset is read from Folder/path.* (any extension).</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Builds a blank prefab as the game's assets would hand it; set by the host.</summary>
        public static Func<Type, string, Object> PrefabBuilder;

        /// <summary>A blank asset: a GameObject (with the component asked for) kept out of the scene, or an empty object of the type.</summary>
        internal static Object Blank(Type type, string name)
        {
            if (PrefabBuilder != null && (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))) return PrefabBuilder(type == typeof(Object) ? typeof(GameObject) : type, name);
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))
            {
                var go = new GameObject(name, false) { active = false };
                if (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform)) go.AddComponent(type);
                go.active = true;
                return type == typeof(GameObject) || type == typeof(Object) ? go : (Object)go.GetComponent(type);
            }
            var o = type == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                var dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return Blank(type, Path.GetFileName(path));
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }
}
