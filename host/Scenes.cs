// The scenes, as the host builds them (scenes are not written): for each scene name the code loads, the
// objects and components the code expects to find there, each created blank with its serialized
// references set to blank objects, as a scene would hand them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    // scene name -> (object name, components)
    static readonly Dictionary<string, (string name, Type[] components)[]> table = new Dictionary<string, (string, Type[])[]>
    {
        ["Setplatform"] = new[]
        {
            ("tk2dCamera", new[] { typeof(tk2dCamera) }),
            ("ToolkitPlatform", new[] { typeof(ToolkitPlatform) }),
        },
        ["Prepare"] = new[]
        {
            ("tk2dCamera", new[] { typeof(tk2dCamera) }),
        },
    };

    public static void Build(string scene)
    {
        if (!table.TryGetValue(scene, out var objects)) { Debug.LogWarning("[host] no scene table for " + scene); return; }
        var made = new List<GameObject>();
        foreach (var (name, components) in objects)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var type in components) go.AddComponent(type);
            made.Add(go);
        }
        var inScene = made.SelectMany(g => g.GetComponents<Component>()).ToList();
        foreach (var c in inScene) Fill(c, inScene, 0);
        Debug.Log("[host] built " + scene + ": " + string.Join(", ", objects.Select(o => o.name + " (" + string.Join(" ", o.components.Select(t => t.Name)) + ")")));
        foreach (var go in made) go.SetActive(true);
    }

    static bool Serialized(FieldInfo f)
    {
        return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
    }

    /// <summary>Sets each empty serialized reference to the scene's object of that type, else to a blank child.</summary>
    static void Fill(Component c, List<Component> inScene, int depth)
    {
        for (var t = c.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Serialized))
            {
                if (f.GetValue(c) is object v && !(v is UnityEngine.Object o && o == null)) continue;
                var type = f.FieldType;
                if (type.IsArray && Blankable(type.GetElementType())) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                else if (Blankable(type))
                    f.SetValue(c, inScene.FirstOrDefault(x => type.IsInstanceOfType(x) && x != c) ?? Blank(type, f.Name, c.transform, inScene, depth + 1));
            }
    }

    static bool Blankable(Type type)
    {
        return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
    }

    static object Blank(Type type, string name, Transform parent, List<Component> inScene, int depth)
    {
        if (depth > 3) return null;
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform)) return go.transform;
        var c = go.AddComponent(type);
        Fill(c, inScene, depth);
        return c;
    }
}
