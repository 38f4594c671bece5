/*
 * Setup overwrites every field from one server object, rebuilding each list rather than appending.
 * Instance is the shared profile, and Reset swaps in an empty one whose defaults (empty arrays and
 * lists, zero counts) keep the getters working before any Setup. Both Accuracy values are hit
 * percentages, and they give 0 when there are no shots.
 */
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

// The profile of a player as the server sent it (player_profile): stats, equipment, cups, social history
public class PlayerProfile
{
	/// <summary>
	/// One weapon of the profile: its parts and camo, plus battle counts whose shots and hits feed
	/// Accuracy.
	/// </summary>
	public class Weapon
	{
		public int type;
		public int[] parts = new int[0];
		public bool active;
		public int camo_type;
		public int battles;
		public int wins;
		public int kills;
		public int shots;
		public int hits;
		public int headshots;

		/// <summary>
		/// For example, 40 hits in 160 shots gives 25.
		/// </summary>
		public float Accuracy { get { return shots > 0 ? 100f * hits / shots : 0f; } }
	}

	public class Helmet
	{
		public int type;
		public int[] parts = new int[0];
		public bool active;
		public int camo_type;
		public int aero_type;
		public int battles;
		public int helmet_hits;
		public int ir_time;
	}

	public class PlatoonHistory
	{
		public int type;
		public string name;
		public int join;
		public int leave;
	}

	public static PlayerProfile Instance = new PlayerProfile();
	public static bool need_refresh = true;

	public int user_id;
	public string name;
	public int avatar_id;
	public int flag_id;
	public long rankpoints;
	public int squad_id;
	public bool is_merc_active;
	public int merc_league;
	public int battles;
	public int wins;
	public int kills;
	public int headkills;
	public int shots;
	public int hits;
	public int goose;
	public int achievements;
	public int achievements_vip;
	public int rating_pos;
	public int best_rating_pos;
	public int profile_views;
	public int[] cups = new int[0];
	public List<Weapon> weapons = new List<Weapon>();
	public List<Helmet> helmets = new List<Helmet>();
	/// <summary>
	/// The platoons this player belongs to, searched by MemberOfPlatoonType.
	/// </summary>
	public List<Platoon> platoons = new List<Platoon>();
	public List<SquadHistory> squad_history = new List<SquadHistory>();
	public List<PlatoonHistory> platoon_history = new List<PlatoonHistory>();
	public List<SquadMember> invited_members = new List<SquadMember>();
	// squads and platoons this player was invited into from here
	public List<int> squad_invites = new List<int>();
	public List<int> platoon_invites = new List<int>();

	public float Accuracy { get { return shots > 0 ? 100f * hits / shots : 0f; } }

	public static void Reset()
	{
		Instance = new PlayerProfile();
	}

	// cup: 1-based cup id
	public int Cups(int cup)
	{
		// Cup ids start at 1, so cup 1 reads cups[0]; an id outside the array gives 0 rather than
		// throwing.
		return cup >= 1 && cup <= cups.Length ? cups[cup - 1] : 0;
	}

	public bool IsInvitedToPlatoon(int platoon_id)
	{
		return platoon_invites.Contains(platoon_id);
	}

	public Platoon MemberOfPlatoonType(int type)
	{
		// Returns the first platoon of that type, or null when the player is in none.
		return platoons.FirstOrDefault(p => p.type == type);
	}

	public void Setup(ISFSObject o)
	{
		user_id = o.GetInt("user_id");
		name = o.GetUtfString("name");
		avatar_id = o.GetInt("avatar_id");
		flag_id = o.GetInt("flag_id");
		// The rank points come from the key "rp".
		rankpoints = o.GetLong("rp");
		squad_id = o.GetInt("squad_id");
		is_merc_active = o.GetBool("is_merc_active");
		merc_league = o.GetInt("merc_league");
		battles = o.GetInt("battles");
		wins = o.GetInt("wins");
		kills = o.GetInt("kills");
		headkills = o.GetInt("headkills");
		shots = o.GetInt("shots");
		hits = o.GetInt("hits");
		goose = o.GetInt("goose");
		achievements = o.GetInt("achievements");
		achievements_vip = o.GetInt("achievements_vip");
		rating_pos = o.GetInt("rating_pos");
		best_rating_pos = o.GetInt("best_rating_pos");
		profile_views = o.GetInt("profile_views");
		cups = o.GetIntArray("cups");
		weapons = new List<Weapon>();
		// Weapons and helmets are built from their own sub-objects, taking each field by key.
		foreach (ISFSObject w in o.GetSFSArray("weapons"))
			weapons.Add(new Weapon { type = w.GetInt("type"), parts = w.GetIntArray("parts"), active = w.GetBool("active"), camo_type = w.GetInt("camo_type"),
				battles = w.GetInt("battles"), wins = w.GetInt("wins"), kills = w.GetInt("kills"), shots = w.GetInt("shots"), hits = w.GetInt("hits"), headshots = w.GetInt("headshots") });
		helmets = new List<Helmet>();
		foreach (ISFSObject h in o.GetSFSArray("helmets"))
			helmets.Add(new Helmet { type = h.GetInt("type"), parts = h.GetIntArray("parts"), active = h.GetBool("active"), camo_type = h.GetInt("camo_type"),
				aero_type = h.GetInt("aero_type"), battles = h.GetInt("battles"), helmet_hits = h.GetInt("helmet_hits"), ir_time = h.GetInt("ir_time") });
		platoons = new List<Platoon>();
		foreach (ISFSObject p in o.GetSFSArray("platoons"))
			platoons.Add(new Platoon(p));
		squad_history = new List<SquadHistory>();
		foreach (ISFSObject s in o.GetSFSArray("squad_history"))
			squad_history.Add(new SquadHistory(s));
		platoon_history = new List<PlatoonHistory>();
		foreach (ISFSObject p in o.GetSFSArray("platoon_history"))
			platoon_history.Add(new PlatoonHistory { type = p.GetInt("type"), name = p.GetUtfString("name"), join = p.GetInt("join"), leave = p.GetInt("leave") });
		invited_members = new List<SquadMember>();
		foreach (ISFSObject m in o.GetSFSArray("invited_members"))
			invited_members.Add(new SquadMember(m));
		// The invite id arrays are copied into lists that IsInvitedToPlatoon searches with
		// Contains.
		squad_invites = new List<int>(o.GetIntArray("squad_invites"));
		platoon_invites = new List<int>(o.GetIntArray("platoon_invites"));
	}
}
