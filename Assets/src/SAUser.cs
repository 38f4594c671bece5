/*
 * Static fields hold the logged-in player's profile, squad, social and booster state, and helper
 * methods read or rebuild parts of it from server data. The Update methods replace whole lists
 * with incoming SFS data, while the booster handlers set flags or an end time and clear
 * booster_pending when an answer arrives. Platoons are stored by type, so a type doubles as the
 * array slot.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

// The logged-in player's state: filled by ConnectionControl.OnLoginSuccess and the SocketServer responses.
public static class SAUser
{
    public static string DEVICE_ID;
    public static string GAME_LOGIN_TOKEN;
    public static string PLAYER_NAME;
    public static string PLAYER_START_NAME;
    /// <summary>
    /// Compared with other players' ids to tell whether a profile on screen is the player's own.
    /// </summary>
    public static int USER_DB_ID;

    public static int flag_id;
    public static int flag_region_id;
    public static int avatar_id;
    public static List<int> avatars = new List<int>();
    public static List<int> flags = new List<int>();
    public static int free_rename;
    public static int goose;

    public static Squad squad;
    public static int squad_id;
    public static string squad_name;
    public static bool leaved_squad;
    public static List<SquadInvite> squad_invites = new List<SquadInvite>();
    public static List<SquadRequest> my_requests = new List<SquadRequest>();
    /// <summary>
    /// Unlike my_requests this starts as null until UpdateRequests runs, which is why
    /// HasSquadRequest and RemoveSquadRequest check for null.
    /// </summary>
    public static List<SquadRequest> squad_requests;
    public static SquadDiplomacy diplomacy;
    public static int t_own;
    public static int t_owned;
    public static Platoon[] platoons = new Platoon[100]; // by platoon type (types are two-digit)

    public static int dq_rank;
    public static int league;
    public static int[] cups;
    public static int sel_cup;
    public static Achievements achievements;
    public static int gift_dollars;
    public static int gift_crystals;
    public static bool is_employer;
    public static bool is_donater;
    public static int adv_engine;
    public static int vip_progress;
    public static int vip_status;
    public static int starter_pack_time;
    public static int battles_counter;
    public static int ret_day;
    public static int ret_day_360;
    public static int ret_battles;
    public static int ret_wins;
    public static int tutorial_stage;
    public static int[] friends;

    public static int chat_region;
    public static int chat_ban;
    public static int chat_messages;
    public static int current_online;

    public static bool tf_zoom;
    public static bool ir_button;
    public static bool tpar_switch;
    public static bool relocation;

    public static bool user_loaded;
    public static int my_team;
    public static int respawn_cost;

    public static int[] boosters;
    public static bool booster_health;
    public static bool booster_bullet;
    public static long booster_location; // end time (ms) while on, 0 when off
    public static bool booster_pending;
    /// <summary>
    /// One flag per booster type, indexed by the type's int value, so only values 0 to 2 fit.
    /// </summary>
    static bool[] booster_permanent = new bool[3];

    public static bool IsDefaultName { get { return PLAYER_START_NAME == "PLAYER"; } }

    /// <summary>
    /// Inclusive bound: with NEWBIE_BATTLES_COUNTER at 10, a player with 10 battles is still a
    /// novice and one with 11 is not.
    /// </summary>
    public static bool isNovice { get { return battles_counter <= ServerData.NEWBIE_BATTLES_COUNTER; } }

    public static bool tf_zoom_active { get { return tf_zoom; } }

    public static string GetFullName()
    {
        return Util.GetFullName(PLAYER_NAME, squad != null ? squad.name : string.Empty, false, 0, t_own);
    }

    public static bool IsTutorial()
    {
        // Both bounds are exclusive: stages 101 to 403 count as tutorial, while 100 and 404 do
        // not.
        return tutorial_stage > 100 && tutorial_stage < 404;
    }

    public static int GetTutorialStage()
    {
        return tutorial_stage;
    }

    public static int starter_pack_time_end()
    {
        // End time in the units of starter_pack_time, which StarterPack compares with the current
        // Unix seconds.
        return starter_pack_time + ServerData.STARTER_PACK_TIME;
    }

    public static void ResetChatRegion()
    {
        // Takes the chat region tied to the player's flag in the server's flag table.
        chat_region = ServerData.flagInfo[flag_id].chat_region;
    }

    public static void UpdateFriends(ISFSObject data)
    {
        friends = data.GetIntArray("friends");
    }

    public static void UpdateInvites(ISFSArray data)
    {
        // A fresh list on each call, so invites absent from the new data are dropped.
        squad_invites = new List<SquadInvite>();
        foreach (ISFSObject o in data)
            squad_invites.Add(new SquadInvite(o));
    }

    public static void UpdateRequests(ISFSArray data)
    {
        squad_requests = new List<SquadRequest>();
        foreach (ISFSObject o in data)
            squad_requests.Add(new SquadRequest(o));
    }

    public static bool HasInvite(int squad_id)
    {
        return squad_invites.Exists(i => i.squad_id == squad_id);
    }

    public static bool HasRequest(int squad_id)
    {
        return my_requests.Exists(r => r.squad_id == squad_id);
    }

    public static bool HasSquadRequest(int user_id)
    {
        return squad_requests != null && squad_requests.Exists(r => r.user_id == user_id);
    }

    public static void RemoveSquadRequest(int user_id)
    {
        if (squad_requests != null)
            squad_requests.RemoveAll(r => r.user_id == user_id);
    }

    public static Platoon MemberOfPlatoon(int id)
    {
        // Scans all 100 slots, skipping empty ones; the first platoon with a matching id is
        // returned.
        foreach (var p in platoons)
            if (p != null && p.id == id)
                return p;
        return null;
    }

    public static Platoon MemberOfPlatoonType(int type)
    {
        // Direct index by type; a type outside 0 to 99 throws IndexOutOfRangeException.
        return platoons[type];
    }

    public static void RemovePlatoonType(int type)
    {
        platoons[type] = null;
    }

    public static void OnBuyItem(ShopItem item)
    {
        // Only avatars, flags and squad emblems are recorded; an emblem bought with no squad, or
        // any other group, leaves the state unchanged.
        if (item.group == Shop.Groups.Avatars)
            avatars.Add(item.item_id);
        else if (item.group == Shop.Groups.Flags)
            flags.Add(item.item_id);
        else if (item.group == Shop.Groups.Emblems && squad != null)
            squad.emblems.Add(item.item_id);
    }

    public static bool GetBoosterState(SniperArena.BoosterTypes type)
    {
        switch (type)
        {
            case SniperArena.BoosterTypes.health: return booster_health;
            case SniperArena.BoosterTypes.bullet: return booster_bullet;
            // Any type other than health and bullet is read as the location booster, which is on
            // while an end time is stored.
            default: return booster_location != 0;
        }
    }

    public static bool GetBoosterPermanentState(SniperArena.BoosterTypes type)
    {
        return booster_permanent[(int)type];
    }

    // seconds left of the location booster
    public static long GetBoosterValue(SniperArena.BoosterTypes type)
    {
        // Max before dividing keeps an expired booster at 0; e.g. 4500 ms left gives 4 seconds,
        // since integer division truncates.
        return System.Math.Max(0, booster_location - Util.GetUTCUnixTimeMSecs()) / 1000;
    }

    static void SetBooster(int type, bool on)
    {
        booster_pending = false;
        switch ((SniperArena.BoosterTypes)type)
        {
            case SniperArena.BoosterTypes.health: booster_health = on; break;
            case SniperArena.BoosterTypes.bullet: booster_bullet = on; break;
            // On stores an end time BONUS_LOCATION_TIME seconds ahead in milliseconds, the 1000L
            // keeping the product in long arithmetic; off stores 0, which GetBoosterState reads as
            // inactive.
            default: booster_location = on ? Util.GetUTCUnixTimeMSecs() + ServerData.BONUS_LOCATION_TIME * 1000L : 0; break;
        }
    }

    public static void OnBoosterOn(int type)
    {
        SetBooster(type, true);
    }

    public static void OnBoosterOff(int type)
    {
        SetBooster(type, false);
    }

    public static void OnBoosterPermanent(int type)
    {
        booster_pending = false;
        booster_permanent[type] = true;
    }

    public static void OnBoosterPermanentOff(int type)
    {
        booster_permanent[type] = false;
        // Clears both the permanent flag and the timed state of that booster.
        SetBooster(type, false);
    }

    public static void OnBoosterRejected(int type)
    {
        // Only the waiting flag is cleared; the booster state stays as it was.
        booster_pending = false;
    }
}
