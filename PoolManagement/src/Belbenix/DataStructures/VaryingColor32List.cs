using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Color32 elements.
    /// </summary>
    public class VaryingColor32List : VaryingList<Color32>
    {
        public override unsafe void* GetBufferPointer() { return PinBuffer(); }
    }
}
