/*
 * Places this object at the position it had when enabled, plus the ParallaxMover offset scaled by
 * distanceX and distanceY. Because the offset is absolute, the object does not drift over time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attach this to background elements for parallax effect
/// </summary>
public class ParallaxMoverFollower : RalroRoBehaviour
{
    public float distanceX;
    public float distanceY;
    public float smoothingX = 1;
    public float smoothingY = 1;

    Vector3 cachedPosition;
    Vector2 startPosition;

    void OnEnable()
    {
        ParallaxMover.OnMove -= OnMove;
        ParallaxMover.OnMove += OnMove;
        cachedPosition = cachedTransform.position;
        // Only x and y are kept. The z value stays in cachedPosition and is carried into every
        // placement.
        startPosition = cachedPosition;
    }

    void OnDisable()
    {
        ParallaxMover.OnMove -= OnMove;
    }

    void OnDestroy()
    {
        ParallaxMover.OnMove -= OnMove;
    }

    void OnMove(Vector2 position)
    {
        if (distanceX != 0)
        {
            // Example: offset (0.2, -0.1) with distanceX 5 and distanceY 3 places the object at
            // start + (1, -0.3).
            cachedPosition.x = position.x * distanceX;
            cachedPosition.y = position.y * distanceY;
            cachedTransform.position = cachedPosition.Add(startPosition);
        }
    }

}
