using System;
using System.Collections;

/// <summary>
/// Calls an action after a delay, timed by a coroutine on the given handler. Subclasses choose the
/// clock (ScaledInvoker: game time). One invoker holds one pending call.
/// </summary>
public abstract class BaseInvoker
{
    protected readonly CoroutineHandler handler;
    private Action action;

    protected BaseInvoker(CoroutineHandler handler)
    {
        this.handler = handler;
    }

    protected abstract float currentTime { get; }

    /// <summary>
    /// Waits delay seconds, then calls InvokeFinished.
    /// </summary>
    protected abstract IEnumerator InvokeEnumerator(float delay);

    public void Invoke(Action action, float delay)
    {
        this.action = action;
        handler.StartCoroutine(InvokeEnumerator(delay));
    }

    protected void InvokeFinished()
    {
        Action finished = action;
        action = null;
        if (finished != null)
        {
            finished();
        }
    }
}
