/*
 * Makes an object's scale throb between SizeLow and SizeHigh times a base scale while enabled.
 * Awake fixes the base and bounds, OnEnable registers a per-frame callback routed through
 * OnCallback to OnUpdate, and OnDisable cancels it and restores the base scale.
 */
using CallbackManagement;
using UnityEngine;

public class Pulse : RalroRoBehaviour, ICallbackReceiver
{
    #region Public

    public bool UseReferenceScale;
    public Vector3 ReferenceScale;
    public bool Unscaled;

    public float SizeLow = 0.95f;

    public float SizeHigh = 1.05f;

    public float Speed = 3f;

    #endregion

    #region Private

    internal Vector3 originalSize;

    private Vector3 minSize;
    private Vector3 maxSize;

    private Vector3 internalScale;

    /// <summary>
    /// Using for OnUpdateToken callback id.
    /// </summary>
    public const int MID_ON_UPDATE = 0;

    public JobCancellationToken OnUpdateToken;

    #endregion


    #region Unity calbacks

    public override void RalroRoAwake()
    {
        base.RalroRoAwake();
        // The bounds are computed once here, so later changes to SizeLow, SizeHigh or
        // ReferenceScale need a new Awake.
        originalSize = UseReferenceScale ? ReferenceScale : cachedTransform.localScale;
        minSize = originalSize * SizeLow;
        maxSize = originalSize * SizeHigh;
    }

    protected void OnEnable()
    {
        OnUpdateToken = CallbackManager.OnUpdate(this, MID_ON_UPDATE);
    }

    #endregion

    #region Custom class methods

    public void OnUpdate()
    {
        // The factor |sin(t·Speed)| runs 0→1→0 every π/Speed seconds: about 1.05 s at Speed 3.
        Vector3Extension.Lerp(ref internalScale, minSize, maxSize, Mathf.Abs(Mathf.Sin((Unscaled ? Time.unscaledTime : Time.time) * Speed)));
        cachedTransform.localScale = internalScale;
    }

    // Hook up to control's OnDisable to cleanup when control is toggled off.
    public void OnDisable()
    {
        FreeTokens();
        cachedTransform.localScale = originalSize;
    }

    public virtual void OnCallback(int methodID, float time)
    {
        switch (methodID)
        {
            case MID_ON_UPDATE:
                OnUpdate();
                break;
        }
    }

    public virtual void FreeTokens()
    {
        OnUpdateToken.Cancel();
    }

    #endregion
}
