// Stand-in for the Unity engine (UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D): written from the project's callers.
using System;

namespace UnityEngine
{
    // Base of the 2D colliders; shapes lie in the world x-y plane. Physics2D queries test enabled ones on active objects.
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; } = Vector2.zero;

        public bool isTrigger { get; set; }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // Ray in the x-y plane against the shape; a ray that starts inside hits at distance 0.
        internal virtual bool IntersectRay(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = Vector2.zero;
            return false;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        public override Bounds bounds
        {
            get
            {
                float r = WorldRadius;
                return new Bounds(transform.TransformPoint(offset), new Vector3(r, r, 0f) * 2f);
            }
        }

        internal override bool IntersectRay(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = Vector2.zero;
            Vector2 c = WorldCenter;
            float r = WorldRadius;
            Vector2 oc = origin - c;
            float cc = Vector2.Dot(oc, oc) - r * r;
            if (cc <= 0f)
            {
                normal = -direction;
                return true;
            }
            float b = Vector2.Dot(oc, direction);
            float disc = b * b - cc;
            if (disc < 0f)
                return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
                return false;
            distance = t;
            normal = (origin + direction * t - c).normalized;
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        // World axis-aligned box around the (scaled, rotated) box.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 half = new Vector2(size.x * s.x, size.y * s.y) * 0.5f;
                Matrix4x4 r = Matrix4x4.Rotate(transform.rotation);
                Vector3 extents = new Vector3(
                    Math.Abs(r.m00 * half.x) + Math.Abs(r.m01 * half.y),
                    Math.Abs(r.m10 * half.x) + Math.Abs(r.m11 * half.y),
                    0f);
                return new Bounds(transform.TransformPoint(offset), extents * 2f);
            }
        }

        internal override bool IntersectRay(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = Vector2.zero;
            Bounds box = bounds;
            Vector2 lo = box.min;
            Vector2 hi = box.max;
            if (origin.x >= lo.x && origin.x <= hi.x && origin.y >= lo.y && origin.y <= hi.y)
            {
                normal = -direction;
                return true;
            }
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(direction[i]) < 1E-12f)
                {
                    if (origin[i] < lo[i] || origin[i] > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - origin[i]) / direction[i];
                float t2 = (hi[i] - origin[i]) / direction[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                }
                tMax = Math.Min(tMax, t2);
            }
            if (tMin > tMax || tMin < 0f)
                return false;
            distance = tMin;
            normal[axis] = direction[axis] > 0f ? -1f : 1f;
            return true;
        }
    }
}
