/*
 * One point on a territory map. Its layout fields come from server data, and its live battle state
 * is later filled in by WarTerritory.UpdateNodes. Its timers are measured against the synced
 * clock. The copy constructor duplicates every field, so cloned territories own independent nodes.
 */
using Sfs2X.Entities.Data;
using UnityEngine;

public class WarNode
{
    public int id;
    public int territory_id;
    public int x;
    public int y;
    public int owner;
    public bool is_base;
    public string map;

    public int battle_timer;
    public int cooldown_timer;
    public long battle_start;
    public long cooldown_start;
    public int attackers_count;
    public int defenders_count;
    public int score;

    public WarNode(WarNode a)
    {
	this.id = a.id;
	this.territory_id = a.territory_id;
	this.x = a.x;
	this.y = a.y;
	this.owner = a.owner;
	this.is_base = a.is_base;
	this.map = a.map;

	this.battle_timer= a.battle_timer;
	this.cooldown_timer= a.cooldown_timer;
	this.battle_start= a.battle_start;
	this.cooldown_start= a.cooldown_start;
	this.attackers_count= a.attackers_count;
	this.defenders_count= a.defenders_count;
	this.score= a.score;
    }

    public WarNode(ISFSObject o)
    {
        this.id = o.GetInt("id");
        this.territory_id = o.GetInt("territory_id");
        this.x = o.GetInt("x");
        this.y = o.GetInt("y");
        this.owner = o.GetInt("owner");
        this.map = o.GetUtfString("map");
        // Converts the server's int flag to bool: any nonzero value means a base.
        this.is_base = o.GetInt("base") != 0 ? true : false;
    }

    public WarNode()
    {
    }

    /// <summary>
    /// battle_start is in milliseconds and battle_timer in seconds. Example: start 1,000,000, timer
    /// 60, now 1,030,500 gives (1,060,000 − 1,030,500)/1000 = 29. Returns −1 when no battle was
    /// started or it has ended.
    /// </summary>
    public int GetBattleTimeLeft()
    {
        if (this.battle_start == 0)
        {
            return -1;
        }
                    
		long now = Util.GetUTCUnixTimeMSecs ();
		if (now > this.battle_start+this.battle_timer*1000) {
			return -1;
		}
	
                return (int)(((this.battle_start + this.battle_timer * 1000) - now)/1000);
    }
       
        public int GetCooldownTimeLeft()
        {
            if (this.cooldown_start == 0)
            {
                return -1;
            }
                    
		long now = Util.GetUTCUnixTimeMSecs();
		// A cooldown that starts in the future also reports −1, the same as no cooldown.
		if (now< this.cooldown_start) {
			return -1;
		}
		if (now > this.cooldown_start + this.cooldown_timer*1000)
		{
			return -1;
		}
                return (int)(((this.cooldown_start + this.cooldown_timer*1000) -now)/1000);
            }
	
}
