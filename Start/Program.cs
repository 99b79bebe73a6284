// The start: with no engine here, this short program does the engine's part of loading the game
// and no more. Usage: Start [scene] [seconds]  (defaults: Main_menu, 5 seconds of frames).
using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using EngineSceneManager = UnityEngine.SceneManagement.SceneManager;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Main_menu";
        float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 5f;
        Run(scene, seconds);
        return 0;
    }

    /// <summary>
    /// Loads the game as the engine does: the before-scene-load methods, the scene, the
    /// after-scene-load methods, then frames for the given seconds; then pause and quit.
    /// </summary>
    public static void Run(string scene, float seconds)
    {
        Assembly game = typeof(GameControl).Assembly;
        EngineSceneManager.sceneLoaded += OnSceneLoaded;
        try
        {
            Player.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.BeforeSceneLoad);
            EngineSceneManager.LoadScene(scene);
            Player.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.AfterSceneLoad);
            Player.Advance(seconds);
            Player.Pause(true);
            Player.Quit();
        }
        finally
        {
            EngineSceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }

    // Scenes are engine content: each scene's root component stands in for it.
    static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Main_menu")
        {
            new GameObject("MainMenuControl").AddComponent<MainMenuControl>();
        }
        else if (Regex.IsMatch(scene.name, @"^Level\d+$"))
        {
            new GameObject("GameControl").AddComponent<GameControl>();
        }
        else
        {
            Debug.LogError("Scene '" + scene.name + "' is not in the build.");
        }
    }
}
