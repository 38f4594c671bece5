using System;
using Sfs2X.Entities.Data;

// A chat region (login "chat_regions"); its name keys the word CHAT_REGION_<name>
public class ChatRegion : IComparable<ChatRegion>
{
	public int id;
	public string name;

	public ChatRegion(ISFSObject o)
	{
		id = o.GetInt("id");
		name = o.GetUtfString("name");
	}

	/// <summary>
	/// Sorts regions by id in ascending order.
	/// </summary>
	public int CompareTo(ChatRegion other) { return id.CompareTo(other.id); }
}
