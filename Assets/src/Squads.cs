/*
 * Plain data holders for squad information, each filled field by field from a SmartFoxServer
 * ISFSObject payload under fixed key names. SquadDiplomacy is the only one that nests others: it
 * walks its "alliances" array and builds one SquadAlliance per element. SquadMember and
 * SquadRequest read the same player fields under the same short keys ("rp", "i_m", "ml"). The
 * status fields of SquadAlliance and SquadMember are raw ints whose named values are the class
 * constants.
 */
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine;

public class SquadAlliance
{
    /// <summary>
    /// Values stored in status; they rise from invitation (0) to leaving (3).
    /// </summary>
    public const int INVITED = 0;
    public const int ACCEPTED = 1;
    public const int JOINED = 2;
    public const int LEAVING = 3;
    /// <summary>
    /// Casting status to STATUS names only 0 and 1; statuses 2 and 3 have no enum member.
    /// </summary>
    public enum STATUS { INVITED = SquadAlliance.INVITED, ACCEPTED = SquadAlliance.ACCEPTED }

	public int squad_id;
	public string squad_name;
	public int emblem_id;
	public int member_count;
	public int max_members;
	public long rankpoints;
	public int status;
	public long joined_time;
	public bool is_leader;
    public int week_rankpoints;
    public long total_rankpoints;

    /// <summary>
    /// Leaves every field at its default (0, null, false), for callers that fill fields themselves.
    /// </summary>
    public SquadAlliance() { }

    public SquadAlliance(ISFSObject o)
	{
		squad_id = o.GetInt("squad_id");
		squad_name = o.GetUtfString("squad_name");
		emblem_id = o.GetInt("emblem_id");
		member_count = o.GetInt("member_count");
		max_members = o.GetInt("max_members");
		rankpoints = o.GetLong("rankpoints");
		status = o.GetInt("status");
		joined_time = o.GetLong("joined_time");
		is_leader = o.GetBool("is_leader");
        // The keys "a_rp" and "a_trp" land in week_rankpoints (an int) and total_rankpoints (a
        // long); SquadDiplomacy reads the same keys into its am_ fields.
        week_rankpoints = o.GetInt("a_rp");
        total_rankpoints = o.GetLong("a_trp");
	}
}

public class SquadDiplomacy
{
	public int alliance_id;
	public string alliance_name;
	public int alliance_emblem_id;
    public int alliance_rp;
    public long alliance_trp;
    public int am_rankpoints;
	public long am_total_rankpoints;
	public int pending_alliance_id;
	public string pending_alliance_name;
	public int pending_alliance_emblem_id;
    public int member_count;
    public int max_members;
    public int member_status;
    public long joined_time;

    /// <summary>
    /// Created at declaration, so the list exists even when the payload's array is empty; entries
    /// keep the array's order.
    /// </summary>
    public List<SquadAlliance> alliances = new List<SquadAlliance>();

	public SquadDiplomacy(ISFSObject o)
	{
		alliance_id = o.GetInt("alliance_id");
		alliance_name = o.GetUtfString("alliance_name");
		alliance_emblem_id = o.GetInt("alliance_emblem_id");
		alliance_rp = o.GetInt("alliance_rp");
		alliance_trp = o.GetLong("alliance_trp");
		am_rankpoints = o.GetInt("a_rp");
		am_total_rankpoints = o.GetLong("a_trp");
		member_count = o.GetInt("member_count");
		max_members = o.GetInt("max_members");
		pending_alliance_id = o.GetInt("pending_alliance_id");
		// Pending name and emblem are read only when an id is present; with id 0 the name becomes
		// an empty string rather than null.
		if (pending_alliance_id != 0)
		{
			pending_alliance_name = o.GetUtfString("pending_alliance_name");
			pending_alliance_emblem_id = o.GetInt("pending_alliance_emblem_id");
		}
		else
		{
			pending_alliance_name = string.Empty;
			pending_alliance_emblem_id = 0;
		}
		member_status = o.GetInt("member_status");
		joined_time = o.GetLong("joined_time");
		ISFSArray a = o.GetSFSArray("alliances");
		for (int i = 0; i < a.Size(); i++)
		{
			SquadAlliance item = new SquadAlliance(a.GetSFSObject(i));
			alliances.Add(item);
		}
	}
}

public class SquadHistory
{
	public string squad_name;
	public int squad_id;
	public int join;
	public int leave;

	public SquadHistory(ISFSObject o)
	{
		// The payload key is "name", not "squad_name".
		squad_name = o.GetUtfString("name");
		squad_id = o.GetInt("squad_id");
		join = o.GetInt("join");
		leave = o.GetInt("leave");
	}
}

public class SquadInvite
{
	public int user_id;
	public int squad_id;
	public long rankpoints;
	public int flag_id;
	public int avatar_id;
	public int emblem_id;
	public string name;
	public string squad_name;
	public int goose;

    public SquadInvite(ISFSObject o)
	{
		user_id = o.GetInt("user_id");
		squad_id = o.GetInt("squad_id");
		rankpoints = o.GetLong("rp");
		flag_id = o.GetInt("flag_id");
		avatar_id = o.GetInt("avatar_id");
		emblem_id = o.GetInt("emblem_id");
		name = o.GetUtfString("name");
		squad_name = o.GetUtfString("squad_name");
		goose = o.GetInt("goose");
	}
}

public class SquadMember
{
	public int user_id;
	public int squad_id;
	public int status;
	public long rankpoints;
	public long rankpoints_squad;
    public int week_rankpoints_squad;
	public int flag_id;
	public int avatar_id;
	public string name;
	public bool is_online;
	public int t_rankpoints;
	public int a_rankpoints;
	public bool is_merc;
	/// <summary>
	/// The payload constructor replaces this initial 0 with the "ml" value.
	/// </summary>
	public int merc_league = 0;
	public int goose;

    /// <summary>
    /// Role ranks rise from recruit (0) to commander (4); the STATUS enum names only officer and
    /// commander, the latter as LEADER.
    /// </summary>
    public const int STATUS_COMMANDER = 4;
	public const int STATUS_VICE_COMMANDER = 3;
	public const int STATUS_OFFICER = 2;
	public const int STATUS_MEMBER = 1;
	public const int STATUS_RECRUIT = 0;
	public enum STATUS { OFFICER = STATUS_OFFICER, LEADER = STATUS_COMMANDER }

    public SquadMember(ISFSObject o) 
	{
		user_id = o.GetInt("user_id");
		squad_id = o.GetInt("squad_id");
		status = o.GetInt("status");
		rankpoints = o.GetLong("rp");
		rankpoints_squad = o.GetLong("rps");
        week_rankpoints_squad = o.GetInt("week_rankpoints_squad");
        flag_id = o.GetInt("flag_id");
		avatar_id = o.GetInt("avatar_id");
		name = o.GetUtfString("name");
		is_online = o.GetBool("online");
		t_rankpoints = o.GetInt("t_rankpoints");
		a_rankpoints = o.GetInt("a_rankpoints");
		is_merc = o.GetBool("i_m");
		merc_league = o.GetInt("ml");
		goose = o.GetInt("goose"); 
	}
}

public class SquadRequest
{
	public int user_id;
	public int squad_id;
	public long rankpoints;
	public int flag_id;
	public int avatar_id;
	public string name;
	public bool is_merc;
	public int merc_league = 0;
	public int goose;

    public SquadRequest(ISFSObject o) 
	{
		user_id = o.GetInt("user_id");
		squad_id = o.GetInt("squad_id");
		rankpoints = o.GetLong("rp");
		flag_id = o.GetInt("flag_id");
		avatar_id = o.GetInt("avatar_id");
		name = o.GetUtfString("name");
		is_merc = o.GetBool("i_m");
		merc_league = o.GetInt("ml");
		goose = o.GetInt("goose"); 
	}

	/// <summary>
	/// Fills only the two ids; rankpoints, name and the other fields stay at their defaults, and
	/// merc_league stays 0 from its initializer.
	/// </summary>
	public SquadRequest(int _user_id, int _squad_id)
	{
		user_id = _user_id;
		squad_id = _squad_id;
	}
}
