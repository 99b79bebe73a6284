/*
 * Moves this object by each camera delta that ParallaxCamera.OnMove broadcasts, scaled per axis by
 * distanceX and distanceY. The scaled delta is added onto a cached position, so movement builds up
 * frame by frame from wherever the object was when it was enabled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach this to background elements for parallax effect
/// </summary>
public class Parallax : RalroRoBehaviour
{
    public float distanceX;
    public float distanceY;
    public float smoothingX = 1;
    public float smoothingY = 1;

    Vector3 cachedPosition;

    void OnEnable()
    {
        // Removing before adding keeps exactly one subscription even if OnEnable runs again
        // without an OnDisable in between.
        ParallaxCamera.OnMove -= OnMove;
        ParallaxCamera.OnMove += OnMove;
        cachedPosition = cachedTransform.position;
    }

    void OnDisable()
    {
        ParallaxCamera.OnMove -= OnMove;
    }

    void OnDestroy()
    {
        ParallaxCamera.OnMove -= OnMove;
    }

    void OnMove(Vector2 delta)
    {
        // Only distanceX is tested, so with distanceX at 0 the object stays put on both axes, even
        // when distanceY is non-zero.
        if (distanceX != 0)
        {
            // Example: delta (0.1, 0.05) with distanceX 2 and distanceY 4 adds (0.2, 0.2) to the
            // position.
            float dx = delta.x * distanceX;
            float dy = delta.y * distanceY;

            cachedPosition.x += dx;
            cachedPosition.y += dy;
            cachedTransform.position = cachedPosition;
        }
    }
}
