// Stand-in for the Unity engine (UnityEngine.Collider): written from the project's callers.
using System;

namespace UnityEngine
{
    // Base of the 3D colliders. Physics queries test the shape of enabled colliders on active objects.
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        // World-space axis-aligned box around the shape.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }

        // Ray against the shape: a ray that starts inside does not hit, as in Unity.
        internal virtual bool IntersectRay(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        internal virtual bool OverlapsSphere(Vector3 center, float radius)
        {
            return false;
        }

        // Enabled, on an active object, in the layer mask, and a trigger only if triggers count.
        internal bool IsQueryable(int layerMask, bool hitTriggers)
        {
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy)
                return false;
            if ((layerMask & (1 << gameObject.layer)) == 0)
                return false;
            return hitTriggers || !isTrigger;
        }
    }
}
