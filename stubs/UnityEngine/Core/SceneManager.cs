// Stand-in for the Unity engine (UnityEngine.SceneManagement): written from the project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single exists in this stub, while Unity also has Additive, which keeps the loaded
        /// scenes open.
        /// </summary>
        Single = 0
    }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public string name
        {
            get { return SceneManager.NameOf(m_Handle); }
        }

        public override bool Equals(object other)
        {
            return other is Scene s && s.m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;

        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();
        static readonly List<int> s_Loaded = new List<int>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> s_Pending = new List<KeyValuePair<string, LoadSceneMode>>();
        static int s_NextHandle;
        static int s_Active;
        static bool s_Loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            s_Names[DontDestroyOnLoadHandle] = "DontDestroyOnLoad";
            Reset();
        }

        internal static int ActiveHandle
        {
            get { return s_Active; }
        }

        internal static string NameOf(int handle)
        {
            string n;
            return s_Names.TryGetValue(handle, out n) ? n : null;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Request(sceneName, mode);
        }

        // Inside a frame the load waits for the frame's end (after its destroys), as the engine loads at the next frame.
        static void Request(string sceneName, LoadSceneMode mode)
        {
            if (Engine.s_InFrame || Engine.s_Destroying > 0 || s_Loading)
            {
                s_Pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
                return;
            }
            // Outside a frame and outside a destroy, the load finishes before LoadScene returns in
            // this stub, while Unity always loads the scene in the next frame.
            Load(sceneName, mode);
            RunPending();
        }

        // Loads asked for during a frame, a destroy or another load's sceneLoaded.
        internal static void RunPending()
        {
            while (s_Pending.Count > 0 && !s_Loading)
            {
                var p = s_Pending[0];
                s_Pending.RemoveAt(0);
                Load(p.Key, p.Value);
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            s_Loading = true;
            try
            {
                DoLoad(sceneName, mode);
            }
            finally
            {
                s_Loading = false;
            }
        }

        static void DoLoad(string sceneName, LoadSceneMode mode)
        {
            int handle = ++s_NextHandle;
            // Any name is accepted and becomes a new scene here, while Unity logs an error and
            // loads nothing for a scene that is not in the build.
            s_Names[handle] = sceneName;
            if (mode == LoadSceneMode.Single)
            {
                Engine.DestroyRoots(go => go.m_Scene != DontDestroyOnLoadHandle);
                s_Loaded.Clear();
                s_Loaded.Add(handle);
                s_Active = handle;
                Time.LevelLoaded();
            }
            else
            {
                s_Loaded.Add(handle);
            }
            Raise(sceneLoaded, new Scene(handle), mode);
        }

        // Every handler runs even when one throws (the exception is logged).
        static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null)
                return;
            foreach (var h in handlers.GetInvocationList())
            {
                try
                {
                    h.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }

        // The scene the program starts in, before any load.
        internal static void Reset()
        {
            s_Pending.Clear();
            s_Loaded.Clear();
            int handle = ++s_NextHandle;
            s_Names[handle] = "Untitled";
            s_Loaded.Add(handle);
            s_Active = handle;
        }
    }
}
