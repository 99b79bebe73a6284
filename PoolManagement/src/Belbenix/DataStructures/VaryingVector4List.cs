using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Vector4 elements.
    /// </summary>
    public class VaryingVector4List : VaryingList<Vector4>
    {
        public override unsafe void* GetBufferPointer() { return PinBuffer(); }
    }
}
