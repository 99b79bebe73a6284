using System.Collections;
using RalroRo.Attributes;
using UnityEngine;

/// <summary>
/// Covers a level load with the loading mask (ILoadingGUI, LoadingGUIInternal from
/// "GUI/Menu/LoadingMaskGUI"). GameManager.OnLevelLoadStarted starts it: IsLoading is set and the
/// mask fades in (Initialize); the mask is kept over the load, and once the new scene is loaded it
/// fades out (OnFinish), is removed, and IsLoading is cleared. Buttons that load a level ignore
/// presses while IsLoading. Without the mask prefab only IsLoading is tracked.
/// </summary>
[RalroRoSingleton(DontDestroyOnLoad = true)]
public class LoadingHandler : RalroRoSingleton<LoadingHandler>
{
    private const string LoadingGUIPrefab = "GUI/Menu/LoadingMaskGUI";

    public static bool IsLoading { get; private set; }

    private static ILoadingGUI gui;
    private static bool fadingIn;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Register()
    {
        GameManager.OnLevelLoadStarted -= OnLevelLoadStarted;
        GameManager.OnLevelLoadStarted += OnLevelLoadStarted;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }

    static void OnLevelLoadStarted()
    {
        if (IsLoading)
        {
            return;
        }
        IsLoading = true;
        gui = null;
        if (LoadingGUIInternal.Initialized || Resources.Load(LoadingGUIPrefab) != null)
        {
            LoadingGUIInternal mask = LoadingGUIInternal.Instance;
            // The mask belongs to a scene; it is carried over this load and removed afterwards.
            DontDestroyOnLoad(mask.gameObject);
            gui = mask;
            Instance.StartCoroutine(FadeIn());
        }
    }

    static IEnumerator FadeIn()
    {
        fadingIn = true;
        yield return gui.Initialize();
        fadingIn = false;
    }

    static void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        if (!IsLoading)
        {
            return;
        }
        if (gui == null)
        {
            IsLoading = false;
            return;
        }
        gui.OnProgressChanged(1f, scene.name);
        Instance.StartCoroutine(Finish());
    }

    static IEnumerator Finish()
    {
        while (fadingIn)
        {
            yield return null;
        }
        yield return gui.OnFinish();
        var mask = gui as LoadingGUIInternal;
        if (mask != null)
        {
            Destroy(mask.gameObject);
        }
        gui = null;
        IsLoading = false;
    }
}
