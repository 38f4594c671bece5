using System.Collections.Generic;
using Sfs2X.Entities.Data;

// The chat room the player is in (-1: none), its messages and players, and the unread counts of the rooms
// (1 squad, 2 alliance, 3..7 platoons)
public static class ChatRoom
{
	public class Message
	{
		public int user_id;
		public string name;
		public string text;
		public long time;
		public int title_id;
		public int flag_id;
		public int avatar_id;
		public int goose;
		public string squad_name;
		public bool is_merc;
		public int merc_league;
		public int t_own;

		public Message(ISFSObject o)
		{
			user_id = o.GetInt("user_id");
			name = o.GetUtfString("name");
			text = o.GetUtfString("text");
			time = o.GetLong("time");
			title_id = o.GetInt("title_id");
			flag_id = o.GetInt("flag_id");
			avatar_id = o.GetInt("avatar_id");
			goose = o.GetInt("goose");
			squad_name = o.GetUtfString("squad_name");
			is_merc = o.GetBool("i_m");
			merc_league = o.GetInt("ml");
			t_own = o.GetInt("t_own");
		}
	}

	public static List<Message> messages = new List<Message>();
	/// <summary>
	/// Indexed by room number. Room 0 (global) is never counted: ResetCounter and the login fill
	/// both skip it.
	/// </summary>
	public static int[] new_message_count = new int[8];
	public static int user_count;
	/// <summary>
	/// -1 means the player is in no room.
	/// </summary>
	private static int current_room = -1;

	public static int GetCurrentRoom() { return current_room; }

	public static void SwitchRoom(int room) { current_room = room; }

	/// <summary>
	/// Replaces the whole list in the order received. The chat panel treats the last entry as the
	/// newest.
	/// </summary>
	public static void UpdateMessages(ISFSArray arr)
	{
		messages.Clear();
		foreach (ISFSObject o in arr)
			messages.Add(new Message(o));
	}

	public static void AddMessage(ISFSObject o) { messages.Add(new Message(o)); }

	public static void ClearMessages() { messages.Clear(); }

	// The room being read has no unread messages
	public static void ResetCounter()
	{
		// Room 0 and out-of-range rooms are ignored.
		if (current_room > 0 && current_room < new_message_count.Length)
			new_message_count[current_room] = 0;
	}

	// The chat region changed: what was shown of the old one goes
	public static void ResetRoom()
	{
		messages.Clear();
		// Unread counters are left untouched.
		user_count = 0;
	}
}
