/*
 * Schedules and cancels local notifications on Android by calling the Java platform through
 * Unity's JNI wrappers. ScheduleNotification turns seconds into milliseconds and builds a
 * broadcast intent for a receiver class. That intent carries the icon, title, text and id as
 * extras keyed by the app's bundle ID, and is wrapped in a PendingIntent whose request code is the
 * notification id. The PendingIntent is handed to AlarmManager as a one-shot or repeating
 * RTC_WAKEUP alarm. Each scheduled id is kept in a static set so CancelAll can rebuild the
 * matching PendingIntents and cancel them. On any other platform both paths return at once.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class AndroidLocalNotification : ILocalNotification
{
    /// <summary>
    /// Static, so every instance shares it. Duplicate ids collapse to one entry, and CancelAll
    /// empties it.
    /// </summary>
    private static readonly HashSet<int> scheduledIds = new HashSet<int>();
    public void ScheduleNotification(int id, string title, string message, int seconds)
    {
        // The 1000L literal makes the product a long, so large values do not overflow int:
        // 3,000,000 s gives 3,000,000,000 ms. interval keeps its default of 0, so this always
        // schedules a one-shot alarm.
        AndroidNotification(id, title, message, seconds * 1000L);
    }
    
    public void CancelAll()
    {
        AndroidClearAllNotifications();
    }
    
	/// <summary>
	/// timeOffset is in milliseconds from now. An interval of 0 means fire once; any other value is
	/// the repeat period in milliseconds.
	/// </summary>
	void AndroidNotification(int id, string title, string text, long timeOffset, long interval = 0) {
        if (Application.platform != RuntimePlatform.Android)
            return;

        string pkg = NativePlugin.GetBundleID();

		// set up the platform objects used for the call.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentPlayer = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject res = currentPlayer.Call<AndroidJavaObject>("getResources");
		AndroidJavaClass systemClass = new AndroidJavaClass("java.lang.System");
		
		// RTC_WAKEUP expects wall-clock epoch milliseconds, so the trigger time is this plus the
		// offset. For example, 60 seconds becomes currentMillis + 60000.
		long currentMillis = systemClass.CallStatic<long>("currentTimeMillis");
		
		AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", currentPlayer, new AndroidJavaClass("com.dortarex.sniperarena.timealarm.TimeAlarm"));
		
		// The icon is looked up by name in the drawable resources. getIdentifier returns 0 when no
		// such resource exists.
		intent.Call<AndroidJavaObject>("putExtra", pkg + ".smallicon", res.Call<int>("getIdentifier", "small_icon", "drawable", pkg));
		intent.Call<AndroidJavaObject>("putExtra", pkg + ".contenttitle", title);
		intent.Call<AndroidJavaObject>("putExtra", pkg + ".contenttext", text);
		intent.Call<AndroidJavaObject>("putExtra", pkg + ".notificationid", id); // pass down the notification_id so we can set it as the request_code (must unique to allow multiple alarm)
		
		AndroidJavaClass pendingIntentClass = new AndroidJavaClass("android.app.PendingIntent");
		// With this flag, scheduling the same id again updates the existing PendingIntent's extras
		// instead of creating a second one.
		int FLAG_UPDATE_CURRENT = pendingIntentClass.GetStatic<int>("FLAG_UPDATE_CURRENT");
		// use notification_id as request_code, to distinguish between the notification pending intent
		AndroidJavaObject pendingIntent = pendingIntentClass.CallStatic<AndroidJavaObject>("getBroadcast", currentPlayer, id, intent, FLAG_UPDATE_CURRENT);
		
		AndroidJavaObject alarmManager = currentPlayer.Call<AndroidJavaObject>("getSystemService", currentPlayer.GetStatic<string>("ALARM_SERVICE"));
		if (interval == 0)
			alarmManager.Call("set", alarmManager.GetStatic<int>("RTC_WAKEUP"), currentMillis + timeOffset, pendingIntent);
		else
			alarmManager.Call("setRepeating", alarmManager.GetStatic<int>("RTC_WAKEUP"), currentMillis + timeOffset, interval, pendingIntent);
		scheduledIds.Add(id);
	}

    static void AndroidClearAllNotifications()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentPlayer = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject NotificationManager = currentPlayer.Call<AndroidJavaObject>("getSystemService", currentPlayer.GetStatic<string>("NOTIFICATION_SERVICE"));
        // This removes only notifications already posted; alarms still pending are cancelled by
        // the loop below.
        NotificationManager.Call("cancelAll");

        AndroidJavaObject alarmManager = currentPlayer.Call<AndroidJavaObject>("getSystemService", currentPlayer.GetStatic<string>("ALARM_SERVICE"));
        // The intent is rebuilt without extras. PendingIntent matching ignores extras, so the same
        // component plus the same request code finds the token created at scheduling time.
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", currentPlayer, new AndroidJavaClass("com.dortarex.sniperarena.timealarm.TimeAlarm"));
        AndroidJavaClass pendingIntentClass = new AndroidJavaClass("android.app.PendingIntent");
        int FLAG_UPDATE_CURRENT = pendingIntentClass.GetStatic<int>("FLAG_UPDATE_CURRENT");
        foreach (int id in scheduledIds)
        {
            AndroidJavaObject pendingIntent = pendingIntentClass.CallStatic<AndroidJavaObject>("getBroadcast", currentPlayer, id, intent, FLAG_UPDATE_CURRENT);
            alarmManager.Call("cancel", pendingIntent);
            // alarmManager.cancel drops the alarm, and pendingIntent.cancel invalidates the token
            // itself.
            pendingIntent.Call("cancel");
        }
        scheduledIds.Clear();
    }
}
