using UnityEngine;

/// <summary>
/// The game's Vector3 helpers: each returns a new vector, except AddLocal, which changes the
/// variable it is called on.
/// </summary>
public static partial class Vector3Extension
{
    /// <summary>
    /// Component-wise product, e.g. a collider size scaled by the transform's localScale.
    /// </summary>
    public static Vector3 Mul(this Vector3 v, Vector3 scale)
    {
        return new Vector3(v.x * scale.x, v.y * scale.y, v.z * scale.z);
    }

    public static Vector3 MulY(this Vector3 v, float value)
    {
        v.y *= value;
        return v;
    }

    public static Vector3 AddX(this Vector3 v, float value)
    {
        v.x += value;
        return v;
    }

    public static Vector3 AddY(this Vector3 v, float value)
    {
        v.y += value;
        return v;
    }

    public static Vector3 AddZ(this Vector3 v, float value)
    {
        v.z += value;
        return v;
    }

    public static Vector3 SubY(this Vector3 v, float value)
    {
        v.y -= value;
        return v;
    }

    /// <summary>
    /// Every component made non-negative.
    /// </summary>
    public static Vector3 Abs(this Vector3 v)
    {
        return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
    }

    /// <summary>
    /// Adds delta to the variable itself (v += delta), so it must be called on a variable or
    /// field, not on a property.
    /// </summary>
    public static void AddLocal(this ref Vector3 v, Vector3 delta)
    {
        v.x += delta.x;
        v.y += delta.y;
        v.z += delta.z;
    }
}
