/*
 * The static array is a fixed set of slots sized by Init, and slot indices serve as player ids.
 * AddPlayer fills the first empty slot or returns -1 when none is free, and ResetPlayer empties a
 * slot. The killer is held as a reference, so killer_id stays right after Sort moves the rows, and
 * it becomes -1 once the killer's slot is reset.
 */
using System;
using System.Linq;

// One row of the in-battle statistic; the static part holds the table (players[] slots, by battle)
public class PlayerBattleStats
{
    public static PlayerBattleStats[] players = new PlayerBattleStats[0];
    public static string killername = string.Empty;
    private static PlayerBattleStats killer;

    public string username;
    public int user_id;
    public string nickname;
    public int flag;
    public int kills;
    public int deaths;
    public int rankpointscurrent;
    public long rankpointsall;
    public int weapon_type;
    public int helmet_type;
    public string weaponname;
    public string helmetname;
    public int sel_cup;
    public int sel_cup_value;
    public string squad_name;
    public int avatar_id;
    public int weapon_camo;
    public int weapon_handling;
    public int helmet_camo;
    public int helmet_aero;
    public int team;
    public bool is_merc;
    public int merc_league;
    public int goose;
    public int t_own;
    public int last_booster_time;

    public bool myself { get { return username == SAUser.DEVICE_ID; } }

    public static int killer_id { get { return killer == null ? -1 : Array.IndexOf(players, killer); } }

    // 1 or 2: the team with more rankpoints in this battle, 0 on a tie
    public static int team_winner
    {
        get
        {
            // Index 0 is unused so team numbers index the sums directly, and rows with other team
            // values are ignored. For example, team 1 with 120 and 30 against team 2 with 150 is a
            // tie, giving 0.
            int[] sum = new int[3];
            foreach (var p in players)
                if (p != null && p.team >= 1 && p.team <= 2) sum[p.team] += p.rankpointscurrent;
            return sum[1] > sum[2] ? 1 : sum[2] > sum[1] ? 2 : 0;
        }
    }

    public static void Init(int maxplayers)
    {
        players = new PlayerBattleStats[maxplayers];
        killername = string.Empty;
        killer = null;
    }

    public static int GetPlayerIDByName(string name)
    {
        for (int i = 0; i < players.Length; i++)
            if (players[i] != null && players[i].username == name) return i;
        return -1;
    }

    public static int AddPlayer(string name)
    {
        // Returns -1 without adding when every slot is taken.
        int i = Array.IndexOf(players, null);
        if (i >= 0) players[i] = new PlayerBattleStats { username = name };
        return i;
    }

    public static void ResetPlayer(int id)
    {
        if (players[id] == killer) killer = null;
        players[id] = null;
    }

    public static void SetKiller(string name)
    {
        killername = name;
        int i = GetPlayerIDByName(name);
        // An unknown name still sets killername but clears killer, so killer_id gives -1.
        killer = i >= 0 ? players[i] : null;
    }

    public static void ResetKiller()
    {
        killer = null;
    }

    // Best first; in team battles team 1 fills the first half of the slots, team 2 the second
    public static void Sort()
    {
        // Ties on rankpoints go to fewer deaths; OrderBy is stable, so full ties keep their slot
        // order.
        var sorted = players.Where(p => p != null).OrderByDescending(p => p.rankpointscurrent).ThenBy(p => p.deaths).ToList();
        Array.Clear(players, 0, players.Length);
        if (SniperArena.battle_mode == 0)
        {
            sorted.CopyTo(players);
            return;
        }
        // Team 2 fills the second half while it has room and then spills into the first half.
        // Every other row fills the first half and moves to the second once the first is full. For
        // example, with 4 slots and three team 2 rows, slots 2 and 3 are taken and the third row
        // goes to slot 0.
        int a = 0, b = players.Length / 2;
        foreach (var p in sorted)
        {
            if (p.team == 2 ? b < players.Length : a >= players.Length / 2) players[b++] = p;
            else players[a++] = p;
        }
    }
}
