// What the battle shows of the running daily quest
public class DailyQuestSimple
{
	public int progress;
	public int amount;
	public string name;

	public DailyQuestSimple(int progress, int amount, string name)
	{
		this.progress = progress;
		this.amount = amount;
		this.name = name;
	}

	/// <summary>
	/// Takes copies of the values, so later progress on the quest does not change this one.
	/// </summary>
	public DailyQuestSimple(DailyQuest q) : this(q.progress, q.amount, q.name) { }
}
