/*
 * Parses a platoon battle state from a server object. MyPair looks up the player's platoon of the
 * same type and returns the pair that contains that platoon's id.
 */
using System.Linq;
using UnityEngine;
using Sfs2X.Entities.Data;

public class PlatoonBattle {
	public int type;
	public int battle_winner;
	public long server_time;
	public bool battle_active;
	public int battle_round;
	public int prime_time;
	public int round_start;
	public long round_start_ms;
	public int max_rounds;
    public AllianceQualification.Room[] rooms;
	/// <summary>
	/// Starts empty, but the constructor replaces it with whatever GetArray returns for "pairs".
	/// </summary>
	AllianceQualification.Pair[] pairs = new AllianceQualification.Pair[0];

	public PlatoonBattle(ISFSObject response) {
		// Logs the whole response as JSON, as a warning, every time a battle is parsed.
		Debug.LogWarning(response.ToJson());
		type = response.GetInt("type");
		battle_winner = response.GetInt("battle_winner");
		server_time = response.GetLong("server_time");
		battle_active = response.GetBool("battle_active");
		battle_round = response.GetInt("battle_round");
		prime_time = response.GetInt("prime_time");
		round_start = response.GetInt("round_start");
		round_start_ms = response.GetLong("round_start_ms");
		max_rounds = response.GetInt("max_rounds");

		pairs = ISFSObjectExtensions.GetArray<AllianceQualification.Pair>(response.GetSFSArray("pairs"));
		rooms = ISFSObjectExtensions.GetArray<AllianceQualification.Room>(response.GetSFSArray("rooms"));
	}

	public AllianceQualification.Pair[] Pairs() {
		return pairs;
	}

	public AllianceQualification.Pair MyPair() {
		Platoon platoon = SAUser.MemberOfPlatoonType(type);
		// Returns null when the player has no platoon of this type or there are no pairs;
		// FirstOrDefault also gives null when no pair holds the id.
		if (platoon != null && pairs.Length > 0)
			return pairs.FirstOrDefault(p => p.id_1 == platoon.id || p.id_2 == platoon.id);
		return null;
	}
}
