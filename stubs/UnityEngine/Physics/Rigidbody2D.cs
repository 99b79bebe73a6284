// Stand-in for the Unity engine (UnityEngine.Rigidbody2D, UnityEngine.ForceMode2D): written from the project's callers.
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    // Holds its values only: there is no simulation, so forces just change the recorded velocity.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public float angularVelocity { get; set; }

        public bool isKinematic { get; set; }

        public float gravityScale { get; set; } = 1f;

        public float mass { get; set; } = 1f;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        // Force acts over one fixed step (Time.fixedDeltaTime).
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Force)
                velocity += force / mass * Time.fixedDeltaTime;
            else
                velocity += force / mass;
        }

        public void MovePosition(Vector2 position)
        {
            this.position = position;
        }
    }
}
