// Stand-in for the Unity engine (UnityEngine.Collision2D): written from the project's callers.
using System;

namespace UnityEngine
{
    public class Collision2D
    {
        public Collision2D()
        {
        }
    }
}
