/*
 * Converts between a perspective camera's vertical field of view in degrees, its distance and its
 * frustum height, using tan(fov/2) = (height/2)/distance. The WithTangent variants take that
 * tangent already computed.
 */
using UnityEngine;

public static class CameraExtension
{
    /// <summary>
    /// Reads Camera.main, so a camera tagged MainCamera must exist.
    /// </summary>
    public static float GetCurrentTangent()
    {
        return Mathf.Tan((Camera.main.fieldOfView * 0.5f) * Mathf.Deg2Rad);
    }    
    public static float GetCurrentTangent(float fieldOfView)
    {
        return Mathf.Tan((fieldOfView * 0.5f) * Mathf.Deg2Rad);
    }

    public static float GetFrustumHeight(float distance, float fieldOfView)
    {
        // Example: fov 90 at distance 10 gives tan 45° = 1, so the height is 2·10·1 = 20.
        return 2.0f * distance * Mathf.Tan((fieldOfView * 0.5f) * Mathf.Deg2Rad);
    }

    public static float GetFrustumHeightWithTangent(float distance, float tangent)
    {
        return 2.0f * distance * tangent;
    }

    public static float GetDistanceFromFrustumHeight(float frustumHeight, float fieldOfView)
    {
        return frustumHeight * 0.5f / Mathf.Tan((fieldOfView * 0.5f) * Mathf.Deg2Rad);
    }

    public static float GetDistanceFromFrustumHeightWithTangent(float frustumHeight, float tangent)
    {
        return frustumHeight * 0.5f / tangent;
    }

    /// <summary>
    /// Inverse of GetFrustumHeight: height 20 at distance 10 gives atan(1) = 45°, which doubles to
    /// 90.
    /// </summary>
    public static float GetFieldOfView(float distance, float frustumHeight)
    {
        return 2 * Mathf.Atan(frustumHeight * 0.5f / distance) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Aspect is width over height, so height 20 at aspect 1.5 gives width 30.
    /// </summary>
    public static float GetFrustumWidthFromHeight(float frustumHeight, float aspect)
    {
        return frustumHeight * aspect;
    }
}
