// Stand-in for the Unity engine (UnityEngine.Collision, UnityEngine.Collision2D): written from the project's callers.
using System;

namespace UnityEngine
{
    // What a collision message carries; the engine (or a test driver) fills it in.
    public class Collision
    {
        public Collision()
        {
        }

        internal Collision(Collider collider, Vector3 relativeVelocity)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }

        public Vector3 relativeVelocity { get; }

        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
    }

    public class Collision2D
    {
        public Collision2D()
        {
        }

        internal Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.relativeVelocity = relativeVelocity;
        }

        // The other object's collider, and this object's own one.
        public Collider2D collider { get; }

        public Collider2D otherCollider { get; }

        public Vector2 relativeVelocity { get; }

        public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }

        public Rigidbody2D otherRigidbody { get { return otherCollider == null ? null : otherCollider.attachedRigidbody; } }

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
    }
}
