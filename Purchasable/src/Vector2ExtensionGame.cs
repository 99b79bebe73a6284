/*
 * Lifts a Vector2 into a Vector3 with z set to zero.
 */
using UnityEngine;

public static partial class Vector2Extension
{
    /// <summary>
    /// (x, y, 0).
    /// </summary>
    public static Vector3 ToVector3(this Vector2 v)
    {
        return new Vector3(v.x, v.y, 0f);
    }
}
