using Sfs2X.Entities.Data;

// A daily quest (login "dailyquests"); progress, amount and reward_amount come with "dailyquestprogress"
public class DailyQuest
{
	public int id;
	public int type;
	public string map;
	public int difficulty;
	public int progress;
	public int amount;
	public int reward_amount;

	public DailyQuest(ISFSObject o)
	{
		id = o.GetInt("id");
		type = o.GetInt("type");
		map = o.GetUtfString("map");
		difficulty = o.GetInt("difficulty");
		// progress and reward_amount are not read here and stay 0 until set.
		amount = o.GetInt("amount");
	}

	// The quest type's text (ServerData.dailyQuestTypes) with the amount put in
	public string name { get { return string.Format(Localization.GetTranslationForWordIndex(ServerData.GetDailyQuestName(type)), amount); } }

	/// <summary>
	/// A zero amount never counts as completed.
	/// </summary>
	public bool IsCompleted() { return amount > 0 && progress >= amount; }

	/// <summary>
	/// In progress means some progress but not yet done.
	/// </summary>
	public bool IsStarted() { return progress > 0 && !IsCompleted(); }
}
