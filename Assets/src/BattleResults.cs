/*
 * Holds the last battle's figures in static fields and walks the post-battle popup list with a
 * cursor. Assigning popups sets the cursor back to zero. GetPopupData returns the entry at the
 * cursor, or null past the end, and NextPopup moves the cursor on. The Is* checks and the
 * GetPopup* readers all look at that same current entry.
 */
using Sfs2X.Entities.Data;

// Results of the last battle (login "battleresults") and the popups shown after it, one at a time
public static class BattleResults
{
	public class Reward
	{
		public int dollars;
		public int crystals;
		public int experience;
		public int rankpoints;
		public int booster_1;
		public int booster_2;
		public int booster_3;

		/// <summary>
		/// Reads each count by key; GetReward builds this from the current popup.
		/// </summary>
		public Reward(ISFSObject o)
		{
			dollars = o.GetInt("dollars");
			crystals = o.GetInt("crystals");
			experience = o.GetInt("experience");
			rankpoints = o.GetInt("rankpoints");
			booster_1 = o.GetInt("booster_1");
			booster_2 = o.GetInt("booster_2");
			booster_3 = o.GetInt("booster_3");
		}
	}

	public static bool iswin;
	public static int dollars;
	public static int crystals;
	public static int rankpoints;
	public static int experience;
	public static int stamina;
	public static int shoots;
	public static int kills;
	public static double accuary;
	public static int headshoots;
	public static int deaths;
	public static bool blitzkrieg;
	public static bool coldblood;
	public static bool best;
	public static int applovin;
	public static int goose_penalty;

	private static ISFSArray _popups;
	private static int popup;

	public static ISFSArray popups
	{
		get { return _popups; }
		// A new list always starts from its first popup.
		set { _popups = value; popup = 0; }
	}

	public static ISFSObject GetPopupData()
	{
		// Returns null when no list was set or every popup has been passed, for example with the
		// cursor at 3 on a list of 3.
		return _popups != null && popup < _popups.Size() ? _popups.GetSFSObject(popup) : null;
	}

	public static void NextPopup()
	{
		popup++;
	}

	static bool Is(string type)
	{
		ISFSObject o = GetPopupData();
		// Returns false when there is no current popup, so the Is* checks can be asked past the
		// end of the list.
		return o != null && o.GetUtfString("type") == type;
	}

	public static bool IsQuest() { return Is("quest"); }
	public static bool IsLevelUp() { return Is("levelup"); }
	public static bool IsRankUp() { return Is("rankup"); }
	public static bool IsRateApp() { return Is("rate_app"); }
	public static bool IsNewContract() { return Is("new_contract"); }
	public static bool IsContractCompleted() { return Is("contract_completed"); }
	public static bool IsContractProlonged() { return Is("contract_prolonged"); }
	public static bool IsContractProlongFailed() { return Is("contract_prolong_failed"); }
	public static bool IsEmployerReward() { return Is("employer_reward"); }
	public static bool IsEmployerRefund() { return Is("employer_refund"); }
	public static bool IsStarterPack() { return Is("starter_pack"); }
	public static bool IsDailyReward() { return Is("daily_reward"); }

	/// <summary>
	/// These readers call GetPopupData without a null check, so they need a current popup, for
	/// example right after an Is* check has returned true.
	/// </summary>
	public static int GetPopupQuestID() { return GetPopupData().GetInt("quest_id"); }
	public static string GetPopupRewardType() { return GetPopupData().GetUtfString("reward_type"); }
	public static int GetPopupRewardValue() { return GetPopupData().GetInt("reward_value"); }
	public static int GetPopupEventValue() { return GetPopupData().GetInt("event"); }
	public static int GetPopupDayValue() { return GetPopupData().GetInt("day"); }
	public static Reward GetReward() { return new Reward(GetPopupData()); }
}
