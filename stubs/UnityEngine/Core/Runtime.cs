// Stand-in for the Unity engine (UnityEngine.Time, Application, Debug and their enums): written from the project's callers.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float s_TimeScale = 1f;
        static float s_LevelLoadTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                if (value < 0f)
                {
                    Debug.LogError("Time.timeScale is out of range. The value cannot be less than 0.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * s_TimeScale;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            time += deltaTime;
        }

        internal static void LevelLoaded()
        {
            s_LevelLoadTime = time;
        }

        internal static void Reset()
        {
            s_TimeScale = 1f;
            s_LevelLoadTime = 0f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Portuguese = 28, Russian = 30, Spanish = 34,
        ChineseSimplified = 40, ChineseTraditional = 41
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        // PERSISTENT_DATA_PATH if set, else PersistentData next to the program; tests may set it. Made on demand.
        public static string persistentDataPath
        {
            get
            {
                var path = s_PersistentDataPath;
                if (string.IsNullOrEmpty(path))
                    path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        /// <summary>
        /// Always reports LinuxPlayer in this stub, while Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            // Fixed to false in this stub, while Unity returns true when running inside the
            // Editor.
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string identifier { get; set; } = "com.game.player";

        /// <summary>
        /// Settable in this stub and English unless a caller changes it, while Unity's property is
        /// read-only and reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        // Reachable unless a test says otherwise.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only stored in this stub and paces nothing, while Unity uses it to limit the frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        // There is no browser or store to open: the request is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        // Only asks the host to quit (Player.QuitRequested).
        public static void Quit()
        {
            Player.QuitRequested = true;
        }
    }

    public static class Debug
    {
        static void Write(string level, string message)
        {
            Console.Out.WriteLine(level.Length == 0 ? message : "[" + level + "] " + message);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message) { Write("", Text(message)); }
        /// <summary>
        /// The context object is ignored in this stub, while Unity uses it to highlight that object
        /// in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write("", Text(message)); }
        public static void LogWarning(object message) { Write("Warning", Text(message)); }
        public static void LogError(object message) { Write("Error", Text(message)); }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception.GetType().FullName + ": " + exception.Message + Environment.NewLine + exception.StackTrace);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }
    }
}
