// Bot levels match daily quest difficulties (1 easy, 2 medium, 3 hard, then elite).
public class BotInfo {
	/// <summary>
	/// Only the elite level is named, at 4, one past hard.
	/// </summary>
	public enum BOT_LEVEL { BOT_LEVEL_ELITE = 4 }
}
