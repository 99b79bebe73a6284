// Stand-in for the Unity engine (UnityEngine.Analytics): the callers import the namespace but use nothing in it, so
// it holds only its main class, which sends nothing.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static bool enabled;
    }
}
