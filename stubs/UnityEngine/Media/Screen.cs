// Stand-in for the Unity engine (UnityEngine.Screen, SystemInfo and their enums): written from the project's
// callers. The screen is a settable 1280x720 landscape one; the device facts come from the machine running this.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 326f;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope
        {
            get { return false; }
        }
    }
}
