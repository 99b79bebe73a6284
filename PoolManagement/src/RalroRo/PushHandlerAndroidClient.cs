/*
 * Push handler for Android; PushManager creates this one, and its Token returns null. Its
 * constants are pieces of text: a Java file name, two XML comment lines marking the start and end
 * of a block, and a fully qualified Create method name with a call that passes this to it. There
 * are also two Java method bodies.
 */
#define DEBUG_LOG

namespace RalroRo
{
    using UnityEngine;
    using System;

    public class PushHandlerAndroidClient : IPushHandlerFactory
    {
        public const string InterfaceFile = "PushManagerInterface.java";
        public const string StartString = "    <!-- PushManagerInterface Start -->";
        public const string EndString = "    <!-- PushManagerInterface End -->";
        public const string onCreateMethodName = "com.RalroRo.PushManagerInterface.Create";
        public const string onCreateMethodImplementation = "\t\tcom.RalroRo.PushManagerInterface.Create(this);";
        public const string ScheduleLocalNotificationMethodName = "ScheduleLocalNotification";
        /// <summary>
        /// This Java method forwards header, body and a long tick to
        /// com.RalroRo.PushManagerInterface.ScheduleLocalNotification and returns true. The clear
        /// method below follows the same pattern without arguments.
        /// </summary>
        public const string ScheduleLocalNotificationMethodImplementation = "\n\tpublic boolean ScheduleLocalNotification(String header, String body, long tick) {\n        com.RalroRo.PushManagerInterface.ScheduleLocalNotification(header, body, tick);\n        return true;\n    }";
        public const string ClearLocalNotificationsMethodName = "ClearLocalNotifications";
        public const string ClearLocalNotificationsMethodImplementation = "\n\tpublic boolean ClearLocalNotifications() {\n        com.RalroRo.PushManagerInterface.ClearLocalNotifications();\n        return true;\n    }";


        public byte[] Token
        {
            get { return null; }
        }

        public void RegisterForNotifications()
        {

        }

        public void CancelAllLocalNotifications()
        {

        }

        public void GetLocalNotification(int index)
        {

        }

        public void ClearLocalNotifications()
        {

        }

        public void ScheduleLocalNotification(string header, string body, DateTime fireTime, int badgeCount = 1)
        {

        }
    }
}
