// Stand-in for the Unity engine (UnityEngine.Physics): written from the project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Queries by plain geometry against the enabled SphereCollider/BoxCollider components of active
    // objects; there is no simulation. Raycasts report the nearest hit first and, as in Unity, miss a
    // collider whose inside the ray starts in.
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 delta = end - start;
            return Raycast(new Ray(start, delta), out hitInfo, delta.magnitude, layerMask, queryTriggerInteraction);
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Overlap(position, radius, layerMask, queryTriggerInteraction).Count > 0;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = Overlap(position, radius, layerMask, queryTriggerInteraction);
            int count = Math.Min(found.Count, results.Length);
            for (int i = 0; i < count; i++)
                results[i] = found[i];
            return count;
        }

        private static bool HitsTriggers(QueryTriggerInteraction interaction)
        {
            if (interaction == QueryTriggerInteraction.UseGlobal)
                return queriesHitTriggers;
            return interaction == QueryTriggerInteraction.Collide;
        }

        private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction interaction)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude == 0f)
                return hits;
            bool hitTriggers = HitsTriggers(interaction);
            // A box is tested as the world axis-aligned box around it (see BoxCollider.bounds), so
            // for a rotated box a ray or sphere can touch corners that Unity would miss, and a hit
            // reports the normal of that axis-aligned face, where Unity tests the rotated box
            // itself.
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.IsQueryable(layerMask, hitTriggers))
                    continue;
                float distance;
                Vector3 normal;
                if (collider.IntersectRay(ray, out distance, out normal) && distance <= maxDistance)
                    hits.Add(new RaycastHit(collider, ray.GetPoint(distance), normal, distance));
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static List<Collider> Overlap(Vector3 position, float radius, int layerMask, QueryTriggerInteraction interaction)
        {
            List<Collider> found = new List<Collider>();
            bool hitTriggers = HitsTriggers(interaction);
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.IsQueryable(layerMask, hitTriggers) && collider.OverlapsSphere(position, radius))
                    found.Add(collider);
            }
            return found;
        }
    }
}
