using UnityEngine;

/// <summary>
/// Projectile (drag-free ballistic) math in the vertical plane of a shot. x is the horizontal
/// displacement from the launch point along the shot, y the height; angles are in radians from
/// the +x axis (an angle near PI shoots towards -x). g is the gravity magnitude (positive) unless
/// a parameter says otherwise.
/// </summary>
public static class PhysicsExtension
{
    /// <summary>
    /// The higher of the two launch angles that reach a point at a given speed.
    /// </summary>
    public struct AngleResult
    {
        public float AngleHigherRadian;
    }

    static float GravityMagnitude
    {
        get { return -Physics.gravity.y; }
    }

    /// <summary>
    /// Time until a shot from height y0 (speed v, angle) comes down to height 0:
    /// y0 + v sin(a) t - g t^2 / 2 = 0, the later root.
    /// </summary>
    public static float TimeOfFlight(float v, float y0, float angle, float g)
    {
        float vy = v * Mathf.Sin(angle);
        float d = vy * vy + 2f * g * y0;
        return (vy + Mathf.Sqrt(Mathf.Max(d, 0f))) / g;
    }

    /// <summary>
    /// Time until a shot with this velocity's speed (angle) reaches the height y relative to the
    /// launch point on its way down.
    /// </summary>
    public static float TimeOfFlight(this Vector3 velocity, float y, float angle)
    {
        return TimeOfFlight(velocity.magnitude, -y, angle, GravityMagnitude);
    }

    /// <summary>
    /// Position at time t of a shot launched from start; gravity is signed here (Physics.gravity.y,
    /// negative) and z stays that of start.
    /// </summary>
    public static void PositionAtTimeDelta3DNonAlloc(float v, Vector3 start, float angle, float t, float signedGravity, ref Vector3 result)
    {
        result.x = start.x + v * Mathf.Cos(angle) * t;
        result.y = start.y + v * Mathf.Sin(angle) * t + 0.5f * signedGravity * t * t;
        result.z = start.z;
    }

    /// <summary>
    /// 2D position at time t with this velocity's speed, launched from start at angle.
    /// </summary>
    public static Vector2 PositionAtTimeDelta(this Vector3 velocity, Vector2 start, float angle, float t)
    {
        float v = velocity.magnitude;
        return new Vector2(start.x + v * Mathf.Cos(angle) * t, start.y + v * Mathf.Sin(angle) * t - 0.5f * GravityMagnitude * t * t);
    }

    /// <summary>
    /// Unit flight direction when the shot has moved x horizontally.
    /// </summary>
    public static void DirectionAtXNonAlloc(float v, float x, float angle, float g, ref Vector2 result)
    {
        float vx = v * Mathf.Cos(angle);
        float t = Mathf.Abs(vx) > 1e-6f ? x / vx : 0f;
        result.x = vx;
        result.y = v * Mathf.Sin(angle) - g * t;
        float length = Mathf.Sqrt(result.x * result.x + result.y * result.y);
        if (length > 0f)
        {
            result.x /= length;
            result.y /= length;
        }
    }

    /// <summary>
    /// Height after moving x horizontally: y0 + x tan(a) - g x^2 / (2 v^2 cos^2 a).
    /// </summary>
    public static float HeightAtX(float v, float y0, float x, float angle, float g)
    {
        float vx = v * Mathf.Cos(angle);
        if (Mathf.Abs(vx) < 1e-6f)
        {
            return y0;
        }
        float t = x / vx;
        return y0 + v * Mathf.Sin(angle) * t - 0.5f * g * t * t;
    }

    /// <summary>
    /// HeightAtX with the speed of force and the arrows' gravity.
    /// </summary>
    public static float HeightAtX(Vector3 force, float y0, float x, float angle)
    {
        return HeightAtX(force.magnitude, y0, x, angle, -ArrowPhysic.Gravity);
    }

    /// <summary>
    /// Horizontal displacement when a shot with the speed of force, from height y0, lands at
    /// height 0 (signed like cos(angle)).
    /// </summary>
    public static float DistanceTraveled(Vector3 force, float y0, float angle)
    {
        float v = force.magnitude;
        float g = -ArrowPhysic.Gravity;
        return v * Mathf.Cos(angle) * TimeOfFlight(v, y0, angle, g);
    }

    /// <summary>
    /// The higher launch angle that reaches (x, y) relative to the launch point at this velocity's
    /// speed: tan(a) = (v^2 + sqrt(v^4 - g (g x^2 + 2 y v^2))) / (g x). Out of range gives the
    /// farthest shot.
    /// </summary>
    public static AngleResult AngleToHitCoordinate(this Vector3 velocity, float x, float y)
    {
        float v2 = velocity.sqrMagnitude;
        float g = GravityMagnitude;
        float d = v2 * v2 - g * (g * x * x + 2f * y * v2);
        AngleResult result;
        float root = Mathf.Sqrt(Mathf.Max(d, 0f));
        result.AngleHigherRadian = Mathf.Atan2(v2 + root, g * x);
        return result;
    }

    /// <summary>
    /// Whether a sphere (circleCenter, radius) touches the rectangle with corners max (c + e1),
    /// max2 (c + e2), min (c - e1) and min2 (c - e2) around center c: the distance from the
    /// sphere centre to the closest point of the rectangle is compared with the radius.
    /// </summary>
    public static bool RectCircleIntersection(Vector3 center, Vector3 min, Vector3 min2, Vector3 max, Vector3 max2, Vector3 circleCenter, float radius)
    {
        // Two neighbouring edges: max -> max2 and max2 -> min.
        Vector3 edge1 = max2 - max;
        Vector3 edge2 = min - max2;
        float length1 = edge1.magnitude;
        float length2 = edge2.magnitude;
        Vector3 d = circleCenter - center;
        Vector3 closest = center;
        if (length1 > 1e-6f)
        {
            Vector3 axis = edge1 / length1;
            closest += axis * Mathf.Clamp(Vector3.Dot(d, axis), -length1 * 0.5f, length1 * 0.5f);
        }
        if (length2 > 1e-6f)
        {
            Vector3 axis = edge2 / length2;
            closest += axis * Mathf.Clamp(Vector3.Dot(d, axis), -length2 * 0.5f, length2 * 0.5f);
        }
        return (circleCenter - closest).sqrMagnitude <= radius * radius;
    }

    /// <summary>
    /// Whether a sphere touches the axis-aligned box spanned by the two corners.
    /// </summary>
    public static bool AABBCircleIntersection(Vector3 min, Vector3 max, Vector3 circleCenter, float radius)
    {
        float dx = circleCenter.x - Mathf.Clamp(circleCenter.x, Mathf.Min(min.x, max.x), Mathf.Max(min.x, max.x));
        float dy = circleCenter.y - Mathf.Clamp(circleCenter.y, Mathf.Min(min.y, max.y), Mathf.Max(min.y, max.y));
        float dz = circleCenter.z - Mathf.Clamp(circleCenter.z, Mathf.Min(min.z, max.z), Mathf.Max(min.z, max.z));
        return dx * dx + dy * dy + dz * dz <= radius * radius;
    }
}
