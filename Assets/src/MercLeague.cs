/*
 * Holds one mercenary league's settings, each copied once in the constructor as an int from the
 * SFS object key of the same name.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;

public class MercLeague {
	public int id;
	public int points;
	public int cost;
	public int min_time;
	public int min_contracts;
	public int max_time;
	public int max_contracts;
	
	public MercLeague(ISFSObject o) {
		id = o.GetInt("id");
		points = o.GetInt("points");
		cost = o.GetInt("cost");
		min_time = o.GetInt("min_time");
		min_contracts = o.GetInt("min_contracts");
		max_time = o.GetInt("max_time");
		max_contracts = o.GetInt("max_contracts");
	}
}
