using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level loading, pause and time-scale modifiers.
/// The time scale is the product of the modifiers (each 1 until changed); while paused it is 0,
/// and Resume restores the scale from before the pause. A level load starts unpaused with no
/// modifiers.
/// </summary>
public static class GameManager
{
    public enum TimeScaleModifierType
    {
        RewardPopup
    }

    /// <summary>
    /// Raised first when a level load begins (non-persistent callback jobs are cancelled here).
    /// </summary>
    public static event Action OnLevelLoadStarted;

    /// <summary>
    /// Raised right before the scene is loaded (pool caches are dropped here).
    /// </summary>
    public static event Action OnBeforeLevelLoaded;

    public static bool IsPaused { get; private set; }

    private static float timeScaleBeforePause = 1f;
    private static readonly Dictionary<int, float> modifiers = new Dictionary<int, float>();
    // The running lerp of each modifier type; a new change of that type ends the older lerp.
    private static readonly Dictionary<int, int> lerpIds = new Dictionary<int, int>();
    private static int lastLerpId;

    public static void LoadLevel(string sceneName)
    {
        if (OnLevelLoadStarted != null)
        {
            OnLevelLoadStarted();
        }

        // Time.timeScale outlives scenes, so the new level starts at normal speed.
        IsPaused = false;
        modifiers.Clear();
        lerpIds.Clear();
        Time.timeScale = 1f;

        if (OnBeforeLevelLoaded != null)
        {
            OnBeforeLevelLoaded();
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    public static void ReloadLevel()
    {
        LoadLevel(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    public static void Pause()
    {
        if (IsPaused)
        {
            return;
        }
        timeScaleBeforePause = Time.timeScale;
        IsPaused = true;
        Time.timeScale = 0f;
    }

    public static void Resume()
    {
        if (!IsPaused)
        {
            return;
        }
        IsPaused = false;
        Time.timeScale = timeScaleBeforePause;
    }

    /// <summary>
    /// The product of the modifiers, not counting the pause.
    /// </summary>
    public static float CurrentTimeScale()
    {
        float scale = 1f;
        foreach (float value in modifiers.Values)
        {
            scale *= value;
        }
        return scale;
    }

    public static void ChangeTimeScaleModifier(int type, float value)
    {
        lerpIds.Remove(type);
        SetModifier(type, value);
    }

    /// <summary>
    /// Moves the modifier from one value to another over duration seconds of real time.
    /// </summary>
    public static void LerpTimeModifier(int type, float from, float to, float duration)
    {
        int id = ++lastLerpId;
        lerpIds[type] = id;
        SetModifier(type, from);
        CoroutineHandler.Instance.StartCoroutine(LerpModifier(type, id, from, to, duration));
    }

    private static IEnumerator LerpModifier(int type, int id, float from, float to, float duration)
    {
        float elapsed = 0;
        while (elapsed < duration)
        {
            yield return null;
            int current;
            if (!lerpIds.TryGetValue(type, out current) || current != id)
            {
                yield break;
            }
            elapsed += Time.unscaledDeltaTime;
            SetModifier(type, Mathf.Lerp(from, to, elapsed / duration));
        }
        lerpIds.Remove(type);
    }

    private static void SetModifier(int type, float value)
    {
        modifiers[type] = value;
        if (IsPaused)
        {
            timeScaleBeforePause = CurrentTimeScale();
        }
        else
        {
            Time.timeScale = CurrentTimeScale();
        }
    }
}
