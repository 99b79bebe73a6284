using System.Collections.Generic;
using ActionManagment;
using UnityEngine;

/// <summary>
/// Runs ITweenValue tweens on the ActionManager: each frame a tween gets its progress 0..1 over
/// its duration (scaled or unscaled time, in Update or, when late, LateUpdate), then Finished.
/// Starting a tween stops the running ones unless continuous is set, in which case they run on
/// side by side.
/// </summary>
public class ActionTweenRunner
{
    public bool continuous;

    private class RunningTween
    {
        public ITweenValue Tween;
        public float Elapsed;
    }

    private List<RunningTween> tweens;
    private JobCancellationToken updateToken;
    private JobCancellationToken lateUpdateToken;

    public static ActionTweenRunner Get()
    {
        return new ActionTweenRunner();
    }

    public void Init()
    {
        if (tweens == null)
        {
            tweens = new List<RunningTween>();
        }
    }

    public void StartTween(ITweenValue tween)
    {
        Init();
        if (!continuous)
        {
            Stop();
        }
        if (!tween.ValidTarget())
        {
            return;
        }
        tweens.Add(new RunningTween { Tween = tween });
        if (tween.late)
        {
            if (!lateUpdateToken.IsRunning)
            {
                lateUpdateToken = ActionManager.OnLateUpdate(o => ((ActionTweenRunner)o).Step(true), this);
            }
        }
        else if (!updateToken.IsRunning)
        {
            updateToken = ActionManager.OnUpdate(r => r.Step(false), this);
        }
    }

    /// <summary>
    /// Drops every running tween without calling Finished.
    /// </summary>
    public void Stop()
    {
        if (tweens != null)
        {
            tweens.Clear();
        }
        updateToken.Cancel();
        lateUpdateToken.Cancel();
    }

    private void Step(bool late)
    {
        // A snapshot, because a tween's callbacks may start or stop tweens on this runner.
        RunningTween[] current = tweens.ToArray();
        for (int i = 0; i < current.Length; i++)
        {
            RunningTween running = current[i];
            ITweenValue tween = running.Tween;
            if (tween.late != late || !tweens.Contains(running))
            {
                continue;
            }
            if (!tween.ValidTarget())
            {
                tweens.Remove(running);
                continue;
            }
            running.Elapsed += tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            float progress = tween.duration > 0 ? Mathf.Clamp01(running.Elapsed / tween.duration) : 1f;
            tween.TweenValue(progress);
            if (progress >= 1f)
            {
                tweens.Remove(running);
                tween.Finished();
            }
        }
        if (!tweens.Exists(t => t.Tween.late == late))
        {
            if (late)
            {
                lateUpdateToken.Cancel();
            }
            else
            {
                updateToken.Cancel();
            }
        }
    }
}
