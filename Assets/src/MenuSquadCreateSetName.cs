// Squad membership as stored in Squad.status (Squad.STATUS_MODERATED / STATUS_OPEN).
public class MenuSquadCreateSetName
{
	/// <summary>
	/// These values are the integers stored in Squad.status.
	/// </summary>
	public enum SquadStatus { PROTECTED = 0, PUBLIC = 1 }
}
