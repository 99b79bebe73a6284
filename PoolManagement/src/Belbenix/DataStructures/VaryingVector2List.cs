using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Vector2 elements.
    /// </summary>
    public class VaryingVector2List : VaryingList<Vector2>
    {
        public override unsafe void* GetBufferPointer() { return PinBuffer(); }
    }
}
