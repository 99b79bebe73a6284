using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutine helpers, run with StartCoroutine.
/// </summary>
public static class EnumeratorExtension
{
    /// <summary>
    /// One shared instance to yield, so waiting for the end of a frame allocates nothing.
    /// </summary>
    public static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();

    /// <summary>
    /// Calls action again and again, first after startInterval seconds; each wait is acceleration
    /// seconds shorter than the one before, down to minInterval. (0.2, 0.01, 0.01) repeats after
    /// 0.2 s, 0.19 s, 0.18 s ... then every 0.01 s. Runs until the coroutine is stopped, e.g. on
    /// pointer up.
    /// </summary>
    public static IEnumerator PeriodicAcceleratingEnumerator(float startInterval, float acceleration, float minInterval, Action action)
    {
        float interval = startInterval;
        while (true)
        {
            yield return new WaitForSeconds(interval);
            action();
            interval = Mathf.Max(minInterval, interval - acceleration);
        }
    }

    /// <summary>
    /// Calls action every frame with the part of duration passed so far, in unscaled time (so it
    /// also runs while the time scale is 0 or being changed by the action): from 0 up to 1, and
    /// a last call with exactly 1 before it ends.
    /// </summary>
    public static IEnumerator PeriodicActionUnscaledEnumerator(float duration, Action<float> action)
    {
        float elapsed = 0f;
        while (elapsed < duration)
        {
            action(elapsed / duration);
            yield return null;
            elapsed += Time.unscaledDeltaTime;
        }
        action(1f);
    }
}
