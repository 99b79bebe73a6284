// Stand-in for the Unity engine (UnityEngine.Rigidbody, UnityEngine.ForceMode): written from the project's callers.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        Acceleration = 5
    }

    // Holds its values only: there is no simulation, so forces just change the recorded velocity.
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }

        public bool isKinematic { get; set; }

        public float mass { get; set; } = 1f;

        public Vector3 position
        {
            get { return transform.position; }
        }

        // Force and Acceleration act over one fixed step (Time.fixedDeltaTime).
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        // An impulse away from the point that falls off linearly to zero at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 offset = position - explosionPosition;
            float distance = offset.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
                return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            AddForce((distance > 0f ? offset / distance : Vector3.up) * explosionForce * falloff, ForceMode.Impulse);
        }
    }
}
