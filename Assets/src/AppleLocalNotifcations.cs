/*
 * Empty implementation of the notification interface; every method does nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AppleLocalNotifcations : ILocalNotification
{
    public void ScheduleNotification(int id, string title, string message, int seconds)
    {
    }

    public void CancelAll()
    {
    }

    public void DebugAll()
    {
    }
}
