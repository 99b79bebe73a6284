using UnityEngine;

namespace System
{
    public static class Rigidbody2DExtension
    {
        public static void AddExplosionForce(this Rigidbody2D body, 
            float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            // The body's own transform position is used as the point being pushed.
            body.AddExplosionForce(body.transform.position, explosionForce, explosionPosition, explosionRadius);
        }

        public static void AddExplosionForce(this Rigidbody2D body,
            Vector3 targetPosition, float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 dir = targetPosition - explosionPosition;
            // Linear falloff: at half the radius the force is halved, and beyond the radius calc
            // is clamped to zero, so no force is applied.
            float calc = Mathf.Max(0f, 1.0f - (dir.magnitude / explosionRadius));
            body.AddForce((dir.normalized * explosionForce * calc));
        }
    }
}
