/*
 * Describes one daily reward. It can be built empty from an event and a day, copied field by field
 * from another reward, or read from a server object. GetRewardTypes folds its amounts into flags,
 * and Get marks it received and then calls CheckMoney on SocketServerLink.
 */
using System;
using Sfs2X.Entities.Data;

// A reward of the daily rewards table (login "daily_rewards"): what a day's login, play or win event gives
public class DailyReward
{
	public enum EventType { Login, Play, Win }

	/// <summary>
	/// The values are powers of two, so several reward kinds can be combined in one value.
	/// </summary>
	[Flags]
	public enum RewardType { NONE = 0, DOLLARS = 1, CRYSTALS = 2, BOOSTERS = 4, TUNING_AMOUNT = 8, CUPS = 16 }

	public int day;
	public int event_type;
	public bool received;
	public int dollars;
	public int crystals;
	public int boosters;
	public int tuning_amount;
	public int weapon_camo;
	public int weapon_handling;
	public int helmet_camo;
	public int helmet_aero;
	public bool cup_1;
	public bool cup_3;

	/// <summary>
	/// Leaves every amount at zero, so GetRewardTypes returns NONE.
	/// </summary>
	public DailyReward(int event_type, int day)
	{
		this.event_type = event_type;
		this.day = day;
	}

	public DailyReward(DailyReward r)
	{
		day = r.day; event_type = r.event_type; received = r.received;
		dollars = r.dollars; crystals = r.crystals; boosters = r.boosters; tuning_amount = r.tuning_amount;
		weapon_camo = r.weapon_camo; weapon_handling = r.weapon_handling; helmet_camo = r.helmet_camo; helmet_aero = r.helmet_aero;
		cup_1 = r.cup_1; cup_3 = r.cup_3;
	}

	public DailyReward(ISFSObject o)
	{
		day = o.GetInt("day");
		event_type = o.GetInt("event");
		dollars = o.GetInt("dollars");
		crystals = o.GetInt("crystals");
		boosters = o.GetInt("boosters");
		tuning_amount = o.GetInt("tuning_amount");
		weapon_camo = o.GetInt("weapon_camo");
		weapon_handling = o.GetInt("weapon_handling");
		helmet_camo = o.GetInt("helmet_camo");
		helmet_aero = o.GetInt("helmet_aero");
		cup_1 = o.GetBool("cup_1");
		cup_3 = o.GetBool("cup_3");
	}

	public RewardType GetRewardTypes()
	{
		// Each positive amount adds its flag, and either cup adds CUPS; for example, 100 dollars
		// and 5 crystals give DOLLARS | CRYSTALS, which is 3. The camo, handling and aero amounts
		// set no flag.
		return (dollars > 0 ? RewardType.DOLLARS : 0) | (crystals > 0 ? RewardType.CRYSTALS : 0) | (boosters > 0 ? RewardType.BOOSTERS : 0)
			| (tuning_amount > 0 ? RewardType.TUNING_AMOUNT : 0) | (cup_1 || cup_3 ? RewardType.CUPS : 0);
	}

	// The server has credited the reward; take it in and refresh the balance
	public void Get()
	{
		received = true;
		SocketServerLink.Instance.CheckMoney();
	}
}
