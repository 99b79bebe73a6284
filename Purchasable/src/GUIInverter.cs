/*
 * Mirrors a RectTransform horizontally, toggling between normal and mirrored layout. Depending on
 * three flags, it flips the x of the anchors, the anchored position and the scale. The starting
 * values are captured on first use, and each flip works from those cached values rather than
 * rereading the transform.
 */
using System;
using UnityEngine;

public class GUIInverter : RalroRoBehaviour
{
    [NonSerialized]
    private bool Inverted;

    public bool InvertAnchors;

    [NonSerialized]
    private Vector2 CachedAnchorMin;

    [NonSerialized]
    private Vector2 CachedAnchorMax;

    public bool InvertPosition;

    private Vector2 CachedAnchoredPosition;

    public bool InvertScale;

    private Vector3 CachedScale;

    private bool ValuesCached;

    /// <summary>
    /// Runs only once, so transform changes made elsewhere later are never picked up. The one
    /// exception is the position given to SetPosition.
    /// </summary>
    private void Cache()
    {
        if (this.ValuesCached)
        {
            return;
        }
        this.ValuesCached = true;
        RectTransform cachedRectTransform = base.cachedRectTransform;
        if (this.InvertAnchors)
        {
            this.CachedAnchorMin = cachedRectTransform.anchorMin;
            this.CachedAnchorMax = cachedRectTransform.anchorMax;
        }
        if (this.InvertPosition)
        {
            this.CachedAnchoredPosition = cachedRectTransform.anchoredPosition;
        }
        if (this.InvertScale)
        {
            this.CachedScale = cachedRectTransform.localScale;
        }
    }

    public void SetPosition(Vector2 position)
    {
        this.Cache();
        // Replaces the cached position without applying it, so it only shows on the next Invert.
        this.CachedAnchoredPosition = position;
    }

    public void Invert(bool state)
    {
        // Asking for the current state does nothing, so repeated calls never flip back.
        if (state == this.Inverted)
        {
            return;
        }
        this.Cache();
        RectTransform cachedRectTransform = base.cachedRectTransform;
        if (this.InvertAnchors)
        {
            // Mirrors around the center: an anchor at 0.2 becomes 0.8, and a second flip returns
            // it to 0.2.
            CachedAnchorMin.x = Mathf.Abs(1 - CachedAnchorMin.x);
            CachedAnchorMax.x = Mathf.Abs(1 - CachedAnchorMax.x);
            cachedRectTransform.anchorMin = CachedAnchorMin;
            cachedRectTransform.anchorMax = CachedAnchorMax;
        }
        if (this.InvertPosition)
        {
            this.CachedAnchoredPosition.x *= -1f;
            cachedRectTransform.anchoredPosition = this.CachedAnchoredPosition;
        }
        if (this.InvertScale)
        {
            this.CachedScale.x *= -1f;
            cachedRectTransform.localScale = this.CachedScale;
        }
        this.Inverted = !this.Inverted;
    }
}
