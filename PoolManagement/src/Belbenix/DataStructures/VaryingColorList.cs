using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Color elements.
    /// </summary>
    public class VaryingColorList : VaryingList<Color>
    {
        public override unsafe void* GetBufferPointer() { return PinBuffer(); }
    }
}
