/*
 * Plays a short pulse: the object's x and y scale grow toward ScaleMultiplier times the starting
 * scale and then shrink back, driven by a per-frame callback from CallbackManager. Pop restarts
 * the pulse and registers for updates under MID_ON_POP_UP. OnCallback routes that id to OnPopUp,
 * which advances t, reverses at 1 and cancels the registration once back at 0. The token is also
 * cancelled on disable and in FreeTokens.
 */
using RalroRo;
using UnityEngine;
using CallbackManagement;

public class PopScaler : RalroRoBehaviour, ICallbackReceiver
{
    public float ScaleMultiplier = 1.1f;

    public float Speed = 5.0f;

    public bool Unscaled = true;

    Vector3 originalScale;
    Vector3 targetSize;

    Vector3 currentScale;

    Coroutine currentCoroutine;

    int multiplier;
    float t;

    public const int MID_ON_POP_UP = 0;
    public JobCancellationToken OnPopUpToken;
    public override void RalroRoAwake()
    {
        base.RalroRoAwake();

        originalScale = cachedTransform.localScale;
        // Both scales are captured once at awake, so later changes to localScale or
        // ScaleMultiplier don't move the pulse's end points.
        targetSize = cachedTransform.localScale * ScaleMultiplier;
        currentScale = originalScale;
    }

    public void Pop()
    {
        Pop(Unscaled);
    }

    public void Pop(bool unscaled)
    {
        if (gameObject.activeInHierarchy)
        {
            multiplier = 1;
            t = 0;

            // Cancelling the previous token first leaves at most one update registration, so
            // repeated Pop calls restart the pulse rather than stack.
            OnPopUpToken.Cancel();
            OnPopUpToken = CallbackManager.OnUpdate(this, MID_ON_POP_UP, unscaled, false, 0);
        }
    }

    public void OnPopUp(float deltaTime)
    {
        // With Speed 5 and frames of 0.02 s, t moves 0.1 per frame: ten frames up to 1, then ten
        // back to 0, about 0.4 s in all.
        t += deltaTime * Speed * multiplier;
        t = Mathf.Clamp01(t);

        // Only x and y are interpolated; z keeps whatever value currentScale was given at awake.
        currentScale.x = Mathf.Lerp(originalScale.x, targetSize.x, t);
        currentScale.y = Mathf.Lerp(originalScale.y, targetSize.y, t);

        cachedTransform.localScale = currentScale;

        if (t >= 1f)
            multiplier *= -1;


        // t can be 0 both at the start and after the return, and the multiplier check tells the
        // two apart.
        if (t <= 0 && multiplier == -1)
        {
            OnPopUpToken.Cancel();
        }
    }

    public virtual void OnCallback(int methodID, float time)
    {
        switch (methodID)
        {
            case MID_ON_POP_UP:
                OnPopUp(time);
                break;
        }
    }

    public virtual void FreeTokens()
    {
        OnPopUpToken.Cancel();
    }

    public virtual void OnDisable()
    {
        OnPopUpToken.Cancel();
    }
}
