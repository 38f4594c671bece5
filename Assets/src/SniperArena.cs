/*
 * Global client state and configuration kept in static members: build identifiers, server
 * endpoints, debug switches, battle-mode codes, input type and the selected item. Setting
 * currentItem raises OnItemChange only when the value really changes. Setting servertime records
 * the local moment, so synctime can extrapolate the server clock from it. LoadSettings and
 * LoadLocalizations parse XML text assets from Resources, and the latter feeds each word and its
 * translations to Localization. The ResetShader methods walk object hierarchies and give each
 * renderer the shader that Shader.Find returns for that shader's own name.
 */
using UnityEngine;
using System;
using System.Text;
using System.Xml;
using GalreNor.Unity.Utils;

public class SniperArena : MonoBehaviour
{
    /// <summary>
    /// Backing delegate for OnItemChange; the custom add and remove accessors keep each handler
    /// registered at most once.
    /// </summary>
    private static Action<Items> m_ItemChangeHandler;

    /// <summary>
    /// touch, buttons and TOUCHSCREEN are aliases of mobile (0), so mobile and mouse (1) are the
    /// only distinct values.
    /// </summary>
    public enum InputType { mobile, mouse, touch = mobile, buttons = mobile, TOUCHSCREEN = mobile }

    public static InputType inputType = InputType.mobile;
    public static SceneNames currentSceneName;
    public static string gametoload;
    public enum SceneNames { Setplatform, Prepare, Menu, Matchmaking, Game }
    public enum Items { weapon, helmet, special, drone, NONE }
    private static Items m_currentItem = Items.weapon;
    public static int battle_mode;
    public static int current_territory_id;
    public static int current_platoon_type;

    public const string BUILD = "109";
    public const string VERSION = "0.8.4";
    public const string CLIENTVERSION = VERSION + "." + BUILD;
    public const bool IS_AMAZON = false;
    public const bool USE_ADV_SDK = false;
    public const string SETTINGSNAME = "settings";
    public const string LOCALIZATIONNAME = "localizations";

    public const string RESOURCESPATH = @"../SniperArena/Assets/Resources/";
    public const string FILESPATH = "Files/";
    /// <summary>
    /// m_serverTime holds the last server timestamp received, and m_syncTime holds the local
    /// realtime in milliseconds when it arrived.
    /// </summary>
    private static long m_serverTime = 0;
    private static long m_syncTime = 0;
    public static event Action<Items> OnItemChange
    {
        add
        {
            // Removing the handler before adding it means a repeated subscription of the same
            // delegate still results in one call per change.
            m_ItemChangeHandler -= value;
            m_ItemChangeHandler += value;
        }
        remove
        {
            m_ItemChangeHandler -= value;
        }
    }

    public static Items currentItem
    {
        get
        {
            return m_currentItem;
        }
        set
        {
            // Assigning the value already held does nothing and raises no event.
            if (m_currentItem != value)
            {
                m_currentItem = value;
                if (m_ItemChangeHandler != null)
                {
                    m_ItemChangeHandler(m_currentItem);
                }

            }
        }
    }

    public static long servertime
    {
        get
        {
            return m_serverTime;
        }

        set
        {
            m_serverTime = value;
            // Stamps the local clock in milliseconds since startup, so synctime can add the time
            // elapsed since this assignment.
            m_syncTime = (long)(Time.realtimeSinceStartup * 1000);
        }
    }

    public static long synctime
    {
        get
        {
            // Extrapolates the server clock. If servertime is set to 1,000,000 at 5.0 s of
            // realtime, m_syncTime is 5000, and a read at 7.5 s gives 7500 - 5000 + 1,000,000 =
            // 1,002,500. Before any assignment both fields are 0, so this returns plain local
            // milliseconds.
            return (long)(Time.realtimeSinceStartup * 1000) - m_syncTime + m_serverTime;
        }
    }

    public static string PLAYMARKETLINK
    {
        get
        {
            // A platform id of 0 selects the first store page; any other id selects the second.
            string playmarketlink = NativePlugin.GetPlatformID() == 0 ? "https://itunes.apple.com/us/app/sniper-arena/id1029110855?l=ru&ls=1&mt=8" : "https://play.google.com/store/apps/details?id=com.dortarex.sniperarena";
            return playmarketlink;
        }
    }

    /// <summary>
    /// Touches only the renderers on this object, not its children. Reading material gives each
    /// renderer its own material instance, so other users of the shared material keep their shader.
    /// </summary>
    public static void ResetShaderOnlyThis(GameObject go)
    {
        MeshRenderer mr = go.GetComponent<MeshRenderer>();
        if (mr != null)
        {
            mr.material.shader = Shader.Find(mr.material.shader.name);
        }
        SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
        if (smr != null)
        {
            smr.material.shader = Shader.Find(smr.material.shader.name);
        }
    }

    public static void ResetShader(GameObject obj)
    {
        GameObjectUtil.IterateChildren(obj, (go) =>
        {
            // Objects on layers 10 or 14, or tagged EnemyMeshWeapon, are left alone; the return
            // ends only this callback invocation.
            if (go.layer == 10 || go.layer == 14 || go.tag == "EnemyMeshWeapon")
            {
                return;
            }
            MeshRenderer mr = go.GetComponent<MeshRenderer>();
            if (mr != null)
            {
                mr.material.shader = Shader.Find(mr.material.shader.name);
            }

            SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
            if (smr != null)
            {
                smr.material.shader = Shader.Find(smr.material.shader.name);
            }
        }, true);
    }
    public static void ResetShaderPrefab(GameObject obj)
    {
    }

    /// <summary>
    /// Does the same work as the single-object overload for each root in turn.
    /// </summary>
    public static void ResetShader(GameObject[] objs)
    {
        foreach (GameObject o in objs)
        {
            GameObjectUtil.IterateChildren(o, (go) =>
            {
                if (go.layer == 10 || go.layer == 14 || go.tag == "EnemyMeshWeapon")
                {
                    return;
                }
                MeshRenderer mr = go.GetComponent<MeshRenderer>();
                if (mr != null)
                {
                    mr.material.shader = Shader.Find(mr.material.shader.name);
                }

                SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
                if (smr != null)
                {
                    smr.material.shader = Shader.Find(smr.material.shader.name);
                }
            }, true);
        }
    }
    /// <summary>
    /// Unlike ResetShader, this changes sharedMaterial, so the new shader goes onto the material
    /// asset and affects every renderer that shares it.
    /// </summary>
    public static void ResetShaderPrefab(GameObject[] objs)
    {
        foreach (GameObject o in objs)
        {
            GameObjectUtil.IterateChildren(o, (go) =>
            {
                if (go.layer == 10 || go.layer == 14 || go.tag == "EnemyMeshWeapon")
                {
                    return;
                }
                MeshRenderer mr = go.GetComponent<MeshRenderer>();
                if (mr != null)
                {
                    mr.sharedMaterial.shader = Shader.Find(mr.sharedMaterial.shader.name);
                }

                SkinnedMeshRenderer smr = go.GetComponent<SkinnedMeshRenderer>();
                if (smr != null)
                {
                    smr.sharedMaterial.shader = Shader.Find(smr.sharedMaterial.shader.name);
                }
            }, true);
        }
    }

    public static void LoadLocalizations()
    {
        // Loads Files/localizations from Resources and passes it to the parser overload.
        var localizationText = (TextAsset)Resources.Load(FILESPATH + LOCALIZATIONNAME, typeof(TextAsset));
        LoadLocalizations(localizationText);
    }
    public static void LoadLocalizations(TextAsset textXML)
    {
        var doc = new XmlDocument();
        doc.LoadXml(textXML.text);
        // Expects the first element named localizations to be the root, and reads only its word
        // children. Each word carries an index attribute and has one child element per language:
        // the tag name is the language and the text is the translation.
        var rootNode = doc.GetElementsByTagName(LOCALIZATIONNAME)[0];
        foreach (XmlNode node in rootNode.ChildNodes)
            if (node.Name == "word")
            {
                var index = node.Attributes["index"].InnerText;
                // SetupWord registers the index first; if AddTranslate later returns false, that
                // is logged as word not found.
                Localization.SetupWord(index);
                foreach (XmlNode word in node)
                {
                    // An unknown language tag is only reported, and only after languages are
                    // loaded; "default" is never reported. The translation is still attempted
                    // either way.
                    if (Localization.LanguagesLoaded() && Localization.FindLanguage(word.Name) == null && word.Name != "default")
                        Debug.LogError("Bad language " + word.Name + " for word " + word.InnerText);
                    try
                    {
                        if (!Localization.AddTranslate(index, word.InnerText, word.Name))
                        {
                            Debug.LogError("Can't add word translation. Word not found");
                            // A false result stops the whole load and leaves the later words
                            // untranslated. An exception, by contrast, skips only the current
                            // translation.
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("OOPS! Localization file damaged! Error: " + e.Message);
                        continue;
                    }
                }
            }
    }
    public static void LoadSettings()
    {
        var settings = (TextAsset)Resources.Load(FILESPATH + SETTINGSNAME, typeof(TextAsset));
        var doc = new XmlDocument();
        doc.LoadXml(settings.text);

        var rootNode = doc.GetElementsByTagName(SETTINGSNAME)[0];
        foreach (XmlNode node in rootNode.ChildNodes)
        {
            if (node.Name == "inputtype")
            {
                // The inputtype text is parsed as an integer and cast to InputType.
                inputType = (InputType)Convert.ToInt32(node.InnerText);
            }
        }
        // force mobile
        inputType = InputType.mobile;
    }

    public class GameNames
    {
        public const string Map01 = "Map01";
        public const string Map02 = "Map02";
        public const string Map03 = "Map03";
        public const string Map04 = "Map04";
        public const string Map05 = "Map05";
        public const string Map06 = "Map06";
        public const string Map07 = "Map07";
        public const string Map08 = "Map08";
        public const string Map09 = "Map09";
    }

    public static Encoding STRINGENCODING = new UTF8Encoding();

    public enum BoosterTypes { health, bullet, location }

    /// <summary>
    /// Underlying values run from DeathMatch 0 to PvP24 9. The later names are aliases that share
    /// an existing value, so CompanyClash is 2 and TeamDeathmatch is 6.
    /// </summary>
    public enum BattleMode : int { DeathMatch, TeamVsTeam, SquadWar, SquadTournament, QualifyingRound, OpenTeamVsOpenTeam, Platoon,
        DailyQuest, JoinTop, PvP24, // map-select tabs only
        FFA = DeathMatch, DM = DeathMatch, OpenFourteenNoGraphics = DeathMatch, JoinRandom = DeathMatch,
        CompanyClash = SquadWar, Company = SquadTournament, TeamDeathmatch = Platoon }
    /// <summary>
    /// Integer codes taken from BattleMode; for example, SNIPER_INFECTION is 5 and
    /// SNIPER_PLAYGROUND is 4.
    /// </summary>
    public const int SNIPER_STANDARD = (int)BattleMode.DeathMatch, SNIPER_FRIEND = (int)BattleMode.TeamVsTeam, SNIPER_INFECTION = (int)BattleMode.OpenTeamVsOpenTeam,
        SNIPER_PLAYGROUND = (int)BattleMode.QualifyingRound, SNIPER_SQUAD_WAR = (int)BattleMode.SquadWar, SNIPER_TOURNAMENT = (int)BattleMode.SquadTournament;

    public enum SquadWarState { Unknown, Qualification, Final }
    public static SquadWarState last_squad_war_state = SquadWarState.Unknown;

    public static tk2dFontData loadedFontData = null;
    public static void UpdateFont(GameObject font)
    {
        // Keeps the tk2dFontData component of the given object, or null if it has none.
        loadedFontData = font.GetComponent<tk2dFontData>();
    }

    public static bool MULTI_SERVER = false;
    public static bool SOCKET_DEBUGMODE = false;
    public static bool ONMAPPLAYERS_DEBUGMODE = false;
    /// <summary>
    /// APP_DEBUGMODE decides whether Sounds logs missing-clip messages.
    /// </summary>
    public static bool APP_DEBUGMODE = false;
    public static bool PING_DEBUGMODE = false;
    public static bool LOOKAT_DEBUGMODE = false;
    public static bool GAMETIMER_DEBUGMODE = false;

    public const string WEBLOGOLINK = "/design/images/SniperArenaLogo.png";

    public const string SCREENSHOTADRESS = "/screenshot/index/";
    public const string SCREENSHOTADRESSVIEW = "/screenshot/view/";
    public const string PUBLIC_SCREENSHOTADRESS = "/files/screenshots/";

    public const string BUNDLEMAPNAMEDEFAULT = "bundlemap";

    public const int SOCKETSERVERPORT = 9933;
    public const string SOCKET_DEFAULTZONE = "SniperArena";
    public const string SOCKET_DEFAULTROOM = "default";

    public const float PONGINTERVAL = 1;

    public static string WEBSERVERADRESS = "http://main2.game-host.example";
    public static string FILESERVERADRESS = "http://files.game-host.example";
    public const string DEVFILES = "http://devfiles.game-host.example";

    public static string SOCKETSERVERADRESS = "main2.game-host.example";
    public static string GAMESERVERADRESS = "main2.game-host.example";
}
