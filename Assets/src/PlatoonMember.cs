/*
 * One platoon member record, filled by copying each field by key from a SmartFox object.
 * Platoon.Setup builds these through GetArray, and PlatoonInviteShortRow checks status against 4.
 */
using UnityEngine;
using Sfs2X.Entities.Data;

public class PlatoonMember : ISFSTranform {
    public int type;
    public int user_id;
    public int platoon_id;
    public int status;
    public string name;
    public int flag_id;
    public int avatar_id;
    public long joined;
    public long last_play;
    public long rankpoints;
    public int p_rankpoints;
    public long p_total_rankpoints;
    public int goose;
    public bool is_online;

    public void Setup(ISFSObject response) {

		type = response.GetInt("type");
		user_id = response.GetInt("user_id");
		platoon_id = response.GetInt("platoon_id");
		status = response.GetInt("status");
		name = response.GetUtfString("name");
		flag_id = response.GetInt("flag_id");
		avatar_id = response.GetInt("avatar_id");
		joined = response.GetLong("joined");
		last_play = response.GetLong("last_play");
		rankpoints = response.GetLong("rankpoints");
		p_rankpoints = response.GetInt("p_rankpoints");
		p_total_rankpoints = response.GetLong("p_total_rankpoints");
		goose = response.GetInt("goose");
		// Read from the key "online", not "is_online".
		is_online = response.GetBool("online");
    }

}
