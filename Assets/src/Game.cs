/*
 * Runs the client side of one battle scene. Handlers subscribed to SocketServerLink events and to
 * local shooting and statistics components update spawned enemies, the local player's damage,
 * PlayerBattleStats, the battle log, chat and sounds, and they forward local actions to the
 * server. Update runs Init once the weapon animation leaves its ready state; Init wires the
 * handlers and reports the client as loaded. isStarted is set by OnGameLoaded or OnRestartGame and
 * cleared at gameplay end, and it gates outgoing actions and several enemy events. On game end or
 * leaving, the black screen fades in, then PrepareForDestroy removes handlers and frees
 * bundle-loaded assets before another scene loads.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Linq;

/// <summary>
/// Awake stores each new Game in the static _instance, so Game.instance returns the one that woke
/// last. OnDestroy sets it back to null.
/// </summary>
public class Game : MonoBehaviour
{
    private static Game _instance;

    /// <summary>
    /// Scene components assigned as serialized fields. The handlers below dereference them without
    /// null checks. The one exception is gameShoot, which SetupDelegates tests before it reparents
    /// the audio listener.
    /// </summary>
    public GameSpawnPoints spawnPoints;
    public WeaponAnimationControl weaponAnimationControl;
    public GameEnemyFinder enemyFinder;
    public GameShoot gameShoot;
    public GameDamage gameDamage;
    public GameStatisticBattle battleStatistic;
    public GhostSniper ghostSniper;
    public HitDirectionMarker directionMarker;
    public GameScopeControl scopeControl;
    public GameLooking gameLooking;
    public BlackScreen blackScreen;
    public SerialMessages serialMessages;
    public GameSpecialDevice specialDevice;
    public GameBattleLog battleLog;
    public Chat chat;
    /// <summary>
    /// Although this field is public, Init overwrites it with GetComponent&lt;GameTimer&gt;() from
    /// this GameObject. Any assigned value is therefore replaced once Init runs.
    /// </summary>
    public GameTimer gameTimer;

    Vector3 lookingButtonSaveLocPos;

    /// <summary>
    /// Spawn point ids 10000 to 10009 reserved for teammates. SetMyTeamSpawnIDs fills the list,
    /// Start shuffles it, and OnRespawn reshuffles it after each teammate placement, so the next
    /// search starts from a new random order.
    /// </summary>
    public List<int> myTeamSpawnIDs                 = new List<int>();

    /// <summary>
    /// Set at the end of Init. It stays false while SocketServerLink.Instance is null, so Update
    /// retries Init on every frame until the link exists.
    /// </summary>
    bool isInited;

    /// <summary>
    /// Counters for the local player. OnKill copies them from the server's shooter_kills and
    /// target_deaths values instead of incrementing them here.
    /// </summary>
    public int kills = 0;
    public int deaths = 0;
    /// <summary>
    /// Incremented in OnRestartGame only, so it counts replays inside this scene and not the first
    /// round.
    /// </summary>
    public int playedgames = 0;

    /// <summary>
    /// True only between the server's load or restart confirmation and OnGameplayEnd. Outgoing
    /// fire, look and reload requests and several incoming enemy events are dropped while it is
    /// false.
    /// </summary>
    public bool isStarted = false;
    /// <summary>
    /// Announcer state set by the kill-series handlers and consumed and reset by PlaySounds.
    /// sound_combo holds the last combo number. sound_CanPlaySound stops a second PlaySounds run
    /// from starting while one is pending.
    /// </summary>
    private int sound_combo = 0;
    private bool sound_FirstBlood = false;
    private bool sound_OneHitKill = false;
    private bool sound_HeadShoot = false;
    private bool sound_RevengeKill = false;
    private bool sound_ComboKill = false;
    private bool sound_CanPlaySound = true;

    /// <summary>
    /// Set by OnForceLeaveRequest. GamePong checks it before each ping, so the ping chain ends at
    /// its next step.
    /// </summary>
    bool isLeaving = false;

    /// <summary>
    /// Becomes true only after PrepareForDestroy finishes its cleanup with SocketServerLink
    /// present, so OnDestroy does not repeat that cleanup.
    /// </summary>
    bool destroyflag = false;

    /// <summary>
    /// Read-only access to the Game registered in Awake; it returns null after OnDestroy.
    /// </summary>
    public static Game instance { get { return _instance; } }

    /// <summary>
    /// When true, leaving skips the black-screen fade and goes to the Matchmaking scene with Map04
    /// instead of going to Menu.
    /// </summary>
    public bool tutorial = false;

    /// <summary>
    /// Runs before Start. It registers the singleton and gives the hit-direction marker the enemy
    /// finder's camera, so both use the same view.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        directionMarker.mainCamera = enemyFinder.mainCamera;
    }

    /// <summary>
    /// Keep-alive chain: it sends a ping and waits PING_GAME milliseconds, converted to seconds
    /// (2000 becomes 2 s). It then starts a new copy of itself instead of looping, so each ping
    /// runs as a separate coroutine. Once isLeaving is true, the next copy sends nothing and the
    /// chain stops.
    /// </summary>
    System.Collections.IEnumerator GamePong()
    {
        if (!isLeaving)
        {
            SocketServerLink.Instance.GamePingPong();
            yield return new WaitForSeconds(ServerData.PING_GAME / 1000f);
            StartCoroutine(GamePong());
        }
    }

    /// <summary>
    /// Appends the ten consecutive ids 10000 through 10009. Start calls it once; the list is never
    /// cleared, so a second call would add duplicates.
    /// </summary>
    private void SetMyTeamSpawnIDs()
    {
        int spawnid                                 = 10000;

        for(int i = 0; i < 10; i++)
        {
            myTeamSpawnIDs.Add(spawnid);
            spawnid++;
        }
    }

    /// <summary>
    /// Scene entry after Awake. UI input is switched off here. It is switched back on by
    /// OnGameLoaded, OnRestartGame, or the end and leave paths after their black-screen fade.
    /// </summary>
    private void Start()
    {
        SetMyTeamSpawnIDs();
        // Shuffled once here so the first teammate respawn already starts from a random point.
        Util.Shuffle(myTeamSpawnIDs);

        StartCoroutine(GamePong());

        tk2dUIManager.Instance.InputEnabled = false;

        Sounds.game.PlaySound("screen_appear");

        // Chooses the looping ambience for the selected map and logs the screen to analytics.
        // Every listed map plays the same battle music at 0.4. An unrecognized map only logs an
        // error, so the scene runs without ambience or music.
        switch (SniperArena.gametoload)
        {
            case "Map01":
                Sounds.game.PlaySoundLoop("container_storage_amb", 1);
                Sounds.game.PlayMusic("buttle_music", 0.4f);
                GA.LogScreen("Map01");
                break;
            case "Map02":
                Sounds.game.PlaySoundLoop("military_base_amb", 1);
                Sounds.game.PlayMusic("buttle_music", 0.4f);
                GA.LogScreen("Map02");
                break;
            case "Map03":
                Sounds.game.PlaySoundLoop("Afghanistan_amb", 1);
                Sounds.game.PlayMusic("buttle_music", 0.4f);
                GA.LogScreen("Map03");
                break;
            case "Map04":
                Sounds.game.PlaySoundLoop("Afghanistan_amb", 1);
                Sounds.game.PlayMusic("buttle_music", 0.4f);
                GA.LogScreen("Map04");
                break;
            case "Map05":
                Sounds.game.PlaySoundLoop("container_storage_amb", 1);
                Sounds.game.PlayMusic("buttle_music", 0.4f);
                GA.LogScreen("Map05");
                break;
            case "Map06":
                Sounds.game.PlaySoundLoop("military_base_amb", 1);
                Sounds.game.PlayMusic("buttle_music", 0.4f);
                GA.LogScreen("Map06");
                break;
            case "Map07":
                Sounds.game.PlaySoundLoop("military_base_amb", 1);
                Sounds.game.PlayMusic("buttle_music", 0.4f);
                GA.LogScreen("Map07");
                break;
            case "Map08":
                Sounds.game.PlaySoundLoop("military_base_amb", 1);
                Sounds.game.PlayMusic("buttle_music", 0.4f);
                GA.LogScreen("Map08");
                break;
            case "Map09":
                Sounds.game.PlaySoundLoop("military_base_amb", 1);
                Sounds.game.PlayMusic("buttle_music", 0.4f);
                GA.LogScreen("Map09");
                break;
            default:
                Debug.LogError("Map cant recognized");
                break;
        }

        PlayerProfile.need_refresh = true;

        // Sizes the per-player stats table for this map and battle mode. OnRestartGame repeats the
        // same call at the start of each replayed round.
        int maxplayers = ServerData.GetMaxPlayers(SniperArena.gametoload, SniperArena.battle_mode);
        PlayerBattleStats.Init(maxplayers);

        // AssetBundle.Unload(false) releases the bundle but keeps the objects already loaded from
        // it alive for the scene. Those objects are destroyed later in PrepareForDestroy.
        if (LoadingLevelBundle.levelAssetBundle != null)
        {
            LoadingLevelBundle.levelAssetBundle.Unload(false);
            Debug.Log("+++ LEVEL IS UNLOADED +++");
        }

        // If the server data holds an active daily quest for this map, the statistics screen
        // starts with it. OnQuestProgress replaces it as progress arrives.
        DailyQuest dq = ServerData.GetActiveQuestForMap(SniperArena.gametoload);
        if (dq != null)
        {
            battleStatistic.CurrentQuest = new DailyQuestSimple(dq);
        }
    }

	/// <summary>
	/// One-time wiring, called from Update. When SocketServerLink.Instance is null, both
	/// SetupDelegates and this check return before subscribing anything. isInited stays false, and
	/// the next frame retries without double subscriptions.
	/// </summary>
	void Init()
	{
		if (!isInited)
		{
			SetupDelegates();
			if (SocketServerLink.Instance == null)
			{
				return;
			}

            gameTimer = GetComponent<GameTimer>();
            gameTimer.StartTimer();
			// The round is not running yet. isStarted becomes true only when the server confirms
			// this device in OnGameLoaded or restarts the round.
			isStarted = false;
			StartCoroutine("GameClientLoaded");

			isInited = true;
		}
	}

    /// <summary>
    /// Waits for three end-of-frame points after Init before it tells the server this client is
    /// loaded. It then requests the stamina check.
    /// </summary>
    private System.Collections.IEnumerator GameClientLoaded()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SocketServerLink.Instance.SetGameLoaded();
        SocketServerLink.Instance.StaminaChecker();
    }

    /// <summary>
    /// Init is delayed until the weapon animation control reports a state other than ready. After
    /// that, isInited stops further calls.
    /// </summary>
    private void Update()
    {
        if (weaponAnimationControl.state != WeaponAnimationControl.State.ready && !isInited)
        { Init(); }
    }

    /// <summary>
    /// Server-driven replay in the same scene. It restarts the timer with the map's round time and
    /// rearms both vote counters. It resets, refreshes and hides the statistics, reinitializes
    /// PlayerBattleStats, and removes spawned enemies. It resets bonuses, the special device and
    /// chat, then re-enables input and hides the black screen.
    /// </summary>
    private void OnRestartGame()
    {
        playedgames++;
        isStarted = true;


        // Only the initial value; OnGameTimerTick overwrites it with the server's time on every
        // tick.
        gameTimer.time                                          = ServerData.GetRoundTime(SniperArena.gametoload);
        gameTimer.StartTimer();

        battleStatistic.votetimer                               = ServerData.VOTE_TIME;
        battleStatistic.votetimer_                              = ServerData.VOTE_TIME;

        battleStatistic.ResetStatistic();
        battleStatistic.ForceUpdateStatistic();
        battleStatistic.HideStatistic();

        int maxplayers                                          = ServerData.GetMaxPlayers(SniperArena.gametoload, SniperArena.battle_mode);
        PlayerBattleStats.Init(maxplayers);

        spawnPoints.ResetAllEnemies();

        // Maps without a MapBonusSpawner skip the bonus reset.
        MapBonusSpawner spawner                                 = FindObjectOfType(typeof(MapBonusSpawner)) as MapBonusSpawner;
        if (spawner != null)                                    { spawner.Reset(); }

        specialDevice.Reset();
        chat.Reset();

        tk2dUIManager.Instance.InputEnabled                     = true;
        blackScreen.hideFlag                                    = true;

        // Log entries are scene objects. Each one is destroyed before the list is cleared so no
        // stale entry remains visible, then the log returns to idle.
        for(int i = 0; i < battleLog.elements.Count; i++)
        {
            Destroy(battleLog.elements[i]);
        }
        battleLog.elements.Clear();
        battleLog.state                                         = GameBattleLog.States.idle;

        weaponAnimationControl.LoadWeapon();
        weaponAnimationControl.Shoot(0.01f);
    }


    /// <summary>
    /// Subscribes this object's handlers to SocketServerLink server events, to the enemy finder and
    /// shooting component, and to statistic-screen events. PrepareForDestroy removes the named
    /// handlers one by one. A handler added here must also be removed there, or the event sources
    /// keep a reference to this object after it is destroyed.
    /// </summary>
    private void SetupDelegates()
    {
        if (SocketServerLink.Instance == null)
        {
            return;
        }


        SocketServerLink.Instance.OnGameLoaded                              += OnGameLoaded;
        SocketServerLink.Instance.OnGameTimerTick                           += OnGameTimerTick;
        SocketServerLink.Instance.OnEnemyExitRoom                           += OnEnemyExitRoom;
        SocketServerLink.Instance.OnEnemyLookAtTarget                       += OnEnemyLookAtTarget;
        SocketServerLink.Instance.OnEnemyFire                               += OnEnemyFire;
        SocketServerLink.Instance.OnTakeDamage                              += OnTakeDamage;
        SocketServerLink.Instance.OnRespawn                                 += OnRespawn;
        SocketServerLink.Instance.OnGameEnd                                 += OnGameEnd;
        SocketServerLink.Instance.OnUpdateStatistic                         += OnUpdateStatistic;
        SocketServerLink.Instance.OnPlayerExitRoom                          += OnPlayerExitRoom;
        SocketServerLink.Instance.OnVoteTimerTick                           += OnVoteTimerTick;

        SocketServerLink.Instance.OnGameplayEnd                             += OnGameplayEnd;
        SocketServerLink.Instance.OnRestartGame                             += OnRestartGame;
        SocketServerLink.Instance.OnReloadError                             += OnReloadError;
        

        SocketServerLink.Instance.OnMapPlayers                              += OnMapPlayers;
        SocketServerLink.Instance.OnGameChat                                += OnGameChat;
        SocketServerLink.Instance.OnBonusHited                              += OnBonusHited;
        SocketServerLink.Instance.OnBonusSpawned                            += OnBonusSpawned;

        
        SocketServerLink.Instance.OnKill                                    += OnKill;
        SocketServerLink.Instance.OnAddStatisticPlayer                      += OnAddStatisticPlayer;
        SocketServerLink.Instance.OnRemoveStatisticPlayer                   += OnRemoveStatisticPlayer;


        SocketServerLink.Instance.OnFirstBlood                              += OnFirstBlood;
        SocketServerLink.Instance.OnOneHitKill                              += OnOneHitKill;
        SocketServerLink.Instance.OnHeadshoot                               += OnHeadshoot;
        SocketServerLink.Instance.OnFastKill                                += OnFastKill;
        SocketServerLink.Instance.OnAssistKill                              += OnAssistKill;
        SocketServerLink.Instance.OnRevengeKill                             += OnRevengeKill;
        SocketServerLink.Instance.OnComboKill                               += OnComboKill;
        SocketServerLink.Instance.OnVotedReplay                             += OnVotedReplay;
        SocketServerLink.Instance.OnQuestProgress                           += OnQuestProgress;
        SocketServerLink.Instance.OnBoosterOn                               += OnBoosterOn;

        enemyFinder.OnEnemyLookAt                                           += OnMyselfLookAtEnemy;
        gameShoot.OnFire                                                    += OnFire;
        gameShoot.OnCheckHit                                                += OnCheckHit;
        gameShoot.OnReloadEnd                                               += OnReloadEnd;

        
        battleStatistic.OnRespawnTimerEnd                                   += OnRespawnTimerEnd;
        battleStatistic.OnExitButtonClick                                   += OnForceLeaveRequest;
        battleStatistic.OnReplayClickEvent                                  += OnReplayClickEvent;
        battleStatistic.OnVoteTimerEnd                                      += OnVoteTimerEnd;

        // While the statistics screen is shown, the scope is forced out of zoom and its content is
        // hidden. Hiding the statistics shows the scope content again.
        GameEvents.instance.OnShowStatistic                                 += delegate 
        {
            if (scopeControl.InScope())
            {
                scopeControl.OffScope();
            }
            scopeControl.scope.content.SetActive(false);
        };

        GameEvents.instance.OnHideStatistic                                 += delegate
        {
            scopeControl.scope.content.SetActive(true);
        };

        // Moves the scene's AudioListener under the shooting component. localPosition is zeroed
        // first, and SetParent with worldPositionStays false keeps that local zero, so positional
        // sounds are heard from the gun's position.
        AudioListener listener                                              = FindObjectOfType<AudioListener>();

        if(gameShoot && listener)
        {
            listener.transform.localPosition                                = Vector3.zero;
            listener.transform.SetParent(gameShoot.gameObject.transform, false);
        }

    }

    /// <summary>
    /// Adds a progress line to the battle log. It also replaces the quest on the statistics screen
    /// with the server's progress, amount and name.
    /// </summary>
    private void OnQuestProgress(int progress, int amount, string name)
    {
        battleLog.AddQuestProgress(progress, amount, name);
        battleStatistic.CurrentQuest = new DailyQuestSimple(progress, amount, name);
    }

    /// <summary>
    /// Applies a confirmed kill. If this device is the target, it records the local death, plays
    /// the death and passes the shooter to PlayerBattleStats.SetKiller. Otherwise it kills the
    /// matching enemy model, and only when that model exists does it show the RP award through
    /// OnKillEnemy. Either way, a kill-feed line is added when both names are in PlayerBattleStats.
    /// </summary>
    private void OnKill(ISFSObject data)
    {
        string shooter                                              = data.GetUtfString("shooter");
        string target                                               = data.GetUtfString("target");
        int rp                                                      = data.GetInt("rp");

        if (target == SAUser.DEVICE_ID)
        {
            deaths                                                  = data.GetInt("target_deaths");
            gameDamage.Die();

            PlayerBattleStats.SetKiller(shooter);

            // The killer's spawned model, if any, takes the server's kill count. A missing model
            // is only logged in debug mode.
            GameEnemy killer                                        = spawnPoints.GetEnemyViaName(shooter);
            if (killer != null)
            {
                killer.kills                                        = data.GetInt("shooter_kills");
            }
            else
            {
                if (SniperArena.APP_DEBUGMODE) Debug.LogWarning("Enemy null Can't setup deaths");
            }

        }
        else
        {
            GameEnemy target_enemy                                  = spawnPoints.GetEnemyViaName(target);
            if (target_enemy != null)
            {
                target_enemy.deaths                                 = data.GetInt("target_deaths");
                target_enemy.Die(spawnPoints);
                OnKillEnemy(shooter, target, rp);
            }
            else
            {
                if (SniperArena.APP_DEBUGMODE) Debug.LogWarning("Enemy null Can't setup deaths");
            }


            // The local kill counter is updated only in this branch, that is, when the target is a
            // player other than this device.
            if (shooter == SAUser.DEVICE_ID)
            {
                kills                                               = data.GetInt("shooter_kills");
            }
        }

        // GetPlayerIDByName returns -1 for names not in the table. If either side is missing, no
        // kill-feed line is added.
        int idx_shooter                                             = PlayerBattleStats.GetPlayerIDByName(shooter);
        int idx_target                                              = PlayerBattleStats.GetPlayerIDByName(target);

        if (idx_shooter != -1 && idx_target != -1)
        {
            string nick_shooter                                     = PlayerBattleStats.players[idx_shooter].nickname;
            // Nicknames containing LONG_BOT_NAME are looked up in Localization and replaced by
            // their translation; all other nicknames are shown as stored.
            if (nick_shooter.Contains("LONG_BOT_NAME"))
            {
                nick_shooter                                        = Localization.GetTranslationForWord(Localization.GetWord(nick_shooter));
            }
            string nick_target                                      = PlayerBattleStats.players[idx_target].nickname;
            if (nick_target.Contains("LONG_BOT_NAME"))
            {
                nick_target                                         = Localization.GetTranslationForWord(Localization.GetWord(nick_target));
            }

            battleLog.AddKill(PlayerBattleStats.players[idx_shooter].flag, nick_shooter, PlayerBattleStats.players[idx_target].flag, nick_target);
        }
    }
    /// <summary>
    /// Inserts or refreshes one player's row from a server object. It looks the name up, adds a
    /// slot if the name is absent, and overwrites every listed field. If AddPlayer also returns a
    /// negative index, the player is skipped with a warning that starts with the current tick
    /// count.
    /// </summary>
    private void OnAddStatisticPlayer(ISFSObject data)
    {
        string name                                                 = data.GetUtfString("name");
        string nick                                                 = data.GetUtfString("nick");
        int flag                                                    = data.GetInt("flag");
        // These locals shadow the Game fields of the same name. Only the player's stats row
        // receives them, never the local player's counters.
        int kills                                                   = data.GetInt("kills");
        int deaths                                                  = data.GetInt("deaths");
        int rankpointscurrent                                       = data.GetInt("rankpointscurrent");
        Int64 rankpointsall                                         = data.GetLong("rp");
        int weapontype                                              = data.GetInt("weapontype");
        int helmettype                                              = data.GetInt("helmettype");
        string weaponnamemod                                        = data.GetUtfString("weaponnamemod");
        string helmetnamemod                                        = data.GetUtfString("helmetnamemod");
        int team                                                    = data.GetInt("team");

        // ONLY FOR BOT

        string nickname                                             = nick;
        if (nickname.Contains("LONG_BOT_NAME"))
        {
            nickname                                                = Localization.GetTranslationForWord(Localization.GetWord(nickname));
        }

        int idx                                                     = PlayerBattleStats.GetPlayerIDByName(name);
        if (idx < 0)
        {
            idx                                                     = PlayerBattleStats.AddPlayer(name);
            if (idx < 0)
            {
                Debug.LogWarning(DateTime.Now.Ticks + " Cant add player " + name);
                return;
            }
        }

        PlayerBattleStats.players[idx].user_id                      = data.GetInt("user_id");
        PlayerBattleStats.players[idx].nickname                     = nickname;
        PlayerBattleStats.players[idx].flag                         = flag;
        PlayerBattleStats.players[idx].kills                        = kills;
        PlayerBattleStats.players[idx].deaths                       = deaths;
        PlayerBattleStats.players[idx].rankpointscurrent            = rankpointscurrent;
        PlayerBattleStats.players[idx].rankpointsall                = rankpointsall;
        PlayerBattleStats.players[idx].weapon_type                  = weapontype;
        PlayerBattleStats.players[idx].helmet_type                  = helmettype;
        // The weapon label is DisplayName for this row's user_id, a space, and the server's
        // modifier text. user_id must therefore be written before this line, as it is above.
        PlayerBattleStats.players[idx].weaponname                   = Weapons.GetWeaponViaType(weapontype).DisplayName(PlayerBattleStats.players[idx].user_id) + " " + weaponnamemod;
        // Helmet type 0 takes its label from the localization table through the helmet's name
        // index and ignores helmetnamemod. Every other type uses DefaultName, a space, and the
        // modifier.
        if (helmettype != 0)
        {
            PlayerBattleStats.players[idx].helmetname               = Helmets.GetHelmetViaType(helmettype).DefaultName + " " + helmetnamemod;
        }
        else
        {
            PlayerBattleStats.players[idx].helmetname               = Localization.GetTranslationForWordIndex(Helmets.GetHelmetViaType(helmettype).name);
        }
        PlayerBattleStats.players[idx].sel_cup                      = data.GetInt("sel_cup");
        PlayerBattleStats.players[idx].sel_cup_value                = data.GetInt("sel_cup_value");
        PlayerBattleStats.players[idx].squad_name                   = data.GetUtfString("squad_name");
        PlayerBattleStats.players[idx].avatar_id                    = data.GetInt("avatar_id");
        PlayerBattleStats.players[idx].weapon_camo                  = data.GetInt("weapon_camo");
        PlayerBattleStats.players[idx].weapon_handling              = data.GetInt("weapon_handling");
        PlayerBattleStats.players[idx].helmet_camo                  = data.GetInt("helmet_camo");
        PlayerBattleStats.players[idx].helmet_aero                  = data.GetInt("helmet_aero");
        PlayerBattleStats.players[idx].team                         = team;
        PlayerBattleStats.players[idx].is_merc                      = data.GetBool("i_m");
        PlayerBattleStats.players[idx].merc_league                  = data.GetInt("ml");
        PlayerBattleStats.players[idx].goose                        = data.GetInt("goose");
        PlayerBattleStats.players[idx].t_own                        = data.GetInt("t_own");
    }

    /// <summary>
    /// Frees the row of a player who left. Unknown names are ignored.
    /// </summary>
    private void OnRemoveStatisticPlayer(ISFSObject data)
    {
        string name                                                 = data.GetUtfString("name");
        int id                                                      = PlayerBattleStats.GetPlayerIDByName(name);
        if (id != -1)
        {
            PlayerBattleStats.ResetPlayer(id);
        }
    }

    /// <summary>
    /// Tells the server which enemy the local player is aiming at, only while the round runs. A
    /// null enemy is sent as an empty name.
    /// </summary>
    private void OnMyselfLookAtEnemy(GameEnemy enemy)
    {
        if (isStarted)
        {
            if (enemy != null)
            {
                SocketServerLink.Instance.LookAtEnemy(enemy.GetName());
            }
            else
            {
                SocketServerLink.Instance.LookAtEnemy(string.Empty);
            }
        }
    }

    /// <summary>
    /// Local shots and hit checks are forwarded only while isStarted is true. Anything fired before
    /// load confirmation or after gameplay end is dropped.
    /// </summary>
    private void OnFire(string targetName, string targetPart)
    {
        if (isStarted)
        {
            SocketServerLink.Instance.Fire(targetName, targetPart);
        }
    }

    private void OnCheckHit(string enemyName, double bulletmovingtime)
    {
        if (isStarted)
        {
            SocketServerLink.Instance.CheckHit(enemyName, bulletmovingtime);
        }
    }

    /// <summary>
    /// A normal reload end and a server reload error both lead to the same CheckReload request,
    /// gated by isStarted.
    /// </summary>
    private void OnReloadEnd()
    {
        if (isStarted)
        {
            SocketServerLink.Instance.CheckReload();
        }        
    }

    private void OnReloadError()
    {
        if (isStarted)
        {
            SocketServerLink.Instance.CheckReload();
        }
    }

    /// <summary>
    /// Round end before the replay vote. It turns the special device off, removes the local pumpkin
    /// effect, clears the stored killer and shows end-game statistics. Clearing isStarted makes the
    /// gated handlers ignore further gameplay traffic. The scene stays loaded in case OnRestartGame
    /// follows.
    /// </summary>
    private void OnGameplayEnd()
    {
        specialDevice.Off();

        MapBonusPlayerPumpkin.active                    = false;          // IF (exist) remove yellow pumpkin effect
        PlayerBattleStats.killername                    = string.Empty;   // Kill row only in 1 game

        battleStatistic.ShowEndGameStatistic();
        isStarted = false;
    }

    /// <summary>
    /// Shows the server's vote countdown as two digits: 7 becomes "07", 12 stays "12". Commit
    /// pushes the new text to the text mesh.
    /// </summary>
    private void OnVoteTimerTick(int timer)
    {
        battleStatistic.votetimer_                  = timer;
        battleStatistic.votetimerMesh.text          = string.Format("{0:00}", battleStatistic.votetimer_);
        battleStatistic.votetimerMesh.Commit();
    }

    private void OnReplayClickEvent()
    {
        SocketServerLink.Instance.VoteForReplay();
    }

    private void OnVotedReplay(string playername)
    {
        // An unknown voter name yields -1, and that value is passed on to ReplayVote unchanged.
        int idx                                         = PlayerBattleStats.GetPlayerIDByName(playername);

        battleStatistic.ReplayVote(idx);
    }

    /// <summary>
    /// When the vote timer ends, the black screen is moved to z 1 and faded in. The statistics are
    /// hidden once the black screen reports that it is shown.
    /// </summary>
    private void OnVoteTimerEnd()
    {
        SetupBlackScreenOnTop();
        blackScreen.showFlag                            = true;
        blackScreen.OnShowed                            += OnVoteTimerEndBlackScreenShowed;
    }

    private void OnVoteTimerEndBlackScreenShowed()
    {
        battleStatistic.HideStatistic();
    }

    /// <summary>
    /// Server confirmation that a player finished loading. For this device it copies seekpower from
    /// adddata into the active helmet, starts the round locally and re-enables input. It also hides
    /// the black screen, requests fresh statistics and clears the stored killer. It turns the
    /// special device on when the smart helmet's base slot is usable and auto IR is enabled. For
    /// other players it only logs in debug mode.
    /// </summary>
    private void OnGameLoaded(string playername, int spawnid, ISFSObject adddata)
    {
        if (playername == SAUser.DEVICE_ID)
        {
            Helmets.GetActiveHelmet().attributes.seekpowerTech
                                                        = adddata.GetDouble("seekpower");
            if (SniperArena.APP_DEBUGMODE) Debug.Log("I ready to battle. My spawn id: " + spawnid);
            isStarted                                   = true;
            

            tk2dUIManager.Instance.InputEnabled         = true;
            blackScreen.hideFlag                        = true;
            SocketServerLink.Instance.UpdateGameStatistic();

            PlayerBattleStats.killername                = string.Empty;           // Kill row only in 1 game
            

            if(SmartHelmet.CanUse(Helmets.GetActiveHelmet(), SmartHelmet.Slot.BASE) && SmartHelmet.settings.auto_ir)
            {
                specialDevice.On();
            }
            
        }
        else
        {
            if (SniperArena.APP_DEBUGMODE) Debug.Log("Enemy " + playername + " load to battle");
        }
        
    }

    /// <summary>
    /// Bulk statistics refresh. Each entry is matched by playername, names not yet in
    /// PlayerBattleStats are skipped, and only rank points, kills and deaths are overwritten.
    /// </summary>
    private void OnUpdateStatistic(ISFSArray playersstatistic)
    {
        int idx                                         = -1;
        for (int i = 0, j = playersstatistic.Size(); i < j; i++)
        {
            ISFSObject fd                               = playersstatistic.GetSFSObject(i);

            idx                                         = PlayerBattleStats.GetPlayerIDByName(fd.GetUtfString("playername"));
            if (idx == -1)
            {
                continue;
            }

            PlayerBattleStats.players[idx].rankpointscurrent
                                                        = fd.GetInt("rankpointscurrent");
            PlayerBattleStats.players[idx].kills        = fd.GetInt("kills");
            PlayerBattleStats.players[idx].deaths       = fd.GetInt("deaths");
        }
    }

    /// <summary>
    /// The server is the time source: each tick replaces the local timer value.
    /// </summary>
    private void OnGameTimerTick(int time)
    {
        gameTimer.time                                  = time;
    }

    /// <summary>
    /// Another player left the room. While the round runs, the server is asked to check that
    /// player. The local device's own exit is ignored.
    /// </summary>
    private void OnPlayerExitRoom(string playername)
    {
        if (playername == SAUser.DEVICE_ID)
        {
            return;
        }

        if (isStarted)
        {
            SocketServerLink.Instance.CheckPlayerForStayInGame(playername);
        }
    }

    /// <summary>
    /// Removes a departed enemy's model while the round runs; events about this device are ignored.
    /// </summary>
    private void OnEnemyExitRoom(string playername)
    {
        if (playername == SAUser.DEVICE_ID)
        {
            return;
        }

        if (isStarted)
        {
            spawnPoints.RemoveEnemy(playername);
        }
    }

    /// <summary>
    /// Updates where a remote player is aiming. In battle_mode 0 only the target name is stored. In
    /// other modes, when the target is itself a spawned enemy, that enemy's hit transform also
    /// becomes the source's sniper target.
    /// </summary>
    private void OnEnemyLookAtTarget(string playersource, string playertarget)
    {
        if (!isStarted)
        {
            return;
        }

        if (playersource == SAUser.DEVICE_ID)
        {
            return;
        }

        GameEnemy enemy = spawnPoints.GetEnemyViaName(playersource);
        if (enemy != null)
        {
            enemy.lookAt = playertarget;

            if (SniperArena.battle_mode != 0)
            {
                GameEnemy target = spawnPoints.GetEnemyViaName(playertarget);
                if (target != null)
                {
                    enemy.targetSniper                  = target.hitTransform.gameObject;
                }

            }
        }
    }

    /// <summary>
    /// Plays a remote shot. The response fields are read before the isStarted check, and shots
    /// reported for this device are ignored. For a known shooter, the target decides the shot type.
    /// An empty target means a free shot. This device as target means a shot at the player with a
    /// fly-by sound. A name containing Bonus routes the ghost sniper's bullet to the bonus. Any
    /// other name is a shot at a ghost, mirrored by the ghost sniper in battle_mode 0.
    /// </summary>
    private void OnEnemyFire(ISFSObject response)
    {
        string shooter                                              = response.GetUtfString("playershooter");
        string target                                               = response.GetUtfString("playertarget");
        float bulletspeed                                           = (float)response.GetDouble("bulletspeed");

        if (!isStarted)
        {
            return;
        }

        if (shooter == SAUser.DEVICE_ID)
        {
            return;
        }

        GameEnemy enemy                                             = spawnPoints.GetEnemyViaName(shooter);
        if (enemy != null)
        {
            if (target == string.Empty)
            {
                enemy.Shoot(GameEnemy.ShootTypes.ToFree, bulletspeed);
            }
            else
            {
                if (target == SAUser.DEVICE_ID)
                {
                    enemy.lookAt                            = target;
                    enemy.Shoot(GameEnemy.ShootTypes.ToPlayer, bulletspeed);
                    Sounds.game.PlaySoundRandom("bullet_flyby_1", "bullet_flyby_2", "bullet_flyby_5");
                }
                else if (target.Contains("Bonus"))
                {
                    int bonusspawnid                        = response.GetInt("bonusspawnid");
                    // The bonus key is the target name, '#', and the spawn id: target "X" with
                    // bonusspawnid 3 becomes "X#3".
                    ghostSniper.Shoot(target + "#" + bonusspawnid, bulletspeed);
                }
                else
                {
                    enemy.lookAt                        = target;
                    enemy.Shoot(GameEnemy.ShootTypes.ToGhost, bulletspeed);
                    if (SniperArena.battle_mode == 0)
                    {
                        ghostSniper.Shoot(target, bulletspeed);
                    }
                }
            }
            // In team modes (battle_mode not 0), a teammate's shot uses the first sound set and
            // every other shot uses the second. Both play at the enemy's position.
            if (SniperArena.battle_mode != 0 && enemy.team == SAUser.my_team)
            {
                Sounds.weapon.PlaySoundRandom(new string[] { "SR25_shot", "AWM_shot", "AS50_shot" }, 0.25f, enemy.transform.position);
            }
            else
            {
                Sounds.weapon.PlaySoundRandom(new string[] { "PSG1_shot", "M21_shot", "L42Enfield_shot" }, 0.25f, enemy.transform.position);
            }
        }
        else
        {
            // No spawned model exists for the shooter, so the ghost sniper fires on its behalf,
            // using the same bonus key rule, and the shot sound comes from the ghost sniper's
            // position. An empty target plays only the sound.
            if (target == string.Empty)
            {
            }
            else
            if (target.Contains("Bonus"))
            {
                int bonusspawnid                            = response.GetInt("bonusspawnid");
                ghostSniper.Shoot(target + "#" + bonusspawnid, bulletspeed);
            }
            else
            {
                ghostSniper.Shoot(target, bulletspeed);
            }
            Sounds.weapon.PlaySoundRandom(new string[] { "SR25_shot", "AWM_shot", "AS50_shot"}, 0.25f, ghostSniper.transform.position);

            if (SniperArena.APP_DEBUGMODE) Debug.LogWarning("Can't OnEnemyFire shooter " + shooter + " is null");
        }
    }

    /// <summary>
    /// Shows a booster message in chat at most once per GAMECHAT_BOOSTER_COOLDOWN seconds per
    /// player, and only in battle modes 0, 1 and 5. The timestamp is updated whenever the cooldown
    /// has passed, even in modes that show no message. For example, with cooldown 30 and a last
    /// booster at 1000, time 1025 gives 25, so nothing is shown; at 1030 the message appears and
    /// 1030 is stored.
    /// </summary>
    public void OnBoosterOn(int type, string name)
    {
        int currenttime                         = Util.GetUTCUnixTimeSecsLikeInt();
        int idx                                 = PlayerBattleStats.GetPlayerIDByName(name);

        if (idx >= 0)
        if (currenttime - PlayerBattleStats.players[idx].last_booster_time >= ServerData.GAMECHAT_BOOSTER_COOLDOWN)
        {
            if(SniperArena.battle_mode == 0 || SniperArena.battle_mode == 1 || SniperArena.battle_mode == 5)
            {
                chat.AddBoosterMessage(PlayerBattleStats.players[PlayerBattleStats.GetPlayerIDByName(name)].nickname, type);
            }
            PlayerBattleStats.players[idx].last_booster_time    = currenttime;
        }
        // Health
        if (type == 0)
        if (name == SAUser.DEVICE_ID)
        {
            // Booster type 0 on this device heals at once. This is independent of the chat
            // cooldown and of whether the player is in the stats table.
            gameDamage.Heal();

        }
    }

    public void OnBoosterOff(int type, string name)
    {

    }

    /// <summary>
    /// Applies a damage report. Health values of 0 or below are not applied here; deaths arrive
    /// through OnKill. For this device, the shooter ____DOT____ deals damage without a direction
    /// marker. A named shooter also shows a marker toward that enemy's hit transform. For an enemy
    /// target, its model takes the damage, and a hit by this device shows a hit marker and plays a
    /// sound.
    /// </summary>
    private void OnTakeDamage(string shooter, string target, double targetHealth, double shooter_health)
    {
        if (!isStarted)
        {
            return;
        }
        if (target == SAUser.DEVICE_ID)
        {
            if (shooter == "____DOT____")
            {
                if (targetHealth > 0)
                {
                    gameDamage.TakeDamage(targetHealth);
                }
            }
            else
            {
                GameEnemy killer                                    = spawnPoints.GetEnemyViaName(shooter);
                if (killer != null)
                {
                    directionMarker.ShowMarker(killer.hitTransform.position);
                }
                else
                {
                    if (SniperArena.APP_DEBUGMODE) Debug.LogWarning("Enemy null Can't setup directionMarker");
                }

                if (targetHealth > 0)
                {
                    gameDamage.TakeDamage(targetHealth);
                }
            }
        }
        else
        {
            GameEnemy enemy = spawnPoints.GetEnemyViaName(target);
            if (enemy != null)
            {
                if (targetHealth > 0)
                {
                    enemy.TakeDamage(targetHealth);
                }
            }
            else
            {
                if (SniperArena.APP_DEBUGMODE) Debug.LogWarning("Enemy null Can't setup deaths");
            }

            if (shooter == SAUser.DEVICE_ID)
            {
                gameDamage.HitMarker();
                Sounds.game.PlaySound("bullet_hit_body");
                // shooter_health is divided by 100 before it is compared with heenComp.health.
                // When the scaled server value exceeds the local one by more than 0.0001, it is
                // passed to TakeDamageNoSplatter. For example, 80 becomes 0.8; against a local 0.6
                // the difference is 0.2, so the call runs with 80.
                if ((shooter_health / 100f - gameDamage.heenComp.health > 0.0001))
                {
                    gameDamage.TakeDamageNoSplatter(shooter_health);
                }
            }
        }
    }

    /// <summary>
    /// The statistics screen's respawn countdown finished, so the server is asked to check the
    /// respawn.
    /// </summary>
    private void OnRespawnTimerEnd()
    {
        SocketServerLink.Instance.CheckRespawn();
    }

    /// <summary>
    /// If the black screen is fully hidden, it is faded in first and the scene exit waits for
    /// OnShowed. In any other black-screen state, the exit runs immediately.
    /// </summary>
    private void OnGameEnd()
    {
        if (blackScreen.state == BlackScreen.States.hided)
        {
            blackScreen.OnShowed                                    += OnGameEndBlackScreenShowed;
            blackScreen.showFlag                                    = true;
            SetupBlackScreenOnTop();
        }
        else
        {
            OnGameEndBlackScreenShowed();
        }
    }

    /// <summary>
    /// Unsubscribes itself first so the next OnShowed does not repeat the exit. It then restores UI
    /// input, runs the teardown and loads Menu.
    /// </summary>
    private void OnGameEndBlackScreenShowed()
    {
        blackScreen.OnShowed                                        -= OnGameEndBlackScreenShowed;
        
        if (!tk2dUIManager.Instance.InputEnabled)
        { tk2dUIManager.Instance.InputEnabled = true; }
        

        PrepareForDestroy();

        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Keeps x and y and sets the black screen's local z to 1. Every fade-in before a scene change
    /// or a statistics hide calls it.
    /// </summary>
    private void SetupBlackScreenOnTop()
    {
        blackScreen.transform.localPosition                         = new Vector3(blackScreen.transform.localPosition.x, blackScreen.transform.localPosition.y, 1);
    }

    /// <summary>
    /// Reached from the server's OnSuccessLeavedGame or from ForceLeaveTimeOut. Outside the
    /// tutorial it fades to black and continues in OnLeaveBlackScreenShowed; in the tutorial it
    /// continues immediately.
    /// </summary>
    private void OnForceLeaveResponse()
    {
        StopCoroutine("ForceLeaveTimeOut");

        if (!tutorial)
        {
            blackScreen.OnShowed += OnLeaveBlackScreenShowed;
            blackScreen.showFlag = true;
            SetupBlackScreenOnTop();
        }
        else
        {
            OnLeaveBlackScreenShowed();
        }
    }

    /// <summary>
    /// Unsubscribes itself, restores input and runs the teardown. It then loads Menu, or for the
    /// tutorial it sets Map04 as the next map and loads Matchmaking.
    /// </summary>
    private void OnLeaveBlackScreenShowed()
    {
        blackScreen.OnShowed                                        -= OnLeaveBlackScreenShowed;
        
        if (!tk2dUIManager.Instance.InputEnabled)
        { tk2dUIManager.Instance.InputEnabled = true; }
        

        PrepareForDestroy();

        if (!tutorial)
        {
            SceneManager.LoadScene("Menu");
        }
        else
        {
            tk2dUIManager.Instance.InputEnabled                     = false;
            tk2dUIManager.Instance.InputEnabled                     = true;
            SniperArena.gametoload                                  = "Map04";
            SceneManager.LoadScene("Matchmaking");
        }
        
    }

    /// <summary>
    /// Reconciles spawned enemies with the server's player list, skipping this device. Existing
    /// models get lookAt and health refreshed. A missing model is spawned only if the name is in
    /// PlayerBattleStats and the player is not a teammate (team 0 or a team other than
    /// SAUser.my_team). Only camouflage is passed as extra data. Teammates without a model are left
    /// unspawned here.
    /// </summary>
    private void OnMapPlayers(ISFSArray players)
    {
        for (int i = 0, j = players.Size(); i < j; i++)
        {
            ISFSObject stats                            = players.GetSFSObject(i);

            if (stats.GetUtfString("name") == SAUser.DEVICE_ID) { continue; }

            GameEnemy enemy                             = spawnPoints.GetEnemyViaName(stats.GetUtfString("name"));
            if (enemy == null)
            {
                int idx                                 = PlayerBattleStats.GetPlayerIDByName(stats.GetUtfString("name"));
                if (idx < 0) { continue; }

                int team                                = PlayerBattleStats.players[idx].team;

                // Outside modes 0 and 5, a zero team on either side is traced. Processing still
                // continues, and team 0 is then treated as an enemy.
                if (team == 0 || SAUser.my_team == 0)
                if (SniperArena.battle_mode != 0 && SniperArena.battle_mode != 5)
                {
                    LogCallback.Instance.Trace("team is zero in team battle", string.Empty);
                }

                if (team == 0 || team != SAUser.my_team)
                {
                    ISFSObject advdata                  = new SFSObject();
                    advdata.PutDouble("camouflage", stats.GetDouble("camouflage"));

                    spawnPoints.SpawnEnemy(stats.GetUtfString("name"), stats.GetInt("spawnid"), advdata);
                    GameEnemy e = spawnPoints.GetEnemyViaName(stats.GetUtfString("name"));
                    if (e != null)
                    {
                        e.lookAt = stats.GetUtfString("lookAt");
                        e.health = stats.GetDouble("health");
                    }
                    else
                    {
                        if (SniperArena.APP_DEBUGMODE) Debug.LogWarning("New enemy not found when onmapchecks");
                    }
                }
            }
            else
            {
                enemy.lookAt                            = stats.GetUtfString("lookAt");
                enemy.health                            = stats.GetDouble("health");
            }

            
        }
    }

    /// <summary>
    /// Respawn of any player. For this device, while the round runs, it restores the local player,
    /// requests a reload check and turns IR on under the same conditions as OnGameLoaded. For other
    /// players, any existing model is removed and created again. Enemies use the server's spawnid.
    /// Teammates use a free id from myTeamSpawnIDs, and if none is free the teammate is not
    /// spawned.
    /// </summary>
    private void OnRespawn(string playername, int spawnid, ISFSObject adddata)
    {
        if (playername == SAUser.DEVICE_ID)
        {
            if (isStarted)
            {
                gameDamage.Respawn();
                SocketServerLink.Instance.CheckReload();

                if (SmartHelmet.CanUse(Helmets.GetActiveHelmet(), SmartHelmet.Slot.BASE) && SmartHelmet.settings.auto_ir)
                {
                    specialDevice.On();
                }
            }
        }
        else
        {
            GameEnemy enemy                             = spawnPoints.GetEnemyViaName(playername);
            if (enemy != null)
            {
                spawnPoints.RemoveEnemy(playername);
            }

            int team = adddata.GetInt("team");

            // Zero teams are expected only in modes 0 and 5. In other modes they are traced, and
            // the spawn below still proceeds, treating team 0 as an enemy.
            if (team == 0)
            if (SniperArena.battle_mode != 0 && SniperArena.battle_mode != 5)
            {
                LogCallback.Instance.Trace("team is zero in team battle", string.Empty);
            }

            if (SAUser.my_team == 0)
            if (SniperArena.battle_mode != 0 && SniperArena.battle_mode != 5)
            {
                LogCallback.Instance.Trace("My team is zero in team battle", string.Empty);
            }

            if (team == 0 || team != SAUser.my_team)
            {
                spawnPoints.SpawnEnemy(playername, spawnid, adddata);
            }
            else
            {
                // Takes the first id, in the current shuffled order, whose spawn point exists and
                // is not engaged. The teammate is spawned there and the list is reshuffled before
                // the loop exits.
                foreach(int dd in myTeamSpawnIDs)
                {
                    if (spawnPoints.SpawnPointExist(dd) && !spawnPoints.IsSpawnPointEngaged(dd))
                    {
                        spawnPoints.SpawnEnemy(playername, dd, adddata);
                        Util.Shuffle(myTeamSpawnIDs);
                        break;
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Exit button path. It ends the ping chain through isLeaving, clears the stored killer and
    /// blocks input. It then waits for the server's leave confirmation and restarts a five-second
    /// fallback, so the scene is left even if no confirmation arrives.
    /// </summary>
    public void OnForceLeaveRequest()
    {
        isLeaving = true;
        PlayerBattleStats.killername                                = string.Empty;           // Kill row only in 1 game
        tk2dUIManager.Instance.InputEnabled                         = false;
        SocketServerLink.Instance.OnSuccessLeavedGame               += OnForceLeaveResponse;
        SocketServerLink.Instance.ForceLeaveGame();

        StopCoroutine("ForceLeaveTimeOut");
        StartCoroutine(ForceLeaveTimeOut());
    }

    /// <summary>
    /// Proceeds with leaving as if the server had confirmed, once five seconds pass without the
    /// response handler running.
    /// </summary>
    private System.Collections.IEnumerator ForceLeaveTimeOut()
    {
        yield return new WaitForSeconds(5);
        Debug.LogWarning("Force leave timeout");
        OnForceLeaveResponse();
    }

    /// <summary>
    /// Chat entries arrive as a numeric id plus the sender's name, and both are passed to the chat
    /// component unchanged.
    /// </summary>
    private void OnGameChat(ISFSObject response)
    {
        int id                                      = response.GetInt("id");
        string playername                           = response.GetUtfString("playername");

        chat.AddMessage(playername, id);
    }

    /// <summary>
    /// Applies a bonus pickup. When the shooter is in PlayerBattleStats, it logs the pickup and
    /// applies its effect: a pumpkin effect on the picker's model or on this device, a heal for
    /// this device or the picking enemy, or battery time for this device. Pickups by other players
    /// also remove the bonus from the scene.
    /// </summary>
    private void OnBonusHited(ISFSObject response)
    {
        string shooter                              = response.GetUtfString("shooter");
        MapBonus.MapBonusType type                  = (MapBonus.MapBonusType)response.GetInt("bonustype");
        // Dollars02 is mapped to Dollars01, so both kinds are logged as the same type.
        if (type == MapBonus.MapBonusType.Dollars02)
        {
            type = MapBonus.MapBonusType.Dollars01;
        }
        int reward                                  = response.GetInt("reward");

        int idx                                     = PlayerBattleStats.GetPlayerIDByName(shooter);
        if (idx != -1)
        {
            string nick                             = PlayerBattleStats.players[idx].nickname;
            battleLog.AddBonus(PlayerBattleStats.players[idx].flag, nick, type, reward);
            // YELLOW PUMPKIN COLOR
            if (type == MapBonus.MapBonusType.Pumpkin)
            {
                GameEnemy enemy                     = spawnPoints.GetEnemyViaName(shooter);
                if (enemy != null)
                {
                    // The pumpkin component is added on first use and reset on every later pickup,
                    // so a repeated pickup restarts the effect instead of stacking components.
                    MapBonusPumpkin pumpkin         = enemy.GetComponent<MapBonusPumpkin>();

                    if (pumpkin == null)
                    {
                        pumpkin                     = enemy.gameObject.AddComponent<MapBonusPumpkin>() as MapBonusPumpkin;
                    }

                    pumpkin.Reset(enemy);
                }
                else
                    if (shooter == SAUser.DEVICE_ID)
                {
                    // ON MYSELF
                    MapBonusPlayerPumpkin pumpkin   = GetComponent<MapBonusPlayerPumpkin>();

                    if (pumpkin == null)
                    {
                        pumpkin                     = gameObject.AddComponent<MapBonusPlayerPumpkin>() as MapBonusPlayerPumpkin;
                    }

                    pumpkin.Reset(specialDevice);
                }
                Sounds.game.PlaySound("Xmas_SantaHoho");
            }

            // HEAL
            if (type == MapBonus.MapBonusType.Health)
            if (shooter == SAUser.DEVICE_ID)
            {
                Debug.Log("Heal myself");
                gameDamage.Heal();
            }
            else
            {
                Debug.Log("Heal " + nick);
                GameEnemy e                         = spawnPoints.GetEnemyViaName(shooter);
                if (e != null)
                {
                    e.Heal();
                }
            }

            // Battery boost
            if (type == MapBonus.MapBonusType.Battery)
            if (shooter == SAUser.DEVICE_ID)
            {
                // Finds the special device on the GameObject named Player and adds
                // BONUS_BATTERY_TIME to its work time. For example, 60 plus 30 gives 90. The
                // on-screen counter is then refreshed.
                GameSpecialDevice sd                = GameObject.Find("Player").GetComponent<GameSpecialDevice>();

                sd.worktime                         = sd.worktime + ServerData.BONUS_BATTERY_TIME;

                sd.UpdateCounter();
            }
        }

        // For pickups by another player, the bonus whose spawnid matches the response is removed
        // through the map's spawner. Only the first match is removed.
        if (shooter != SAUser.DEVICE_ID)
        {
            var bonusarr                            = (FindObjectsOfType(typeof(MapBonus)) as MapBonus[]);
            foreach(var bonus in bonusarr)
            {
                if (bonus.spawnid == response.GetInt("spawnid"))
                {
                    MapBonusSpawner spawner         = FindObjectOfType(typeof(MapBonusSpawner)) as MapBonusSpawner;
                    spawner.RemoveBonus(bonus);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Passes new bonus data to the map's spawner; maps without one ignore the event.
    /// </summary>
    private void OnBonusSpawned(ISFSObject response)
    {
        MapBonusSpawner spawner                     = FindObjectOfType(typeof(MapBonusSpawner)) as MapBonusSpawner;
        if (spawner == null) { return; }

        spawner.OnBonusSpawn(response);
    }

    /// <summary>
    /// For kills by this device, it shows "+rp " followed by the localized series-kill word in the
    /// scope's RP color. For example, rp 25 gives "+25 " before the word. It then starts the
    /// announcer coroutine by name.
    /// </summary>
    private void OnKillEnemy(string shooter, string target, int rp)
    {
        if (shooter == SAUser.DEVICE_ID)
        {
            string why = "";

            string rp_shader                            = string.Empty;
            rp_shader                                   = why + "+" + rp + " ";

            scopeControl.scope.serialMessages.AddWord(rp_shader + Localization.GetTranslationForWord(Localization.GetWord("GAME_SERIES_KILL")), scopeControl.scope.serialMessages.GetRPColor());

            StartCoroutine("PlaySounds");
        }
    }

    /// <summary>
    /// The series handlers below each add their own "+rp" line when this device is the shooter.
    /// First blood, one-hit, combo and revenge only set announcer flags. Those sounds play on the
    /// next PlaySounds run, which OnKillEnemy and OnHeadshoot start.
    /// </summary>
    private void OnFirstBlood(string shooter, string target, int rp)
    {
        if (shooter == SAUser.DEVICE_ID)
        {
            string why = "";

            string rp_shader                            = string.Empty;
            rp_shader                                   = why + "+" + rp + " ";

            scopeControl.scope.serialMessages.AddWord(rp_shader + Localization.GetTranslationForWord(Localization.GetWord("GAME_SERIES_FIRSTBLOOD")), scopeControl.scope.serialMessages.GetRPColor());

            sound_FirstBlood = true;
        }
    }

    private void OnHeadshoot(string shooter, string target, int rp)
    {
        if (shooter == SAUser.DEVICE_ID)
        {
            string why = "";

            string rp_shader                            = string.Empty;
            rp_shader                                   = why + "+" + rp + " ";

            scopeControl.scope.serialMessages.AddWord(rp_shader + Localization.GetTranslationForWord(Localization.GetWord("GAME_SERIES_HEADSHOOT")), scopeControl.scope.serialMessages.GetRPColor());

            sound_HeadShoot = true;
            // Headshot is the only series event that both sets its flag and starts PlaySounds
            // itself.
            StartCoroutine("PlaySounds");
        }
    }

    private void OnOneHitKill(string shooter, string target, int rp)
    {
        if (shooter == SAUser.DEVICE_ID)
        {
            string why = "";

            string rp_shader                            = string.Empty;
            rp_shader                                   = why + "+" + rp + " ";

            scopeControl.scope.serialMessages.AddWord(rp_shader + Localization.GetTranslationForWord(Localization.GetWord("GAME_SERIES_ONEHIT")), scopeControl.scope.serialMessages.GetRPColor());

            sound_OneHitKill = true;
        }
    }

    private void OnComboKill(string shooter, string target, int combo, int rp)
    {
        if (shooter == SAUser.DEVICE_ID)
        {
            string why = "";

            string rp_shader                            = string.Empty;
            rp_shader                                   = why + "+" + rp + " ";

            scopeControl.scope.serialMessages.AddWord(rp_shader + Localization.GetTranslationForWord(Localization.GetWord("GAME_SERIES_COMBO")), scopeControl.scope.serialMessages.GetRPColor());

            sound_ComboKill = true;
            // PlaySounds maps 1 to DoubleKill, 2 to TripleKill and 3 to Butchery. Any other value,
            // including 0, maps to Unstoppable.
            sound_combo = combo;
        }
    }

    /// <summary>
    /// Fast and assist kills only show text; they set no announcer flag.
    /// </summary>
    private void OnFastKill(string shooter, string target, int rp)
    {
        if (shooter == SAUser.DEVICE_ID)
        {
            string why = "";

            string rp_shader                            = string.Empty;
            rp_shader = why + "+" + rp + " ";

            scopeControl.scope.serialMessages.AddWord(rp_shader + Localization.GetTranslationForWord(Localization.GetWord("GAME_SERIES_FAST")), scopeControl.scope.serialMessages.GetRPColor());
        }
    }

    private void OnAssistKill(string shooter, string target, int rp)
    {
        if (shooter == SAUser.DEVICE_ID)
        {
            string why = "";

            string rp_shader                            = string.Empty;
            rp_shader = why + "+" + rp + " ";

            scopeControl.scope.serialMessages.AddWord(rp_shader + Localization.GetTranslationForWord(Localization.GetWord("GAME_SERIES_HELP")), scopeControl.scope.serialMessages.GetRPColor());
        }
    }

    private void OnRevengeKill(string shooter, string target, int rp)
    {
        if (shooter == SAUser.DEVICE_ID)
        {
            string why = "";

            string rp_shader                            = string.Empty;
            rp_shader                                   = why + "+" + rp + " ";

            scopeControl.scope.serialMessages.AddWord(rp_shader + Localization.GetTranslationForWord(Localization.GetWord("GAME_SERIES_REVENGE")), scopeControl.scope.serialMessages.GetRPColor());

            PlayerBattleStats.killername                = string.Empty;           // Kill row only in 1 game

            sound_RevengeKill = true;
        }
    }

    /// <summary>
    /// Announcer queue. While a run is pending, sound_CanPlaySound makes new calls return at once,
    /// and the 0.1 s wait picks up flags set by events arriving meanwhile. A headshot plays first
    /// (One Shot if it was also a one-hit kill), then first blood, combo and revenge, 0.5 s apart.
    /// For example, headshot, first blood and combo 2 play HeadShot, then FirstBlood after 0.5 s
    /// (stopped at 2.0 s), then TripleKill after 1.0 s (stopped at 2.5 s).
    /// </summary>
    private System.Collections.IEnumerator PlaySounds()
    {
        if (sound_CanPlaySound)
        {
            sound_CanPlaySound = false;
            yield return new WaitForSeconds(0.1f);
            float waitTime = 0;

            if (sound_HeadShoot)
            {
                // A one-hit kill without a headshot plays no sound of its own; its flag only
                // changes which headshot clip is chosen.
                if(sound_OneHitKill)
                {
                    Sounds.game.PlaySound("One Shot");
                }
                else
                {
                    Sounds.game.PlaySound("HeadShot");
                }
                waitTime += 0.5f;
            }
            if (sound_FirstBlood)
            {
                // Each later clip is delayed by the accumulated waitTime. DestroySound stops it
                // one second after the next slot would begin.
                GameObject soundFirstBloodGO            = Sounds.game.PlaySoundDelayedGO("FirstBlood", waitTime);
                waitTime += 0.5f;
                StartCoroutine(DestroySound(soundFirstBloodGO, waitTime));   
            }
            if (sound_ComboKill)
            {
                GameObject soundComboKillGO;
                if (sound_combo == 1)
                {
                    soundComboKillGO = Sounds.game.PlaySoundDelayedGO("DoubleKill", waitTime);
                }
                else if (sound_combo == 2)
                {
                    soundComboKillGO = Sounds.game.PlaySoundDelayedGO("TripleKill", waitTime);
                }
                else if (sound_combo == 3)
                {
                    soundComboKillGO = Sounds.game.PlaySoundDelayedGO("Butchery", waitTime);
                }
                else
                {
                    soundComboKillGO = Sounds.game.PlaySoundDelayedGO("Unstoppable", waitTime);
                }
                waitTime += 0.5f;
                StartCoroutine(DestroySound(soundComboKillGO, waitTime));   
            }
            if (sound_RevengeKill)
            {
                GameObject soundRevengeKillGO           = Sounds.game.PlaySoundDelayedGO("Revenge", waitTime);
                waitTime += 0.5f;
                StartCoroutine(DestroySound(soundRevengeKillGO, waitTime));   
            }

            // Flags are cleared once every clip is scheduled; the delayed playback continues after
            // this coroutine ends.
            sound_CanPlaySound = true;

            sound_FirstBlood = false;
            sound_OneHitKill = false;
            sound_HeadShoot = false;
            sound_RevengeKill = false;
            sound_ComboKill = false;
        }
    }

    /// <summary>
    /// Stops a delayed announcer clip after waitTime plus one second. A clip scheduled when
    /// waitTime reached 1.0 is stopped after 2.0 s.
    /// </summary>
    private System.Collections.IEnumerator DestroySound(GameObject sound, float waitTime)
    {
        yield return new WaitForSeconds(waitTime + 1f);
        Sounds.game.StopSound(sound);
    }

    /// <summary>
    /// Teardown before leaving the scene, called from the end and leave paths or from OnDestroy. It
    /// stops the ping coroutine by name. With SocketServerLink present, it removes the handlers and
    /// destroys the bundle-loaded weapon, hand, enemy, map, sound and tuning texture assets,
    /// nulling each reference. It then resets the current item to weapon and sets destroyflag.
    /// Without SocketServerLink, nothing is released and destroyflag stays false.
    /// </summary>
    private void PrepareForDestroy()
    {
        StopCoroutine("GamePong");

        if (SocketServerLink.Instance != null)
        {
            SocketServerLink.Instance.OnGameLoaded              -= OnGameLoaded;
            SocketServerLink.Instance.OnGameTimerTick           -= OnGameTimerTick;
            SocketServerLink.Instance.OnEnemyExitRoom           -= OnEnemyExitRoom;
            SocketServerLink.Instance.OnEnemyLookAtTarget       -= OnEnemyLookAtTarget;
            SocketServerLink.Instance.OnEnemyFire               -= OnEnemyFire;
            SocketServerLink.Instance.OnTakeDamage              -= OnTakeDamage;
            SocketServerLink.Instance.OnRespawn                 -= OnRespawn;
            SocketServerLink.Instance.OnGameEnd                 -= OnGameEnd;
            SocketServerLink.Instance.OnUpdateStatistic         -= OnUpdateStatistic;
            SocketServerLink.Instance.OnPlayerExitRoom          -= OnPlayerExitRoom;
            SocketServerLink.Instance.OnSuccessLeavedGame       -= OnForceLeaveResponse;
            SocketServerLink.Instance.OnVoteTimerTick           -= OnVoteTimerTick;

            SocketServerLink.Instance.OnGameplayEnd             -= OnGameplayEnd;
            SocketServerLink.Instance.OnRestartGame             -= OnRestartGame;
            SocketServerLink.Instance.OnReloadError             -= OnReloadError;

            SocketServerLink.Instance.OnKill                    -= OnKill;
            SocketServerLink.Instance.OnAddStatisticPlayer      -= OnAddStatisticPlayer;
            SocketServerLink.Instance.OnRemoveStatisticPlayer   -= OnRemoveStatisticPlayer;

            SocketServerLink.Instance.OnMapPlayers              -= OnMapPlayers;
            SocketServerLink.Instance.OnGameChat                -= OnGameChat;
            SocketServerLink.Instance.OnBonusHited              -= OnBonusHited;
            SocketServerLink.Instance.OnBonusSpawned            -= OnBonusSpawned;

            SocketServerLink.Instance.OnFirstBlood              -= OnFirstBlood;
            SocketServerLink.Instance.OnHeadshoot               -= OnHeadshoot;
            SocketServerLink.Instance.OnOneHitKill              -= OnOneHitKill;
            SocketServerLink.Instance.OnFastKill                -= OnFastKill;
            SocketServerLink.Instance.OnAssistKill              -= OnAssistKill;
            SocketServerLink.Instance.OnRevengeKill             -= OnRevengeKill;
            SocketServerLink.Instance.OnComboKill               -= OnComboKill;

            SocketServerLink.Instance.OnVotedReplay             -= OnVotedReplay;

            SocketServerLink.Instance.OnQuestProgress           -= OnQuestProgress;
            SocketServerLink.Instance.OnBoosterOn               -= OnBoosterOn;


            enemyFinder.OnEnemyLookAt                           -= OnMyselfLookAtEnemy;
            gameShoot.OnFire                                    -= OnFire;
            gameShoot.OnCheckHit                                -= OnCheckHit;
            gameShoot.OnReloadEnd                               -= OnReloadEnd;


            battleStatistic.OnRespawnTimerEnd                   -= OnRespawnTimerEnd;
            battleStatistic.OnExitButtonClick                   -= OnForceLeaveRequest;
            battleStatistic.OnReplayClickEvent                  -= OnReplayClickEvent;
            battleStatistic.OnVoteTimerEnd                      -= OnVoteTimerEnd;

            // Exceptions while the active weapon's models are released are caught and ignored, so
            // the remaining cleanup still runs.
            try
            {
                Weapon weapone                                      = Weapons.GetActiveWeapon();

                for (int i = 0; i < weapone.bundleOptions.gameModel.Count; i++)
                {
                    if (weapone.bundleOptions.gameModel[i] != null)
                    {
                        // DestroyImmediate with allowDestroyingAssets true also destroys asset
                        // objects, not only scene instances. Each slot is nulled, so a later
                        // teardown skips it.
                        DestroyImmediate(weapone.bundleOptions.gameModel[i], true);
                        weapone.bundleOptions.gameModel[i] = null;
                    }
                }

                if (weapone.bundleOptions.caseModel != null)
                {
                    DestroyImmediate(weapone.bundleOptions.caseModel, true);
                    weapone.bundleOptions.caseModel         = null;
                }
            }
            catch (System.Exception)
            {
            }

            // Shared static holders keep the loaded hand, enemy pose and map prefabs. Each
            // non-null one is destroyed and nulled, so the next battle scene loads them again.
            if (Hands.hands.model != null)
            {
                DestroyImmediate(Hands.hands.model, true);
                Hands.hands.model                                       = null;
            }

            if (EnemyCharacter.enemy.sitPrefab != null)
            {
                DestroyImmediate(EnemyCharacter.enemy.sitPrefab, true);
                EnemyCharacter.enemy.sitPrefab                          = null;
            }

            if (EnemyCharacter.enemy.standPrefab != null)
            {
                DestroyImmediate(EnemyCharacter.enemy.standPrefab, true);
                EnemyCharacter.enemy.standPrefab                        = null;
            }

            if (EnemyCharacter.enemy.lyingPrefab != null)
            {
                DestroyImmediate(EnemyCharacter.enemy.lyingPrefab, true);
                EnemyCharacter.enemy.lyingPrefab                        = null;
            }

            if (GameEnvironment.environmentGame.mapPrefab != null)
            {
                DestroyImmediate(GameEnvironment.environmentGame.mapPrefab, true);
                GameEnvironment.environmentGame.mapPrefab               = null;
            }

            if (GameEnvironment.environmentGame2.mapPrefab != null)
            {
                DestroyImmediate(GameEnvironment.environmentGame2.mapPrefab, true);
                GameEnvironment.environmentGame2.mapPrefab              = null;
            }

            if (GameEnvironment.environmentGame3.mapPrefab != null)
            {
                DestroyImmediate(GameEnvironment.environmentGame3.mapPrefab, true);
                GameEnvironment.environmentGame3.mapPrefab              = null;
            }

            if (GameEnvironment.environmentGame5.mapPrefab != null)
            {
                DestroyImmediate(GameEnvironment.environmentGame5.mapPrefab, true);
                GameEnvironment.environmentGame5.mapPrefab              = null;
            }

            // Every entry held by the game and weapon sound players is destroyed and each list is
            // emptied, so no sound from this battle stays cached.
            int max_music                                       = Sounds.game.sounds.Count;
            for (int i = 0; i < max_music; i++)
			{
                DestroyImmediate(Sounds.game.sounds[i], true);
            }
            Sounds.game.sounds.Clear();

            int max_sounds                                      = Sounds.weapon.sounds.Count;
            for (int i = 0; i < max_sounds; i++)
            {
                DestroyImmediate(Sounds.weapon.sounds[i], true);
            }
            Sounds.weapon.sounds.Clear();

            // Bundle textures of every tuning entry are destroyed and each list is cleared;
            // entries with no textures are skipped.
            foreach (var next in Tunings.tuningsbundle)
            {
                if (next.bundleOptions.tex2D.Count != 0)
                {
                    for (int i = 0; i < next.bundleOptions.tex2D.Count; i++)
                    {
                        DestroyImmediate(next.bundleOptions.tex2D[i], true);
                    }
                    next.bundleOptions.tex2D.Clear();
                }
            }

            SniperArena.currentItem                             = SniperArena.Items.weapon;

            if (SniperArena.APP_DEBUGMODE) Debug.Log("Clear memory complete");

            destroyflag                                         = true;
        }
        else
        {
            Debug.LogWarning("SocketServer not found. On destroy event");
        }
    }

    /// <summary>
    /// Clears the static instance. If no end or leave path has completed the teardown, it runs it
    /// now, for example when the scene is unloaded some other way.
    /// </summary>
    private void OnDestroy()
    {
        _instance                                           = null;

        if (!destroyflag)
        {
            PrepareForDestroy();
        }
    }
}
