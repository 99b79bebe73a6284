// Stand-in for the Unity engine (UnityEngine.Physics2D): written from the project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Queries against the enabled Collider2D components of active objects, which have no shape here, so a
    // ray hits nothing; there is no simulation.
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static bool queriesHitTriggers { get; set; } = true;

        // minDepth/maxDepth filter by the collider's transform z.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
        {
            RaycastHit2D[] hits = RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Length > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, float minDepth = Mathf.NegativeInfinity, float maxDepth = Mathf.Infinity)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f)
                return hits.ToArray();
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy)
                    continue;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || (collider.isTrigger && !queriesHitTriggers))
                    continue;
                float z = collider.transform.position.z;
                if (z < minDepth || z > maxDepth)
                    continue;
                float hitDistance;
                Vector2 normal;
                if (collider.IntersectRay(origin, dir, out hitDistance, out normal) && hitDistance <= distance)
                {
                    float fraction = float.IsInfinity(distance) || distance == 0f ? 0f : hitDistance / distance;
                    hits.Add(new RaycastHit2D(collider, origin + dir * hitDistance, normal, hitDistance, fraction));
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
