using UnityEngine;

/// <summary>
/// Vector2 helpers: copies with one component changed, and direction constants.
/// </summary>
public static partial class Vector2Extension
{
    public static readonly Vector2 down = new Vector2(0f, -1f);
    public static readonly Vector2 left = new Vector2(-1f, 0f);

    public static Vector2 SetX(this Vector2 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector2 SetY(this Vector2 v, float y)
    {
        v.y = y;
        return v;
    }

    /// <summary>
    /// The vector as a Vector3 with the given z.
    /// </summary>
    public static Vector3 SetZ(this Vector2 v, float z)
    {
        return new Vector3(v.x, v.y, z);
    }
}
