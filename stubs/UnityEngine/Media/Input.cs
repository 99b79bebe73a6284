// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode, Gyroscope): written from the
// project's callers. There is no device: no touches or buttons, and the mouse stays at the origin; a key is
// down only in the frame that the host presses it (Player.PressKey).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Ended = 3,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Return = 13,
        Escape = 27
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 rotationRateUnbiased = Vector3.zero;
    }

    public static class Input
    {
        static readonly List<Touch> s_touches = new List<Touch>();
        static readonly bool[,] s_mouse = new bool[3, 3];
        static readonly Dictionary<KeyCode, bool[]> s_keys = new Dictionary<KeyCode, bool[]>();
        static readonly Gyroscope s_gyro = new Gyroscope();

        public static Vector3 mousePosition { get; }

        public static Gyroscope gyro
        {
            get { return s_gyro; }
        }

        public static int touchCount
        {
            get { return s_touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        static bool Mouse(int button, int kind)
        {
            return button >= 0 && button < 3 && s_mouse[button, kind];
        }

        public static bool GetMouseButtonDown(int button) { return Mouse(button, 1); }

        static bool Key(KeyCode key, int kind)
        {
            bool[] state;
            return s_keys.TryGetValue(key, out state) && state[kind];
        }

        public static bool GetKeyDown(KeyCode key) { return Key(key, 1); }

        // The host's key press, for one frame (see Player.PressKey).
        internal static void SetKeyDown(KeyCode key, bool down)
        {
            bool[] state;
            if (!s_keys.TryGetValue(key, out state))
                s_keys[key] = state = new bool[3];
            state[1] = down;
        }
    }
}
