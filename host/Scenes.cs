// The scenes, as the host builds them (scenes are not written): for each scene name the code loads, the
// objects and components the code expects to find there, each created blank with its serialized
// references set to blank objects, as a scene would hand them; and the prefabs the code instantiates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public class Entry
    {
        public string name, tag, parent;
        public bool inactive;
        public Type[] components;
        public Action<GameObject> setup; // the values the scene gives its objects
        public Entry(string name, params Type[] components) { this.name = name; this.components = components; }
    }

    // scene name -> the objects the code finds there (by type, name, tag or singleton)
    static readonly Dictionary<string, Entry[]> table = new Dictionary<string, Entry[]>
    {
        ["Setplatform"] = new[] { new Entry("tk2dCamera", typeof(tk2dCamera)), new Entry("ToolkitPlatform", typeof(ToolkitPlatform)) },
        ["Prepare"] = new[]
        {
            new Entry("tk2dCamera", typeof(tk2dCamera)),
            new Entry("SceneName", typeof(SceneNameControl)),
            new Entry("DialogCamera", typeof(DialogCamera)) { tag = "DialogCamera" },
            new Entry("SocketServer", typeof(SocketServer)),
            new Entry("LogCallback", typeof(LogCallback)),
            new Entry("NotificationsManager", typeof(NotificationsManager)), // takes its mask before the login sets it
            new Entry("SAAndroidBilling", typeof(SAAndroidBilling)),
            new Entry("SAFacebook", typeof(SAFacebook)),
            new Entry("LogoAnimation", typeof(Animator), typeof(LogoAnimation)) { setup = go =>
                go.GetComponent<LogoAnimation>().loadingLabel.gameObject.AddComponent<LocalizationTextMesh>().wordIndex = "LOADING" }, // the label the loading bar fades in with
            new Entry("ConnectionControl", typeof(ConnectionControl)) { setup = go =>
            {
                var cc = go.GetComponent<ConnectionControl>();
                cc.menuSoundLoading.contenttype = cc.gameMenuSoundLoading.contenttype = LoadingBundle.ContentTypes.AC;
                foreach (var part in new Component[] { cc.progressText, cc.progressBar, cc.menuSoundLoading, cc.gameMenuSoundLoading }) part.transform.SetParent(null, false); // the Prepare scene's: they go with it, not kept with ConnectionControl
            } },
        },
        ["Menu"] = new[]
        {
            new Entry("tk2dCamera", typeof(tk2dCamera)),
            new Entry("SceneName", typeof(SceneNameControl)),
            new Entry("DialogCamera", typeof(DialogCamera)) { tag = "DialogCamera" },
            new Entry("Menu", typeof(Menu)) { setup = go => RatingLists(go.GetComponent<Menu>()) },
            new Entry("TopPanel"),
            new Entry("Nickname", typeof(NicknameDialogControl)) { parent = "TopPanel" },
            new Entry("Level", typeof(MenuLevel)) { parent = "TopPanel" },
            new Entry("Rankpoints", typeof(MenuRankpoints)) { parent = "TopPanel" },
            new Entry("Energy", typeof(MenuStamina)) { parent = "TopPanel", setup = go =>
            {
                var bar = go.GetComponent<MenuStamina>().staminaBar.transform; // ten energy cells, lit by StaminaBar
                bar.GetComponent<StaminaBar>().fillBars = Enumerable.Range(0, 10).Select(i => Child(bar, "cell" + i, typeof(MeshRenderer)).transform).ToArray();
            } },
            new Entry("Dollars", typeof(tk2dTextMesh), typeof(MenuDollars)) { parent = "TopPanel" },
            new Entry("Crystals", typeof(tk2dTextMesh), typeof(MenuCry)) { parent = "TopPanel" },
            new Entry("Money", typeof(MenuMoney)) { parent = "TopPanel" },
            new Entry("MenuRoot"),
            new Entry("MenuNavigator", typeof(MenuNavigator)) { parent = "MenuRoot", setup = go =>
                go.GetComponent<MenuNavigator>().history = new List<MenuElements> { go.transform.parent.Find("MainMenu").GetComponent<MenuElements>() } },
        }.Concat(Screen("MainMenu", true, new Entry("MainMenuElements", typeof(MainMenuElements)) { setup = go =>
        {
            var buttons = go.transform.parent.GetComponentsInChildren<tk2dUIItem>(true);
            foreach (var (button, word) in new[] { ("ArmoryButton", "MENU_MAIN_ARMORY"), ("HelmetsButton", "MENU_MAIN_HELMETS"), ("ShopButton", "MENU_MAIN_SHOP"), ("UpgradeButton", "MENU_MAIN_UPGRADE"),
                ("CamouflageButton", "MENU_HELMET_CAMO_BUTTON"), ("HandlingButton", "MENU_MAIN_HANDLING"), ("BattleButton", "MENU_MAIN_BATTLE"), ("SquadButton", "MENU_MAIN_SQUAD"),
                ("PlatoonsButton", "PROFILE_PLATOONS"), ("RatingsButton", "MENU_MAIN_RATINGS"), ("ChatButton", "MENU_MAIN_CHAT") })
                Caption(buttons.First(b => b.name == button), word); // the main menu's buttons' fixed captions
        } }))
         .Concat(MenuScreens).Concat(ArmoryScreens).Concat(SocialScreens).Concat(BattleMenuScreens).Concat(OptionsScreens).Concat(MenusTutorial).ToArray(),
    }.Concat(BattleScenes).ToDictionary(p => p.Key, p => p.Value);

    public static GameObject Child(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A button's (or box's) fixed caption: its word, localised.</summary>
    static void Caption(Component parent, string word) =>
        Child(parent.transform, "caption", typeof(tk2dTextMesh), typeof(LocalizationTextMesh)).GetComponent<LocalizationTextMesh>().wordIndex = word;

    /// <summary>A menu screen under MenuRoot, as MenuNavigator finds it, with its elements (active, with its background and bottom menu, only on the current screen).</summary>
    public static IEnumerable<Entry> Screen(string name, bool current, params Entry[] elements)
    {
        yield return new Entry(name, typeof(MenuElements)) { parent = "MenuRoot", setup = go =>
        {
            var menu = go.GetComponent<MenuElements>();
            menu.elements = elements.Select(e => go.transform.Find(e.name)).ToArray();
            foreach (var part in new[] { menu.background, menu.bottomMenu }) part.gameObject.SetActive(current); // MenuNavigator shows them as the screen opens
        } };
        foreach (var e in elements) { e.parent = e.parent ?? name; e.inactive = !current; yield return e; }
    }

    // serialized GameObject fields that hold a prefab, and prefabs loaded from Resources: name -> the prefab's components
    static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>
    {
        ["warningDialogPrefab"] = new[] { typeof(WarningDialog), typeof(WarningDialogParts) },
        ["nicknamedialogprefab"] = new[] { typeof(NicknameDialog), typeof(NicknameDialogParts) },
        ["LanguageElement"] = new[] { typeof(LanguageElement), typeof(tk2dTextMesh), typeof(tk2dSprite) },
    }.Concat(MenuPrefabs).Concat(ArmoryPrefabs).Concat(SocialPrefabs).Concat(BattlePrefabs).ToDictionary(p => p.Key, p => p.Value);

    // what the scene's animations do once they have played (their clips' events)
    static readonly Dictionary<string, Action> played = new Dictionary<string, Action>
    {
        ["Prepare"] = () =>
        {
            var logo = UnityEngine.Object.FindObjectOfType<LogoAnimation>();
            var bar = new GameObject("loadingProgress", typeof(tk2dUIProgressBar)); // the loading bar sits in a progress bar
            bar.transform.SetParent(logo.transform, false);
            logo.loadingBar.transform.SetParent(bar.transform, false);
            logo.ShowLoadingBar(new AnimationEvent());
        },
    };

    public static void Build(string scene)
    {
        Resources.PrefabBuilder = Prefab;
        if (!table.TryGetValue(scene, out var objects)) { Debug.LogWarning("[host] no scene table for " + scene); return; }
        var made = new List<GameObject>();
        foreach (var e in objects)
        {
            var go = new GameObject(e.name);
            if (e.tag != null) go.tag = e.tag;
            go.SetActive(false);
            foreach (var type in e.components) go.AddComponent(type);
            made.Add(go);
        }
        var inScene = made.SelectMany(g => g.GetComponents<Component>()).ToList();
        foreach (var c in inScene)
        {
            if (c is SceneNameControl s) s.sceneName = (SniperArena.SceneNames)Enum.Parse(typeof(SniperArena.SceneNames), scene);
            Fill(c, inScene, 0);
        }
        foreach (var (e, go) in objects.Zip(made)) if (e.parent != null) go.transform.SetParent(made[Array.FindIndex(objects, x => x.name == e.parent)].transform, false);
        foreach (var (e, go) in objects.Zip(made)) e.setup?.Invoke(go);
        Debug.Log("[host] built " + scene + ": " + string.Join(", ", objects.Select(o => o.name + " (" + string.Join(" ", o.components.Select(t => t.Name)) + ")")));
        foreach (var (e, go) in objects.Zip(made)) go.SetActive(!e.inactive);
        if (played.TryGetValue(scene, out var action)) action();
    }

    /// <summary>A blank prefab with the given component (or none), filled as a scene fills its objects.</summary>
    static UnityEngine.Object Prefab(Type type, string name)
    {
        var go = Engine.Prefab(name);
        if (prefabs.TryGetValue(name, out var parts)) foreach (var p in parts) Fill(go.AddComponent(p), new List<Component>(), 1);
        if (type == typeof(GameObject) || type == typeof(Transform)) return type == typeof(GameObject) ? go : go.transform;
        var c = go.GetComponent(type) ?? go.AddComponent(type);
        Fill(c, new List<Component>(), 0);
        return c;
    }

    static bool Serialized(FieldInfo f)
    {
        return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector))
            && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
    }

    /// <summary>Sets each empty serialized reference to the scene's object of that type (not a label: a screen's labels are its own), else to a blank child.</summary>
    static void Fill(Component c, List<Component> inScene, int depth)
    {
        for (var t = c.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Serialized))
            {
                if (f.GetValue(c) is object v && !(v is UnityEngine.Object o && o == null)) continue;
                var type = f.FieldType;
                if (type.IsArray) f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                else if (type == typeof(GameObject) && prefabs.TryGetValue(f.Name, out var parts))
                {
                    var prefab = Engine.Prefab(f.Name);
                    foreach (var p in parts) Fill(prefab.AddComponent(p), new List<Component>(), depth + 1);
                    f.SetValue(c, prefab);
                }
                else if (type == typeof(GameObject) && f.Name.EndsWith("prefab", StringComparison.OrdinalIgnoreCase))
                    f.SetValue(c, Engine.Prefab(f.Name)); // a row or dialog to copy: a blank prefab, out of the scene, not a blank shown in it
                else if (Blankable(type))
                    f.SetValue(c, inScene.FirstOrDefault(x => type.IsInstanceOfType(x) && x != c && type.Assembly == typeof(SniperArena).Assembly && !x.GetComponent<tk2dTextMesh>()) ?? Blank(type, f.Name, c.transform, inScene, depth + 1));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) || type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(type)); // Unity's serializer creates these itself
            }
        if (c is Button button && button.Highlight != null) button.Highlight.SetActive(false); // the game's raycast button shows it while pressed
    }

    static bool Blankable(Type type)
    {
        return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
    }

    static object Blank(Type type, string name, Transform parent, List<Component> inScene, int depth)
    {
        if (depth > 3) return null;
        var go = Engine.InScene(parent.gameObject) ? new GameObject(name) : Engine.Prefab(name);
        go.transform.SetParent(parent, false);
        if (type == typeof(GameObject)) return go;
        if (type == typeof(Transform)) return go.transform;
        var c = go.AddComponent(type);
        Fill(c, inScene, depth);
        return c;
    }
}
