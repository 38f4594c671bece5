/*
 * Holds a war territory's metadata, bid, owner, attacker, registration and node graph. It is built
 * from a server object and refreshed in place by War's update methods and by UpdateNodes. The copy
 * constructor deep-copies nodes and connections, so a tournament copy can change independently. It
 * shares regInfo, strings and the icon texture with the source. CanAttackNode combines the local
 * user's squad, its role in this territory, node timers and graph adjacency to decide whether the
 * user may join a node's battle.
 */
using Sfs2X.Entities.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WarTerritory
{
    /// <summary>
    /// Values of WarNode.owner: 1 for a defender-held node and 2 for an attacker-held one.
    /// CanAttackNode compares against the same literals.
    /// </summary>
    public const int ATTACKER = 2;
    public const int DEFENDER = 1;

    public WarTerritoryRegInfo regInfo;

    public int registered_count;
    public int qualify_winner;
    public string qualify_winner_name;
    public int qualify_winner_emblem;
    
    public int id;
    public string name;
    public int income;
    public int prime_time;
    public int min_bid;
    public int mode;
    
    public int bid_squad_id;
    public string bid_squad_name;
    public string bid_user_name;
    public int bid_up;
    public int bid_value;

    public int owner_squad_id;
    public string owner_squad_name;
    public int owner_squad_emblem_id;
    
    public int days_owned;
    
    public int attacker_squad_id;
    public string attacker_squad_name;
    public int attacker_squad_emblem_id;
    public int winner;

    public int icon_bundle_version;
    public Texture2D territory_icon;
    public int instance_id;

    public int min_cups;
    public int max_cups;
    public int owner_bonus;

    public int special_offer;

    public Dictionary<int, WarNode> nodes = new Dictionary<int,WarNode>();
    public List<WarConnection> connections = new List<WarConnection>();
/// <summary>
/// New WarNode and WarConnection objects are created so node updates on the copy never touch the
/// source. regInfo and territory_icon remain shared references.
/// </summary>
public WarTerritory(WarTerritory a)
	{
	regInfo = a.regInfo;
       	registered_count = a.registered_count;
    	qualify_winner = a.qualify_winner;
	qualify_winner_emblem = a.qualify_winner_emblem;
	qualify_winner_name = a.qualify_winner_name;

    	id = a.id;
	name = a.name;
    	income = a.income;
    	prime_time = a.prime_time;
    	min_bid = a.min_bid;
    	mode = a.mode;
	bid_squad_id = a.bid_squad_id;
	bid_squad_name = a.bid_squad_name;
	bid_user_name = a.bid_user_name;
	bid_up = a.bid_up;
	bid_value = a.bid_value;
	owner_squad_id = a.owner_squad_id;
	owner_squad_name = a.owner_squad_name;
	owner_squad_emblem_id = a.owner_squad_emblem_id;
	days_owned = a.days_owned;
	attacker_squad_id = a.attacker_squad_id;
	attacker_squad_name = a.attacker_squad_name;
	attacker_squad_emblem_id = a.attacker_squad_emblem_id;
	winner = a.winner;
	icon_bundle_version = a.icon_bundle_version;
	territory_icon = a.territory_icon;
	instance_id = a.instance_id;

	nodes = new Dictionary<int, WarNode>();
	foreach (int key in a.nodes.Keys) {
			nodes.Add(key, new WarNode(a.nodes[key]));
	}
	connections = new List<WarConnection>();
	foreach (WarConnection c in a.connections) {
		connections.Add(new WarConnection(c));
	}
	min_cups = a.min_cups;
	max_cups = a.max_cups;
     	owner_bonus = a.owner_bonus;
	
	special_offer = a.special_offer;
	}

    /// <summary>
    /// regInfo is left null, so a freshly loaded territory reads as unregistered until
    /// War.UpdateRegistrations runs. The attacker name starts empty rather than null.
    /// </summary>
    public WarTerritory(ISFSObject o)
    {
        this.registered_count = o.GetInt("registered_count");
        this.qualify_winner = o.GetInt("qualify_winner");
	this.qualify_winner_emblem = o.GetInt("qualify_winner_emblem");
        this.qualify_winner_name = o.GetUtfString("qualify_winner_name") ?? string.Empty;
        this.id = o.GetInt("id");
        this.name = o.GetUtfString("name");
        this.income = o.GetInt("income");
        this.prime_time = o.GetInt("prime_time");
        this.min_bid = o.GetInt("min_bid");
        this.mode = o.GetInt("mode");
        ISFSArray a = o.GetSFSArray("nodes");
        ISFSArray conns = o.GetSFSArray("connections");
        this.owner_squad_id = o.GetInt("owner_squad_id");
        this.days_owned = o.GetInt("days_owned");
        this.owner_squad_name = o.GetUtfString("owner_squad_name");
	this.owner_squad_emblem_id = o.GetInt ("owner_squad_emblem_id");
        this.attacker_squad_name = string.Empty;
        this.icon_bundle_version = o.GetInt("icon_bundle_version");

	this.min_cups = o.GetInt ("min_cups");
	this.max_cups = o.GetInt ("max_cups");
        this.owner_bonus = o.GetInt("owner_bonus");
	
	this.special_offer = o.GetInt ("special_offer");

        for (int i = 0; i < a.Count; i++)
        {
            WarNode node = new WarNode(a.GetSFSObject(i));
            // A duplicate node id in the server array makes Add throw.
            this.nodes.Add(node.id, node);
        }
        for (int i = 0; i < conns.Count; i++)
        {
            WarConnection connection = new WarConnection(conns.GetSFSObject(i));
            this.connections.Add(connection);
        }
    }

    /// <summary>
    /// Set only when War.UpdateRegistrations attached a record for this territory.
    /// </summary>
    public bool registred
    {
        get
        {
            return this.regInfo != null;
        }
    }

    public bool can_register
    {
        get
        {
            // Open only while unregistered and the server count is below the alliance cap.
            return !registred && this.registered_count<ServerData.TERRITORY_QUALIFY_MAX_ALLIANCES;
        }
    }

    public static int qualification_time
    {
        get {
            return ServerData.TERRITORY_QUALIFY_TIME; 
        }
    }
    public static int register_start_time
    {
        get
        {
            // 23:15 as seconds of the day: 23*3600 + 15*60 = 83700.
            return 23*3600+15*60;
        }
    }

    public void UpdateNodes(ISFSObject o)
    {
        this.winner = o.GetInt("winner");
        this.prime_time = o.GetInt("prime_time");
        this.owner_squad_id = o.GetInt("owner_squad_id");
        this.owner_squad_name = o.GetUtfString("owner_squad_name");
        this.owner_squad_emblem_id = o.GetInt("owner_squad_emblem_id");
        this.attacker_squad_id = o.GetInt("attacker_squad_id");
        this.attacker_squad_name = o.GetUtfString("attacker_squad_name");
        this.attacker_squad_emblem_id = o.GetInt("attacker_squad_emblem_id");
        
        // Unknown node ids are skipped, and nodes absent from the message keep their previous
        // state.
        ISFSArray nodes = o.GetSFSArray("nodes");
        for (int i = 0; i < nodes.Count; i++)
        {
            ISFSObject spl = nodes.GetSFSObject(i);
            int node_id = spl.GetInt("id");
            if (!this.nodes.ContainsKey(node_id))
            {
                continue;
            }
            WarNode node = this.nodes[node_id];
            node.battle_start = spl.GetLong("battle_start");
            node.cooldown_start = spl.GetLong("cooldown_start");
            node.battle_timer = spl.GetInt("battle_timer");
            node.cooldown_timer = spl.GetInt("cooldown_timer");
            node.owner = spl.GetInt("current_owner");
            node.attackers_count = spl.GetInt("attackers");
            node.defenders_count = spl.GetInt("defenders");
            node.score = spl.GetInt("score");
        }
    }
  
    public bool CanAttackNode(int node_id)
    {
        if (SAUser.squad_id == 0)
            return false;

        if (this.winner > 0)
        {
            return false;
        }

        // The member's status must reach the higher of the squad's own minimum and the server
        // minimum.
        SquadMember me = (SAUser.squad_id != 0) ? SAUser.squad.FindMember(SAUser.USER_DB_ID) : null;
        if (me == null || me.status < Math.Max (SAUser.squad.t_min_status, ServerData.TERRITORY_WAR_MIN_STATUS))
        {
            return false;
        }

        WarNode node = this.nodes[node_id];
        // Each side may fill half the map's player count: a map of 10 allows 5 attackers and 5
        // defenders.
        int max_allowed = ServerData.GetMaxPlayers (node.map, 1)/2;

	// Tournament instances compare squad ids, otherwise alliance ids. An attacker may enter a
	// defender-held node only when no battle is running or more than 30 s remain. It must also
	// have no active cooldown and be adjacent to an attacker-held node. Alternatively, it may
	// reinforce its own node while more than 30 s of battle remain. Either way the side must be
	// below the cap, so 25 s left blocks joining.
	if ((SAUser.squad_id == this.attacker_squad_id && this.instance_id!=0) || (SAUser.squad.GetAllianceID() == this.attacker_squad_id && this.instance_id==0)) {
		// attacker
		return ((node.owner == 1 && (node.GetBattleTimeLeft() < 0 || node.GetBattleTimeLeft() > 30) && node.GetCooldownTimeLeft() < 0 && HasConnectionToOwnedNode(node, 2) && node.attackers_count<max_allowed) ||
		        (node.owner == 2 && node.GetBattleTimeLeft() > 30 && node.attackers_count<max_allowed));
	} else if ((SAUser.squad_id == this.owner_squad_id && this.instance_id!=0) || (SAUser.squad.GetAllianceID() == this.owner_squad_id && this.instance_id==0)) {
		// Defender rule mirrors the attacker one with roles 1 and 2 swapped and the defender count
		// checked against the cap.
		return ((node.owner == 2 && (node.GetBattleTimeLeft() < 0 || node.GetBattleTimeLeft() > 30) && node.GetCooldownTimeLeft() < 0 && HasConnectionToOwnedNode(node, 1) && node.defenders_count<max_allowed) ||
		        (node.owner == 1 && node.GetBattleTimeLeft() > 30 && node.defenders_count<max_allowed));
	}
	return false;
	      
    }

    /// <summary>
    /// Checks both ends of each edge, treating connections as undirected. A connection naming a
    /// node absent from the dictionary throws.
    /// </summary>
    private bool HasConnectionToOwnedNode(WarNode n, int owner)
    {
        foreach (WarConnection con in connections)
        {
            if ((con.node_1 == n.id && nodes[con.node_2].owner == owner) ||
                (con.node_2 == n.id && nodes[con.node_1].owner == owner))
            {
                return true;
            }
        }
        return false;
    }
    public int prime_time_seconds
    {
        get
        {
            return Util.ToSeconds(prime_time);
        }
    }

    /// <summary>
    /// Seconds until the next prime time. With prime_time 2130 at 20:00, 77400 − 72000 = 5400.
    /// Landing exactly on it gives a full day.
    /// </summary>
    public int next_prime_time
    {
        get
        {
            DateTime now = Util.Now();
            int prime = prime_time_seconds - (int)now.TimeOfDay.TotalSeconds;
            if (prime <= 0) {
                prime += 24*3600;
            }
            return prime;
        }
    }
}
