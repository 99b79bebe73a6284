// Stand-in for the Unity engine (UnityEngine.BoxCollider): written from the project's callers.
using System;

namespace UnityEngine
{
    // center and size are local; queries use the world axis-aligned box around the (scaled, rotated) box.
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                Matrix4x4 r = Matrix4x4.Rotate(transform.rotation);
                Vector3 extents = new Vector3(
                    Math.Abs(r.m00 * half.x) + Math.Abs(r.m01 * half.y) + Math.Abs(r.m02 * half.z),
                    Math.Abs(r.m10 * half.x) + Math.Abs(r.m11 * half.y) + Math.Abs(r.m12 * half.z),
                    Math.Abs(r.m20 * half.x) + Math.Abs(r.m21 * half.y) + Math.Abs(r.m22 * half.z));
                return new Bounds(transform.TransformPoint(center), extents * 2f);
            }
        }

        internal override bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            normal = Vector3.zero;
            Bounds box = bounds;
            if (box.Contains(ray.origin) || !box.IntersectRay(ray, out distance))
            {
                distance = 0f;
                return false;
            }
            // The face hit is the one whose plane the hit point lies on.
            Vector3 local = ray.GetPoint(distance) - box.center;
            Vector3 e = box.extents;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float gap = Math.Abs(e[i] - Math.Abs(local[i]));
                if (gap < best)
                {
                    best = gap;
                    normal = Vector3.zero;
                    normal[i] = local[i] >= 0f ? 1f : -1f;
                }
            }
            return true;
        }

        internal override bool OverlapsSphere(Vector3 point, float radius)
        {
            return bounds.SqrDistance(point) <= radius * radius;
        }
    }
}
