/*
 * Holds one mercenary's identity, league and contract counters, copied once in the constructor
 * from an SFS object, each field from the key of the same name except the rank points.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

public class Mercenary {
	public int user_id;
	public int league;
	public int active_contract_id;
	public int contracts_taken;
	public int contracts_completed;
	public int contracts_time;
	public int week_contracts_taken;
	public int week_contracts_completed;
	public int week_contracts_time;
	public int league_contracts_taken;
	public int league_contracts_completed;
	public bool is_active;
	public int squad_id;
	public long rankpoints;
	public int avatar_id;
	public int flag_id;
	public string name;
	public string squad_name;
	public int goose;
	
	public Mercenary(ISFSObject o) {
		user_id = o.GetInt("user_id");
		league = o.GetInt("league");
		active_contract_id = o.GetInt("active_contract_id");
		contracts_taken = o.GetInt("contracts_taken");
		contracts_completed = o.GetInt("contracts_completed");
		contracts_time = o.GetInt("contracts_time");
		week_contracts_taken = o.GetInt("week_contracts_taken");
		week_contracts_completed = o.GetInt("week_contracts_completed");
		week_contracts_time = o.GetInt("week_contracts_time");
		league_contracts_taken = o.GetInt("league_contracts_taken");
		league_contracts_completed = o.GetInt("league_contracts_completed");
		is_active = o.GetBool("is_active");
		squad_id = o.GetInt("squad_id");
		// Rank points come from the key "rp" and are read as a long.
		rankpoints = o.GetLong("rp");
		avatar_id = o.GetInt("avatar_id");
		flag_id = o.GetInt("flag_id");
		name = o.GetUtfString("name");
		squad_name = o.GetUtfString("squad_name");
		goose = o.GetInt("goose");
	}

	/// <summary>
	/// A negative league number counts as a black mark; league 0 and above does not.
	/// </summary>
	public bool IsBlackMark() {
		return (league < 0) ? true : false;
	}

}
