// Stand-in for the Unity engine (UnityEngine.Rigidbody2D, UnityEngine.ForceMode2D): written from the project's callers.
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0
    }

    // Holds its values only: there is no simulation, so forces just change the recorded velocity.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public float mass { get; set; } = 1f;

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
    }
}
