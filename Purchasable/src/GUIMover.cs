/*
 * Moves a hint pointer back and forth between where it sat when enabled and TargetPosition, and
 * drives the ring of the FingerHintGUI singleton in step with it. The ring grows through the whole
 * cycle and fades to EndColor on the way back. Enabling restarts the loop from the current
 * position. Motion uses unscaled time, but the pause between legs uses WaitForSeconds.
 */
using System.Collections;
using UnityEngine;

public class GUIMover : BaseBehaviour {
    /// <summary>
    /// Maps a 0..1 progress onto a quarter sine wave, so eased starts fast and slows down as it
    /// reaches 1.
    /// </summary>
    static float multiplier = Mathf.PI/2;


    public Vector3 TargetPosition;
    private Vector3 StartPosition;
    public float WaitTime;
    public float Duration;

    private float denominator;

    void OnEnable() {
        StartPosition = cachedTransform.localPosition;
        denominator = 1 / Duration;
        // A repeated enable stops the running loop before starting a new one, so two loops never
        // drive the position at once.
        if(moveEnumerator != null) {
            StopCoroutine(moveEnumerator);
        }
        StartCoroutine(moveEnumerator = Move());
    }

    private IEnumerator moveEnumerator;

    IEnumerator Move() {
        FingerHintGUI fingerGUI = RalroRoSingleton<FingerHintGUI>.Instance;
        while (true) {
            float t = 0;
            eased = 0;
            fingerGUI.Circle.color = fingerGUI.StartColor;
            while (t < Duration) {
                float current = t * denominator;
                eased = Mathf.Sin(current * multiplier);
                // The outbound leg uses current / 2, so the ring only reaches halfway from
                // StartSize to EndSize. For example, with Duration 1 and t 0.5, eased is sin(pi/4)
                // ≈ 0.71 and the size is a quarter of the way.
                float size = Mathf.Lerp(fingerGUI.StartSize, fingerGUI.EndSize, current / 2);
                fingerGUI.CircleRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,size);
                fingerGUI.CircleRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
                cachedTransform.localPosition = Vector3.Lerp(StartPosition, TargetPosition, eased);
                t += Time.unscaledDeltaTime;
                yield return null;
            }
            cachedTransform.localPosition = TargetPosition;
            if(WaitTime > 0) {
                yield return new WaitForSeconds(WaitTime);
            }
            t = Duration;
            while (t > 0) {
                float current = t * denominator;
                float normalized = 1 - current;
                eased = Mathf.Sin(current * multiplier);
                // On the return leg, current falls from 1 to 0, so the position eases back.
                // Meanwhile (1 + normalized) / 2 rises from 0.5 to 1, carrying the ring on to
                // EndSize.
                float size = Mathf.Lerp(fingerGUI.StartSize, fingerGUI.EndSize, (1 + normalized) / 2);
                fingerGUI.CircleRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
                fingerGUI.CircleRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size);
                cachedTransform.localPosition = Vector3.Lerp(StartPosition, TargetPosition, eased);
                fingerGUI.Circle.color = Color.Lerp(fingerGUI.StartColor, fingerGUI.EndColor, normalized);
                t -= Time.unscaledDeltaTime;
                yield return null;
            }
            cachedTransform.localPosition = StartPosition;
        }
    }

    public float eased;
}
