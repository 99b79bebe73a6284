/*
 * Hands out CanvasRenderers for OpaqueImage. It reuses the first unused one or creates a child
 * GameObject, and moves the renderer into UsedRenderers. It then copies the caller's anchored
 * position, size, scale, pivot and anchors onto the renderer's RectTransform. The copy happens
 * once per Get, so later layout changes on the caller are not mirrored.
 */
using System.Collections.Generic;
using UnityEngine;

public class OpaqueRendererPool : MonoBehaviour
{
    public List<CanvasRenderer> UsedRenderers = new List<CanvasRenderer>();
    public List<CanvasRenderer> UnusedRenderers = new List<CanvasRenderer>();

    public CanvasRenderer Get(RectTransform rectTransform)
    {
        CanvasRenderer renderer;
        if (UnusedRenderers.Count > 0)
        {
            renderer = UnusedRenderers[0];
            UsedRenderers.Add(renderer);
            UnusedRenderers.RemoveAt(0);
        }
        else
        {
            // A new renderer is parented under the pool at local zero before its anchored position
            // is set from the caller.
            renderer = new GameObject("opaquerenderer", typeof(CanvasRenderer), typeof(RectTransform)).GetComponent<CanvasRenderer>();
            renderer.transform.parent = transform;
            renderer.transform.localPosition = Vector3.zero;
            UsedRenderers.Add(renderer);
        }

        RectTransform trans = renderer.GetComponent<RectTransform>();
        trans.anchoredPosition = rectTransform.anchoredPosition;
        trans.sizeDelta = rectTransform.sizeDelta;

        trans.localScale = rectTransform.localScale;
        trans.pivot = rectTransform.pivot;

        trans.anchorMax = rectTransform.anchorMax;
        trans.anchorMin = rectTransform.anchorMin;

        return renderer;
    }

    public CanvasRenderer Release(CanvasRenderer renderer)
    {
        return null;
    }
}
