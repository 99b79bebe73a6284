// Stand-in for the Unity engine (UnityEngine.Collider2D): written from the project's callers.

namespace UnityEngine
{
    // Base of the 2D colliders; Physics2D queries test enabled ones on active objects. There is no shaped
    // 2D collider here (the game names none), so a ray hits none.
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        internal virtual bool IntersectRay(Vector2 origin, Vector2 direction, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = Vector2.zero;
            return false;
        }
    }
}
