using System;
using UnityEngine;

/// <summary>
/// A tween of one float action over a duration, run by an ActionTweenRunner. The action gets the
/// progress 0..1; a negative duration runs it backwards, from 1 to 0, over the same length. The
/// tween stops when its owner object is destroyed.
/// </summary>
public struct ActionTween : ITweenValue
{
    private UnityEngine.Object owner;
    private bool hasOwner;
    private Action<float> action;
    private Action onFinish;
    private bool reverse;
    private float m_Duration;
    private bool m_IgnoreTimeScale;

    /// <summary>
    /// Runs on a new runner of its own.
    /// </summary>
    public static void Start(MonoBehaviour owner, Action<float> action, float duration = 1.0f, Action onFinish = null, bool unscaled = true)
    {
        ActionTweenRunner runner = null;
        Start(owner, ref runner, action, duration, onFinish, unscaled);
    }

    /// <summary>
    /// Runs with no owner, on unscaled time.
    /// </summary>
    public static void Start(Action<float> action, float duration)
    {
        ActionTweenRunner runner = null;
        Start(null, ref runner, action, duration);
    }

    /// <summary>
    /// Runs on the given runner, made when null and written back, so a caller that keeps it can
    /// Stop it or replace its tween.
    /// </summary>
    public static void Start(UnityEngine.Object owner, ref ActionTweenRunner runner, Action<float> action, float duration = 1.0f, Action onFinish = null, bool unscaled = true)
    {
        if (runner == null)
        {
            runner = ActionTweenRunner.Get();
        }
        ActionTween tween = new ActionTween();
        tween.owner = owner;
        tween.hasOwner = !ReferenceEquals(owner, null);
        tween.action = action;
        tween.onFinish = onFinish;
        tween.reverse = duration < 0;
        tween.m_Duration = Mathf.Abs(duration);
        tween.m_IgnoreTimeScale = unscaled;
        runner.Init();
        runner.StartTween(tween);
    }

    public float duration
    {
        get { return m_Duration; }
    }

    public bool ignoreTimeScale
    {
        get { return m_IgnoreTimeScale; }
    }

    public bool late
    {
        get { return false; }
    }

    public bool ValidTarget()
    {
        return !hasOwner || owner != null;
    }

    public void TweenValue(float floatPercentage)
    {
        if (action != null)
        {
            action(reverse ? 1f - floatPercentage : floatPercentage);
        }
    }

    public void Finished()
    {
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
