/*
 * Bobs a RectTransform up and down by YDistance around its starting anchored position. The motion
 * follows a sine wave driven by unscaled time, so it keeps moving when the time scale is zero.
 */
using UnityEngine;

public class TutorialHandMover : BaseBehaviour
{
    public RectTransform RTransform;
    public float YDistance;
    public float Speed;

    private Vector3 startPosition;
    private Vector3 lowerPosition;
    private Vector3 higherPosition;

    public void Awake()
    {
        startPosition = RTransform.anchoredPosition3D;
        lowerPosition = startPosition;
        higherPosition = startPosition;
        lowerPosition.y -= YDistance;
        higherPosition.y += YDistance;
    }

    public void Reset()
    {
        cachedTransform.position = startPosition;
    }

    void Update()
    {
        // (sin + 1) / 2 maps the wave onto 0 to 1, so Speed is in radians per second.
        RTransform.anchoredPosition3D = Vector3.Lerp(lowerPosition, higherPosition, (Mathf.Sin(Time.unscaledTime*Speed) + 1) * 0.5f);
    }
}
