using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using CallbackManagement;
using PoolManagement;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class World
    {
        // One data folder for the run: StorageManager keeps each type's file path once made, as a
        // process with one persistentDataPath would.
        public static readonly string Data = Folder("data");
        public static readonly string Resources = Folder("resources");

        static string Folder(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "t1-tests-" + Environment.ProcessId, name);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A clean engine, empty data and Resources folders (then filled by <paramref name="seed"/>),
        /// and the game started as the program starts it (unless <paramref name="start"/> is false).
        /// </summary>
        public static void Fresh(Action seed = null, bool start = true)
        {
            NewProcess();
            foreach (string dir in new[] { Data, Resources })
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    File.Delete(file);
                }
            }
            Application.persistentDataPath = Data;
            UnityEngine.Resources.Roots.Clear();
            UnityEngine.Resources.Roots.Add(Resources);
            // Then the game's shipped data, as the program reads it.
            UnityEngine.Resources.Roots.Add(Path.Combine(AppContext.BaseDirectory, "Resources"));
            seed?.Invoke();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            GameManager.Resume();
            Time.timeScale = 1f;
            if (!start)
            {
                return;
            }
            Assembly game = typeof(GameManager).Assembly;
            Player.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.BeforeSceneLoad);
            Player.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        /// <summary>
        /// A clean engine and the framework's statics as a new process has them; the data and
        /// Resources folders are kept.
        /// </summary>
        public static void NewProcess()
        {
            Player.Reset();
            // CallbackManager makes its object once per process; the engine reset destroyed it,
            // so its static scheduler starts over as in a new process.
            typeof(CallbackManager).GetField("HasInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            typeof(CallbackManager).GetField("BaseWorker", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new CallbackManager.Worker());
            StorageManager.ClearAll();
            ObjectPool.ClearCache();
            // The saves' cached instances, as a new process would not have them.
            typeof(TinyData).GetField("s_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            typeof(DeviceData).GetField("s_Instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        /// <summary>
        /// Runs frames (with a short real-time sleep, for work on other threads) until the
        /// condition holds; false after the real-time bound.
        /// </summary>
        public static bool FrameUntil(Func<bool> condition, double seconds = 10)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Player.Frame();
                Thread.Sleep(2);
            }
            return true;
        }
    }
}
