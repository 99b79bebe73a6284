using UnityEngine;

namespace Belbenix.DataStructures
{
    /// <summary>
    /// VaryingList specialised to Vector4 elements. It declares no members.
    /// </summary>
    public class VaryingVector4List : VaryingList<Vector4>
    {
    }
}
