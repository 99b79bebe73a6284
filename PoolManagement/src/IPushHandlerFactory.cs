/*
 * Notification contract: a token byte array, registration, cancel and clear calls, fetch by index,
 * and scheduling with header, body, fire time and a badge count defaulting to 1.
 */
using System;

public interface IPushHandlerFactory 
{
	byte[] Token { get; }
	void RegisterForNotifications();
	void CancelAllLocalNotifications();
	void ClearLocalNotifications();
	void GetLocalNotification(int index);
	void ScheduleLocalNotification(string header, string body, DateTime fireTime, int badgeCount = 1);
}
