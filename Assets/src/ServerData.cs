/*
 * Holds server-sent game configuration in static fields so any part of the client can read it.
 * Setup parses one response object into maps, flags, regions, variables, quests, reward tables,
 * alliances, season times, the VIP table, mercenary and contract state, and chat regions. The
 * lookup methods and properties then read those statics, so most of them need Setup to have run
 * first: before it, vars and mapInfo are null. Properties that index vars directly also throw when
 * the server omitted their key, while a few return a fixed default instead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data; 

public class ServerData {
	
	/// <summary>
	/// Created empty when the class loads; Setup does not touch it.
	/// </summary>
	public static Dictionary<string, Texture2D> map_icons = new Dictionary<string, Texture2D>();        
	public static ISFSArray maps;
	public static ISFSArray flags;
	/// <summary>
	/// Variable name to integer value, filled from the "vars" array by Setup; stays null until
	/// then, and a repeated name makes Setup throw from Dictionary.Add.
	/// </summary>
	private static Dictionary<string, int> vars;
	/// <summary>
	/// Keyed by each entry's "map" string; null until Setup runs.
	/// </summary>
	private static Dictionary<string, MapInfo> mapInfo;
	public static ISFSArray dailyQuestTypes; 
	/// <summary>
	/// Keyed by quest id; progress, amount and reward_amount are filled in by a second pass over
	/// "dailyquestprogress".
	/// </summary>
	public static Dictionary<int, DailyQuest> dailyQuests;
	public static ISFSArray tuning_rewards;
	public static Dictionary<int, Flag> flagInfo;
	public static List<Flag> flags_non_shop;
	public static Dictionary<int, string> flag_regions;
	/// <summary>
	/// Squad id to the list of member ids sent in that squad's "members" array.
	/// </summary>
	public static Dictionary<int, List<int>> squad_alliances = new Dictionary<int, List<int>>();
	/// <summary>
	/// Outer index is the league number and each inner list holds that league's rewards in arrival
	/// order; the squad, tournament and alliance tables below follow the same layout.
	/// </summary>
	public static List<List<RatingReward>> rating_rewards;
	public static List<List<RatingReward>> squad_rewards;
	public static List<List<RatingReward>> tournament_rewards;
	public static List<List<RatingReward>> alliance_rewards;
	public static List<int> tournament_schedule = new List<int>();
	public static List<InfoMessage> info_messages;
	public static long t_season_start;
	public static long t_season_end; 
	public static long p_season_start;
	public static long p_season_end;
	public static bool battle_spy_on = false;
	public static int battle_spy_freq = 1000;
	public static int battle_spy_id = 0;
	public static List<DailyReward> daily_rewards;
	/// <summary>
	/// Replaced only when the response has "merc_leagues", so otherwise it keeps whatever an
	/// earlier Setup stored.
	/// </summary>
	public static MercLeague[] merc_leagues;
	public static Contract contract;
	public static Mercenary mercenary = null;
	/// <summary>
	/// Names the result value of a running contract.
	/// </summary>
	public enum AOResult { IN_PROGRESS } // Contract.result of a running contract
	public static List<ChatRegion> chat_regions;
	public static List<ChatRegionLanguage> chat_region_languages;

	/// <summary>
	/// Wraps one server map record: the mode flags, id and sort position are copied when it is
	/// built, while the other getters read the kept object on each call and treat a negative value
	/// as "use the default".
	/// </summary>
	public class MapInfo {
		ISFSObject mapInfo;
		
		public int enable_dm;
		public int enable_team; 
		public int enable_team_random;
		public int enable_qualify;
		public int id;
		public int Order;
		
		/// <summary>
		/// The object is retained because the getters below read their fields from it lazily
		/// instead of copying them here.
		/// </summary>
		public MapInfo(ISFSObject mapInfo) {
			this.mapInfo = mapInfo;
			enable_dm = mapInfo.GetInt("enable_dm");
			enable_team = mapInfo.GetInt("enable_team");
			enable_team_random = mapInfo.GetInt("enable_team_random");
			enable_qualify = mapInfo.GetInt("enable_qualify");
			id = mapInfo.GetInt("id");
			Order = mapInfo.GetInt("sort_pos");
		}

		/// <summary>
		/// The fallback reads ServerData.MATCH_ENERGY_COST, which indexes vars, so a negative
		/// stamina_cost needs Setup to have loaded that key.
		/// </summary>
		public int GetStaminaCost() {
			int result = mapInfo.GetInt("stamina_cost");
			return result >= 0 ? result : ServerData.MATCH_ENERGY_COST;
		}
		
		public int GetRoundTime() {
			int result = mapInfo.GetInt("round_time");
			return result >= 0 ? result : ServerData.ROUND_TIME;
		}
		
		public int GetMinLevel() {
			int result = mapInfo.GetInt("min_level");
			return result >= 0 ? result : 0;
		}
		
		/// <summary>
		/// Platoon mode ignores map data and returns twice the current platoon type, e.g. type 5
		/// gives 10 players; DM reads max_players_dm and every other mode reads max_players.
		/// </summary>
		public int GetMaxPlayers(int mode) {
			if (mode == (int)SniperArena.BattleMode.Platoon) {
				return SniperArena.current_platoon_type * 2;
			}

			int result = mode == (int)SniperArena.BattleMode.DM ? mapInfo.GetInt("max_players_dm") : mapInfo.GetInt("max_players");
			return result >= 0 ? result : 0;
		}

		public int GetBundleVersion() {
			int result = mapInfo.GetInt("bundle_version");
			return result >= 0 ? result : 0;
		}
		
		/// <summary>
		/// Keeps the last three decimal digits of bundle_version, e.g. 12034 gives 34; C# remainder
		/// keeps the sign, so a negative version such as -5 yields -5 and is clamped to 0.
		/// </summary>
		public int ExtractBuildVersion() {
			int result = mapInfo.GetInt("bundle_version") % 1000;
			return result >= 0 ? result : 0;
		}
		
		public int GetIconBundleVersion() {
			int result = mapInfo.GetInt("icon_bundle_version");
			return result >= 0 ? result : 0;
		}
	}
	
	public static Dictionary<string, MapInfo> MapsInfo() {
		return mapInfo;
	}
	
	/// <summary>
	/// OrderBy sorts ascending by sort_pos and is stable, so maps with equal positions keep
	/// dictionary enumeration order; the query is lazy and sees mapInfo as it is when enumerated.
	/// </summary>
	public static IEnumerable<KeyValuePair<string, MapInfo>> MapInfoByOrder() {
		var order = mapInfo.OrderBy(map => map.Value.Order);
		return order;
	}
	
	/// <summary>
	/// Only DM, TeamVsTeam and OpenTeamVsOpenTeam filter by their enable flag; any other mode gets
	/// every map, sorted the same way.
	/// </summary>
	public static IEnumerable<KeyValuePair<string, MapInfo>> MapInfoByOrder(SniperArena.BattleMode battleMode) {
		var order = mapInfo.OrderBy(map => map.Value.Order);
		if (battleMode == SniperArena.BattleMode.DM) {
			return order.Where(map => map.Value.enable_dm > 0);
		}
		else if (battleMode == SniperArena.BattleMode.TeamVsTeam) {
			return order.Where(map => map.Value.enable_team > 0);
		}
		else if (battleMode == SniperArena.BattleMode.OpenTeamVsOpenTeam) {
			return order.Where(map => map.Value.enable_team_random > 0);
		}
		else {
			return order;
		}
	}
	
	/// <summary>
	/// Indexing throws KeyNotFoundException for an unknown map name.
	/// </summary>
	public static MapInfo GetMap(string map) {
		return mapInfo[map];
	}

	/// <summary>
	/// Ids of 1 or less give plain "Game", while id 3 gives "Game3".
	/// </summary>
	public static string LevelName(string map) {
		MapInfo map_info = mapInfo[map];
		int level_num = map_info.id;
		return "Game" + (level_num > 1 ? level_num.ToString() : string.Empty);
	}

	public static string MapDisplayNameIndex(string map) {
		MapInfo map_info = mapInfo[map];
		int level_num = map_info.id;
		// The "00" format pads to two digits, e.g. id 7 gives "MAP_NAME_07" and id 12 gives
		// "MAP_NAME_12".
		return "MAP_NAME_" + level_num.ToString("00");
	}
	
	/// <summary>
	/// Unlike GetMap and GetMaxPlayers, an unknown map is logged and answered with ROUND_TIME
	/// instead of throwing.
	/// </summary>
	public static int GetRoundTime(string map) {
		MapInfo map_info;
		mapInfo.TryGetValue(map, out map_info);
		if (map_info == null) {
			Debug.LogError("Bad map: " + map);
			return ROUND_TIME;
		}
		int result = map_info.GetRoundTime();
		return result >= 0 ? result : ROUND_TIME;
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for an unknown map; the per-map getter already clamps negatives,
	/// so the check here only repeats it.
	/// </summary>
	public static int GetMaxPlayers(string map, int mode) {
		MapInfo map_info = mapInfo[map];
		int result = map_info.GetMaxPlayers(mode);
		return result >= 0 ? result : 0;
	}
	
	/// <summary>
	/// An unknown map is logged and answered with the global MATCH_ENERGY_COST.
	/// </summary>
	public static int GetStaminaCost(string map) {
		if (!mapInfo.ContainsKey(map)) {
			Debug.LogError("Bad map: " + map);
			return MATCH_ENERGY_COST;
		}
		MapInfo map_info = mapInfo[map];
		int result = map_info.GetStaminaCost();
		return result >= 0 ? result : MATCH_ENERGY_COST;
	}
	
	/// <summary>
	/// Returns the highest stamina cost among maps with enable_qualify above 0, counting the rest
	/// as 0: qualifying costs 3 and 5 with a non-qualifying 8 give 5, and no qualifying map gives
	/// 0.
	/// </summary>
	public static int GetStaminaCostForQA() {
		// Enumerable.Max throws on an empty sequence, so an empty map table is handled here first.
		if (mapInfo.Count == 0) {
			Debug.LogError("Bad map: ");
			return MATCH_ENERGY_COST;
		}
		int result = mapInfo.Max(map => (map.Value.enable_qualify > 0) ? map.Value.GetStaminaCost() : 0);
		return result >= 0 ? result : MATCH_ENERGY_COST;
	}
	
	/// <summary>
	/// Replaces the configuration from one login-style response; order matters, since vars must be
	/// filled before SCOPE_RED_AIM is read and quests must exist before their progress is applied.
	/// A repeated id or name in any Dictionary.Add throws partway through and leaves the earlier
	/// fields already replaced.
	/// </summary>
	public static void Setup(ISFSObject responseData) {
		flags = responseData.GetSFSArray("flagcountry");
		flagInfo = new Dictionary<int, Flag>();
		flags_non_shop = new List<Flag>();
		foreach (ISFSObject obj in (IEnumerable)flags) {
			Flag flag = new Flag();
			flag.id = obj.GetInt("id");
			flag.name = obj.GetUtfString("flag_name");
			flag.country_code = obj.GetUtfString("country_code");
			flag.shop = obj.GetInt("shop");
			flag.region = obj.GetInt("region");
			flag.chat_region = obj.GetInt("chat_region");
			flagInfo.Add(flag.id, flag);
			// Flags with shop equal to 0 are also listed in flags_non_shop; all flags go into
			// flagInfo.
			if (flag.shop == 0) {
				flags_non_shop.Add(flag);
			}
		}
		var flagRegions = responseData.GetSFSArray("flagregions");
		flag_regions = new Dictionary<int, string>();
		foreach (ISFSObject regObj in (IEnumerable)flagRegions) {
			flag_regions.Add(regObj.GetInt("id"), regObj.GetUtfString("name"));
		}
		Debug.Log(flag_regions.Count + " flag regions");

		maps = responseData.GetSFSArray("mapinfo");
		
		ISFSArray mapVars = responseData.GetSFSArray("vars");
		vars = new Dictionary<string, int>();
		foreach (ISFSObject varObj in (IEnumerable)mapVars) {
			vars.Add(varObj.GetUtfString("name"), varObj.GetInt("value"));
		}
		
		// True only when the variable exists and is positive; a missing key leaves it false.
		SCOPE_RED_AIM = vars.ContainsKey("SCOPE_RED_AIM") ? (vars["SCOPE_RED_AIM"] > 0) : false;
		
		mapInfo = new Dictionary<string, MapInfo>();
		foreach (ISFSObject mapObj in (IEnumerable)maps) {
			mapInfo.Add(mapObj.GetUtfString("map"), new MapInfo(mapObj));
		}
		
		dailyQuestTypes = responseData.GetSFSArray("dailyquesttypes");  
		ISFSArray questInfo = responseData.GetSFSArray("dailyquests");
		dailyQuests = new Dictionary<int, DailyQuest>();
		foreach (ISFSObject questObj in (IEnumerable)questInfo) {
			DailyQuest quest = new DailyQuest(questObj);
			dailyQuests.Add(quest.id, quest);
		}
		ISFSArray questStatuses = responseData.GetSFSArray("dailyquestprogress");
		foreach (ISFSObject statusObj in (IEnumerable)questStatuses) {
			// Progress rows whose quest_id has no quest in dailyQuests are skipped.
			if (dailyQuests.ContainsKey(statusObj.GetInt("quest_id"))) {
				DailyQuest userQuest = dailyQuests[statusObj.GetInt("quest_id")];
				userQuest.progress = statusObj.GetInt("progress");
				userQuest.amount = statusObj.GetInt("amount");
				userQuest.reward_amount = statusObj.GetInt("reward_amount");
			}
		}
		
		tuning_rewards = responseData.GetSFSArray("tuningrewards");
		
		rating_rewards = new List<List<RatingReward>>();
		ISFSArray rewards = responseData.GetSFSArray("ratingrewards"); 
		foreach (ISFSObject obj in (IEnumerable)rewards) {
			RatingReward reward = new RatingReward(obj);
			// A new league list is appended only when the league number reaches the current count,
			// and only one per reward, so rewards must arrive with league numbers rising from 0
			// without gaps: leagues 0,0,1 give two lists, while 0 then 2 would index past the end
			// and throw.
			if (reward.league >= rating_rewards.Count) {
				rating_rewards.Add(new List<RatingReward>());
			}
			rating_rewards[reward.league].Add(reward);
		}
		squad_rewards = new List<List<RatingReward>>();
		ISFSArray squadRewards = responseData.GetSFSArray("squadrewards"); 
		foreach (ISFSObject obj in (IEnumerable)squadRewards) {
			RatingReward squadReward = new RatingReward(obj);
			if (squadReward.league >= squad_rewards.Count) {
				squad_rewards.Add(new List<RatingReward>());
			}
			squad_rewards[squadReward.league].Add(squadReward);
		}
		
		tournament_rewards = new List<List<RatingReward>>();
		ISFSArray tournRewards = responseData.GetSFSArray("tournamentrewards"); 
		foreach (ISFSObject obj in (IEnumerable)tournRewards) {
			RatingReward tournReward = new RatingReward(obj);
			if (tournReward.league >= tournament_rewards.Count) {
				tournament_rewards.Add(new List<RatingReward>());
			}
			tournament_rewards[tournReward.league].Add(tournReward);
		}
		
		alliance_rewards = new List<List<RatingReward>>();
		var allianceRewards = responseData.GetSFSArray("alliancerewards"); 
		// Alliance rewards may be absent, leaving an empty table rather than null.
		if (allianceRewards != null) {
			foreach (ISFSObject obj in (IEnumerable)allianceRewards) {
				RatingReward allianceReward = new RatingReward(obj);
				if (allianceReward.league >= alliance_rewards.Count) {
					alliance_rewards.Add(new List<RatingReward>());
				}
				alliance_rewards[allianceReward.league].Add(allianceReward);
			}
		}

		info_messages = new List<InfoMessage>();
		ISFSArray infoMessages = responseData.GetSFSArray("info_messages");
		foreach (ISFSObject obj in (IEnumerable)infoMessages) {
			info_messages.Add(new InfoMessage(obj));
		}
		
		squad_alliances = new Dictionary<int, List<int>>();
		var alliances = responseData.GetSFSArray("alliances");
		foreach (ISFSObject obj in (IEnumerable)alliances) {
			int squad_id = obj.GetInt("squad_id");
			List<int> members = new List<int>(obj.GetIntArray("members"));
			squad_alliances.Add(squad_id, members);
		}
		tournament_schedule = new List<int>(responseData.GetIntArray("tournament_schedule"));
		foreach (int time in tournament_schedule) {
			Debug.Log("Tournament at " + time);
		}
		t_season_start = responseData.GetLong("t_season_start");
		t_season_end = responseData.GetLong("t_season_end");
		p_season_start = responseData.GetLong("p_season_start");
		p_season_end = responseData.GetLong("p_season_end");
		
		ISFSArray vip_status_list = responseData.GetSFSArray("vip_status_data");
		// Sized one larger than the server list so status n lives at index n and index 0 stays 0,
		// e.g. three entries give an array of four with values at indexes 1 to 3.
		vip_status = new int[vip_status_list.Size() + 1];
		for (int i = 0; i < vip_status_list.Size(); i++) {
			vip_status[i + 1] = vip_status_list.GetSFSObject(i).GetInt("value");
		}
		
		ISFSArray daily_rwds = responseData.GetSFSArray("daily_rewards");
		// When absent, daily_rewards keeps its previous value, which is null before any Setup that
		// carried it.
		if (daily_rwds != null) {
			daily_rewards = new List<DailyReward>();
			foreach (ISFSObject obj in (IEnumerable)daily_rwds) {
				daily_rewards.Add(new DailyReward(obj));
			}
		}
		
		// Mercenary and contract are reset to null when their keys are missing, so stale state
		// from an earlier Setup does not survive.
		if (responseData.ContainsKey("merc_info")) {
			mercenary = new Mercenary(responseData.GetSFSObject("merc_info"));
		}
		else {
			mercenary = null;
		}
		
		if (responseData.ContainsKey("contract_info")) {
			contract = new Contract(responseData.GetSFSObject("contract_info"));
		}
		else {
			contract = null;
		}
		
		if (responseData.ContainsKey("merc_leagues")) {
			var mercLeagues = responseData.GetSFSArray("merc_leagues");
			merc_leagues = new MercLeague[mercLeagues.Size()];
			for (int i = 0; i < mercLeagues.Size(); ++i) {
				merc_leagues[i] = new MercLeague(mercLeagues.GetSFSObject(i));
			}
		}
		
		// Chat regions and their language mapping are optional and become empty lists when
		// missing.
		chat_regions = new List<ChatRegion>();
		var chatRegions = responseData.GetSFSArray("chat_regions");
		if (chatRegions != null) {
			foreach (ISFSObject obj in (IEnumerable)chatRegions) {
				chat_regions.Add(new ChatRegion(obj));
			}
		}
		
		chat_region_languages = new List<ChatRegionLanguage>();
		var chatRegionLanguages = responseData.GetSFSArray("chat_region_languages");
		if (chatRegionLanguages != null) {
			foreach (ISFSObject obj in (IEnumerable)chatRegionLanguages) {
				chat_region_languages.Add(new ChatRegionLanguage(obj));
			}
		}
	}	

	/// <summary>
	/// Tries three lookups in turn: language plus device country, then the same language with an
	/// entry that has no country, then English with no country, and returns 0 when none match; "pt"
	/// with "BR" first looks for pt/BR, then pt alone, then en alone.
	/// </summary>
	public static int FindChatRegion() {
		var lang = NativePlugin.GetLanguage();
		var country = NativePlugin.GetCountry();
		var result = chat_region_languages.Find(chatRegion => chatRegion.language == lang && chatRegion.country == country);
		if (result != null) {
			return result.region;
		}
		result = chat_region_languages.Find(chatRegion => chatRegion.language == lang && chatRegion.country == String.Empty);
		if (result != null) {
			return result.region;
		}
		result = chat_region_languages.Find(chatRegion => chatRegion.language == "en" && chatRegion.country == String.Empty);
		return result != null ? result.region : 0;
	}

	/// <summary>
	/// Returns the id of the first flag whose country_code equals the device country, scanning the
	/// raw "flagcountry" array; with no match it returns 4.
	/// </summary>
	public static int GetDefaultFlag() {
		string country = NativePlugin.GetCountry();
		foreach (SFSObject flag in (IEnumerable)flags) {
			if (flag.GetUtfString("country_code") == country) {
				return flag.GetInt("id");
			}
		}
		return 4;
	}
	
	/// <summary>
	/// These two lookups throw if the server sent no such variable.
	/// </summary>
	public static int GetLocalizationBundleVersion() {
		return vars["LOCALIZATION_BUNDLE_VERSION"];
	}

	public static int GetFontBundleVersion() {
		return vars["FONT_BUNDLE_VERSION"];
	}

	/// <summary>
	/// i is an index into the quest type names; FindQuestType maps a name back to that index,
	/// returning -1 when it is not found.
	/// </summary>
	public static string GetDailyQuestName(int i) {
		return dailyQuestTypes.GetUtfString(i); 
	}
	
	public static DailyQuest GetDailyQuestByID(int id) {
		return dailyQuests[id];
	}

	public static int FindQuestType (string t) {
		for (int i = 0; i < dailyQuestTypes.Size (); i++) {
			if (dailyQuestTypes.GetUtfString(i) == t) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Finds the highest difficulty completed on this map and returns a quest one step harder, e.g.
	/// completed 1 and 2 makes it look for 3. A quest with a blank map is returned instead when
	/// that next step equals the elite bot level and the count of completed quests on all maps
	/// equals DAILY_QUESTS_ALL_MAPS. The first match in dictionary order wins; null means nothing
	/// is available.
	/// </summary>
	public static DailyQuest GetActiveQuestForMap(string map) {
		int diff = 0;
		int completedTotal = 0;
		foreach (var quest in dailyQuests.Values) {
			if (quest.IsCompleted()) {
				completedTotal++;
			}
			if (quest.map != map) {
				continue;
			}
			if (quest.IsCompleted()) {
				diff = Math.Max(diff, quest.difficulty);
			}
		}
		diff++;
		
		foreach (var quest in dailyQuests.Values) {
			if (quest.map == map && quest.difficulty == diff) {
				return quest;
			}
			else if (quest.map.Trim() == String.Empty && diff == (int)BotInfo.BOT_LEVEL.BOT_LEVEL_ELITE && completedTotal == DAILY_QUESTS_ALL_MAPS) {
				return quest;
			}
		}
		return null;
	}

	/// <summary>
	/// Checks for null, so this is the one quest query that can run before Setup.
	/// </summary>
	public static bool IsAnyStartedQuests() {
		if (dailyQuests != null) {
			foreach (var quest in dailyQuests.Values) {
				if (quest.IsStarted()) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Each property like this indexes vars directly, so it throws NullReferenceException before
	/// Setup and KeyNotFoundException when the server omitted the key.
	/// </summary>
	public static int FACEBOOK_STAMINA {
		get { return vars["FACEBOOK_STAMINA"]; }
	}
	
	public static int ROUND_TIME {
		// Falls back to 180 only when vars is null; after Setup a missing key still throws.
		get { return vars != null ? vars["ROUND_TIME"] : 3 * 60; }
	}

	public static int RESPAWN_TIME {
		get { return vars["RESPAWN_TIME"]; }
	}

	public static int VOTE_TIME {
		get { return vars["VOTE_TIME"]; }
	}

	public static int ENERGY_REFUEL_TIME {
		// Falls back to 360 only when vars is null.
		get { return vars != null ? vars["ENERGY_REFUEL_TIME"] : 6 * 60; }
	}
	
	public static int STAMINA_RESTORE_COST {
		get { return vars["STAMINA_RESTORE_COST"]; }
	}
	
	public static int MATCH_ENERGY_COST {
		get { return vars["MATCH_ENERGY_COST"]; }
	}
	
	public static int CHANGE_NAME_FLAG_COST {
		get { return vars["CHANGE_NAME_FLAG_COST"]; }
	}
	
	public static int CREATE_SQUAD_COST {
		get { return vars["CREATE_SQUAD_COST"]; }
	}
	
	public static int RENAME_SQUAD_COST {
		get { return vars["RENAME_SQUAD_COST"]; }
	}	

	public static int EXPAND_SQUAD_COST {
		get { return vars["EXPAND_SQUAD_COST"]; }
	}	

	public static int RENAME_PLATOON_COST {
		get { return vars["RENAME_PLATOON_COST"]; }
	}	

	public static int LEAGUE_1_RANKPOINTS {
		get { return vars["LEAGUE_1_RANKPOINTS"]; }
	}
	
	public static int LEAGUE_2_RANKPOINTS {
		get { return vars["LEAGUE_2_RANKPOINTS"]; }
	}
	
	public static int LEAGUE_3_RANKPOINTS {
		get { return vars["LEAGUE_3_RANKPOINTS"]; }
	}

	public static int BONUS_BATTERY_TIME {
		get { return vars["BONUS_BATTERY_TIME"]; }
	}

	public static int BONUS_LOCATION_TIME {
		get { return vars["BONUS_LOCATION_TIME"]; }
	}

	public static int GAMECHAT_BOOSTER_COOLDOWN {
		get { return vars["GAMECHAT_BOOSTER_COOLDOWN"]; }
	}

	public static int TPAR_BATTERY_BONUS {
		get { return vars["TPAR_BATTERY_BONUS"]; }
	}

	public static int TPAR_RANKPOINTS_BONUS {
		get { return vars["TPAR_RANKPOINTS_BONUS"]; }
	}

	public static int MASK_HP_REGEN {
		get { return vars["MASK_HP_REGEN"]; }
	}

	public static int MASK_DOT_PERCENT {
		get { return vars["MASK_DOT_PERCENT"]; }
	}

	public static int MASK_DOT_TIME {
		get { return vars["MASK_DOT_TIME"]; }
	}

	public static int MASK_HEAD_DEF {
		get { return vars["MASK_HEAD_DEF"]; }
	}

	public static int CHAT_MAX_MESSAGES {
		get { return vars["CHAT_MAX_MESSAGES"]; }
	}

	public static int CHAT_FREE_MESSAGES_PER_DAY {
		get { return vars["CHAT_FREE_MESSAGES_PER_DAY"]; }
	}

	public static int CHAT_MESSAGE_COST {
		get { return vars["CHAT_MESSAGE_COST"]; }
	}

	public static int TEAM_MIN_USER_LEVEL {
		get { return vars["TEAM_MIN_USER_LEVEL"]; }
	}

	public static int TERRITORY_WAR_MIN_STATUS {
		get { return vars["TERRITORY_WAR_MIN_STATUS"]; }
	}
	
	public static int TERRITORY_BID_MIN_STATUS {
		get { return vars["TERRITORY_BID_MIN_STATUS"]; }
	}
	
	public static int SQUAD_LEAGUE_1_RANKPOINGS {
		get { return vars["SQUAD_LEAGUE_1_RANKPOINGS"]; }
	}

	public static int CUP_1_COUNT {
		get { return vars["CUP_1_COUNT"]; }
	}

	public static int CUP_1_ELITE_COUNT {
		get { return vars["CUP_1_ELITE_COUNT"]; }
	}

	public static int CUP_2_COUNT {
		get { return vars["CUP_2_COUNT"]; }
	}

	public static int CUP_2_ELITE_COUNT {
		get { return vars["CUP_2_ELITE_COUNT"]; }
	}

	public static int CUP_3_COUNT {
		get { return vars["CUP_3_COUNT"]; }
	}

	public static int CUP_3_ELITE_COUNT {
		get { return vars["CUP_3_ELITE_COUNT"]; }
	}

	public static int CUP_4_COUNT {
		get { return vars["CUP_4_COUNT"]; }
	}

	public static int CUP_4_ELITE_COUNT {
		get { return vars["CUP_4_ELITE_COUNT"]; }
	}

	public static int CUP_5_COUNT {
		get { return vars["CUP_5_COUNT"]; }
	}	
	
	public static int CUP_5_ELITE_COUNT {
		get { return vars["CUP_5_ELITE_COUNT"]; }
	}	

	public static int CUP_6_COUNT {
		get { return vars["CUP_6_COUNT"]; }
	}	
	
	public static int CUP_6_ELITE_COUNT {
		get { return vars["CUP_6_ELITE_COUNT"]; }
	}

	public static int CUP_7_COUNT {
		get { return vars["CUP_7_COUNT"]; }
	}

	public static int CUP_8_COUNT {
		get { return vars["CUP_8_COUNT"]; }
	}

	public static int CUP_9_COUNT {
		get { return vars["CUP_9_COUNT"]; }
	}
	
	public static int CUP_22_COUNT {
		get { return vars["CUP_22_COUNT"]; }
	}

	public static int CUP_23_COUNT {
		get { return vars["CUP_23_COUNT"]; }
	}
	
	public static int CUP_24_COUNT {
		get { return vars["CUP_24_COUNT"]; }
	}

	public static int CUP_25_COUNT {
		get { return vars["CUP_25_COUNT"]; }
	}

	public static int CUP_26_COUNT {
		get { return vars["CUP_26_COUNT"]; }
	}

	public static int MIN_CUP_8_RANKPOINTS {
		get { return vars["MIN_CUP_8_RANKPOINTS"]; }
	}

	public static int CUP_3_VETERAN_COUNT {
		get { return vars["CUP_3_VETERAN_COUNT"]; }
	}

	public static int CUP_3_SUPER_VETERAN_COUNT {
		get { return vars["CUP_3_SUPER_VETERAN_COUNT"]; }
	}
	
	public static int RESTART_TIME_UTC {
		// Like RATING_RECALC_DAY, it returns 0 before Setup but throws after it if the key is
		// missing.
		get { return vars != null ? vars["RESTART_TIME_UTC"] : 0; }
	}

	public static int RATING_RECALC_DAY {
		get { return vars != null ? vars["RATING_RECALC_DAY"] : 0; }
	}

	public static int HANDS_BUNDLE_VERSION {
		get { return vars["HANDS_BUNDLE_VERSION"]; }
	}
	
	public static int ENEMY_BUNDLE_VERSION {
		get { return vars["ENEMY_BUNDLE_VERSION"]; }
	}

	public static int GAME_MENU_SOUNDS_BUNDLE_VERSION {
		get { return vars["GAME_MENU_SOUNDS_BUNDLE_VERSION"]; }
	}

	public static int MENU_SOUNDS_BUNDLE_VERSION {
		get { return vars["MENU_SOUNDS_BUNDLE_VERSION"]; }
	}

	public static int GAME_SOUNDS_BUNDLE_VERSION {
		get { return vars["GAME_SOUNDS_BUNDLE_VERSION"]; }
	}

	public static int WEAPON_SOUNDS_BUNDLE_VERSION {
		get { return vars["WEAPON_SOUNDS_BUNDLE_VERSION"]; }
	}
	
	public static int CASE_BUNDLE_VERSION {
		get { return vars["CASE_BUNDLE_VERSION"]; }
	}	

	public static int DAILY_QUESTS_ALL_MAPS {
		get { return vars["DAILY_QUESTS_ALL_MAPS"]; }
	}

	public static int CHAT_BAN_LIFT_COST {
		get { return vars["CHAT_BAN_LIFT_COST"]; }
	}
	
	public static int MERC_AUTO_PROLONG {
		get { return vars["MERC_AUTO_PROLONG"]; }
	}
	
	public static int MERC_SQUAD_CUP {
		get { return vars["MERC_SQUAD_CUP"]; }
	}
	
	public static int MERC_RANK_DIFF {
		get { return vars["MERC_RANK_DIFF"]; }
	}
	
	public static int MERC_BLACK_MARK_REMOVE {
		get { return vars["MERC_BLACK_MARK_REMOVE"]; }
	}
	
	public static int MERC_FISHING_TIME {
		get { return vars["MERC_FISHING_TIME"]; }
	}

	public static int TERRITORY_QUALIFY_ROUND_TIME {
		get { return vars["TERRITORY_QUALIFY_ROUND_TIME"]; }
	}

	public static int TERRITORY_QUALIFY_ROUND_INTERVAL {
		// The stored value is multiplied by 60, e.g. 5 becomes 300.
		get { return vars["TERRITORY_QUALIFY_ROUND_INTERVAL"] * 60; }
	}

	public static int TERRITORY_QUALIFY_TIME {
		// The stored value passes through Util.ToSeconds before it is returned.
		get { return Util.ToSeconds(vars["TERRITORY_QUALIFY_TIME"]); }
	}

	public static int TERRITORY_QUALIFY_MAX_ALLIANCES {
		get { return vars["TERRITORY_QUALIFY_MAX_ALLIANCES"]; }
	}

	public static int MAX_CONTRACTS_PER_EMPLOYER {
		get { return vars["MAX_CONTRACTS_PER_EMPLOYER"]; }
	}
	
	public static int TOURNAMENT_BLOCK_REMOVE {
		get {
			// A squad with cup_4 above 0 reads the SUPER_TOURNAMENT_BLOCK_REMOVE price instead of
			// the normal one.
			if (SAUser.squad != null && SAUser.squad.cup_4 > 0) {
				return vars["SUPER_TOURNAMENT_BLOCK_REMOVE"];
			}
			return vars["TOURNAMENT_BLOCK_REMOVE"];
		}
	}
	
	public static int SQUAD_DEFECTION_COST {
		get { return vars["SQUAD_DEFECTION_COST"]; }
	}
	
	public static int GOOSE_REMOVE_COST {
		get { return vars["GOOSE_REMOVE_COST"]; }
	}

	public static int STARTER_PACK_TIME {
		get { return vars["STARTER_PACK_TIME"]; }
	}

	public static int START_ENTER_NAME_MODE {
		get { return vars["START_ENTER_NAME_MODE"]; }
	}

	public static int NEWBIE_BATTLES_COUNTER {
		get { return vars["NEWBIE_BATTLES_COUNTER"]; }
	}

	public static int NEWBIE_BATTLES_COUNTER_2 {
		get { return vars["NEWBIE_BATTLES_COUNTER_2"]; }
	}

	public static int NEWBIE_REPLAY_BUTTON_SHOW {
		get { return vars["NEWBIE_REPLAY_BUTTON_SHOW"]; }
	}

	public static int NEWBIE_PSG_ZOOM {
		get { return vars["NEWBIE_PSG_ZOOM"]; }
	}

	public static int NEWBIE_GLOW_BATTLES_COUNT {
		get { return vars["NEWBIE_GLOW_BATTLES_COUNT"]; }
	}

	public static bool IS_GLOW {
		// Stays true through the threshold battle: with a threshold of 5, a counter of 5 is true
		// and 6 is false.
		get { return SAUser.battles_counter <= vars["NEWBIE_GLOW_BATTLES_COUNT"]; }
	}

	public static int NEWBIE_RELOCATION_BATTLES_SHOW {
		get { return vars["NEWBIE_RELOCATION_BATTLES_SHOW"]; }
	}

	public static int NEWBIE_SCOPE_GLINT_ON {
		get { return vars["NEWBIE_SCOPE_GLINT_ON"]; }
	}

	public static int RELOCATION_BUTTON_TOGGLE {
		get { return vars["RELOCATION_BUTTON_TOGGLE"]; }
	}

	public static int BONUS_PUMPKIN_TIME {
		get { return vars["BONUS_PUMPKIN_TIME"]; }
	}

	public static int NEWBIE_CONTROL_HELP_ON {
		get { return vars["NEWBIE_CONTROL_HELP_ON"]; }
	}
	
	public static int ACHIEVEMENTS_DIALOG {
		get { return vars["ACHIEVEMENTS_DIALOG"]; }
	}
	
	public static int NEWBIE_MAP_COUNTER {
		get { return vars["NEWBIE_MAP_COUNTER"]; }
	}
	
	public static bool LOAD_TIPS_IMAGE {
		// A missing key gives false rather than throwing.
		get { return vars.ContainsKey("LOAD_TIPS_IMAGE") ? (vars["LOAD_TIPS_IMAGE"] > 0) : false; }
	}

	public static int TERRITORY_MAX_NODES(int terr) {
		// Builds the key from the number, e.g. 3 gives "TERRITORY_3_MAX_NODES", and returns 8 when
		// that key is absent; vars must already be loaded.
		var key = "TERRITORY_" + terr.ToString() + "_MAX_NODES";
		return vars.ContainsKey(key) ? vars[key] : 8;
	}

	public static int BAD_PING {
		get { 
			int bp = 2000;
			// TryGetValue sets bp to 0 when the key is missing, so the ternary supplies 2000 again
			// both then and when vars is null; PING_MAIN does the same with 1000.
			return vars != null && vars.TryGetValue("BAD_PING", out bp) ? bp : 2000; 
		}
	}
	
	public static int PING_MAIN {
		get { 
			int bp = 1000;
			return vars != null && vars.TryGetValue("PING_MAIN", out bp) ? bp : 1000; 
		}
	}

	public static int PING_GAME {
		get { return vars["PING_GAME"]; }
	}
	
	/// <summary>
	/// Holds 11 zeros until Setup replaces it with an array sized from the server's VIP list.
	/// </summary>
	public static int[] vip_status = new int[11];
	public static bool SCOPE_RED_AIM = false;

	/// <summary>
	/// The server numbers tuning groups and types from 1, so 1 is subtracted before comparing with
	/// the zero-based arguments, e.g. tuning_group 2 matches group value 1. Returns the amount of
	/// the first match, or 0 when none match.
	/// </summary>
	public static int GetTuningReward(Tunings.TuningGroups group, int type) {
		foreach (ISFSObject obj in (IEnumerable)tuning_rewards) {
			if (obj.GetInt("tuning_group") - 1 == (int)group && obj.GetInt("tuning_type") - 1 == type) {
				return obj.GetInt("amount");
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Same matching as GetTuningReward, but adds up the amounts of every matching entry.
	/// </summary>
	public static int GetTotalTuningReward(Tunings.TuningGroups group, int type) {
		var result = 0;
		foreach (ISFSObject obj in (IEnumerable)tuning_rewards) {
			if (obj.GetInt("tuning_group") - 1 == (int)group && obj.GetInt("tuning_type") - 1 == type) {
				result += obj.GetInt("amount");
			}
		}
		return result;
	}
	
	/// <summary>
	/// Removes only the first matching entry; returning right after the removal keeps the loop from
	/// going on over the shifted indexes.
	/// </summary>
	public static void RemoveTuningReward(Tunings.TuningGroups group, int type) {
		for (var i = 0; i < ((ICollection)tuning_rewards).Count; i++) {
			var obj = tuning_rewards.GetElementAt(i) as ISFSObject;
			if (obj.GetInt("tuning_group") - 1 == (int)group && obj.GetInt("tuning_type") - 1 == type) {
				tuning_rewards.RemoveElementAt(i);
				return;
			}
		}
	}
	
	public static bool HasBlackMark() {
		// A negative league is what marks the mercenary as carrying a black mark.
		return (mercenary != null && mercenary.league < 0);
	}
	public static bool HasActiveContract() {
		// True only for an active contract whose merc_id is the current user's database id.
		return contract != null && contract.IsActive() && SAUser.USER_DB_ID == contract.merc_id;
	}
	
	public static bool ProlongedContract() {
		return contract != null && contract.IsProlonged();
	}
	
	public static bool IsMercenary() {
		return mercenary != null && mercenary.is_active;
	}
}
