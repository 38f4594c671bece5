using UnityEngine;

// The notification settings list: the bit of each setting in NotificationsManager.bitmask.
public class NotificationSettingsScroll : MonoBehaviour
{
	/// <summary>
	/// These are bit positions, not masks. For example, the energy setting is bit 2, which is mask
	/// value 4.
	/// </summary>
	public const int SETTINGS_NOTIFY_LOCAL_1_3_7 = 0;
	public const int SETTINGS_NOTIFY_LOCAL_DELIVERY = 1;
	public const int SETTINGS_NOTIFY_LOCAL_ENERGY = 2;
	public const int SETTINGS_NOTIFY_LOCAL_DAILYQUEST = 3;
	public const int SETTINGS_NOTIFY_LOCAL_DAY = 4;
}
