/*
 * Drives the client's startup and reconnect flow. It picks a server from a list fetched over HTTP,
 * connects and logs in over the SmartFox (Sfs2X) socket, and copies the login response into the
 * game's static state. On the first pass it also downloads the manifest, localization, font and
 * sound bundles, then loads the Menu scene. Control passes through event callbacks in a fixed
 * order: logo OnReady, a platform-specific wait, SocketConnect, GetServerIP, SocketConnect2,
 * OnConnectionSuccess, SocketLogin, OnLoginSuccess, the download chain, then OnJoinSuccess. The
 * static server table, chosen id and flags outlive scene loads, and every error button restarts
 * from SocketConnect.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Data;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ConnectionControl : MonoBehaviour
{
    /// <summary>
    /// Sent as "gmail" in the login token on web builds. OnGoogleIDToken overwrites it, and
    /// WaitForGoogleIDToken polls it until it is non-empty.
    /// </summary>
    string google_id_token = "player@mail.example";

    /// <summary>
    /// The instance kept alive across scene loads. A newer instance replaces it in AwakeInternal.
    /// </summary>
    private static MonoBehaviour Current;

    public tk2dTextMesh progressText;

    public LogoAnimation logoAnimation;
    public GameObject warningDialogPrefab;
    public tk2dUIProgressBar progressBar;

    public LoadingBundle menuSoundLoading;
    public LoadingBundle gameMenuSoundLoading;

    WarningDialog warningDialog;
    SocketServer ss;

    /// <summary>
    /// Server table keyed by server id and filled by GetServerIP. It is static, so it survives this
    /// object being replaced and is reused by every reconnect.
    /// </summary>
    private static Dictionary<int, ServerConnectionData> servers = new Dictionary<int, ServerConnectionData>();
    /// <summary>
    /// A value of -1 means no server has been chosen. SocketConnect2 only applies server addresses
    /// when this is 0 or more.
    /// </summary>
    private static int last_server_id = -1;
    /// <summary>
    /// Set by OnJoinSuccess after the first full load and cleared by SetReloadBundles. While it is
    /// true, OnLoginSuccess skips the manifest, localization, font and sound downloads.
    /// </summary>
    private static bool bundles_loaded = false;

    /// <summary>
    /// Cleared only after a server-list response without an HTTP error. Until then, every
    /// SocketConnect fetches the list again.
    /// </summary>
    private static bool first_connect = true;

    public static int get_last_server_id()
    {
        return last_server_id;
    }

    public static Dictionary<int, ServerConnectionData> GetServers()
    {
        // Returns a new dictionary, so callers can't add or remove entries in the shared table.
        // The ServerConnectionData objects in it are still the same references.
        return new Dictionary<int, ServerConnectionData>(servers);
    }

    /// <summary>
    /// Also saves the id in PlayerPrefs so GetServerIP can restore this choice on the next launch.
    /// It doesn't check that the id is in the table.
    /// </summary>
    public static void SetServer(ServerConnectionData server)
    {
        last_server_id = server.id;
        PlayerPrefs.SetInt("last_server_id", last_server_id);
        PlayerPrefs.Save();
    }

    public static ServerConnectionData GetServer()
    {
        ServerConnectionData result = null;
        // Gives null when no server is chosen or the id isn't in the table, because TryGetValue
        // leaves the out value at its default.
        servers.TryGetValue(last_server_id, out result);
        return result;
    }

    /// <summary>
    /// Keeps one ConnectionControl across scenes. The first instance marks itself
    /// DontDestroyOnLoad. A later instance destroys the older instance's whole GameObject at once
    /// and takes its place, so the newest scene's inspector references are the ones used.
    /// </summary>
    void AwakeInternal()
    {
        if (Current == null)
        {
            DontDestroyOnLoad(gameObject);
            Current = this;
        }
        else if (Current != this)
        {
            DestroyImmediate(Current.gameObject);
            Current = this;
            DontDestroyOnLoad(gameObject);
            return;
        }
    }

    void Awake()
    {
        AwakeInternal();
    }

    /// <summary>
    /// Makes the next successful login run the full download chain again, and drops the cached menu
    /// clips that OnDownloadedMenuSounds and OnDownloadedGameMenuSounds refill.
    /// </summary>
    public static void SetReloadBundles()
    {
        bundles_loaded = false;
        // Unload preloaded audio clips
        Sounds.menu.UnloadSounds();
        Sounds.gameMenu.UnloadSounds();
    }

    /// <summary>
    /// Copies the four return-reward counters into SAUser. Both the login response and battle
    /// results go through here, so both must carry these keys.
    /// </summary>
    private void setCurrentDayRewardsInfo(ISFSObject responseData)
    {
        SAUser.ret_day = responseData.GetInt("ret_day");
        SAUser.ret_day_360 = responseData.GetInt("ret_day_360");
        SAUser.ret_battles = responseData.GetInt("ret_battles");
        SAUser.ret_wins = responseData.GetInt("ret_wins");
    }

    /// <summary>
    /// Copies a battle-result object into the static BattleResults, Stamina, SAUser and ServerData
    /// state, and sets the menu to open on the battle results screen. It is subscribed to
    /// SocketServer in Start, and is also called with the "battleresults" part of a login response
    /// when that key is present.
    /// </summary>
    void OnBattleResults(ISFSObject battledata)
    {
        // Battle result
        BattleResults.iswin = battledata.GetBool("iswin");
        BattleResults.dollars = battledata.GetInt("dollars");
        BattleResults.crystals = battledata.GetInt("crystals");
        BattleResults.rankpoints = battledata.GetInt("rankpoints");
        BattleResults.experience = battledata.GetInt("experience");
        BattleResults.stamina = battledata.GetInt("stamina");
        BattleResults.shoots = battledata.GetInt("shoots");
        BattleResults.kills = battledata.GetInt("kills");
        BattleResults.accuary = battledata.GetDouble("accuary");
        BattleResults.headshoots = battledata.GetInt("headshoots");
        BattleResults.deaths = battledata.GetInt("deaths");

        // Achievements
        BattleResults.blitzkrieg = battledata.GetBool("blitzkrieg");
        BattleResults.coldblood = battledata.GetBool("coldblood");
        BattleResults.best = battledata.GetBool("best");

        // Reset to 0 on every result rather than read from the server data.
        BattleResults.applovin = 0;

        Stamina.Value = (float)battledata.GetDouble("stamina_val");
        Stamina.lastusingtime = battledata.GetInt("lastusingtime");
        BattleResults.popups = battledata.GetSFSArray("popups");
        SAUser.goose = battledata.GetInt("goose");
        BattleResults.goose_penalty = battledata.GetInt("goose_penalty");
        setCurrentDayRewardsInfo(battledata);

        // A missing popups array becomes an empty SFSArray, so later code can iterate it without a
        // null check.
        if (BattleResults.popups == null)
        {
            BattleResults.popups = new SFSArray();
        }
        // Only logs each popup's type here.
        for (int i = 0; i < BattleResults.popups.Size(); ++i)
        {
            ISFSObject obj = BattleResults.popups.GetSFSObject(i);
            Debug.Log("Popup: " + obj.GetUtfString("type"));
        }

        ForcedNavigator.showscreen = ForcedNavigator.ForcedScreens.MenuBattleResults;

        // Tuning rewards and the contract are replaced only when the server sends those keys;
        // otherwise the previous values remain.
        if (battledata.ContainsKey("tuningrewards"))
        {
            ServerData.tuning_rewards = battledata.GetSFSArray("tuningrewards");
            Debug.Log("Tuning rewards updated");
        }

        if (battledata.ContainsKey("contract_info"))
        {
            ServerData.contract = new Contract(battledata.GetSFSObject("contract_info"));
        }

        SAUser.is_employer = battledata.GetBool("is_employer");
        SAUser.boosters = battledata.GetIntArray("boosters");
    }

    /// <summary>
    /// Subscribes to battle results and to the logo animation's OnReady, which starts the
    /// connection flow in LoadingAnimationReady. It then hooks both sound downloaders to their
    /// completion handlers and initialises the social and native plugins. Nothing connects until
    /// the logo is ready.
    /// </summary>
    void Start()
    {
        ss = SocketServerLink.Instance;
        ss.OnBattleResults += OnBattleResults;

        logoAnimation.OnReady += LoadingAnimationReady;
        SetProgressText(Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_SYNCRONIZATION")));

        menuSoundLoading.OnDownloadedAC += OnDownloadedMenuSounds;
        gameMenuSoundLoading.OnDownloadedAC += OnDownloadedGameMenuSounds;

        SAFacebook.Instance.Init();

        // Native plugins
        GameKitPlugin.Start();
        AdSystemPlugin.Instance();
        ChartBoostPlugin.Instance.Init();
        FlurryPlugin.Instance.Init();
        TapjoyPlugin.Instance.Init();
        TunePlugin.Instance.Init();
        SAAndroidBilling.Instance.AmazonInit();
    }

    /// <summary>
    /// Called as a message by method name, so renaming it would break the call silently. Its value
    /// feeds google_id_token.
    /// </summary>
    void OnGoogleIDToken(string token)
    {
        google_id_token = token;
    }

    /// <summary>
    /// First sound step. It points the menu sound downloader at its bundle, using the manifest hash
    /// of that path as the version, and starts the download. OnDownloadedMenuSounds runs when the
    /// clips arrive.
    /// </summary>
    void DownloadMenuSounds()
    {
        LoadingBundle.FormData formData = new LoadingBundle.FormData { label = "soundName", value = "MenuSounds" };
        LoadingBundle.FormData[] formDatas = new LoadingBundle.FormData[] { formData };
        menuSoundLoading.formData = "sounds/menu_sounds";
        // The manifest must already be loaded; the chain reaches this method only after
        // OnManifestLoaded and the localization and font steps.
        menuSoundLoading.version = ManifestDownloader.Instance.GetHash("sounds/menu_sounds");
        menuSoundLoading.Download();
        SetProgressText(Localization.GetTranslationForWord(Localization.GetWord("LOADING_MENUSOUNDS")));
        progressBar.Value = 0.15f;
    }

    /// <summary>
    /// Second sound step, started only from OnDownloadedMenuSounds, so the two bundles download one
    /// after the other.
    /// </summary>
    void DownloadGameMenuSounds()
    {
        LoadingBundle.FormData formData = new LoadingBundle.FormData { label = "soundName", value = "GameMenuSounds" };
        LoadingBundle.FormData[] formDatas = new LoadingBundle.FormData[] { formData };
        gameMenuSoundLoading.formData = "sounds/gamemenu_sounds";
        gameMenuSoundLoading.version = ManifestDownloader.Instance.GetHash("sounds/gamemenu_sounds");
        gameMenuSoundLoading.Download();
        SetProgressText(Localization.GetTranslationForWord(Localization.GetWord("LOADING_GAMEMENUSOUNDS")));
        progressBar.Value = 0.05f;
    }

    /// <summary>
    /// Last download step. It stores the clips, replays any battle results held in the saved login
    /// response, then finishes joining. loginResponse must already be set, which OnLoginSuccess
    /// does before starting the downloads.
    /// </summary>
    void OnDownloadedGameMenuSounds(List<AudioClip> audioClips)
    {
        Sounds.gameMenu.sounds = audioClips;
        if (loginResponse.ContainsKey("battleresults"))
        {
            OnBattleResults(loginResponse.GetSFSObject("battleresults"));
        }
        OnJoinSuccess();
    }

    /// <summary>
    /// Polls every half second until the GameKit plugin reports started, then connects. It has no
    /// timeout.
    /// </summary>
    IEnumerator WaitForGKStart()
    {
        while (!GameKitPlugin.IsStarted())
        {
            yield return new WaitForSeconds(0.5f);
        }

        SocketConnect();
    }

    /// <summary>
    /// Tries the Google Play sign-in only when the last attempt succeeded. GPGResult defaults to 1
    /// and stores 1 or 0 after each attempt, so after one failure later launches connect without
    /// trying again.
    /// </summary>
    IEnumerator WaitForGPGStart()
    {
        if(PlayerPrefs.GetInt("GPGResult", 1) > 0)
        {
            Social.localUser.Authenticate((success) =>
            {
                // Connects whatever the outcome; success only decides what is saved for the next
                // launch.
                SocketConnect();
                PlayerPrefs.SetInt("GPGResult", Convert.ToInt32(success));
                PlayerPrefs.Save();
            });
        }
        else
        {
            SocketConnect();
        }
        yield break;
    }

    /// <summary>
    /// Polls every 0.3 seconds until google_id_token is non-empty, then connects.
    /// </summary>
    IEnumerator WaitForGoogleIDToken()
    {
        string code = @"auth2 = gapi.auth2.getAuthInstance();"
        + @"auth2.signIn().then(function() {"
        + @"$u.getUnity().SendMessage(""ConnectionControl"", ""OnGoogleIDToken"", auth2.currentUser.get().getBasicProfile().getEmail());"
        + @"});";
        while (string.IsNullOrEmpty(google_id_token))
        {
            yield return new WaitForSeconds(0.3f);
        }

        SocketConnect();
    }

    /// <summary>
    /// Polls every half second until the billing plugin has an Amazon user id. The value "ERROR"
    /// also counts as non-empty, so it ends the wait too, and SocketConnect2 then shows the
    /// no-account alert.
    /// </summary>
    IEnumerator WaitForAmazonLogin()
    {
        while(string.IsNullOrEmpty(SAAndroidBilling.Instance.amazon_user_id))
        {
            Debug.Log("Wait for amazon login...");
            yield return new WaitForSeconds(0.5f);
        }

        SocketConnect();
    }

    /// <summary>
    /// Stores the menu clips, then starts the game menu sounds.
    /// </summary>
    void OnDownloadedMenuSounds(List<AudioClip> audioClips)
    {
        Sounds.menu.sounds = audioClips;
        DownloadGameMenuSounds();
    }

    /// <summary>
    /// Entry point of the connection flow, run when the logo animation is ready. On first load on
    /// iOS or Android, outside the Windows editor, it subscribes to the billing connection events.
    /// It then replaces DEVICE_ID with the MD5 of the device identifier and starts the platform's
    /// wait before SocketConnect.
    /// </summary>
    public void LoadingAnimationReady()
    {
        if (_isfirstload)
        {
            if (NativePlugin.IsIOS() || NativePlugin.IsAndroid())
            {
                if (Application.platform != RuntimePlatform.WindowsEditor)
                {
                    // login to google play store if Android
                    var billing = UnityEngine.Object.FindObjectOfType(typeof(SAAndroidBilling)) as SAAndroidBilling;
                    billing.OnConnectionSuccess += OnAndroidBillingConnectionSuccess;
                    billing.OnConnectionError += OnAndroidBillingConnectionError;
                }
            }
        }

        // This hashed value is sent later as "old_id" in SocketLogin, before SocketLogin
        // overwrites DEVICE_ID.
        SAUser.DEVICE_ID = SystemInfo.deviceUniqueIdentifier;
        using (MD5 md5Hash = MD5.Create())
        {
            SAUser.DEVICE_ID = SAMD5Hash.GetMd5Hash(md5Hash, SAUser.DEVICE_ID);
        }

        SetProgressText(Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_SYNCRONIZATION")));
        progressBar.Value = 0.3f;

        // Checked in order: iOS first, then Google, Amazon and web. Any other platform connects at
        // once.
        if (NativePlugin.IsIOS())
        {
            StartCoroutine("WaitForGKStart");
        }

        else if (NativePlugin.IsGoogle())
        {
            StartCoroutine("WaitForGPGStart");

        }
        else if (NativePlugin.IsAmazon())
        {
            StartCoroutine("WaitForAmazonLogin");
        }
        else if (NativePlugin.IsWeb())
        {
            StartCoroutine("WaitForGoogleIDToken");
        }
        else
        {
            SocketConnect();
        }
    }

    /// <summary>
    /// When ping debugging is on, logs the current UTC milliseconds minus cT; for example, 1085 -
    /// 1000 logs 85. sT is always stored as the server time.
    /// </summary>
    void OnPong(long cT, long sT)
    {
        if (SniperArena.PING_DEBUGMODE)
        {
            Debug.Log("Ping: " + (Util.GetUTCUnixTimeMSecs() - cT));
        }

        SniperArena.servertime = sT;
    }

    /// <summary>
    /// Every retry button ends up here. The server list is fetched only until one fetch succeeds;
    /// after that, calls go straight to SocketConnect2.
    /// </summary>
    public void SocketConnect()
    {
        if (first_connect)
        {
            StartCoroutine("GetServerIP");
        }
        else
        {
            SocketConnect2();
        }
    }

    /// <summary>
    /// Fetches the server list. Each line describes one server in seven or more comma-separated
    /// fields: id, name, web, file, socket and game addresses, and a space-separated country list.
    /// For example, "2,EU,w,f,s,g,DE FR DEFAULT" yields id 2 with countries DE, FR and DEFAULT.
    /// </summary>
    IEnumerator GetServerIP()
    {
        WWW www = new WWW(SniperArena.WEBSERVERADRESS + "/index/getserverip?ver=0.8.4.109&platform=" + NativePlugin.GetPlatformID());
        yield return www;

        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            // Empty lines are dropped. The old table is cleared only after a good response, so a
            // failed fetch keeps the previous servers.
            string[] server_list = www.text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            servers.Clear();
            foreach (string server in server_list)
            {
                string[] ips = server.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                // A line with fewer than seven fields stops parsing: later lines are not read, but
                // servers already added stay in the table.
                if (ips.Length < 7)
                {
                    Debug.Log("Wrong server data: " + server);
                    break;
                }
                ServerConnectionData data = new ServerConnectionData();

                // int.Parse throws on a non-numeric id, and servers.Add throws on a duplicate id.
                // Either exception ends this coroutine before SocketConnect2 runs.
                data.id = int.Parse(ips[0]);
                data.name = ips[1];
                data.web_addr = ips[2];
                data.file_addr = ips[3];
                data.socket_addr = ips[4];
                data.game_addr = ips[5];
                data.countries = ips[6];
                Debug.Log("Server: " + server);
                servers.Add(data.id, data);
            }
            // Set after any response without an HTTP error, even one that produced no servers.
            first_connect = false;
        }
        else
        {
            Debug.Log("Error getting server address");
        }

        // Keeps the saved id if it is still listed. Otherwise, with several servers it prefers one
        // listing the device country, then one marked DEFAULT; with a single server it takes that
        // one. For example, with country DE and servers 1 "US DEFAULT" and 2 "DE FR", server 2 is
        // chosen; with country JP, server 1 is chosen.
        if (servers.Count > 0)
        {
            last_server_id = PlayerPrefs.GetInt("last_server_id", -1);
            if(!servers.ContainsKey(last_server_id))
            {
                if(servers.Count > 1)
                {
                    ServerConnectionData default_server = null;
                    ServerConnectionData prefer_server = null;
                    string country = NativePlugin.GetCountry();
                    // If several servers match, the last one visited wins, and Dictionary
                    // enumeration order is not guaranteed.
                    foreach (ServerConnectionData data in servers.Values)
                    {
                        string[] countries = data.countries.Split(' ');
                        if (countries != null && Array.IndexOf(countries, country) != -1)
                        {
                            prefer_server = data;
                        }
                        if (countries != null && Array.IndexOf(countries, "DEFAULT") != -1)
                        {
                            default_server = data;
                        }
                    }
                    // If no server matches either rule, no server is chosen here.
                    if (prefer_server != null)
                    {
                        SetServer(prefer_server);
                    }
                    else if (default_server != null)
                    {
                        SetServer(default_server);
                    }
                }
                else
                {
                    // This loop runs once, since the table holds exactly one entry in this branch.
                    foreach (ServerConnectionData data in servers.Values)
                    {
                        SetServer(data);
                    }
                }
            }            
        }
        // Runs even after a failed fetch, so the connection uses whatever addresses SniperArena
        // already holds.
        SocketConnect2();

        yield break;
    }

    /// <summary>
    /// Applies the chosen server's addresses, then checks the device preconditions: a MAC address,
    /// the accounts permission with a Google email or a valid Amazon id, and free space. Each
    /// failed check shows its own error and stops. If all pass, it tears down and reinitialises the
    /// socket layer and connects. Every retry comes back here, so handlers are reset before being
    /// added again.
    /// </summary>
    public void SocketConnect2()
    {
        if (servers.Count > 0 && last_server_id >= 0)
        {
            ServerConnectionData server = servers[last_server_id];
            SniperArena.WEBSERVERADRESS = server.web_addr;
            // Bundle files are requested from the file address with "/bundles/" appended.
            SniperArena.FILESERVERADRESS = server.file_addr + "/bundles/";
            SniperArena.SOCKETSERVERADRESS = server.socket_addr;
            SniperArena.GAMESERVERADRESS = server.game_addr;
        }

        if (string.IsNullOrEmpty(NativePlugin.getMacAddress()))
        {
            OnConnectionErrorNoMacAddress();
            return;
        }

        // The permission check comes first. Without GET_ACCOUNTS, the permission alert flow runs
        // instead on every platform, and the email checks are skipped.
        if (UniAndroidPermission.IsPermitted(AndroidPermission.GET_ACCOUNTS))
        {
            if (NativePlugin.IsGoogle())
            {
                if (string.IsNullOrEmpty(NativePlugin.GetGoogleEmail()))
                {
                    OnConnectionErrorNoGMail();
                    return;
                }
            }
            else if (NativePlugin.IsAmazon())
            {
                // The Amazon id "ERROR" is treated as a missing account and shows the same alert
                // as a missing Google email.
                if (SAAndroidBilling.Instance.amazon_user_id == "ERROR")
                {
                    OnConnectionErrorNoGMail();
                    return;
                }
            }
        }
        else
        {
            OnConnectionPremissionAlert();
            return;
        }

        // A GetFreeSpace result below 100 stops here with the free-space dialog.
        if (NativePlugin.GetFreeSpace() < 100)
        {
            OnConnectionErrorNoFreeSpace();
            return;
        }

        // Drops both the main and the game connection before reconnecting.
        ss.Disconnect();
        ss.DisconnectGame();

        // A non-null warningDialog means this is a retry. The dialog switches to its spinner, and
        // every weapon's loaded model is destroyed (assets included) and set to null so it loads
        // again.
        if (warningDialog != null)
        {
            warningDialog.button.gameObject.SetActive(false);
            warningDialog.spiner.gameObject.SetActive(true);

            foreach (Weapon weapon in Weapons.weapons)
            {
                if (weapon.bundleOptions.model != null)
                {
                    DestroyImmediate(weapon.bundleOptions.model, true);
                    weapon.bundleOptions.model = null;
                }
            }
        }

        // Clears every delegate list before the handlers below are added, so repeated retries
        // don't stack duplicate handlers.
        ss.ResetConnectionDelegates();
        ss.ResetGameDelegates();
        ss.ResetLoginDelegates();
        ss.ResetJoinDelegates();

        ss.Init();

        ss.SetProcessingEvents(true);

        ss.OnConnectionSuccess += OnConnectionSuccess;
        ss.OnConnectionError += OnConnectionError;
        ss.OnConnectionLost += OnConnectionLost;

        // Game connection handlers are registered here, so they are in place whenever the game
        // server connection is made.
        ss.OnGameConnectionSuccess += OnGameConnectionSuccess;
        ss.OnGameConnectionError += OnGameConnectionError;
        ss.OnGameConnectionLost += OnGameConnectionLost;

        // Connect to main socket server
        ss.Connect(SniperArena.SOCKETSERVERADRESS, 9933);
    }

    /// <summary>
    /// Builds the login token from device and account details and logs in. DEVICE_ID is overwritten
    /// three times in turn, and each MD5 goes into the token before the next: "prev_id" from device
    /// id plus MAC, "mac_id" from MAC plus a salt, then a salted hash of the email when one exists.
    /// The final DEVICE_ID is the login name; with no email, it is the mac_id hash.
    /// </summary>
    private void SocketLogin()
    {
        string player_id = string.Empty;

        if (NativePlugin.IsIOS())
        {
            if (GameKitPlugin.IsAuthenticated())
            {
                player_id = GameKitPlugin.GetPlayerID();
            };
        };

        SocketServer.IsResetProgress = false;
        // Resetting before adding means a repeated login fires OnLoginSuccess once, not once per
        // attempt.
        ss.ResetLoginDelegates();
        ss.ResetJoinDelegates();
        ss.OnLoginSuccess += OnLoginSuccess;
        ss.OnLoginSuccess += OneSignalPlugin.Current.OnLoginSuccess;
        ss.OnLoginError += OnLoginError;

        ISFSObject token = new SFSObject();
        token.PutUtfString("clientstringversion", "0.8.4.109");
        string mac_address = NativePlugin.getMacAddress();
        string device_id = NativePlugin.GetDeviceID();
        // On Amazon the account id is sent under "gmail"; on web, google_id_token is sent instead
        // of either.
        string google_email = NativePlugin.IsAmazon() ? SAAndroidBilling.Instance.amazon_user_id : NativePlugin.GetGoogleEmail();
        if (NativePlugin.IsWeb())
        {
            google_email = google_id_token;
        }
        token.PutInt("v", 2);
        token.PutUtfString("model", NativePlugin.GetModel());
        token.PutUtfString("os_ver", NativePlugin.GetVersion());
        token.PutUtfString("lang", NativePlugin.GetLanguage());
        token.PutUtfString("country", NativePlugin.GetCountry());
        token.PutUtfString("operator", NativePlugin.GetNetworkCountry());
        token.PutUtfString("bundle", NativePlugin.GetBundleID());
        token.PutUtfString("gmail", google_email);
        token.PutUtfString("ios_player_id", player_id);
        token.PutUtfString("mac", mac_address);
        token.PutUtfString("idfa", device_id);
        // This is the MD5 of the device identifier made in LoadingAnimationReady, so that method
        // must run before this one.
        token.PutUtfString("old_id", SAUser.DEVICE_ID);
        token.PutInt("platform", NativePlugin.GetPlatformID());

        using (MD5 md5Hash = MD5.Create())
        {
            SAUser.DEVICE_ID = SAMD5Hash.GetMd5Hash(md5Hash, device_id + mac_address);
        }
        token.PutUtfString("prev_id", SAUser.DEVICE_ID);

        using (MD5 md5Hash = MD5.Create())
        {
            SAUser.DEVICE_ID = SAMD5Hash.GetMd5Hash(md5Hash, mac_address + "<MAC_SALT>");
        }

        token.PutUtfString("mac_id", SAUser.DEVICE_ID);

        // An empty email keeps the mac_id hash as the login name.
        if (google_email.Length > 0)
        {
            using (MD5 md5Hash = MD5.Create())
            {
                SAUser.DEVICE_ID = SAMD5Hash.GetMd5Hash(md5Hash, google_email + "<EMAIL_SALT>");
            }
        }

        ss.Login(SAUser.DEVICE_ID, "SniperArena", token);
    }

    /// <summary>
    /// Logs in to the game server with the token and database id stored by the last main login, so
    /// OnLoginSuccess must have run first.
    /// </summary>
    void SocketLoginGame()
    {
        ISFSObject token = new SFSObject();
        token.PutInt("user_id", SAUser.USER_DB_ID);
        ss.LoginGame(SAUser.GAME_LOGIN_TOKEN, token);
    }

    /// <summary>
    /// The main socket has connected: the bar moves to 40% and the main login starts.
    /// </summary>
    private void OnConnectionSuccess()
    {
        Debug.Log("OnConnectionSuccess");
        SetProgressText(Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOGIN")));

        if (progressBar != null)
        {
            progressBar.Value = 0.4f;
        }

        SocketLogin();
    }

    /// <summary>
    /// Shows an error dialog whose button restarts from SocketConnect. CreateWarningDialog builds a
    /// new dialog each time, so button handlers don't pile up on one dialog.
    /// </summary>
    private void OnConnectionError()
    {
        CreateWarningDialog(
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_PROBLEM_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_PROBLEM_MESSAGE")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_BTN")));
        warningDialog.button.OnClick += ButtonConnectionError;
        warningDialog.Show();
    }

    /// <summary>
    /// The game server has connected; logs in with the game token.
    /// </summary>
    private void OnGameConnectionSuccess()
    {
        Debug.Log("OnConnectionSuccess");
        SocketLoginGame();
    }

    private void OnGameConnectionError()
    {
        CreateWarningDialog(
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_PROBLEM_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_PROBLEM_MESSAGE")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_BTN")));
        warningDialog.button.OnClick += ButtonConnectionError;
        warningDialog.Show();
    }

    /// <summary>
    /// Same retry flow as OnConnectionError, with the socket policy texts.
    /// </summary>
    private void OnConnectionErrorNoSocketPolicy()
    {
        CreateWarningDialog(
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_SOCKET_POLICY_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_SOCKET_POLICY_MESSAGE")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_BTN")));
        warningDialog.button.OnClick += ButtonConnectionError;
        warningDialog.Show();
    }

    /// <summary>
    /// Shows a native alert with a single button. The plugin calls ButtonConnectionError by name on
    /// this GameObject, so that method's name must stay unchanged.
    /// </summary>
    private void OnConnectionErrorNoGMail()
    {
        Debug.Log("OnConnectionErrorNoGMail");
        NativePlugin.showAlert(
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_NO_GMAIL_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_NO_GMAIL_TEXT")),
            "Ok",
            null,
            gameObject.name,
            "ButtonConnectionError");
    }

    /// <summary>
    /// Called by name from native alerts. A result of "1" requests the permission again; any other
    /// result quits the app.
    /// </summary>
    private void AlertStage01(string result)
    {
        if (result.CompareTo("1") == 0)
        {
            RequestPremission();
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Waits two seconds after the settings screen opens. Then it reconnects if GET_ACCOUNTS is
    /// granted, or asks again.
    /// </summary>
    IEnumerator reCheck()
    {
        yield return new WaitForSeconds(2);
        if(UniAndroidPermission.IsPermitted(AndroidPermission.GET_ACCOUNTS))
        {
            ButtonConnectionError();
        }
        else
        {
            RequestPremission();
        }
    }

    /// <summary>
    /// Used for the always-denied case. A result of "1" opens the app settings and starts reCheck;
    /// any other result quits.
    /// </summary>
    private void AlertStage02(string result)
    {
        if (result.CompareTo("1") == 0)
        {
            NativePlugin.showAppSettings();
            StartCoroutine(reCheck());
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// First step of the permission flow; the alert's answer goes to AlertStage01.
    /// </summary>
    private void OnConnectionPremissionAlert()
    {
        Debug.Log("OnConnectionPremissionAlert");
        NativePlugin.showAlert(
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_NO_GMAIL_HEADER_2")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_NO_GMAIL_TEXT_2")),
            "Ok",
            null,
            gameObject.name,
            "AlertStage01");
    }

    /// <summary>
    /// Asks for GET_ACCOUNTS. If granted, it reconnects. If denied, it offers retry through
    /// AlertStage01. If always denied, it offers the settings screen through AlertStage02. Both
    /// alerts also offer exit, which quits.
    /// </summary>
    void RequestPremission()
    {
        UniAndroidPermission.RequestPremission(AndroidPermission.GET_ACCOUNTS,
        () =>
        { // Success
            Debug.Log("GET_ACCOUNTS is permitted");
            ButtonConnectionError();
        },
        always =>
        { // Fail
            if (always)
            { // Always denied
                Debug.LogWarning("GET_ACCOUNTS is always denied");
                NativePlugin.showAlert(
                    Localization.GetTranslationForWord(Localization.GetWord("PERMISSION_ERROR_HEADER")),
                    Localization.GetTranslationForWord(Localization.GetWord("PERMISSION_ERROR_TEXT")),
                    Localization.GetTranslationForWord(Localization.GetWord("PERMISSION_ERROR_SETTINGS")),
                    Localization.GetTranslationForWord(Localization.GetWord("PERMISSION_ERROR_EXIT")),
                    gameObject.name,
                    "AlertStage02");
            }
            else
            { // Denied
                Debug.LogWarning("GET_ACCOUNTS is denied");
                NativePlugin.showAlert(
                    Localization.GetTranslationForWord(Localization.GetWord("PERMISSION_ERROR_HEADER")),
                    Localization.GetTranslationForWord(Localization.GetWord("PERMISSION_ERROR_TEXT")),
                    Localization.GetTranslationForWord(Localization.GetWord("PERMISSION_ERROR_RETRY")),
                    Localization.GetTranslationForWord(Localization.GetWord("PERMISSION_ERROR_EXIT")),
                    gameObject.name,
                    "AlertStage01");
            }
        });
    }

    private void OnConnectionErrorNoFreeSpace()
    {
        Debug.Log("OnConnectionErrorNoFreeSpace");
        CreateWarningDialog(
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_NO_FREE_SPACE_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_NO_FREE_SPACE_TEXT")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_BTN")));
        warningDialog.button.OnClick += ButtonConnectionError;
        warningDialog.Show();
    }

    /// <summary>
    /// A missing MAC address is reported with the Wi-Fi dialog texts, and its button retries.
    /// </summary>
    private void OnConnectionErrorNoMacAddress()
    {
        Debug.Log("OnConnectionErrorNoMacAddress");
        CreateWarningDialog(
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_WIFI_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_WIFI_TEXT")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_BTN")));
        warningDialog.button.OnClick += ButtonConnectionError;
        warningDialog.Show();
    }

    /// <summary>
    /// Shared retry handler. It hides the dialog if there is one and restarts from SocketConnect.
    /// Native alerts also call it by name.
    /// </summary>
    private void ButtonConnectionError()
    {
        // Unity's bool check is false for a destroyed dialog as well as for null.
        if (warningDialog)
        {
            warningDialog.Hide();
        }
        SocketConnect();
    }

    /// <summary>
    /// Ignored while SocketServer.IsResetProgress is set; SocketLogin clears that flag. Otherwise
    /// it shows the lost-connection dialog with a full reconnect button.
    /// </summary>
    private void OnConnectionLost()
    {
        if (SocketServer.IsResetProgress)
        {
            return;
        }
        CreateWarningDialog(
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_MESSAGE")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_BTN")));
        Debug.Log("Lost Connection Main");
        warningDialog.button.OnClick += ButtonConnectionLost;
        warningDialog.Show();
        // Drops any pending forced screen, such as the battle results screen set by
        // OnBattleResults.
        ForcedNavigator.showscreen = ForcedNavigator.ForcedScreens.None;
    }

    private void OnGameConnectionLost()
    {
        if (SocketServer.IsResetProgress)
        {
            return;
        }
        CreateWarningDialog(
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_HEADER")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_MESSAGE")),
            Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_BTN")));
        Debug.Log("Lost Connection Game");
        warningDialog.button.OnClick += ButtonConnectionLost;
        warningDialog.Show();
        ForcedNavigator.showscreen = ForcedNavigator.ForcedScreens.None;
    }

    /// <summary>
    /// Puts the bar back to 30%, the value LoadingAnimationReady sets, and reconnects through
    /// SocketConnect.
    /// </summary>
    private void ButtonConnectionLost()
    {
        if (progressBar != null)
        {
            progressBar.Value = 0.3f;
        }
        SocketConnect();
    }

    /// <summary>
    /// Limits the billing subscription in LoadingAnimationReady to the first load; OnJoinSuccess
    /// clears it.
    /// </summary>
    private bool _isfirstload = true;
    /// <summary>
    /// Guard flags that let PingPongInit and StaminaInit start each loop once. OnApplicationPause
    /// clears them when it stops the loops.
    /// </summary>
    private bool _pingpongInited;
    private bool _staminaInited;

    private bool web_policy_ok;

    /// <summary>
    /// Saved by OnLoginSuccess so the download chain's last callback can still read the battle
    /// results.
    /// </summary>
    private ISFSObject loginResponse;

    /// <summary>
    /// Copies the login response into static game state. Then it either starts the download chain
    /// (manifest, localization, font, menu sounds, game menu sounds) or, if bundles are already
    /// loaded, finishes joining straight away. Every key read here must be present in the response.
    /// </summary>
    private void OnLoginSuccess(ISFSObject responseData)
    {
        ProfileMenuElement.player = 0;

        PlayerProfile.Reset();
        Debug.Log("OnLoginSuccess");
        SetProgressText(Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_JOIN")));

        if (progressBar != null)
        {
            progressBar.Value = 0.7f;
        }

        #region SNIPER_POINT

        SniperArena.servertime = responseData.GetLong("server_time");
        // Logined info
        string[] jsonWeaponsCamoArray = responseData.GetSFSObject("weaponcamo").GetUtfStringArray("jsonweaponcamo");
        string[] jsonWeaponsCamoBundle = responseData.GetSFSObject("weaponcamo").GetUtfStringArray("jsonweaponcamobundle");
        Tunings.SetTuningData(jsonWeaponsCamoArray);
        Tunings.SetTuningBundleData(jsonWeaponsCamoBundle);

        Debug.Log("Using base/user weapon/helmet data");
        Weapons.SetDataBase(responseData.GetSFSObject("weapons").GetUtfStringArray("jsonweaponsbase"));
        Weapons.SetDataUser(responseData.GetSFSObject("weapons").GetUtfStringArray("jsonweaponsuser"));
        Helmets.SetDataBase(responseData.GetSFSObject("helmets").GetUtfStringArray("jsonhelmetsbase"));
        Helmets.SetDataUser(responseData.GetSFSObject("helmets").GetUtfStringArray("jsonhelmetsuser"));
        Experience.SetupLevels(responseData.GetSFSArray("levels"));
        Title.SetupTitles(responseData.GetSFSArray("titles"));
        Rankpoints.Value = responseData.GetLong("rp");
        Experience.Value = responseData.GetInt("experience");
        Stamina.Value = responseData.GetSFSObject("stamina").GetFloat("value");
        Stamina.lastusingtime = responseData.GetSFSObject("stamina").GetInt("lastusingtime");
        Stamina.facebooktime = responseData.GetSFSObject("stamina").GetInt("facebooktime");
        Money.Dollars = responseData.GetSFSObject("money").GetInt("dollars");
        Money.Cry = responseData.GetSFSObject("money").GetInt("crystals");
        SAUser.PLAYER_START_NAME = SAUser.PLAYER_NAME = responseData.GetUtfString("nickname");
        SAUser.GAME_LOGIN_TOKEN = responseData.GetUtfString("game_token");

        SAUser.flag_id = responseData.GetInt("flag");
        SAUser.flag_region_id = responseData.GetInt("flag_region");
        SAUser.avatar_id = responseData.GetInt("avatar_id");

        // Setup to User class - my squad
        SAUser.squad_id = responseData.GetInt("squad_id");
        if( SAUser.squad_id != 0 )
        {
            SAUser.squad = new Squad(responseData.GetSFSObject("squad"));
        }
        else
        {
            SAUser.squad = null;
        }

        SAUser.dq_rank = responseData.GetInt("dq_rank");
        SAUser.league = responseData.GetInt("league");

        SAUser.t_own = responseData.GetInt("t_own"); // owner of platoon
        SAUser.t_owned = responseData.GetInt("t_owned"); // owned platoons

        SAUser.booster_location = 0;
        SAUser.booster_health = false;
        SAUser.booster_bullet = false;
        SAUser.booster_pending = false;

        // Settings
        SAUser.UpdateFriends( responseData );
        SAUser.gift_dollars = responseData.GetInt("gift_dollars");
        SAUser.gift_crystals = responseData.GetInt("gift_crystals");
        SAUser.is_employer = responseData.GetBool("is_employer");
        SAUser.leaved_squad = responseData.GetBool("leaved_squad");
        SAUser.starter_pack_time = responseData.GetInt("starter_pack_time");
        SAUser.free_rename = responseData.GetInt("free_rename");
        SAUser.sel_cup = responseData.GetInt("sel_cup");

        var sensitivity_option = responseData.GetFloat("sensitivity");
        // A sensitivity of 0 becomes 1.0. The zoom sensitivity is passed on as received.
        SensitivityController.SetInGameSensitivity(sensitivity_option == 0 ? 1.0f : sensitivity_option);
        
        var sensitivity_zoom = responseData.GetFloat("sensitivity_zoom");
        SensitivityZoomController.SetInGameSensitivity(sensitivity_zoom);

        // These three values arrive as ints; any non-zero value means true.
        SAUser.tf_zoom = responseData.GetInt("2f_zoom") != 0 ? true : false;

        SAUser.ir_button = responseData.GetInt("ir_button") != 0 ? true : false;

        SAUser.relocation = responseData.GetInt("relocation") != 0 ? true : false;

        var languages_response = responseData.GetSFSArray("languages");
        Localization.SetupLanguages(languages_response);
        var language_option = responseData.GetInt("language");
        Localization.SetCurrentLanguage(language_option);

        // Series
        Series.SetupSeries(responseData.GetSFSArray("seriesarray"));

        // Facebook settings
        SAFacebook.Instance.facebookreward = responseData.GetInt("facebookreward") == 0 ? false : true;

        // AmmoLevels for defence calculation
        AmmoLevel.AMMOLEVEL = responseData.GetSFSObject("ammolevels").GetInt("AMMOLEVEL");
        AmmoLevel.WEAPONLEVEL = responseData.GetSFSObject("ammolevels").GetInt("WEAPONLEVEL");
        AmmoLevel.HELMETLEVEL = responseData.GetSFSObject("ammolevels").GetInt("HELMETLEVEL");

        // db_id arrives as a long and is cast to int unchecked, so a value above int.MaxValue
        // would wrap.
        SAUser.USER_DB_ID = (int)responseData.GetLong("db_id");

        // Setup IAP skus - REQUIRED FOR PURCHASES
        // If skus were not retrieved returns 0
        int skus_result = Skus.SetupSkus(responseData.GetSFSArray("sku"), responseData.GetSFSArray("sku_data"));

        // Init IAP system - after this call purchases are available
        SAAndroidBilling.Instance.Init(skus_result > 0);

        // GameChat receives the raw bytes of the "gamechatb" byte array.
        GameChat.Setup(responseData.GetByteArray("gamechatb").Bytes);

        ServerData.Setup(responseData);

        Achievements.Setup(responseData);

        Shop.Setup(responseData);

        War.Setup(responseData.GetSFSObject("war"));

        setCurrentDayRewardsInfo(responseData);

        SAUser.avatars = new List<int>(responseData.GetIntArray("avatars"));
        SAUser.flags = new List<int>(responseData.GetIntArray("flags"));
        SAUser.boosters = responseData.GetIntArray("boosters");

        SAUser.cups = responseData.GetIntArray("cups1");
        // Index 15 is cleared only when the array has more than 15 entries; shorter arrays are
        // left as they are.
        if (SAUser.cups.Length > 15)
        {
            SAUser.cups[15] = 0;    // Убираем куп за КПД
        }
        // Builds a log line such as " 0=3 1=0 2=5" for a three-entry array.
        string allcups = string.Empty;
        for (int i = 0; i < SAUser.cups.Length; i++)
        {
            allcups += " " + i + "=" + SAUser.cups[i];
        }
        Debug.Log("Cups1:" + allcups);

        SAUser.goose = responseData.GetInt("goose");

        // Setup clan invites
        SAUser.UpdateInvites(responseData.GetSFSArray("squad_invites"));

        // Tutorial
        SAUser.tutorial_stage = responseData.GetInt("tutorial_stage");

        SAUser.chat_ban = responseData.GetInt("chat_ban");

        SAUser.is_donater = responseData.GetInt("donater") == 0 ? false : true;

        SAUser.adv_engine = responseData.GetInt("adv_engine");

        SAUser.vip_progress = responseData.GetInt("vip_progress");
        SAUser.vip_status = responseData.GetInt("vip_status");

        // Push
        SAUser.chat_region = responseData.GetInt("chat_region");
        SAUser.battles_counter = responseData.GetInt("battles_counter"); // дабы в оценку не лезли левые люди (=сократить число вывода запроса оценить)
        NotificationsManager.bitmask = responseData.GetInt("push_settings");
        // Starts at 1, so slot 0 is never set here. The keys read are chat_new_1, chat_new_2 and
        // so on, up to one less than the array length.
        for (int i = 1; i < ChatRoom.new_message_count.Length; i++)
        {
            ChatRoom.new_message_count[i] = responseData.GetInt("chat_new_" + i);
            Debug.Log("Room " + i + " has " + ChatRoom.new_message_count[i] + " new messages");
        }

        // The active mercenary list starts empty on every login.
        MercContractBtnControl.my_active_mercs = new System.Collections.Generic.List<int>();

        // PlatoonTournament
        PlatoonTournament.Setup(responseData);

        // Если игрок не выбрал иконку и страну,то ему будет назначен дефолтный флаг для страны
        if (SAUser.IsDefaultName)
        {
            SAUser.flag_region_id = SAUser.flag_id = ServerData.GetDefaultFlag();
        }

        LoadGameButton.a = BlackScreen.ComputeHash(BlackScreen.GSH());

        #endregion

        // Saved after all setup so later callbacks can replay battle results.
        loginResponse = responseData;

        // bundles_loaded is static, so after the first full load a relogin skips the downloads and
        // joins at once.
        if (!bundles_loaded)
        {
            ManifestDownloader.Instance.Download(OnManifestLoaded);
        }
        else
        {
            if (loginResponse.ContainsKey("battleresults"))
            {
                OnBattleResults(loginResponse.GetSFSObject("battleresults"));
            }
            OnJoinSuccess();
        }
    }

    /// <summary>
    /// The manifest is ready, which the sound downloads need for their versions; localization
    /// downloads next.
    /// </summary>
    void OnManifestLoaded()
    {
        LocalizationDownloader.Instance.DownloadComplete += OnLocalizationLoaded;
        LocalizationDownloader.Instance.Download();
    }

    /// <summary>
    /// Localization is done: the bar moves to 75% and the font downloads.
    /// </summary>
    void OnLocalizationLoaded()
    {
        if (progressBar != null)
        {
            progressBar.Value = 0.75f;
        }
        FontDownloader.Instance.DownloadComplete += OnFontLoaded;
        FontDownloader.Instance.DownloadFont();
    }

    /// <summary>
    /// The font is done; starts the sound downloads, the last stage before OnJoinSuccess.
    /// </summary>
    void OnFontLoaded()
    {
        DownloadMenuSounds();
    }

    /// <summary>
    /// Unsubscribes both billing handlers after the first success, so neither fires again.
    /// </summary>
    void OnAndroidBillingConnectionSuccess()
    {
        var billing = UnityEngine.Object.FindObjectOfType(typeof(SAAndroidBilling)) as SAAndroidBilling;
        billing.OnConnectionSuccess -= OnAndroidBillingConnectionSuccess;
        billing.OnConnectionError -= OnAndroidBillingConnectionError;
    }

    void OnAndroidBillingConnectionError()
    {
    }

    /// <summary>
    /// Quits the app on any platform except iOS.
    /// </summary>
    void OnAndroidBillingErrorClick()
    {
        if (!NativePlugin.IsIOS())
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Maps login error codes to dialogs. Code 10 asks for a client update and opens the store.
    /// Code 7 shows the server-full message. Any other code shows a generic login problem. Codes 7
    /// and other retry through ButtonConnectionLost, which reconnects from the start.
    /// </summary>
    private void OnLoginError(int code)
    {
        switch (code)
        {
            case 10:
                CreateWarningDialog(
                    Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_CLIENT_UPDATE_HEADER")),
                    Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_CLIENT_UPDATE_MESSAGE")),
                    Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_CLIENT_UPDATE_BTN")));
                // The update button only opens the store link; it neither hides the dialog nor
                // reconnects.
                warningDialog.button.OnClick += ButtonUpdateappWWW;
                break;
            case 7:
                CreateWarningDialog(
                Localization.GetTranslationForWord(Localization.GetWord("LOGIN_PROBLEM_HEADER")),
                Localization.GetTranslationForWord(Localization.GetWord("SERVER_FULL_MESSAGE")),
                Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_BTN")));
                warningDialog.button.OnClick += ButtonConnectionLost;
                break;
            default:
                CreateWarningDialog(
                    Localization.GetTranslationForWord(Localization.GetWord("LOGIN_PROBLEM_HEADER")),
                    Localization.GetTranslationForWord(Localization.GetWord("LOGIN_PROBLEM_MESSAGE")),
                    Localization.GetTranslationForWord(Localization.GetWord("CONNECTION_LOST_BTN")));
                warningDialog.button.OnClick += ButtonConnectionLost;
                break;
        }
        warningDialog.Show();
    }

    void ButtonUpdateappWWW()
    {
        Application.OpenURL(SniperArena.PLAYMARKETLINK);
        Debug.Log("Go to the application store for updates");
    }

    /// <summary>
    /// Retries only the login on the current connection. warningDialog must not be null when this
    /// runs.
    /// </summary>
    void ButtonLoginError()
    {
        warningDialog.Hide();

        if (progressBar != null)
        {
            progressBar.Value = 0.4f;
        }

        SocketLogin();
    }

    /// <summary>
    /// Final step of both login paths. For players with the default name it may pick a start name,
    /// then closes any visible dialog, marks bundles as loaded, fills the bar and hands off to
    /// OnMapIconsLoaded.
    /// </summary>
    private void OnJoinSuccess()
    {
        if (SAUser.IsDefaultName)
        {
            // Use start random names
            if(ServerData.START_ENTER_NAME_MODE == 1 || ServerData.START_ENTER_NAME_MODE == 2)
            {
                // Range with int arguments excludes 9999, so the suffix runs from 0000 to 9998;
                // for example, 42 gives the prefix followed by "0042".
                SAUser.PLAYER_NAME = Localization.GetTranslationForWordIndex("USER_START_NAME") +
                    UnityEngine.Random.Range(0, 9999).ToString("D4");

                if (NativePlugin.IsIOS() || NativePlugin.IsGoogle())
                {
                    if (GameKitPlugin.IsAuthenticated())
                    {
                        // Authenticated iOS or Google players get their platform user name
                        // instead, cut to at most 10 characters. A 14-character name keeps its
                        // first 10.
                        SAUser.PLAYER_NAME = Social.localUser.userName.Substring(0, Math.Min(Social.localUser.userName.Length, 10));
                    }
                }
            }
        }

        if (warningDialog != null && warningDialog.isVisible())
        {
            warningDialog.Close();
        }

        if(_isfirstload)
        {
            _isfirstload = false;
        }

        // Bundles received from WebServer
        bundles_loaded = true;
        if (progressBar != null)
        {
            progressBar.Value = 1f;
        }
        SetProgressText(Localization.GetTranslationForWord(Localization.GetWord("LOAD_SCENE")));
        OnMapIconsLoaded();
    }

    /// <summary>
    /// Acts only when the current scene is Prepare, Menu, Matchmaking or Game; any other scene is
    /// left as it is. In those scenes it starts the ping and stamina loops, subscribes to pongs,
    /// destroys open dialogs and loads Menu.
    /// </summary>
    private void OnMapIconsLoaded()
    {
        switch (SniperArena.currentSceneName)
        {
            case SniperArena.SceneNames.Prepare:
            case SniperArena.SceneNames.Menu:
            case SniperArena.SceneNames.Matchmaking:
            case SniperArena.SceneNames.Game:
                PingPongInit();
                StaminaInit();
                ss.OnPong += OnPong;

                if (DialogCamera.Instance != null)
                {
                    DialogCamera.Instance.DestroyAllDialogs();
                }
                // The Menu scene opens on the weapon items.
                SniperArena.currentItem = SniperArena.Items.weapon;
                SceneManager.LoadScene("Menu");
                break;
        }
    }

    private void PingPongInit()
    {
        if (!_pingpongInited)
        {
            StartCoroutine("PingPongCoroutine");
            _pingpongInited = true;
        }
    }

    private void StaminaInit()
    {
        if (!_staminaInited)
        {
            StartCoroutine("StaminaCoroutine");
            _staminaInited = true;
        }
    }

    /// <summary>
    /// After 6 seconds it asks the server for stamina, but only in Menu or Prepare. After 60 more
    /// seconds it restarts itself, so a check comes about every 66 seconds.
    /// </summary>
    IEnumerator StaminaCoroutine()
    {
        yield return new WaitForSeconds(6.0f);

        if (SniperArena.currentSceneName == SniperArena.SceneNames.Menu ||
            SniperArena.currentSceneName == SniperArena.SceneNames.Prepare)
        {
            ss.StaminaChecker();
        }

        yield return new WaitForSeconds(60.0f);
        // Restarted by its string name so StopCoroutine("StaminaCoroutine") in OnApplicationPause
        // can stop it.
        StartCoroutine("StaminaCoroutine");
    }

    public void ForceStaminaCheck()
    {
        ss.StaminaChecker();
    }

    /// <summary>
    /// Pings at once, then waits PING_MAIN milliseconds (for example, 5000 gives 5 seconds) and
    /// restarts itself by name. A null ss skips the ping but keeps the loop going.
    /// </summary>
    IEnumerator PingPongCoroutine()
    {
        if (ss != null)
        {
            ss.PingPong();
        }

        yield return new WaitForSeconds(ServerData.PING_MAIN / 1000.0f);
        StartCoroutine("PingPongCoroutine");
    }

    /// <summary>
    /// Closes every warning dialog on the DialogCamera, then builds a new one at its centre with
    /// critical priority. warningDialog then points to the new dialog, so callers add their button
    /// handler after this call. A GameObject tagged DialogCamera must exist.
    /// </summary>
    private void CreateWarningDialog(string header, string message, string buttonText)
    {
        GameObject dObject = GameObject.FindGameObjectWithTag("DialogCamera");
        DialogCamera dCamera = dObject.GetComponent<DialogCamera>();
        dCamera.CloseAllWarningDialogs();

        GameObject instance = Instantiate(warningDialogPrefab);
        instance.transform.parent = dCamera.centerPosition;
        instance.transform.localPosition = Vector3.zero;

        warningDialog = instance.GetComponent<WarningDialog>();
        warningDialog.priority = DialogBasic.priorityCritical;

        warningDialog.SetHeader(header);
        warningDialog.SetMessage(message);
        warningDialog.SetButtonText(buttonText);
    }

    /// <summary>
    /// Raises maxChars to the message length so the whole text fits, and Commit applies the change.
    /// It does nothing when no text mesh is assigned.
    /// </summary>
    private void SetProgressText(string message)
    {
        if (progressText != null)
        {
            progressText.maxChars = message.Length;
            progressText.text = message;
            progressText.Commit();
        }
    }

    /// <summary>
    /// On pause, stops both loops and clears their flags so that resuming starts them again. On
    /// resume they are started even if they never ran before, which can happen before login.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            StopCoroutine("PingPongCoroutine");
            _pingpongInited = false;
            StopCoroutine("StaminaCoroutine");
            _staminaInited = false;
        }
        else
        {
            PingPongInit();
            StaminaInit();
        }
    }
}
