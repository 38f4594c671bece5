// The device's local notifications.
public interface ILocalNotification
{
	/// <summary>
	/// Shows title and message after the given number of seconds.
	/// </summary>
	void ScheduleNotification(int id, string title, string message, int seconds);
	void CancelAll();
}
