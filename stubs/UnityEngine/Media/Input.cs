// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode, Gyroscope): written from the
// project's callers. There is no device: no touches, buttons or keys unless a test sets them through the
// public Set* methods below (which the engine itself does not have).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum TouchType
    {
        Direct,
        Indirect,
        Stylus
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
        public float radius { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public class Gyroscope
    {
        public bool enabled;
        public float updateInterval = 0.0167f;
        public Quaternion attitude = Quaternion.identity;
        public Vector3 rotationRate = Vector3.zero;
        public Vector3 rotationRateUnbiased = Vector3.zero;
        public Vector3 gravity = new Vector3(0f, -1f, 0f);
        public Vector3 userAcceleration = Vector3.zero;
    }

    public static class Input
    {
        static readonly List<Touch> s_touches = new List<Touch>();
        static readonly bool[,] s_mouse = new bool[3, 3];
        static readonly Dictionary<KeyCode, bool[]> s_keys = new Dictionary<KeyCode, bool[]>();
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static readonly Gyroscope s_gyro = new Gyroscope();

        public static bool multiTouchEnabled = true;
        public static bool simulateMouseWithTouches = true;
        public static bool compensateSensors = true;
        public static Vector3 acceleration = Vector3.zero;

        // Settable here (read-only in the engine) so tests can point the mouse.
        public static Vector3 mousePosition { get; set; }

        public static Vector2 mouseScrollDelta { get; set; }

        public static bool touchSupported
        {
            get { return s_touches.Count > 0; }
        }

        public static bool mousePresent
        {
            get { return true; }
        }

        public static Gyroscope gyro
        {
            get { return s_gyro; }
        }

        public static int touchCount
        {
            get { return s_touches.Count; }
        }

        public static Touch[] touches
        {
            get { return s_touches.ToArray(); }
        }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        public static bool anyKey
        {
            get
            {
                foreach (bool[] state in s_keys.Values)
                    if (state[0])
                        return true;
                return s_mouse[0, 0] || s_mouse[1, 0] || s_mouse[2, 0];
            }
        }

        public static bool anyKeyDown
        {
            get
            {
                foreach (bool[] state in s_keys.Values)
                    if (state[1])
                        return true;
                return s_mouse[0, 1] || s_mouse[1, 1] || s_mouse[2, 1];
            }
        }

        static bool Mouse(int button, int kind)
        {
            return button >= 0 && button < 3 && s_mouse[button, kind];
        }

        public static bool GetMouseButton(int button) { return Mouse(button, 0); }
        public static bool GetMouseButtonDown(int button) { return Mouse(button, 1); }
        public static bool GetMouseButtonUp(int button) { return Mouse(button, 2); }

        static bool Key(KeyCode key, int kind)
        {
            bool[] state;
            return s_keys.TryGetValue(key, out state) && state[kind];
        }

        public static bool GetKey(KeyCode key) { return Key(key, 0); }
        public static bool GetKeyDown(KeyCode key) { return Key(key, 1); }
        public static bool GetKeyUp(KeyCode key) { return Key(key, 2); }

        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }

        public static float GetAxis(string axisName)
        {
            float value;
            return s_axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static void ResetInputAxes()
        {
            s_axes.Clear();
        }

        // ---- Test hooks (not in the engine): the states stay as set until set again or ResetState is called. ----

        public static void SetTouches(params Touch[] touches)
        {
            s_touches.Clear();
            if (touches != null)
                s_touches.AddRange(touches);
        }

        public static void SetMouseButton(int button, bool held, bool down, bool up)
        {
            s_mouse[button, 0] = held;
            s_mouse[button, 1] = down;
            s_mouse[button, 2] = up;
        }

        public static void SetKey(KeyCode key, bool held, bool down, bool up)
        {
            s_keys[key] = new bool[] { held, down, up };
        }

        public static void SetAxis(string axisName, float value)
        {
            s_axes[axisName] = value;
        }

        public static void ResetState()
        {
            s_touches.Clear();
            System.Array.Clear(s_mouse, 0, s_mouse.Length);
            s_keys.Clear();
            s_axes.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
