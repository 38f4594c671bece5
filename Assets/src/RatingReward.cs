using Sfs2X.Entities.Data;

// The reward of a place in a rating's league (login "ratingrewards", "squadrewards", "tournamentrewards", "alliancerewards")
public class RatingReward
{
	public int league;
	public int place;
	public int visual_reward;

	/// <summary>
	/// league is later used directly as a list index by ServerData.Setup.
	/// </summary>
	public RatingReward(ISFSObject o)
	{
		league = o.GetInt("league");
		place = o.GetInt("place");
		visual_reward = o.GetInt("visual_reward");
	}
}
