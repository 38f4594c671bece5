// Names of the values the game keeps in PlayerPrefs.
public static class PlayerPrefsKeys
{
	/// <summary>
	/// Changing a value orphans what players already saved under the old key.
	/// </summary>
	public const string AGREEMENT = "agreement";
	public const string LAST_VERSION = "last_version";
	public const string LOCAL_NOTIFICATION_1_3_7_ONLYONE = "local_notification_1_3_7_onlyone";
	public const string LOCAL_NOTIFICATION_MASK = "local_notification_mask";
	public const string SHOWN_MESSAGES = "shown_messages";
}
