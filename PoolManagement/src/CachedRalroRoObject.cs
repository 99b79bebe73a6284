/*
 * A cache entry that holds a loaded Unity object or its pending ResourceRequest, together with an
 * optional fast texture and the callbacks waiting for it.
 */
using UnityEngine;
using System;

public class CachedRalroRoObject
{
    public UnityEngine.Object Object;
    public ResourceRequest asyncRequest;
    public bool isEligibleToUnloadOnLoad;
    public bool hasfast2dRequest;
    public FastTexture2DManager.FastTexture2D fastTexture;
    /// <summary>
    /// Starts as an empty delegate, so invoking it needs no null check.
    /// </summary>
    public Action<FastTexture2DManager.FastTexture2D> fast2dRequest = delegate { };
    /// <summary>
    /// Releases only the fast texture and resets its request state; Object and asyncRequest are
    /// left as they are.
    /// </summary>
    public void Unload()
    {
        if(fastTexture != null)
        {
            FastTexture2DManager.CleanupFastTexture(fastTexture);
        }
        hasfast2dRequest = false;
        fastTexture = null;
        fast2dRequest = delegate { };
    }
}
