/*
 * Static registry of war territories keyed by id, built by Setup from a server object and then
 * patched in place by partial server messages. Setup must run first. UpdateTerritories,
 * UpdateBids, StartBattle and EndBattle index the dictionary directly, so an unknown territory id
 * throws. UpdateRegistrations and the non-tournament branch of UpdateNodes skip unknown ids
 * instead. Tournament node updates go to a separate deep copy in Tournament.territory, so the
 * registry copy is left alone.
 */
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class War
{
    public static long ter_block;
    public static int territory_id;

    public static Dictionary<int, WarTerritory> territories = new Dictionary<int, WarTerritory>();

    public static List<WarTerritory> GetTerritories(SniperArena.BattleMode battleMode)
    {
	// Filters by the integer mode and sorts by id, giving a fresh list each call.
	return territories.Values.Where(territory => territory.mode == (int)battleMode).OrderBy(territory => territory.id).ToList();
     }

    public static void Setup(ISFSObject o)
    {
        // Replaces the dictionary rather than clearing it. A duplicate id in the array makes Add
        // throw.
        War.territories = new Dictionary<int, WarTerritory>();

        ISFSArray sfsTerritories = o.GetSFSArray("territories");
        for(int i=0; i < sfsTerritories.Count;i++)
        {
            WarTerritory territory = new WarTerritory(sfsTerritories.GetSFSObject(i));
            War.territories.Add(territory.id, territory);
        }
    }

    public static void UpdateRegistrations(IList<WarTerritoryRegInfo> terr)
    {
        // Clears every registration first, so territories missing from the new list end up
        // unregistered.
        foreach (KeyValuePair<int, WarTerritory> pair in War.territories)
        {
            pair.Value.regInfo = null;
        }

        foreach (WarTerritoryRegInfo regInfo in terr)
        {
            int territory_id = regInfo.territory_id;
            if (War.territories.ContainsKey(territory_id))
            {
                WarTerritory territory = War.territories[territory_id];
                territory.regInfo = regInfo;
            }
        }
    }

    public static void UpdateTerritories(ISFSArray a)
    {
        for (int i = 0; i < a.Count; i++)
        {
            ISFSObject o = a.GetSFSObject(i);
            int territory_id = o.GetInt("territory_id");
            // Throws KeyNotFoundException if the server names a territory not loaded by Setup.
            WarTerritory territory = War.territories[territory_id];
            territory.registered_count = o.GetInt("registered_count");
            territory.qualify_winner = o.GetInt("qualify_winner");
	    // Only this name is coerced from null to empty; the squad names may stay null.
	    territory.qualify_winner_name = o.GetUtfString("qualify_winner_name") ?? string.Empty;
            territory.owner_squad_id = o.GetInt("owner_id");
            territory.owner_squad_name = o.GetUtfString("owner_name");
	    territory.attacker_squad_id = o.GetInt("attacker_id");
	    territory.attacker_squad_name = o.GetUtfString("attacker_name");
            territory.winner = o.GetInt("winner");
        }

    }

    public static void UpdateBids(ISFSObject oo)
    {
        ISFSArray a = oo.GetSFSArray("bids");
        for (int i = 0; i < a.Count; i++)
        {
            ISFSObject o = a.GetSFSObject(i);
            int territory_id = o.GetInt("territory_id");
            WarTerritory territory = War.territories[territory_id];

            territory.bid_squad_id = o.GetInt("squad_id");
            territory.bid_squad_name = o.GetUtfString("squad_name");
            territory.bid_user_name = o.GetUtfString("user_name");
            territory.bid_value = o.GetInt("value");
            territory.bid_up = o.GetInt("bid_up");
	    territory.attacker_squad_id = o.GetInt("attacker_id");
	    territory.attacker_squad_name = o.GetUtfString("attacker_name");
            territory.winner = o.GetInt("winner");
        }
    }

    public static void UpdateNodes(ISFSObject o)
    {
        int territory_id = o.GetInt("territory_id");
	// A nonzero instance_id marks tournament data. The copy is recreated from the registry only
	// when absent or for a different territory, so its node state persists across updates of the
	// same territory.
	if (o.ContainsKey("instance_id") && o.GetInt("instance_id")!= 0 ) {
		if (Tournament.territory==null || Tournament.territory.id != territory_id) {
			Tournament.territory = new WarTerritory(War.territories[territory_id]);
		}
		Tournament.territory.instance_id = o.GetInt("instance_id");
		Tournament.territory.UpdateNodes(o);
	} else {
        		if (War.territories.ContainsKey(territory_id)) {
 		           War.territories[territory_id].UpdateNodes(o);
        		}
	}      
    }

    public static void StartBattle(ISFSObject o)
    {
        int territory_id = o.GetInt("territory_id");
        WarTerritory territory = War.territories[territory_id];
        territory.attacker_squad_id = o.GetInt("attacker_id");
        territory.attacker_squad_name = o.GetUtfString("attacker_name");
    }

    public static void EndBattle(ISFSObject o)
    {
        int territory_id = o.GetInt("territory_id");
        WarTerritory territory = War.territories[territory_id];
        // Ending a battle clears the attacker and the winner flag and takes the new owner from the
        // message.
        territory.attacker_squad_id = 0;
        territory.attacker_squad_name =string.Empty;
        territory.owner_squad_id = o.GetInt("owner_id");
        territory.owner_squad_name = o.GetUtfString("owner_name");
        territory.winner = 0;
    }
}
