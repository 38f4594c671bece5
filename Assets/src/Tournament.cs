/*
 * Static store of the squad's current tournament state. UpdateInfo overwrites it from a server
 * payload. EndBattle writes a battle outcome into the shared territory object, which must be
 * assigned before EndBattle runs.
 */
using Sfs2X.Entities.Data;
using System;
using UnityEngine;

public class Tournament
{
	public static int instance_id;
	public static int mmr;
	public static int registration;
	public static string reg_user_name;
	public static int enemy_squad_id;
	public static string enemy_squad_name;
	public static int enemy_emblem_id;
	public static int last_enemy_squad_id;
	public static string last_enemy_squad_name;
	public static int last_enemy_emblem_id;
	public static int last_enemy_result;
	public static int last_enemy_win;
	public static long season_start;
	public static long season_end;
	public static int t_battles;
	public static int t_wins;
	public static WarTerritory territory;
	
	public static int winner;

	public Tournament()
	{
	}
	
	public static void UpdateInfo(ISFSObject o)
	{	
		mmr = o.GetInt("mmr");
		registration = o.GetInt("registration");
		reg_user_name = o.GetUtfString("reg_user_name");
		instance_id = o.GetInt("instance_id");
		t_battles = o.GetInt("t_battles");
		t_wins = o.GetInt("t_wins");

		// Enemy details and winner change only while an instance is active (id above 0); otherwise
		// they keep their earlier values.
		if (instance_id > 0)
		{
			enemy_squad_id = o.GetInt("enemy_squad_id");
			enemy_squad_name = o.GetUtfString("enemy_squad_name");
			enemy_emblem_id = o.GetInt("enemy_emblem_id");
			winner = o.GetInt("winner");
		}

		if (o.ContainsKey("last_enemy_squad_id"))
		{
			last_enemy_squad_id = o.GetInt("last_enemy_squad_id");
			last_enemy_squad_name = o.GetUtfString("last_enemy_squad_name");
			last_enemy_emblem_id = o.GetInt("last_enemy_emblem_id");
			last_enemy_result = o.GetInt("last_enemy_result");
			last_enemy_win = o.GetInt("last_enemy_win");
		}
		else
		{
			// Only the id is reset and the other last_enemy fields keep their old values, so an id
			// of 0 is the sign that there is no last enemy.
			last_enemy_squad_id = 0;
		}

		season_start = o.GetLong("season_start");
		season_end = o.GetLong("season_end");
		if (season_end != 0) 
		{
			// Multiplying by 10000 turns milliseconds into DateTime ticks of 100 ns, so the logged
			// date reads season_end as milliseconds since year 1.
			Debug.Log("Tournament season active until " + new DateTime(season_end * 10000).ToString());
		}
	}

	public static void EndBattle(ISFSObject o)
	{
		int id = o.GetInt("territory_id");
		
		WarTerritory m = territory;
		
		m.attacker_squad_id = 0;
		m.attacker_squad_name = string.Empty;
		m.owner_squad_id = o.GetInt("owner_id");
		m.owner_squad_name = o.GetUtfString("owner_name");			
		m.winner = 0;
	}
}
