/*
 * Holds one platoon record built from a SmartFox object. Setup copies each field by key and turns
 * the "members" array into PlatoonMember objects. FindMember searches those members by user id.
 * The static default_id (0) is used across the menus to mean "no platoon".
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class Platoon : ISFSTranform {
    /// <summary>
    /// Static and mutable rather than const; every new Platoon takes its current value as its id.
    /// </summary>
    public static int default_id = 0;

    public int id = Platoon.default_id;
    public int type;
    public string name;
    public long created;
    public int points;
    public int battles;
    public int wins;
    public long rankpoints;
    public int total_points;
    public int total_battles;
    public int total_wins;
    public long total_rankpoints;    
    public int cup;
    public int p_registration;
    public int p_reg_user;
    public string p_reg_user_name;
    public int status;
    public long min_score_cup;
    public int p_place;
    public PlatoonMember[] members;

    public Platoon() {
    }

    public Platoon(ISFSObject response) {
        Setup(response);
    }
    public void Setup(ISFSObject response) {
        id = response.GetInt("id");
		type = response.GetInt("type");
		name = response.GetUtfString("name");
		created = response.GetLong("created");
		points = response.GetInt("points");
		battles = response.GetInt("battles");
		wins = response.GetInt("wins");
		rankpoints = response.GetLong("rankpoints");
		total_points = response.GetInt("total_points");
		total_battles = response.GetInt("total_battles");
		total_wins = response.GetInt("total_wins");
		total_rankpoints = response.GetLong("total_rankpoints");
        cup = response.GetInt("cup");
        p_registration = response.GetInt("p_registration");
        p_reg_user = response.GetInt("p_reg_user");
        p_reg_user_name = response.GetUtfString("p_reg_user_name");
        status = response.GetInt("status");
        min_score_cup = response.GetLong("min_score_cup");
        p_place = response.GetInt("p_place");
        ISFSArray m = response.GetSFSArray("members");
       
        // A missing "members" array becomes an empty array, so Length checks and FindMember
        // elsewhere never see null members.
        members = m != null ? ISFSObjectExtensions.GetArray<PlatoonMember>(m) : new PlatoonMember[0];
    }

    /// <summary>
    /// Linear search that returns the first member whose user_id matches, or null when none does.
    /// </summary>
    public PlatoonMember FindMember(int id) {
        foreach (var m in members)
            if (m.user_id == id)
                return m;
        return null;
    }
}
