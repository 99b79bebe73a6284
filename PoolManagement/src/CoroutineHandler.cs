using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Object that lives across scenes to run coroutines for static code and to pass on the
/// application's pause event. It is made before the first scene loads.
/// </summary>
public class CoroutineHandler : MonoBehaviour
{
    private static CoroutineHandler instance;

    /// <summary>
    /// Raised with true when the application is paused (sent to the background) and false when
    /// it comes back.
    /// </summary>
    public static event Action<bool> OnApplicationPauseEvent;

    public static CoroutineHandler Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("CoroutineHandler");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CoroutineHandler>();
            }
            return instance;
        }
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Initialize()
    {
        // Made now, so pause events reach subscribers even if nothing started a coroutine yet.
        instance = Instance;
    }

    private void OnApplicationPause(bool pause)
    {
        if (OnApplicationPauseEvent != null)
        {
            OnApplicationPauseEvent(pause);
        }
    }

    /// <summary>
    /// Runs action after delay seconds of game (scaled) time.
    /// </summary>
    public static void Invoke(Action action, float delay)
    {
        new ScaledInvoker(Instance).Invoke(action, delay);
    }

    /// <summary>
    /// Yield this from a coroutine to wait the given seconds of real or game time.
    /// </summary>
    public static IEnumerator WaitForSeconds(float seconds, bool unscaled)
    {
        float elapsed = 0;
        while (elapsed < seconds)
        {
            yield return null;
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        }
    }

    /// <summary>
    /// As WaitForSeconds, but a click (or tap) from the next frame on ends the wait early.
    /// </summary>
    public static IEnumerator WaitForSecondsOrClick(float seconds, bool unscaled)
    {
        float elapsed = 0;
        while (elapsed < seconds)
        {
            yield return null;
            if (Input.GetMouseButtonDown(0))
            {
                yield break;
            }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        }
    }
}
