/*
 * Push handler that only writes each call's method name to the Unity log.
 * ScheduleLocalNotification logs the header alone and ignores the body, fire time and badge count.
 * Token is always null, so callers reading it must cope with having no token.
 */
namespace RalroRo
{
	using System;
	using UnityEngine;
	
	public class PushHandlerDummyClient : IPushHandlerFactory
    {
        public byte[] Token
        {
            get { return null; }
        }

        public void RegisterForNotifications()
        {
	        Debug.Log(nameof(RegisterForNotifications));
        }

        public void CancelAllLocalNotifications()
        {
	        Debug.Log(nameof(CancelAllLocalNotifications));
        }

        public void ClearLocalNotifications()
        {
	        Debug.Log(nameof(ClearLocalNotifications));
        }

        public void GetLocalNotification(int index)
        {
	        Debug.Log(nameof(GetLocalNotification));
        }

        public void ScheduleLocalNotification(string header, string body, DateTime fireTime, int badgeCount = 1)
        {
	        Debug.Log($"ScheduleLocalNotification {header}");
        }
    }
}
