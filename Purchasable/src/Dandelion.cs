/*
 * Places pooled dandelions on the surface found by a short raycast and grows each one from zero to
 * a random scale over BloomDelay seconds. Spawn finds the point, Reset sets the target size and
 * starts the periodic callback, and Bloom applies each step.
 */
using CallbackManagement;
using UnityEngine;

public class Dandelion : BaseBehaviourPoolable,ICallbackReceiver
{
    public const int MID_BLOOM                      = 1;
    public        float MinSize;
    public        float MaxSize;
    private       float currentScale;
    private       float endScale;
    public float BloomDelay = 0.5f;
    public JobCancellationToken BloomToken;
    /// <summary>
    /// These static buffers are shared by all calls and reused instead of building a new ray and
    /// vector each time.
    /// </summary>
    private static Ray     BufferRay;
    private static Vector3 BufferV3;

    public static void Spawn(Vector3 position)
    {
        BufferRay.origin    = position;
        BufferRay.direction = Vector3.down;
        RaycastHit hit;
        var        hitResult = Physics.Raycast(BufferRay, out hit, 5.0f, 2048);

        // If nothing lies within 5 units below, the ray is cast 5 units upward instead. If both
        // casts miss, nothing is spawned.
        if (!hitResult)
        {
            BufferRay.direction = Vector3.up;
            hitResult           = Physics.Raycast(BufferRay, out hit, 5.0f, 2048);
        }

        if (hitResult)
            GlobalPool.Instance.Dandelion.Spawn(hit.point);
    }

    public override void Reset()
    {
        this.cachedTransform.localScale = Vector3.zero;
        endScale                        = UnityEngine.Random.Range(this.MinSize, this.MaxSize);
        this.BloomToken                 = CallbackManager.PeriodicCallback(this, MID_BLOOM, this.BloomDelay, true);
    }

    [CBMethod]
    public void Bloom(float f)
    {
        // Mathf.Lerp clamps f to 0..1. For endScale 0.8 and f 0.5, the uniform scale is 0.4.
        currentScale    = Mathf.Lerp(0.0f, endScale, f);
        BufferV3.x      = currentScale;
        BufferV3.y      = currentScale;
        BufferV3.z      = currentScale;
        this.cachedTransform.localScale = BufferV3;
    }

    public sealed override void OnCallback(int methodID, float time)
    {
        base.OnCallback(methodID, time);

        if (methodID == MID_BLOOM)
            this.Bloom(time);
    }

    public sealed override void FreeTokens()
    {
        base.FreeTokens();
        this.BloomToken.Cancel();
    }

    public void FreeTokensDandelion()
    {
        this.BloomToken.Cancel();
    }
}
