/*
 * Static front for local notifications that forwards each call to a single
 * PushHandlerAndroidClient, created when the type is loaded.
 */
#define DEBUG_LOG
namespace RalroRo
{
    using System;
    using UnityEngine;

    public static class PushManager
    {
        private static readonly IPushHandlerFactory factory = new PushHandlerAndroidClient();
        /// <summary>
        /// Because the event starts with an empty handler, raising it needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public static event Action OnRegisterNotifications = () => { };

        static int count = 0;

        public static void Initialize()
        {
            factory.RegisterForNotifications();
            // Listeners schedule their local notifications once registering is done.
            OnRegisterNotifications();
        }

        [RuntimeInitializeOnLoadMethod]
        public static void Init()
        {

        }

        public static void ScheduleLocalNotification(string header, string body, DateTime fireTime, int badgeCount = 1)
        {
            factory.ScheduleLocalNotification(header, body, fireTime, badgeCount);
            Debug.Log($"Registering notification {header}{body}{fireTime}");
        }

        public static void ClearLocalNotifications()
        {
            // Both calls go to the same handler: the clear runs first, then the cancel.
            factory.ClearLocalNotifications();
            factory.CancelAllLocalNotifications();
        }
    }
}
