/// <summary>
/// A no-op notifier used on platforms other than the Android and Apple ids, so scheduling and
/// cancelling do nothing.
/// </summary>
public class StandAloneLocalNotification : ILocalNotification
{
	public StandAloneLocalNotification()
	{
	}

	public void ScheduleNotification(int id, string title, string message, int seconds)
	{

	}

	public void CancelAll()
	{

	}
}
