using System.Runtime.CompilerServices;
using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Vector3 elements.
    /// </summary>
    public class VaryingVector3List : VaryingList<Vector3>
    {
        public override unsafe void* GetBufferPointer() { return PinBuffer(); }
    }
}
