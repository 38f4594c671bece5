/*
 * Defines the message vocabulary used by the SmartFox-based socket client, plus shutdown and
 * reload handling for the SocketServer partial class. It also holds WebFormRequest, a component
 * that posts an HTTP form and returns parsed JSON. ExtensionRequests names outgoing commands,
 * which RequestToString turns into strings. ExtensionResponses lists reply kinds, and the
 * delegates give handler signatures for them. WebFormRequest assembles its form from configured
 * fields plus a client timestamp and posts it to the web server address joined with an action
 * path. It reports the result through OnResponse or OnError.
 */
using UnityEngine;
using System.Collections;
using System;
using Sfs2X.Logging;
using Sfs2X.Requests.MMO;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X;
using SimpleJSON;
using Sfs2X.Requests;

public partial class SocketServer : MonoBehaviour
{

    /// <summary>
    /// Every member has an explicit value, running 0 to 140 with no gaps, so adding a member
    /// elsewhere does not renumber the rest. RequestToString returns the member name, so renaming a
    /// member changes the command text it produces.
    /// </summary>
    public enum ExtensionRequests
    {
        /// <summary>
        /// As value 0, ping is also what default(ExtensionRequests) and an unset field of this type
        /// read as.
        /// </summary>
        ping = 0,
        creategame = 1,
        findgame = 2,
        userloadgame = 3,
        lookatenemy = 4,
        playerfire = 5,
        checkhit = 6,
        checkreload = 7,
        checkrespawn = 8,
        forcerespawn = 9,
        checkstayplayeringame = 10,
        /// <summary>
        /// Weapons (11–14), helmets (16–19), weapon parts (21–24) and helmet parts (25–28) each
        /// follow the same buy, check delivery, force delivery, install sequence.
        /// </summary>
        buyweapon = 11,
        checkweapondelivery = 12,
        forceweapondelivery = 13,
        installweapon = 14,
        smart_rifle_upgrade = 15,
        buyhelmet = 16,
        checkhelmetdelivery = 17,
        forcehelmetdelivery = 18,
        installhelmet = 19,
        smart_helmet_upgrade = 20,
        buyweaponpart = 21,
        checkweaponpartdelivery = 22,
        forceweaponpartdelivery = 23,
        installweaponpart = 24,
        buyhelmetpart = 25,
        checkhelmetpartdelivery = 26,
        forcehelmetpartdelivery = 27,
        installhelmetpart = 28,
        setupnicknameandflag = 29,
        checkstamina = 30,
        staminadonate = 31,
        forceleavegame = 32,
        voteforreplay = 33,
        levelup = 34,
        checkmoney = 35,
        rankpointsup = 36,
        savelanguage = 37,
        facebooklogin = 38,
        facebookstamina = 39,
        killme = 40,
        updategamestatistic = 41,
        buyweaponcamo = 42,
        checkandroidpurchase = 43,
        getratings = 44,
        gamechat = 45,
        bonuscheckhit = 46,
        facebookupdate = 47,
        buytuning = 48,
        buy_shop_item = 49,
        get_player_profile = 50,
        change_profile_data = 51,
        get_achievement_reward = 52,
        squad_get_data = 53,
        squad_create = 54,
        squad_join_public = 55,
        squad_request_join = 56,
        squad_invite = 57,
        squad_accept_invite = 58,
        squad_reject_invite = 59,
        squad_change_member_status = 60,
        squad_dismiss_member = 61,
        squad_leave = 62,
        squad_change_data = 63,
        squad_search = 64,
        squad_expand = 65,
        squad_accept_request = 66,
        squad_reject_request = 67,
        squad_get_requests = 68,
        squad_get_rating = 69,
        squad_get_diplomacy = 70,
        squad_alliance_invite = 71,
        squad_alliance_accept = 72,
        squad_alliance_reject = 73,
        squad_alliance_break = 74,
        tutorial_stage = 75,
        tutorial_stage_game = 76,
        reset_progress = 77,
        get_player_profile_achievements = 78,
        get_cup_rating = 79,
        use_booster = 80,
        buy_booster_in_battle = 81,
        off_booster = 82,
        friend_add = 83,
        friend_remove = 84,
        friend_search = 85,
        friends_get_rating = 86,
        ir_work_time = 87,
        transfer_gift = 88,
        check_rewards = 89,
        check_ad_bonus = 90,
        chat_enter = 91,
        chat_leave = 92,
        chat_send_msg = 93,
        chat_region = 94,
        war_get_bids = 95,
        war_bid_up = 96,
        war_get_nodes = 97,
        war_attack_node = 98,
        get_video_reward = 99,
        tournament_register = 100,
        tournament_get_info = 101,
        rated_app = 102,
        donate_and_replay = 103,
        chat_lift_ban = 104,
        merc_status = 105,
        merc_hire = 106,
        merc_get_rating = 107,
        merc_get_contracts = 108,
        merc_get_mercs = 109,
        merc_prolong_contract = 110,
        merc_fishing_start = 111,
        merc_fishing_end = 112,
        merc_fishing_hire = 113,
        change_sensitivity = 114,
        remove_goose = 115,
        smart_helmet_setup = 116,
        smart_rifle_setup = 117,
        alliance_get_registration = 118,
        alliance_register = 119,
        alliance_get_qualification = 120,
        alliance_enter_qualification = 121,
        get_t_owned = 122,
        onesignal_id = 123,
        change_push_settings = 124,
        select_cup = 125,
        squad_select_cup = 126,
        platoon_get_data = 127,
        platoon_create = 128,
        platoon_invite = 129,
        platoon_leave = 130,
        platoon_change_member_status = 131,
        platoon_accept_invite = 132,
        platoon_reject_invite = 133,
        platoon_dismiss_member = 134,
        platoon_get_ratings = 135,
        platoon_change_data = 136,
        platoon_register = 137,
        platoon_get_registration = 138,
        platoon_get_battle = 139,
        platoon_enter_battle = 140,
    };

    /// <summary>
    /// Every member has an explicit value, running 0 to 190 with no gaps. A request and its reply
    /// do not share a number: squad_create is request 54, while squad_create_ok is response 93.
    /// </summary>
    public enum ExtensionResponses
    {
        /// <summary>
        /// As value 0, error is what default(ExtensionResponses) and any unset field of this type
        /// read as.
        /// </summary>
        error = 0,
        pong = 1,
        gameCreated = 2,
        findGameResponse = 3,
        userLoadGameResponse = 4,
        gameTimerTick = 5,
        enemyLookAtTarget = 6,
        enemyFire = 7,
        takeDamage = 8,
        respawn = 9,
        gameend = 10,
        onplayerexit = 11,
        statisticupdate = 12,
        criticalerror = 13,
        dollarsupdate = 14,
        crystalsupdate = 15,
        weaponbuyed = 16,
        weapondelivered = 17,
        weaponinstalled = 18,
        weaponpartbuyed = 19,
        weaponpartdelivered = 20,
        weaponpartinstalled = 21,
        helmetpartbuyed = 22,
        helmetpartdelivered = 23,
        helmetpartinstalled = 24,
        stamina = 25,
        helmetbuyed = 26,
        helmetdelivered = 27,
        helmetinstalled = 28,
        successleavedgame = 29,
        firstblood = 30,
        headshoot = 31,
        onehitkill = 32,
        combokill = 33,
        fastkiller = 34,
        killassist = 35,
        revengekill = 36,
        votedforreplay = 37,
        voteTimerTick = 38,
        gameplayend = 39,
        restartgame = 40,
        onreloaderror = 41,
        gamebattleresults = 42,
        leveluped = 43,
        rankpointsuped = 44,
        facebookreward = 45,
        weaponcamobuyed = 46,
        addstatisticplayer = 47,
        removestatisticplayer = 48,
        kill = 49,
        androidpurchasesuccess = 50,
        ammolevel = 51,
        onmapplayers = 52,
        joinedtogame = 53,
        prevweekratings = 54,
        weekratings = 55,
        alltimeratings = 56,
        friendsweekratings = 57,
        friendsalltimeratings = 58,
        leagueratings = 59,
        championratings = 60,
        ratingreward = 61,
        gamechat = 62,
        bonushit = 63,
        bonusspawn = 64,
        specialreward = 65,
        specialreward1 = 66,
        weaponcamoremoved = 67,
        tuningremoved = 68,
        tuningbuyed = 69,
        dailyquestinfo = 70,
        dailyquestprogress = 71,
        dailyquestreward = 72,
        achievementprogress = 73,
        achievementreward = 74,
        shop_buy_ok = 75,
        player_profile = 76,
        squad_data_ok = 77,
        squad_other_data_ok = 78,
        squad_error = 79,
        squad_leave_ok = 80,
        squad_invite_ok = 81,
        squad_search_ok = 82,
        squad_request_join_ok = 83,
        squad_kicked = 84,
        squad_requests_ok = 85,
        squad_prev_week_ratings = 86,
        squad_week_ratings = 87,
        squad_champion_ratings = 88,
        squad_all_time_ratings = 89,
        squad_tournament_ratings = 90,
        squad_alliance_ratings = 91,
        squad_invites_ok = 92,
        squad_create_ok = 93,
        squad_reward = 94,
        squad_duplicate_name = 95,
        squad_diplomacy_ok = 96,
        squad_alliance_ok = 97,
        squad_alliance_error = 98,
        squad_change_league = 99,
        tutorial_stage_ok = 100,
        change_league = 101,
        progress_achievement = 102,
        player_profile_achievements = 103,
        cup_rating = 104,
        region_rating = 105,
        booster_on = 106,
        booster_off = 107,
        booster_rejected = 108,
        booster_permanent = 109,
        battle_player_tuning = 110,
        change_profile_data_ok = 111,
        money_exp_update = 112,
        reset_progress_ok = 113,
        friend_add_ok = 114,
        friend_remove_ok = 115,
        friend_list_update = 116,
        friend_search_ok = 117,
        armory_update = 118,
        gift_size_update = 119,
        gift_reward_dollars = 120,
        gift_reward_crystals = 121,
        popup_new_item = 122,
        chat_enter_ok = 123,
        chat_enter_error = 124,
        chat_leave_ok = 125,
        chat_new_msg = 126,
        chat_count_changed = 127,
        chat_message_count = 128,
        chat_message_plus = 129,
        chat_region_rating = 130,
        war_bids_update = 131,
        war_bid_ok = 132,
        war_bid_error = 133,
        war_bid_outbid = 134,
        war_bid_returned = 135,
        war_nodes_update = 136,
        war_attack_ok = 137,
        war_attack_error = 138,
        territories_reward = 139,
        war_start_battle = 140,
        war_end_battle = 141,
        server_restart = 142,
        user_team = 143,
        tournament_info_ok = 144,
        commander_promotion = 145,
        chat_ban = 146,
        tournament_reward = 147,
        alliance_reward = 148,
        spy_battle = 149,
        vip_status_changed = 150,
        daily_reward = 151,
        merc_status_ok = 152,
        merc_hire_ok = 153,
        merc_hire_error = 154,
        merc_rating_ok = 155,
        merc_mercs_ok = 156,
        merc_contracts_ok = 157,
        merc_contract_info = 158,
        merc_reward = 159,
        merc_employer_reward = 160,
        merc_employer_refund = 161,
        merc_top5_rating = 162,
        merc_fishing_update = 163,
        smart_rifle_upgrade_ok = 164,
        smart_rifle_upgrade_error = 165,
        smart_helmet_upgrade_ok = 166,
        smart_helmet_upgrade_error = 167,
        alliance_registration = 168,
        alliance_register_ok = 169,
        alliance_register_failed = 170,
        alliance_qualification = 171,
        alliance_enter_qualification_ok = 172,
        alliance_enter_qualification_failed = 173,
        t_owned_ok = 174,
        merc_employer_reward_offline = 175,
        avatars_update = 176,
        flags_update = 177,
        sku_item_received = 178,
        platoon_data_ok = 179,
        platoon_other_data_ok = 180,
        platoon_create_ok = 181,
        platoon_leave_ok = 182,
        platoon_invite_ok = 183,
        platoon_invites_ok = 184,
        platoon_register_ok = 185,
        platoon_registration = 186,
        platoon_battle = 187,
        platoon_enter_battle_ok = 188,
        platoon_ratings = 189,
        platoon_reward = 190,
    };




    /// <summary>
    /// Besides the player name and spawn id, the handler gets the raw ISFSObject so it can read any
    /// additional keys.
    /// </summary>
    public delegate void OnPlayerAndSpawnDgt(string playername, int spawnid, ISFSObject adddata);
    public delegate void OnRankpointsDgt(string shooter, string target, int rp);
    public delegate void OnTakeDamageDgt(string shooter, string target, double health, double s_h);
    public delegate void OnComboKillDgt(string shooter, string target, int combo, int rp);
    public delegate void OnEnemyLookAtTargetDgt(string enemyName, string targetName);
    public delegate void OnEnemyFireDgt(string shooter, string target, float bulletSpeed);
    public delegate void OnShopItemDgt(ShopItem item);
    /// <summary>
    /// Both stamps are longs, in the order client time first, then server time.
    /// </summary>
    public delegate void OnPongDgt(long clientTime, long serverTime);
    public delegate void OnStringDgt(string stringvalue);
    public delegate void OnIntDgt(int intvalue);
    public delegate void OnSocketServerDgt();
    public delegate void OnIntStringDgt(int type, string name);
    public delegate void OnIntIntDgt(int type, int parttype);
    public delegate void OnIntIntStringDgt(int type, int parttype, string name);
    public delegate void OnIntIntIntDgt(int type, int parttype, int stage);
    public delegate void OnFloatIntIntDgt(float type, int parttype, int stage);
    /// <summary>
    /// Carries an item type followed by two pairs of a type and its remaining uses.
    /// </summary>
    public delegate void On5IntDgt(int item_type, int camo_type, int camo_leftuses, int handling_type, int handling_leftusers);
    public delegate void OnBoolDgt(bool boolvalue);
    public delegate void OnRewardDgt(BattleResults.Reward reward);
    public delegate void OnLevelUpDgt(Money.MoneyTypes moneytype, int value);
    public delegate void OnBoosterRewardDgt(Money.MoneyTypes moneytype, long value);
    public delegate void OnBonusRewardDgt(BonusDialog.BonusValueType bonusytype, int value);
    public delegate void OnWeaponCamoBuyedDgt(int camotype);
    public delegate void OnTuningBuyedDgt(Tunings.TuningGroups group_type, int item_type, int tuning_type);
    public delegate void OnAchievementsDgt(Achievements a);
    /// <summary>
    /// These two hand the payload over unparsed; handlers must read their own keys from the array
    /// or object.
    /// </summary>
    public delegate void OnISFSArrayDgt(ISFSArray responsearray);
    public delegate void OnISFSObjectDgt(ISFSObject responseobject);
    public delegate void OnFriendListDgt(List<Friend> res);
    /// <summary>
    /// Passes the common reward fields already unpacked, plus the whole response for anything else.
    /// </summary>
    public delegate void OnSkuItemReceivedDgt(int id, int dollars, int crystals, int avatar, int flag, ISFSObject response);
    public delegate void OnSquadDgt(Squad sq);
    public delegate void OnSquadSearchDgt(List<Squad> res);
    public delegate void OnCupRatingDgt(List<CupRating> res);


    /// <summary>
    /// Subclass of the SmartFox client; the debug flag is passed straight to the base constructor.
    /// </summary>
    public class SmartFoxWrapper : SmartFox
    {

        public SmartFoxWrapper(bool debug)
            : base(debug)
        {
        }

        public void Send(IRequest request)
        {
            // Forwards the request unchanged to the base client.
            base.Send(request);
        }


    }

    /// <summary>
    /// The "g" format yields the member name, so ExtensionRequests.buyweapon gives "buyweapon". A
    /// cast integer with no matching member, such as (ExtensionRequests)141, gives "141".
    /// </summary>
    string RequestToString(ExtensionRequests req)
    {
        return req.ToString("g");
    }

    /// <summary>
    /// Empty body, so pausing leaves the connection and all flags as they are.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
    }

    void OnApplicationQuit()
    {
        // The flags are cleared first, so they read as disconnected even when smartFox is already
        // null.
        _isConnected = false;
        _isInited = false;
        _isLogged = false;

        if (smartFox != null)
        {
            // Listeners are removed before the logout and disconnect, so events those calls raise
            // do not reach game handlers during quit.
            smartFox.RemoveAllEventListeners();
            smartFox.Send(new Sfs2X.Requests.LogoutRequest());
            smartFox.Disconnect();
        }
        // Nulling the field makes later null checks treat the client as gone.
        smartFox = null;
    }

    public void ForceReloadApp()
    {
        // The order is: reset handlers, reset the selected item to weapon, close connections, then
        // load the scene.
        ResetDeligates();
        SniperArena.currentItem = SniperArena.Items.weapon;
        // Both disconnect calls run only when a connection is flagged as open.
        if (_isConnected)
        {
            Disconnect();
            DisconnectGame();
        }
        // Loading by name requires a scene called "Setplatform" in the build settings.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Setplatform");

    }
}

/// <summary>
/// A component that posts a form to the web server, started by an optional button or by calling
/// Send. Each Send runs its own coroutine with its own WWW, so several requests can be in flight at
/// once.
/// </summary>
public class WebFormRequest : MonoBehaviour
{
    [System.Serializable]
    public class Field
    {
        public string name;
        public string value;
    }

    public delegate void OnErrorDeligate(string message);

    public delegate void OnResponseDeligate(JSONNode jnode);

    /// <summary>
    /// Both callbacks may be null; each is checked before it is invoked.
    /// </summary>
    public OnResponseDeligate OnResponse;

    public OnErrorDeligate OnError;

    public tk2dUIItem btn;
    public List<Field> fields;

    /// <summary>
    /// Appended to the base address with no separator added. The default "/" posts to the base
    /// address followed by a slash.
    /// </summary>
    public string zendAction = "/";

    private string url = string.Empty;
    private WWWForm form;

    /// <summary>
    /// Holds the WWW objects still in flight. Each is added when its request starts and removed
    /// once it has finished.
    /// </summary>
    private List<WWW> downloads;

    /// <summary>
    /// Clears both callbacks and the action, and replaces the list and form, so a reused component
    /// no longer reports to its earlier caller.
    /// </summary>
    public void Reset()
    {
        this.OnResponse = null;
        this.OnError = null;
        this.zendAction = "/";
        this.url = string.Empty;
        try
        {
            downloads = new List<WWW>();
        }
        catch
        {
            Debug.LogWarning("List Reset Warning");
        }
        form = new WWWForm();
    }

    void Awake()
    {
        // Created in Awake because WebRequest adds to this list, and Send may be called before
        // Start runs.
        downloads = new List<WWW>();
    }

    // Use this for initialization
    void Start()
    {
        // With no button assigned, requests start only through Send.
        if (btn != null)
        {
            btn.OnClick += this.OnClick;
        }
        form = new WWWForm();
    }
    void OnClick()
    {
        Send();
    }
    public void Send()
    {
        // The coroutine is started by its name string.
        StartCoroutine("WebRequest");
    }

    private void SetForm()
    {
        // The form is rebuilt on each send, so field edits since the last send are included and no
        // field is added twice.
        form = new WWWForm();
        foreach (Field f in fields)
        {
            form.AddField(f.name, f.value, SniperArena.STRINGENCODING);
        }
        // clientTime is milliseconds since the Unix epoch as the text of a double. 1.5 s after the
        // epoch gives "1500", and fractional milliseconds can add decimals such as "1500.25".
        form.AddField("clientTime", (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds.ToString(), SniperArena.STRINGENCODING);
    }

    private void SetUrl()
    {
        url = string.Empty;
        url = SniperArena.WEBSERVERADRESS + this.zendAction;
    }

    private IEnumerator WebRequest()
    {
        this.SetUrl();
        this.SetForm();

        // A later Send or Reset can replace the url and form fields while this request waits. The
        // locals keep this request's own values, including the url used in the error message.
        string url_ = url;
        WWWForm form_ = form;

        // Constructing WWW with a form sends a POST, and the request starts at once.
        WWW www = new WWW(url_, form_);
        downloads.Add(www);

        // Suspends the coroutine until the download finishes or fails.
        yield return www;
        // Any non-empty error text takes the error path; only a response with no error text is
        // parsed as JSON.
        if (!string.IsNullOrEmpty(www.error))
        {
            string message = "Error while downloading url " + url_ + " and error: " + www.error;
            if (OnError != null) OnError(message);
            if (SniperArena.APP_DEBUGMODE)
            {
                Debug.LogWarning(message);
            }
        }
        else
        {
            var node = JSON.Parse(www.text);

            if (OnResponse != null) OnResponse(node);
            if (SniperArena.APP_DEBUGMODE)
            {
                Debug.Log(node);
            }
        }
        // Callbacks have already run by this point and receive only the message or the parsed
        // node, so disposing the WWW here does not affect them.
        downloads.Remove(www);
        www.Dispose();
        www = null;
    }
}
//End WebFormRequest
