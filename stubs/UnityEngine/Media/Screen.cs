// Stand-in for the Unity engine (UnityEngine.Screen, SystemInfo): written from the project's callers.
// The screen is a settable 1280x720 landscape one; there is no gyroscope.

namespace UnityEngine
{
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
