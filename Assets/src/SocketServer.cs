/*
 * Keeps two SmartFox client connections for the game, a lobby client in smartFox and a game-server
 * client in gameFox, and turns their events into calls on many public delegate fields. Init and
 * InitGame build each client and attach this class's handlers, so they must run before Connect,
 * Login or any request; after that, FixedUpdate pumps the clients' events once event processing is
 * switched on. The handlers set the static connection and login flags, which other code reads
 * through the static properties, and then call whatever delegates are assigned. Game requests go
 * through gameFox when SniperArena.MULTI_SERVER is set and through smartFox otherwise, and both
 * clients send extension responses to the same OnExtensionResponse handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Logging;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine.SceneManagement;
using System;
using System.Collections.ObjectModel;

public partial class SocketServer : MonoBehaviour
{
    /// <summary>
    /// Public delegate fields are subscription points; the connection, login, join and room-exit
    /// handlers below check theirs for null before calling, so an unassigned delegate is simply
    /// skipped.
    /// </summary>
    public OnISFSObjectDgt OnGameChat;
    public OnTuningBuyedDgt OnTuningBuyed;

    public OnRankpointsDgt OnFirstBlood;
    public OnRankpointsDgt OnHeadshoot;
    public OnRankpointsDgt OnOneHitKill;
    public OnRankpointsDgt OnFastKill;
    public OnRankpointsDgt OnAssistKill;
    public OnRankpointsDgt OnRevengeKill;

    public OnComboKillDgt OnComboKill;
    public OnISFSObjectDgt OnBattleResults;

    public OnISFSObjectDgt OnBonusHited;
    public OnISFSObjectDgt OnBonusSpawned;

    public OnISFSArrayDgt OnMapPlayers;
    public OnStringDgt OnVotedReplay;
    public OnIntDgt OnVoteTimerTick;

    public OnSocketServerDgt OnFacebookReward;

    public OnSocketServerDgt OnGameplayEnd;

    public OnSocketServerDgt OnRestartGame;

    public OnSocketServerDgt OnReloadError;
    /// <summary>
    /// These flags are static, so they are shared by every SocketServer instance and outlive a
    /// replaced singleton; other code reads them only through the static properties.
    /// </summary>
    static bool _listenEvents = false;
    static bool _isConnected = false;
    static bool _isConnectedGame = false;
    static bool _isLogged = false;
    static bool _isLoggedGame = false;
    static bool _isInited = false;
    static bool _isInitedGame = false;

    /// <summary>
    /// oldTime and tick throttle event pumping in FixedUpdate: tick is the interval in seconds
    /// between ProcessEvents calls.
    /// </summary>
    float oldTime;
    float tick;
    /// <summary>
    /// Read only in Awake to compute tick, so changing it later has no effect; with 10, tick is 0.1
    /// seconds, and with 0, tick becomes infinity and events are never pumped.
    /// </summary>
    public float processEventsPerSecond = 10;

    public OnSocketServerDgt OnConnectionSuccess;
    public OnSocketServerDgt OnConnectionError;
    public OnSocketServerDgt OnConnectionLost;

    public OnSocketServerDgt OnGameConnectionSuccess;
    public OnSocketServerDgt OnGameConnectionError;
    public OnSocketServerDgt OnGameConnectionLost;

    public OnSocketServerDgt OnAndroidPurchaseSuccess;

    public OnISFSObjectDgt OnLoginSuccess;
    public OnIntDgt OnLoginError;

    public OnSocketServerDgt OnJoinSuccess;
    public OnSocketServerDgt OnJoinError;

    public OnPongDgt OnPong;
    public OnPongDgt OnGamePong;
    /// <summary>
    /// Client time in UTC milliseconds at the last GamePingPong send, taken just before the
    /// clientTime value that goes out in the request.
    /// </summary>
    long gamePingTime;


    public OnIntDgt OnGameTimerTick;
    public OnIntDgt OnSpawnPointSeted;
    public OnPlayerAndSpawnDgt OnRespawn;
    public OnPlayerAndSpawnDgt OnGameLoaded;

    public OnStringDgt OnEnemyExitRoom;

    public OnEnemyLookAtTargetDgt OnEnemyLookAtTarget;
    public OnISFSObjectDgt OnEnemyFire;

    public OnTakeDamageDgt OnTakeDamage;

    public OnSocketServerDgt OnGameEnd;
    public OnISFSArrayDgt OnUpdateStatistic;
    public OnBoolDgt OnGameFinded;

    public OnIntDgt OnDollarsUpdate;
    public OnIntDgt OnCrystalsUpdate;

    public OnIntDgt OnWeaponBuyed;
    public On5IntDgt OnWeaponDelivered;
    public OnIntDgt OnWeaponInstalled;
    public OnIntDgt OnWeaponAfterInstalled;

    public OnSocketServerDgt OnSmartRifleUpgradeOk;
    public OnSocketServerDgt OnSmartRifleUpgradeError;

    public OnSocketServerDgt OnSmartHelmetUpgradeOk;
    public OnSocketServerDgt OnSmartHelmetUpgradeError;

    public OnIntDgt OnHelmetBuyed;
    public On5IntDgt OnHelmetDelivered;
    public OnIntDgt OnHelmetInstalled;
    public OnIntIntIntDgt OnWeaponPartBuyed;
    public OnIntIntIntDgt OnPostWeaponPartBuyed;
    public OnIntIntIntDgt OnWeaponPartDelivered;
    public OnIntIntIntDgt OnPostWeaponPartDelivered;
    public OnIntIntIntDgt OnWeaponPartInstalled;
    public OnIntIntIntDgt OnHelmetPartBuyed;
    public OnIntIntIntDgt OnPostHelmetPartBuyed;
    public OnIntIntIntDgt OnHelmetPartDelivered;
    public OnIntIntIntDgt OnPostHelmetPartDelivered;
    public OnIntIntIntDgt OnHelmetPartInstalled;

    public OnFloatIntIntDgt OnStaminaUpdate;
    public OnSocketServerDgt OnStaminaDonate;

    public OnStringDgt OnPlayerExitRoom;
    public OnSocketServerDgt OnSuccessLeavedGame;

    public OnRewardDgt OnLevelUp;
    public OnRewardDgt OnRankpointsUp;
    public OnLevelUpDgt OnRatingReward;
    public OnLevelUpDgt OnSquadReward;
    public OnLevelUpDgt OnPlatoonReward;
    public OnLevelUpDgt OnTournamentReward;
    public OnLevelUpDgt OnAllianceReward;
    public OnLevelUpDgt OnTerritoriesReward;
    public OnBoosterRewardDgt OnSpecialReward;
    public OnLevelUpDgt OnWarBidReturned;
    public OnSocketServerDgt OnCommanderPromotion;
    public OnSocketServerDgt OnVIPPromotion;

    public OnIntIntDgt OnDailyReward;
    public OnIntIntDgt OnServerRestart;

    public OnISFSObjectDgt OnAddStatisticPlayer;
    public OnISFSObjectDgt OnRemoveStatisticPlayer;
    public OnISFSObjectDgt OnKill;
    public OnISFSObjectDgt OnBattlePlayerTuning;

    public OnBoolDgt OnJoinedToGame;

    public OnISFSArrayDgt OnGetPrevWeekRatings;
    public OnISFSArrayDgt OnGetWeekRatings;
    public OnISFSArrayDgt OnGetAllTimeRatings;
    public OnISFSArrayDgt OnGetFriendsWeekRatings;
    public OnISFSArrayDgt OnGetFriendsAllTimeRatings;
    public OnISFSArrayDgt OnGetLeagueRatings;
    public OnISFSArrayDgt OnGetRegionRatings;
    public OnISFSArrayDgt OnGetChatRegionRatings;
    public OnISFSArrayDgt OnGetChampionRatings;
    public OnIntDgt OnAchievementReward;

    public OnShopItemDgt OnShopBuyOk;

    public OnSocketServerDgt OnPlayerProfileReceived;

    public OnIntIntStringDgt OnQuestProgress;

    public OnSquadDgt OnSquadDataOk;
    public OnSocketServerDgt OnJoinSquadOk;
    public OnSocketServerDgt OnTerritoryOwnedOk;
    public OnSocketServerDgt OnSquadError;
    public OnSocketServerDgt OnSquadLeaveOk;
    public OnSocketServerDgt OnSquadDismissMemberOk;
    public OnSocketServerDgt OnSquadInviteOk;
    public OnSocketServerDgt OnSquadRequestJoinOk;
    public OnSocketServerDgt OnSquadExpandOk;
    public OnIntIntDgt OnSquadChangeMemberStatusOk;
    public OnSquadSearchDgt OnSquadSearchOk;
    public OnSocketServerDgt OnSquadRequestsOk;
    public OnSocketServerDgt OnSquadInvitesOk;
    public OnSocketServerDgt OnSquadKicked;
    public OnSocketServerDgt OnSquadCreateOk;
    public OnSocketServerDgt OnSquadDuplicateName;
    public OnSocketServerDgt OnSquadDiplomacyOk;
    public OnSocketServerDgt OnSquadAllianceOk;
    public OnSocketServerDgt OnSquadAllianceError;

    public OnSocketServerDgt OnTutorialStageOk;
    public OnIntDgt OnChangeLeague;
    public OnIntDgt OnSquadChangeLeague;

    public OnSocketServerDgt OnProgressAchievement;
    public OnSquadSearchDgt OnSquadRatingsAllTime;
    public OnSquadSearchDgt OnSquadRatingsWeek;
    public OnSquadSearchDgt OnSquadRatingsPrevWeek;
    public OnSquadSearchDgt OnSquadRatingsChampion;
    public OnSquadSearchDgt OnSquadRatingsTournament;
    public OnSquadSearchDgt OnSquadRatingsAlliance;

    public OnAchievementsDgt OnPlayerProfileAchievements;

    public OnCupRatingDgt OnGetCupRatings;

    public OnIntStringDgt OnBoosterOn;
    public OnIntStringDgt OnBoosterOff;
    public OnIntDgt OnBoosterRejected;

    public OnSocketServerDgt OnChangeProfileDataOk;
    public OnSocketServerDgt OnFriendAddOk;
    public OnSocketServerDgt OnFriendRemoveOk;
    public OnBoolDgt OnFriendSearchOk;
    public OnIntIntStringDgt OnGiftRewardDollars;
    public OnIntIntStringDgt OnGiftRewardCrystals;
    public OnISFSObjectDgt OnNewItemOpened;

    public OnSocketServerDgt OnChatLeaveOk;
    public OnSocketServerDgt OnChatEnterError;
    public OnSocketServerDgt OnChatEnterOk;
    public OnSocketServerDgt OnChatNewMessage;

    public OnSocketServerDgt OnBidsUpdate;
    public OnSocketServerDgt OnBidOk;
    public OnSocketServerDgt OnBidError;
    public OnSocketServerDgt OnBidOutbid;

    public OnSocketServerDgt OnNodesUpdate;
    public OnStringDgt OnWarAttackOk;
    public OnSocketServerDgt OnWarAttackError;
    public OnSocketServerDgt OnTournamentInfoOk;
    public OnSocketServerDgt OnChatBanChanged;

    public OnISFSArrayDgt OnGetMercRatings;
    public OnISFSArrayDgt OnGetMercTop5Ratings;
    public System.Action<ReadOnlyCollection<Contract>> OnGetMyMercs;
    public System.Action<ReadOnlyCollection<Contract>> OnGetMercsContracts;
    public OnSocketServerDgt OnMercStatusOk;
    public OnIntDgt OnMercHireError;
    public System.Action<Contract> OnMercHireOk;
    public OnSocketServerDgt OnMercContractInfo;
    public OnLevelUpDgt OnMercReward;
    public OnSocketServerDgt OnMercEmployerReward;
    public OnLevelUpDgt OnMercEmployerRefund;
	public Action<int[]> OnMercFishingUpdate;

    public Action<IList<WarTerritoryRegInfo>> OnAllianceRegistration;
    public Action<IList<WarTerritoryRegInfo>> OnAllianceRegisterOk;
    public Action<IList<WarTerritoryRegInfo>> OnAllianceRegisterFailed;

    public Action<AllianceQualification> OnAllianceQualification;
    public Action<string> OnAllianceEnterQualificationOk;
    public Action OnAllianceEnterQualificationFailed;

    public Action<int> OnMercEmployerRewardOffline;
    public Action<int[]> OnAvatarsUpdate;
    public Action<int[]> OnFlagsUpdate;

    public OnSkuItemReceivedDgt OnSkuItemReceived;

    public Action<Platoon> OnPlatoon;
    public Action<Platoon> OnPlatoonCreate;
    public Action<IList<PlatoonsInvites>> OnPlatoonsInvites;
    public Action OnPlatoonInviteOk;
    public Action OnPlatoonLeaveOk;
    public Action<Platoon> OnJoinPlatoon;
    public Action OnPlatoonRegisterOk;
    public Action OnPlatoonRegistration;
    public Action<PlatoonBattle> OnPlatoonBattle;
    public Action<string> OnPlatoonEnterBattleOk;

    public Action<string, int> OnError;
    public OnISFSObjectDgt OnPlatoonRatings;

    #region singleton
    /// <summary>
    /// Static clients shared by all instances; gameFox stays null until InitGame runs, which is why
    /// FixedUpdate checks it before pumping.
    /// </summary>
    public static SmartFoxWrapper smartFox;
    public static SmartFox gameFox;
    /// <summary>
    /// When set, a logout disconnects both clients and returns to the Setplatform scene.
    /// </summary>
    public static bool IsResetProgress = false;

    private static SocketServer Current;

    #region platoon invites
    public static int platoon_invite_user_id;
    public static int platoon_invite_platoon_id;
    #endregion

    /// <summary>
    /// Assigning null drops every subscriber, including those added with +=, so callers must
    /// subscribe again afterwards.
    /// </summary>
    public void ResetConnectionDelegates()
    {
        OnConnectionSuccess = null;
        OnConnectionError = null;
        OnConnectionLost = null;
    }

    public void ResetLoginDelegates()
    {
        OnLoginSuccess = null;
        OnLoginError = null;
    }

    public void ResetJoinDelegates()
    {
        OnJoinSuccess = null;
        OnJoinError = null;
    }

    /// <summary>
    /// Clears only the lobby connection, login and join delegates; the game-server delegates are
    /// cleared separately by ResetGameDelegates.
    /// </summary>
    public void ResetDeligates()
    {
        ResetConnectionDelegates();
        ResetLoginDelegates();
        ResetJoinDelegates();
    }

    public void ResetGameDelegates()
    {
        OnGameConnectionSuccess = null;
        OnGameConnectionError = null;
        OnGameConnectionLost = null;
    }

    /// <summary>
    /// Calling Init again tears down the existing client, clearing its delegates and listeners,
    /// then builds a fresh one, so any subscribers must be attached again after every call.
    /// </summary>
    public void Init()
    {
        if (!_isInited)
        {
            // Set policy file before SmartFox initialization to enable Flash socket connection with a server
            if (Application.isWebPlayer || Application.isEditor)
            {
                // The policy prefetch runs only in the web player or the editor, with a 500 ms
                // timeout; a failure is only logged in debug mode, and initialization goes on
                // anyway.
                if (!Security.PrefetchSocketPolicy(SniperArena.SOCKETSERVERADRESS, 9933, 500))
                {
                    if (SniperArena.SOCKET_DEBUGMODE) Debug.LogWarning("Security Exception. Policy file loading failed!");
                }
            }
            smartFox = new SmartFoxWrapper(SniperArena.SOCKET_DEBUGMODE);
            // Turns off SmartFox's BlueBox HTTP tunnelling, so the client connects only over a
            // plain socket.
            smartFox.UseBlueBox = false;

            // Set event listeners
            smartFox.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            smartFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnLost);
            smartFox.AddEventListener(SFSEvent.LOGIN, OnLogin);
            smartFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnLinError);
            smartFox.AddEventListener(SFSEvent.LOGOUT, OnLogout);
            smartFox.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
            smartFox.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnJoinRoomError);
            smartFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
            smartFox.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
            smartFox.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
            smartFox.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);

            // Debug events
            if (SniperArena.SOCKET_DEBUGMODE) smartFox.AddLogListener(LogLevel.DEBUG, OnDMessage);
            
            _isInited = true;
        }
        else
        {
            if (SniperArena.SOCKET_DEBUGMODE) Debug.Log("Already be inited!");
            // Delegates and listeners are cleared before the client is dropped, so the old
            // instance can no longer call into this class.
            ResetDeligates();
            smartFox.RemoveAllEventListeners();
            smartFox = null;
            _isInited = false;
            // Recurses only once, because _isInited is now false and the first branch builds the
            // new client.
            Init();
        }
    }

    public void InitGame()
    {
        if (!_isInitedGame)
        {
            // The game client gets fewer listeners than the lobby client: there is no logout, room
            // join, public message or user enter and exit handling, and extension responses share
            // the lobby handler.
            gameFox = new SmartFox(SniperArena.SOCKET_DEBUGMODE);
            gameFox.UseBlueBox = false;

            // Set event listeners
            gameFox.AddEventListener(SFSEvent.CONNECTION, OnGameConnection);
            gameFox.AddEventListener(SFSEvent.CONNECTION_LOST, OnGameConnLost);
            gameFox.AddEventListener(SFSEvent.LOGIN, OnGameLogin);
            gameFox.AddEventListener(SFSEvent.LOGIN_ERROR, OnGameLoginError);
            gameFox.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);

            // Debug events
            if (SniperArena.SOCKET_DEBUGMODE) gameFox.AddLogListener(LogLevel.DEBUG, OnDMessage);
            
            _isInitedGame = true;
        }
        else
        {
            // Same teardown-and-rebuild as Init, limited to the game connection delegates.
            ResetGameDelegates();
            gameFox.RemoveAllEventListeners();
            gameFox = null;
            _isInitedGame = false;
            InitGame();
        }
    }

    public static SocketServer Instance
    {
        get { return Current; }
    }

    /// <summary>
    /// The first instance is kept across scene loads; a later, different instance destroys the
    /// previous one's whole GameObject and takes its place, so the newest instance wins. The static
    /// clients and flags survive this swap.
    /// </summary>
    private void AwakeInternal()
    {
        if (Current == null)
        {
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            Current = this;
        }
        else if (Current != this)
        {
            DestroyImmediate(Current.gameObject);
            Current = this;
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            return;
        }
    }

    public static bool processingEvents
    {
        get { return _listenEvents; }
    }
    
    public static bool Connected
    {
        get { return _isConnected; }
    }

    public static bool Logged
    {
        get { return _isLogged; }
    }

    public static bool ConnectedGame
    {
        get { return _isConnectedGame; }
    }

    public static bool LoggedGame
    {
        get { return _isLoggedGame; }
    }
    #endregion

    void Awake()
    {
        AwakeInternal();
        oldTime = Time.time;
        // tick is computed once here from processEventsPerSecond.
        tick = 1f / processEventsPerSecond;
    }

    /// <summary>
    /// -1 means no pending restart; both values are set back to -1 after a successful login, but
    /// only when OnLoginSuccess has a subscriber.
    /// </summary>
    public static int restart_t = -1;
    public static int restart_type = -1;
    /// <summary>
    /// Nothing is pumped until _listenEvents is set, and from then on smartFox must already exist,
    /// so Init has to come first. The game client is pumped only while it is connected. When enough
    /// real time has passed since oldTime, the lobby client is pumped and oldTime is reset.
    /// </summary>
    public void FixedUpdate()
    {
        if (processingEvents && oldTime + tick <= Time.realtimeSinceStartup)
        {
            smartFox.ProcessEvents();
            if (gameFox != null && gameFox.IsConnected)
                gameFox.ProcessEvents();
            oldTime = Time.time;
        }
    }

    public void SetProcessingEvents(bool flag)
    {
        _listenEvents = true;
    }

    /// <summary>
    /// Sends an empty checkstamina request, and only after a lobby login; before login the call
    /// does nothing.
    /// </summary>
    public void StaminaChecker()
    {
        if (_isLogged)
        {
            ISFSObject paramss = new SFSObject();
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.checkstamina), paramss);
            smartFox.Send(request);
        }
    }
    /// <summary>
    /// Sends the current UTC time in milliseconds as clientTime, so the reply can be measured
    /// against it; nothing is sent unless logged in to the lobby.
    /// </summary>
    public void PingPong()
    {
        if (_isLogged)
        {
            ISFSObject paramss = new SFSObject();
            paramss.PutLong("clientTime", Util.GetUTCUnixTimeMSecs());
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.ping), paramss);
            smartFox.Send(request);
        }
    }

    /// <summary>
    /// The guard checks the lobby login flag, not the game login flag. The target room always comes
    /// from smartFox.LastJoinedRoom, even when the request is sent through gameFox.
    /// </summary>
    public void GamePingPong()
    {
        if (_isLogged)
        {
            ISFSObject paramss = new SFSObject();
            gamePingTime = Util.GetUTCUnixTimeMSecs();
            paramss.PutLong("clientTime", Util.GetUTCUnixTimeMSecs());
            Room game = smartFox.LastJoinedRoom;
            // If the last joined room is missing or is not a game room, no ping is sent, but
            // gamePingTime has already been updated.
            if (game != null && game.IsGame)
            {
                ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.ping), paramss, game);
                (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
            }
        }
    }

    #region ConnLogin
    #region ConnDelegates
    /// <summary>
    /// The success and errorMessage values come from the event's parameter table; a failure clears
    /// the connected flag and is logged even outside debug mode.
    /// </summary>
    public void OnConnection(BaseEvent evt)
    {
        bool success = (bool)evt.Params["success"];
        string error = (string)evt.Params["errorMessage"];

        if (success)
        {
            _isConnected = true;
            if (SniperArena.SOCKET_DEBUGMODE) Debug.Log("Соединение с сокет сервером " + SniperArena.SOCKETSERVERADRESS + " успешно");
            if (OnConnectionSuccess != null)
                OnConnectionSuccess();
        }
        else
        {
            _isConnected = false;
            Debug.Log("Соединение невозможно. Ответ сервера: " + error);
            if (OnConnectionError != null)
                OnConnectionError();
        }
    }

    /// <summary>
    /// A lost socket also ends the session, so both the connected and logged flags are cleared
    /// before subscribers are told.
    /// </summary>
    public void OnConnLost(BaseEvent evt)
    {
        _isConnected = false;
        _isLogged = false;

        Debug.Log("Connection lost; reason: " + (string)evt.Params["reason"]);
        if (OnConnectionLost != null)
            OnConnectionLost();
    }

    /// <summary>
    /// A logout only clears the login flag unless IsResetProgress is set. In that case both clients
    /// are disconnected and the app returns to the Setplatform scene.
    /// </summary>
    private void OnLogout(BaseEvent evt)
    {
        _isLogged = false;
        if (SniperArena.SOCKET_DEBUGMODE)
        {
            Debug.Log("OnLogout");
        }

        if (IsResetProgress)
        {
            Disconnect();
            DisconnectGame();
            SceneManager.LoadScene("Setplatform");
        }
    }

    /// <summary>
    /// Mirrors OnConnection for the game client, updating only the game flags and game delegates.
    /// </summary>
    public void OnGameConnection(BaseEvent evt)
    {
        bool success = (bool)evt.Params["success"];
        string error = (string)evt.Params["errorMessage"];

        if (success)
        {
            _isConnectedGame = true;
            Debug.Log("Game server connected");            
            if (OnGameConnectionSuccess != null)
                OnGameConnectionSuccess();
        }
        else
        {
            _isConnectedGame = false;
            Debug.Log("Game server connection failed: " + error);            
             if (OnGameConnectionError != null)
                OnGameConnectionError();
        }
    }

    // Game Server Connection Lost Event handler
    public void OnGameConnLost(BaseEvent evt)
    {
        // Both game flags are cleared, matching the lobby handling in OnConnLost.
        _isConnectedGame = false;
        _isLoggedGame = false;

        Debug.Log("Game Connection lost; reason: " + (string)evt.Params["reason"]);
        if (OnGameConnectionLost != null)
            OnGameConnectionLost();
    }
    #endregion

    #region OtherFuncs
    /// <summary>
    /// The joined room is read only for the debug log; subscribers are called without any room
    /// data.
    /// </summary>
    private void OnJoinRoom(BaseEvent evt)
    {
        if (SniperArena.SOCKET_DEBUGMODE)
        {
            Room room = (Room)evt.Params["room"];
            Debug.Log("Room " + room.Name + " joined successfully");
            
        }
        if (OnJoinSuccess != null)
            OnJoinSuccess();
    }

    private void OnJoinRoomError(BaseEvent evt)
    {
        if (SniperArena.SOCKET_DEBUGMODE)
        {
            Debug.Log("Room join ERROR" + evt.Params["errorMessage"]);
            
        }
        if (OnJoinError != null)
            OnJoinError();

    }

    /// <summary>
    /// Public messages are only logged in debug mode; nothing else reacts to them.
    /// </summary>
    private void OnPublicMessage(BaseEvent evt)
    {
        string message = (string)evt.Params["message"];
        User sender = (User)evt.Params["sender"];
        if (SniperArena.SOCKET_DEBUGMODE)
        {
            Debug.Log("User " + sender.Name + " said: " + message);
        }
    }

    /// <summary>
    /// The login flag is set before subscribers run, so they can send requests right away. The
    /// login data object is read only when there is a subscriber to pass it to.
    /// </summary>
    public void OnLogin(BaseEvent evt)
    {
        _isLogged = true;

        if (SniperArena.SOCKET_DEBUGMODE)
        {
            Debug.Log("Logged in successfully");
        }
        if (OnLoginSuccess != null)
        {
            ISFSObject loginData = (ISFSObject)evt.Params["data"];
            OnLoginSuccess(loginData);
            restart_t = -1;
            restart_type = -1;
        }
    }

    public void OnGameLogin(BaseEvent evt)
    {
        _isLoggedGame = true;

        Debug.Log("Logged in to game server");
    }

    /// <summary>
    /// Convert.ToInt32 accepts whatever numeric type the event stores for errorCode.
    /// </summary>
    public void OnLinError(BaseEvent evt)
    {
        _isLogged = false;
        Debug.Log("Login error: " + (string)evt.Params["errorMessage"]);
        if (OnLoginError != null) OnLoginError(Convert.ToInt32(evt.Params["errorCode"]));
    }

    /// <summary>
    /// Game-server login failures are reported through the same OnLoginError delegate as lobby
    /// failures, so subscribers cannot tell which client failed.
    /// </summary>
    public void OnGameLoginError(BaseEvent evt)
    {
        _isLoggedGame = false;

        Debug.Log("Game Login error: " + (string)evt.Params["errorMessage"]);
        if (OnLoginError != null) OnLoginError(Convert.ToInt32(evt.Params["errorCode"]));
    }

    public void OnUserEnterRoom(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];
        Room room = (Room)evt.Params["room"];
        if (SniperArena.SOCKET_DEBUGMODE) Debug.Log("User " + user.Name + " enter to room " + room.Name);
    }

    /// <summary>
    /// Subscribers get the name of the user who left, for whichever room the event names.
    /// </summary>
    public void OnUserExitRoom(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];
        Room room = (Room)evt.Params["room"];
        if (SniperArena.SOCKET_DEBUGMODE) Debug.Log("User " + user.Name + " leave room " + room.Name);
        if (OnPlayerExitRoom != null) OnPlayerExitRoom(user.Name);
    }
    #endregion

    /// <summary>
    /// Any exception here, such as calling Connect before Init has created smartFox, quits the
    /// application instead of being passed to the caller.
    /// </summary>
    public void Connect(string host, int port)
    {
        try
        {
            smartFox.Connect(host, port);
        }
        catch
        {
            Debug.LogError("Socket smartFox null!!! Application QUIT instant");
            Application.Quit();
        }
    }

    /// <summary>
    /// Logs in with an empty password to the SniperArena zone; customdata carries whatever extra
    /// fields the caller supplies.
    /// </summary>
    public void Login(string username, ISFSObject customdata)
    {
        smartFox.Send(new LoginRequest(username, string.Empty, "SniperArena", customdata));
    }

    public void Login(string username, string zone, ISFSObject customdata)
    {
        smartFox.Send(new LoginRequest(username, string.Empty, zone, customdata));
    }
	
	/// <summary>
	/// Requires InitGame to have run, since gameFox is null until then.
	/// </summary>
	public void LoginGame(string username, ISFSObject customdata)
    {
		gameFox.Send(new LoginRequest(username, string.Empty, "SniperArena", customdata));
    }

    public void Join(string room)
    {
        smartFox.Send(new JoinRoomRequest(room));
    }

    /// <summary>
    /// The map index is sent zero-based: mapId 3 goes out as map 2. The call is gated on the lobby
    /// login, even when the request goes through gameFox.
    /// </summary>
    public void FindGameRoom(int mapId, int battle_mode)
    {
        if (_isLogged)
        {
            ISFSObject paramss = new SFSObject();
            paramss.PutInt("map", mapId - 1);
            paramss.PutInt("battle_mode", battle_mode);
            paramss.PutUtfString("a", LoadGameButton.a);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.findgame), paramss);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Sends the same parameters as FindGameRoom, including the zero-based map index, but with the
    /// creategame command.
    /// </summary>
    public void CreateGameRoom(int mapId, int battle_mode)
    {
        if (_isLogged)
        {
            ISFSObject paramss = new SFSObject();
            paramss.PutInt("map", mapId - 1);
            paramss.PutInt("battle_mode", battle_mode);
            paramss.PutUtfString("a", LoadGameButton.a);
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.creategame), paramss);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
        }
    }

    /// <summary>
    /// Tells the server that the client has finished loading the game, addressed to the last room
    /// joined on smartFox.
    /// </summary>
    public void SetGameLoaded()
    {
        if (_isLogged)
        {
            ISFSObject paramss = new SFSObject();
            Room game = smartFox.LastJoinedRoom;
            // With no joined room, or only the room named default, nothing is sent and the Menu
            // scene is loaded instead.
            if (game == null || game.Name == "default")
            {
               SceneManager.LoadScene("Menu");
               return;
            }
            ExtensionRequest request = new ExtensionRequest(RequestToString(ExtensionRequests.userloadgame), paramss, game);
            (SniperArena.MULTI_SERVER ? gameFox : smartFox).Send(request);
            Debug.Log("SetGameLoaded");
        }
    }
    #endregion
}
