/*
 * Packages a per-step callback and a finish callback as a tween value and hands it to an
 * ActionTweenRunner. Start builds the struct, fills the caller's runner if needed, and starts it.
 * The runner then passes progress to TweenValue and signals the end through Finished.
 */
using System;
using UnityEngine;

public struct StaticActionTween :ITweenValue
{
    /// <summary>
    /// The runner is passed by ref, so a null field in the caller gets filled by
    /// ActionTweenRunner.Get and can be reused on later calls. unscaled defaults to true, so tweens
    /// ignore time scale unless told otherwise.
    /// </summary>
    public static void Start(ref ActionTweenRunner tweenRunner, Action<object, float> action, object invoker,
     float duration = 1.0f, Action<object,float> onfinish = null, bool unscaled = true, bool late = false)
    {
        if (tweenRunner == null)
        {
            tweenRunner = ActionTweenRunner.Get();
        }
        StaticActionTween startTween;
        startTween = new StaticActionTween();
        startTween.duration = duration;
        startTween.Object = invoker;
        startTween.ignoreTimeScale = unscaled;        
        startTween.action = action;
        startTween.finishAction = onfinish;
        startTween.late = late;
        // Init is called before every StartTween, including on a reused runner.
        tweenRunner.Init();
        tweenRunner.StartTween(startTween);
    }

    float m_Duration;
    bool m_IgnoreTimeScale;
    object Object;

    System.Action<object, float> action;

    bool m_late;
    System.Action<object, float> finishAction;


    public float duration
    {
        get
        {
            return m_Duration;
        }
        set
        {
            m_Duration = value;
        }
    }

    public bool ignoreTimeScale
    {
        get
        {
            return m_IgnoreTimeScale;
        }

        set
        {
            m_IgnoreTimeScale = value;
        }
    }

    public bool late
    {
        get
        {
            return m_late;
        }

        set
        {
            m_late = value;
        }
    }

    public void TweenValue(float floatPercentage)
    {
        if (!ValidTarget())
        {
            return;
        }

        if (action != null)
        {
            action(Object,floatPercentage);
        }
    }

    /// <summary>
    /// Always true, so TweenValue reaches the action whenever one is set.
    /// </summary>
    public bool ValidTarget()
    {
        return true;
    }

    public void Finished() // Called when duration is reached
    {
        if (finishAction != null) {
            // The finish callback always receives 1 as its progress.
            finishAction(Object,1);
        }
    }
}
