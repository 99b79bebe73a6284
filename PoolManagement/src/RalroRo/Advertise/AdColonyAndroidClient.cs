/*
 * Holds text for wiring AdColony into an Android build: manifest activity entries with marker
 * lines, resource key names, Java lines calling create, resume and pause, and two Java methods. It
 * also lists the required permissions. As an IAdColonyFactory it does nothing at runtime: Show is
 * empty, IsAvailable always returns false and ReceivesCallback always returns true.
 */
using RalroRo.Helpers;
using RalroRo.Helpers.Libs;
using RalroRo.Helpers.Progress;
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace RalroRo.Advertise
{
    public class AdColonyAndroidClient : IAdColonyFactory
    {
        public const String StartString = "    <!-- AdColony Start -->";
        public const String EndString = "    <!-- AdColony End -->";
        /// <summary>
        /// Three activity declarations, each separated by a newline and indented to match the
        /// marker lines.
        /// </summary>
        public const String ManifestString = "    <activity android:name=\"com.jirbo.adcolony.AdColonyOverlay\" android:configChanges=\"keyboardHidden|orientation|screenSize\" android:theme=\"@android:style/Theme.Black.NoTitleBar.Fullscreen\" />\n    <activity android:name=\"com.jirbo.adcolony.AdColonyFullscreen\" android:configChanges=\"keyboardHidden|orientation|screenSize\" android:theme=\"@android:style/Theme.Black.NoTitleBar.Fullscreen\" />\n    <activity android:name=\"com.jirbo.adcolony.AdColonyBrowser\" android:configChanges=\"keyboardHidden|orientation|screenSize\" android:theme=\"@android:style/Theme.Black.NoTitleBar.Fullscreen\" />";

        /// <summary>
        /// Resource names that CreateMethodInCreate reads through getText(R.string.&lt;name&gt;).
        /// </summary>
        public const string AppId = "adcolonyAppId";
        public const string ZoneId = "adcolonyZoneId";
        public const string AppStore = "adcolonyAppStore";
        public const string AppStoreValue = "store:google";

        /// <summary>
        /// Each name pairs with the full Java line after it, and Functions collects the three
        /// names.
        /// </summary>
        public const String CreateMethodName = "com.RalroRo.AdColonyInterface.Create";
        public const String CreateMethodInCreate = "\t\tcom.RalroRo.AdColonyInterface.Create(this, getText(R.string.adcolonyAppStore).toString(), getText(R.string.adcolonyAppId).toString(), getText(R.string.adcolonyZoneId).toString());";

        public const String ResumeMethodName = "com.RalroRo.AdColonyInterface.Resume";
        public const String ResumeMethodInResume = "\t\tcom.RalroRo.AdColonyInterface.Resume();";

        public const String PauseMethodName = "com.RalroRo.AdColonyInterface.Pause";
        public const String PauseMethodInPause = "\t\tcom.RalroRo.AdColonyInterface.Pause();";

        /// <summary>
        /// Java bodies whose method names equal AdColony.ShowAdColonyMethodName and
        /// IsAdColonyAvailableMethodName.
        /// </summary>
        public const String ShowAdColonyMethod = "\n\tpublic void ShowAdColony() {\n\t\tcom.RalroRo.AdColonyInterface.Show();\n\t}";
        public const String IsAdColonyAvailableMethod = "\n\tpublic boolean IsAdColonyAvailable() {\n\t\treturn com.RalroRo.AdColonyInterface.IsAvailable();\n\t}";

        public static string CurrentVersion = "2.0.7";

        public static String[] Permissions = { "android.permission.INTERNET", "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.ACCESS_NETWORK_STATE", "android.permission.READ_PHONE_STATE" };
        public static String[] Functions = { CreateMethodName, ResumeMethodName, PauseMethodName };

        /// <summary>
        /// Empty, so AdColony.Show has no effect through this client.
        /// </summary>
        public void Show()
        {
        }

        public bool IsAvailable()
        {
            return false;
        }

        public bool ReceivesCallback()
        {
            return true;
        }
    }
}
