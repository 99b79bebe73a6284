/*
 * Invoker that runs on scaled game time. The delay is counted by adding Time.deltaTime each frame,
 * so it stalls while timeScale is 0. A delay of zero or less calls InvokeFinished on the first
 * step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScaledInvoker : BaseInvoker
{
    public ScaledInvoker(CoroutineHandler handler) : base(handler)
    {
    }

    protected override float currentTime
    {
        get { return Time.time; }
    }

    protected override IEnumerator InvokeEnumerator(float delay)
    {
        float t = 0;
        while (t < delay)
        {
            t += Time.deltaTime;
            yield return null;
        }

        InvokeFinished();
    }
}
