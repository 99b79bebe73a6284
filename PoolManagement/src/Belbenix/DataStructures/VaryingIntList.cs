using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to int elements.
    /// </summary>
    public class VaryingIntList : VaryingList<int>
    {
        public override unsafe void* GetBufferPointer() { return PinBuffer(); }
    }
}
