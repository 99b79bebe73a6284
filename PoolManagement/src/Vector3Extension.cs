using UnityEngine;

/// <summary>
/// Vector3 helpers: copies with one component changed, lerps, and in-place ("Local") changes of
/// a variable passed by ref.
/// </summary>
public static partial class Vector3Extension
{
    public static Vector3 SetX(this Vector3 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector3 SetY(this Vector3 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 SetZ(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }

    /// <summary>
    /// Sets x and y of the variable itself; z is kept.
    /// </summary>
    public static void SetLocal(this ref Vector3 v, float x, float y)
    {
        v.x = x;
        v.y = y;
    }

    public static Vector3 Add(this Vector3 v, float x, float y)
    {
        v.x += x;
        v.y += y;
        return v;
    }

    public static Vector3 Add(this Vector3 v, Vector2 xy)
    {
        return v.Add(xy.x, xy.y);
    }

    /// <summary>
    /// Unclamped lerp from a to b.
    /// </summary>
    public static Vector3 Lerp(this Vector3 a, Vector3 b, float t)
    {
        return Vector3.LerpUnclamped(a, b, t);
    }

    /// <summary>
    /// Writes the unclamped lerp from a to b into result.
    /// </summary>
    public static void Lerp(ref Vector3 result, Vector3 a, Vector3 b, float t)
    {
        result = Vector3.LerpUnclamped(a, b, t);
    }

    public static void MulXLocal(ref Vector3 v, float value)
    {
        v.x *= value;
    }

    public static void MulYLocal(ref Vector3 v, float value)
    {
        v.y *= value;
    }

    public static void MulZLocal(ref Vector3 v, float value)
    {
        v.z *= value;
    }

    public static void DivXLocal(ref Vector3 v, float value)
    {
        v.x /= value;
    }

    public static void DivYLocal(ref Vector3 v, float value)
    {
        v.y /= value;
    }

    public static void DivZLocal(ref Vector3 v, float value)
    {
        v.z /= value;
    }

    /// <summary>
    /// A random offset with each component between -axis and +axis of that component.
    /// </summary>
    public static Vector3 Random(Vector3 axis)
    {
        return new Vector3(UnityEngine.Random.Range(-axis.x, axis.x), UnityEngine.Random.Range(-axis.y, axis.y), UnityEngine.Random.Range(-axis.z, axis.z));
    }
}
