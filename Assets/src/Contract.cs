/*
 * Reads a mercenary contract from a server object key by key, and tells whether the contract is
 * still running or was prolonged.
 */
using Sfs2X.Entities.Data;

// A mercenary contract: the employer's points goal for the hired mercenary; each side's name, rank points and avatar
public class Contract
{
	public int id;
	public int employer_id;
	public string employer_name;
	public long employer_rankpoints;
	public int employer_avatar_id;
	public int employer_goose;
	public int merc_id;
	public string merc_name;
	public long merc_rankpoints;
	public int merc_avatar_id;
	public int merc_goose;
	public int result;
	public int progress;
	public int goal;
	public bool squad_cup;
	public bool prolonged;

	public Contract(ISFSObject o)
	{
		id = o.GetInt("id");
		employer_id = o.GetInt("employer_id");
		employer_name = o.GetUtfString("employer_name");
		// Rank points are read as longs, unlike the other counts.
		employer_rankpoints = o.GetLong("employer_rankpoints");
		employer_avatar_id = o.GetInt("employer_avatar_id");
		employer_goose = o.GetInt("employer_goose");
		merc_id = o.GetInt("merc_id");
		merc_name = o.GetUtfString("merc_name");
		merc_rankpoints = o.GetLong("merc_rankpoints");
		merc_avatar_id = o.GetInt("merc_avatar_id");
		merc_goose = o.GetInt("merc_goose");
		result = o.GetInt("result");
		progress = o.GetInt("progress");
		goal = o.GetInt("goal");
		squad_cup = o.GetBool("squad_cup");
		prolonged = o.GetBool("prolonged");
	}

	/// <summary>
	/// A contract is active only while its result code equals ServerData.AOResult.IN_PROGRESS; any
	/// other result code counts as not active.
	/// </summary>
	public bool IsActive() { return result == (int)ServerData.AOResult.IN_PROGRESS; }

	/// <summary>
	/// Returns the prolonged flag just as the server sent it.
	/// </summary>
	public bool IsProlonged() { return prolonged; }
}
